// Stand-in helper for Texture2D.EncodeTo* (UnityEngine): small real encoders (PNG, baseline JPEG, uncompressed half-float EXR).
// Texture rows start at the bottom, image files start at the top.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    internal static class ImageEncoding
    {
        private static uint[] s_CrcTable;

        private static byte ToByte(float v)
        {
            return (byte)Math.Clamp((int)Math.Round(v * 255f), 0, 255);
        }

        public static byte[] Png(int w, int h, Color[] px, bool alpha)
        {
            int channels = alpha ? 4 : 3;
            byte[] raw = new byte[(w * channels + 1) * h];
            int o = 0;
            for (int y = h - 1; y >= 0; y--)
            {
                raw[o++] = 0;
                for (int x = 0; x < w; x++)
                {
                    Color c = px[y * w + x];
                    raw[o++] = ToByte(c.r);
                    raw[o++] = ToByte(c.g);
                    raw[o++] = ToByte(c.b);
                    if (alpha)
                    {
                        raw[o++] = ToByte(c.a);
                    }
                }
            }
            MemoryStream packed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true))
            {
                z.Write(raw, 0, raw.Length);
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, w);
            WriteBigEndian(header, 4, h);
            header[8] = 8;
            header[9] = (byte)(alpha ? 6 : 2);
            PngChunk(png, "IHDR", header);
            PngChunk(png, "IDAT", packed.ToArray());
            PngChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteBigEndian(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static void PngChunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            WriteBigEndian(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = Crc(0xFFFFFFFFu, head, 4, 4);
            crc = Crc(crc, data, 0, data.Length) ^ 0xFFFFFFFFu;
            byte[] tail = new byte[4];
            WriteBigEndian(tail, 0, (int)crc);
            s.Write(tail, 0, 4);
        }

        private static uint Crc(uint crc, byte[] data, int start, int count)
        {
            if (s_CrcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                s_CrcTable = table;
            }
            for (int i = start; i < start + count; i++)
            {
                crc = s_CrcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }

        // Baseline JPEG, 4:4:4, one flat quantisation table and generated Huffman tables (every DC category at 4 bits,
        // end-of-block at 2 bits, every other AC symbol at 8 bits).
        public static byte[] Jpg(int w, int h, Color[] px, int quality)
        {
            quality = Math.Clamp(quality, 1, 100);
            int scale = quality < 50 ? 5000 / quality : 200 - 2 * quality;
            int q = Math.Clamp((16 * scale + 50) / 100, 1, 255);

            byte[] acSymbols = new byte[162];
            acSymbols[1] = 0xF0;
            int n = 2;
            for (int run = 0; run < 16; run++)
            {
                for (int size = 1; size <= 10; size++)
                {
                    acSymbols[n++] = (byte)((run << 4) | size);
                }
            }
            int[] dcCode = new int[12];
            int[] acCode = new int[256];
            int[] acLength = new int[256];
            for (int i = 0; i < 12; i++)
            {
                dcCode[i] = i;
            }
            for (int i = 1; i < 162; i++)
            {
                acCode[acSymbols[i]] = 0x40 + i - 1;
                acLength[acSymbols[i]] = 8;
            }
            acLength[0] = 2;

            MemoryStream s = new MemoryStream();
            s.Write(new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 0, 16, 0x4A, 0x46, 0x49, 0x46, 0, 1, 1, 0, 0, 1, 0, 1, 0, 0 });
            s.Write(new byte[] { 0xFF, 0xDB, 0, 67, 0 });
            for (int i = 0; i < 64; i++)
            {
                s.WriteByte((byte)q);
            }
            s.Write(new byte[] { 0xFF, 0xC0, 0, 17, 8, (byte)(h >> 8), (byte)h, (byte)(w >> 8), (byte)w, 3, 1, 0x11, 0, 2, 0x11, 0, 3, 0x11, 0 });
            s.Write(new byte[] { 0xFF, 0xC4, 0x00, 0xD2, 0x00, 0, 0, 0, 12, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0 });
            for (int i = 0; i < 12; i++)
            {
                s.WriteByte((byte)i);
            }
            s.Write(new byte[] { 0x10, 0, 1, 0, 0, 0, 0, 0, 161, 0, 0, 0, 0, 0, 0, 0, 0 });
            s.Write(acSymbols);
            s.Write(new byte[] { 0xFF, 0xDA, 0, 12, 3, 1, 0, 2, 0, 3, 0, 0, 63, 0 });

            float[] cos = new float[64];
            for (int u = 0; u < 8; u++)
            {
                for (int x = 0; x < 8; x++)
                {
                    cos[u * 8 + x] = (float)((u == 0 ? Math.Sqrt(0.5) : 1.0) * Math.Cos((2 * x + 1) * u * Math.PI / 16) / 2);
                }
            }
            int[] zigzag = new int[64];
            n = 0;
            for (int d = 0; d < 15; d++)
            {
                for (int i = 0; i <= d; i++)
                {
                    int row = d % 2 == 0 ? d - i : i;
                    if (row < 8 && d - row < 8)
                    {
                        zigzag[n++] = row * 8 + d - row;
                    }
                }
            }

            float[][] planes = { new float[w * h], new float[w * h], new float[w * h] };
            for (int row = 0; row < h; row++)
            {
                for (int x = 0; x < w; x++)
                {
                    Color c = px[(h - 1 - row) * w + x];
                    float r = ToByte(c.r), g = ToByte(c.g), b = ToByte(c.b);
                    planes[0][row * w + x] = 0.299f * r + 0.587f * g + 0.114f * b - 128f;
                    planes[1][row * w + x] = -0.168736f * r - 0.331264f * g + 0.5f * b;
                    planes[2][row * w + x] = 0.5f * r - 0.418688f * g - 0.081312f * b;
                }
            }

            JpegBits bits = new JpegBits(s);
            int[] previousDc = new int[3];
            float[] block = new float[64];
            float[] temp = new float[64];
            for (int by = 0; by < h; by += 8)
            {
                for (int bx = 0; bx < w; bx += 8)
                {
                    for (int comp = 0; comp < 3; comp++)
                    {
                        float[] plane = planes[comp];
                        for (int y = 0; y < 8; y++)
                        {
                            int row = Math.Min(by + y, h - 1) * w;
                            for (int x = 0; x < 8; x++)
                            {
                                block[y * 8 + x] = plane[row + Math.Min(bx + x, w - 1)];
                            }
                        }
                        for (int y = 0; y < 8; y++)
                        {
                            for (int u = 0; u < 8; u++)
                            {
                                float sum = 0f;
                                for (int x = 0; x < 8; x++)
                                {
                                    sum += cos[u * 8 + x] * block[y * 8 + x];
                                }
                                temp[y * 8 + u] = sum;
                            }
                        }
                        int[] coefficients = new int[64];
                        for (int v = 0; v < 8; v++)
                        {
                            for (int u = 0; u < 8; u++)
                            {
                                float sum = 0f;
                                for (int y = 0; y < 8; y++)
                                {
                                    sum += cos[v * 8 + y] * temp[y * 8 + u];
                                }
                                coefficients[v * 8 + u] = (int)Math.Round(sum / q);
                            }
                        }
                        int dc = coefficients[0];
                        int diff = dc - previousDc[comp];
                        previousDc[comp] = dc;
                        int category = BitLength(diff);
                        bits.Write(dcCode[category], 4);
                        bits.WriteValue(diff, category);
                        int zeros = 0;
                        for (int k = 1; k < 64; k++)
                        {
                            int value = coefficients[zigzag[k]];
                            if (value == 0)
                            {
                                zeros++;
                                continue;
                            }
                            for (; zeros > 15; zeros -= 16)
                            {
                                bits.Write(acCode[0xF0], acLength[0xF0]);
                            }
                            int symbol = (zeros << 4) | BitLength(value);
                            bits.Write(acCode[symbol], acLength[symbol]);
                            bits.WriteValue(value, BitLength(value));
                            zeros = 0;
                        }
                        if (zeros > 0)
                        {
                            bits.Write(acCode[0], acLength[0]);
                        }
                    }
                }
            }
            bits.Flush();
            s.Write(new byte[] { 0xFF, 0xD9 });
            return s.ToArray();
        }

        private static int BitLength(int value)
        {
            int a = Math.Abs(value);
            int length = 0;
            while (a > 0)
            {
                length++;
                a >>= 1;
            }
            return length;
        }

        private sealed class JpegBits
        {
            private readonly Stream m_Stream;
            private int m_Buffer;
            private int m_Count;

            public JpegBits(Stream stream)
            {
                m_Stream = stream;
            }

            public void WriteValue(int value, int length)
            {
                Write(value < 0 ? value + (1 << length) - 1 : value, length);
            }

            public void Write(int code, int length)
            {
                for (int i = length - 1; i >= 0; i--)
                {
                    m_Buffer = (m_Buffer << 1) | ((code >> i) & 1);
                    if (++m_Count == 8)
                    {
                        m_Stream.WriteByte((byte)m_Buffer);
                        if (m_Buffer == 0xFF)
                        {
                            m_Stream.WriteByte(0);
                        }
                        m_Buffer = 0;
                        m_Count = 0;
                    }
                }
            }

            public void Flush()
            {
                while (m_Count != 0)
                {
                    Write(1, 1);
                }
            }
        }

        // OpenEXR, scanline, no compression, 16-bit half channels in alphabetical order.
        public static byte[] Exr(int w, int h, Color[] px, bool alpha)
        {
            string[] channels = alpha ? new[] { "A", "B", "G", "R" } : new[] { "B", "G", "R" };
            MemoryStream s = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(s);
            bw.Write(20000630);
            bw.Write(2);
            ExrAttribute(bw, "channels", "chlist", channels.Length * 18 + 1);
            foreach (string channel in channels)
            {
                bw.Write(Encoding.ASCII.GetBytes(channel + "\0"));
                bw.Write(1);
                bw.Write(0);
                bw.Write(1);
                bw.Write(1);
            }
            bw.Write((byte)0);
            ExrAttribute(bw, "compression", "compression", 1);
            bw.Write((byte)0);
            foreach (string window in new[] { "dataWindow", "displayWindow" })
            {
                ExrAttribute(bw, window, "box2i", 16);
                bw.Write(0);
                bw.Write(0);
                bw.Write(w - 1);
                bw.Write(h - 1);
            }
            ExrAttribute(bw, "lineOrder", "lineOrder", 1);
            bw.Write((byte)0);
            ExrAttribute(bw, "pixelAspectRatio", "float", 4);
            bw.Write(1f);
            ExrAttribute(bw, "screenWindowCenter", "v2f", 8);
            bw.Write(0f);
            bw.Write(0f);
            ExrAttribute(bw, "screenWindowWidth", "float", 4);
            bw.Write(1f);
            bw.Write((byte)0);
            int lineBytes = w * 2 * channels.Length;
            long first = s.Position + 8L * h;
            for (int line = 0; line < h; line++)
            {
                bw.Write(first + (long)line * (8 + lineBytes));
            }
            for (int line = 0; line < h; line++)
            {
                bw.Write(line);
                bw.Write(lineBytes);
                int row = h - 1 - line;
                foreach (string channel in channels)
                {
                    for (int x = 0; x < w; x++)
                    {
                        Color c = px[row * w + x];
                        float v = channel == "A" ? c.a : channel == "B" ? c.b : channel == "G" ? c.g : c.r;
                        bw.Write((Half)v);
                    }
                }
            }
            bw.Flush();
            return s.ToArray();
        }

        private static void ExrAttribute(BinaryWriter bw, string name, string type, int size)
        {
            bw.Write(Encoding.ASCII.GetBytes(name + "\0" + type + "\0"));
            bw.Write(size);
        }
    }
}
