/*
 * Writes each frame from a single input to a PNG, JPEG or EXR file. BeginRecording runs base setup
 * and then creates the destination folder, which later file writes rely on. For each frame,
 * RecordFrame gets a Texture2D in one of two ways: the screen-capture input supplies its image
 * directly, and any other input is read back from its output render texture. It converts the
 * pixels to a texture format suited to the encoder, encodes them, and frees any temporary texture.
 * It then writes the bytes under a name built from the session, frame count and image size.
 */
using System;
using System.IO;
using UnityEngine.Recorder.Input;

namespace UnityEngine.Recorder
{
    /// <summary>
    /// ImageRecorder is responsible for serializing an image to PNG, JPEG or EXR file.
    /// </summary>
    [Recorder(typeof(ImageRecorderSettings), "Video", "Unity/Image sequence")]
    public class ImageRecorder : GenericRecorder<ImageRecorderSettings>
    {
        /// <summary>
        /// Constructs a ImageRecorder instance.
        /// </summary>
        public ImageRecorder() { }

        /// <summary>
        /// Called when the Recorder begins a new Recording Session.
        /// </summary>
        /// <param name="session">Context of the new Recording Session.</param>
        /// <returns>True if the recorder is able to record.</returns>
        public override bool BeginRecording(RecordingSession session)
        {
            // If base setup fails, no folder is created and the recorder reports that it cannot
            // record.
            if (!base.BeginRecording(session))
                return false;
            
            // Created once per session so every frame's write can assume the folder exists.
            m_Settings.m_DestinationPath.CreateDirectory();

            return true;
        }

        /// <summary>
        /// Encodes the most recent frame rendered to the specified file.
        /// </summary>
        /// <param name="session">Context of the current recording session for which the need to record a frame.</param>
        public override void RecordFrame(RecordingSession session)
        {
            // Exactly one input is supported; zero or several inputs throw on every frame.
            if (m_Inputs.Count != 1)
                throw new Exception("Unsupported number of sources");

            Texture2D imageSource = null;

            // Screen capture already holds a CPU-side Texture2D, so no render-texture readback is
            // needed.
            if (m_Inputs[0] is ScreenCaptureInput)
            {
                imageSource = ((ScreenCaptureInput)m_Inputs[0]).image;
                
                if (m_Settings.m_OutputFormat == PNGRecordeOutputFormat.EXR)
                {
                    // For EXR, the pixels are copied into a new float texture of the same size
                    // before encoding.
                    var exrImage = new Texture2D(imageSource.width, imageSource.height, TextureFormat.RGBAFloat, false);
                    exrImage.SetPixels(imageSource.GetPixels());
                    imageSource = exrImage;
                }
                else if (m_Settings.m_OutputFormat == PNGRecordeOutputFormat.PNG)
                {
                    // For PNG, the copy into RGB24 drops alpha; JPEG uses the captured image
                    // unchanged.
                    var rgb24Image = new Texture2D(imageSource.width, imageSource.height, TextureFormat.RGB24, false);
                    rgb24Image.SetPixels(imageSource.GetPixels());
                    imageSource = rgb24Image;
                }
            }
            else
            {
                // Any input other than screen capture is treated as a render-texture input;
                // another type makes this cast throw.
                var srcTexture = (BaseRenderTextureInput)m_Inputs[0];
                var rtWidth = srcTexture.outputRT.width;
                var rtHeight = srcTexture.outputRT.height;

                imageSource = new Texture2D(rtWidth,
                    rtHeight,
                    m_Settings.m_OutputFormat == PNGRecordeOutputFormat.EXR ? TextureFormat.RGBAFloat : TextureFormat.RGBA32,
                    false);

                // ReadPixels reads from the active render texture, so the output texture is made
                // active for the read and the previous one is restored afterwards.
                var currentRT = RenderTexture.active;
                RenderTexture.active = srcTexture.outputRT;
                imageSource.ReadPixels(new Rect(0, 0, rtWidth, rtHeight), 0, 0, false);
                imageSource.Apply();
                RenderTexture.active = currentRT;
            }

            byte[] bytes;
            string extension;

            // Chooses the encoder and the file extension together, so they always match; an
            // unknown format throws before any file is written.
            switch (m_Settings.m_OutputFormat)
            {
                case PNGRecordeOutputFormat.PNG:
                    bytes = imageSource.EncodeToPNG();
                    extension = "png";
                    break;
                case PNGRecordeOutputFormat.JPEG:
                    bytes = imageSource.EncodeToJPG();
                    extension = "jpg";
                    break;
                case PNGRecordeOutputFormat.EXR:
                    bytes = imageSource.EncodeToEXR();
                    extension = "exr";
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // In all cases but ImageRecorderSettings.OutputFormat.JPEG + ScreenCaptureInput combination we will have to
            // delete textures that do not refer to Recorders' internal "data-staging" buffers.
            if (m_Inputs[0] is BaseRenderTextureInput ||
                m_Settings.m_OutputFormat != PNGRecordeOutputFormat.JPEG)
                UnityHelpers.Destroy(imageSource, false);

            // The file name combines the session, the frame counter, the image width and height,
            // and the extension chosen above.
            var relativeFilename = m_Settings.m_BaseFileName.BuildFileName(session, recordedFramesCount, imageSource.width, imageSource.height, extension);

            var fullPath = Path.Combine(m_Settings.m_DestinationPath.GetFullPath(), relativeFilename);

            // WriteAllBytes replaces any existing file with the same name.
            File.WriteAllBytes(fullPath, bytes);
        }
    }
}
