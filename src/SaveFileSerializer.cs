using System;
using System.Collections.Generic;
using System.Collections;
using ProtoBuf;
using ProtoBuf.Meta;
#pragma warning disable CS1591, CS0612

public sealed class SaveFileSerializer: TypeModel {
    static void Write(SaveFile value, ProtoWriter dest) {
        if (value.GetType() != typeof(SaveFile)) ThrowUnexpectedSubtype(typeof(SaveFile), value.GetType());
        {
            if (value.stringValues != null) {
                foreach (var pair in value.stringValues) {
                    ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
                    SubItemToken subItemToken = ProtoWriter.StartSubItem(null, dest);
                    Write(pair, dest);
                    ProtoWriter.EndSubItem(subItemToken, dest);
                }
            }
        }
        {
            if (value.intValues != null) {
                foreach (var pair in value.intValues) {
                    ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
                    SubItemToken subItemToken = ProtoWriter.StartSubItem(null, dest);
                    Write(pair, dest);
                    ProtoWriter.EndSubItem(subItemToken, dest);
                }
            }
        }
        ProtoWriter.AppendExtensionData(value, dest);
    }
    static SaveFile Read(SaveFile value, ProtoReader source) {
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
            case 1: {
                if (value == null) {
                    ProtoReader.NoteObject(value = new SaveFile(), source);
                }
                var stringValues = value.stringValues;
                if (stringValues == null) stringValues = new Dictionary<string, string>();
                do {
                    SubItemToken subItemToken = ProtoReader.StartSubItem(source);
                    var pair = Read(default(KeyValuePair<string, string>), source);
                    ProtoReader.EndSubItem(subItemToken, source);
                    ((ICollection<KeyValuePair<string, string>>)stringValues).Add(pair);
                }
                while (source.TryReadFieldHeader(fieldNumber));
                break;
            }
            case 2: {
                if (value == null) {
                    ProtoReader.NoteObject(value = new SaveFile(), source);
                }
                var intValues = value.intValues;
                if (intValues == null) intValues = new Dictionary<string, int>();
                do {
                    SubItemToken subItemToken = ProtoReader.StartSubItem(source);
                    var pair = Read(default(KeyValuePair<string, int>), source);
                    ProtoReader.EndSubItem(subItemToken, source);
                    ((ICollection<KeyValuePair<string, int>>)intValues).Add(pair);
                }
                while (source.TryReadFieldHeader(fieldNumber));
                break;
            }
            default:
                if (value == null) {
                    ProtoReader.NoteObject(value = new SaveFile(), source);
                }
                source.AppendExtensionData(value);
                break;
            }
        }
        if (value == null) {
            ProtoReader.NoteObject(value = new SaveFile(), source);
        }
        return value;
    }

    static void Write(KeyValuePair<string, string> keyValuePair, ProtoWriter dest) {
        string key = keyValuePair.Key;
        if (key != null) {
            ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
            ProtoWriter.WriteString(key, dest);
        }
        string value = keyValuePair.Value;
        if (value != null) {
            ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
            ProtoWriter.WriteString(value, dest);
        }
    }

    static KeyValuePair<string, string> Read(KeyValuePair<string, string> keyValuePair, ProtoReader source) {
        string key = keyValuePair.Key;
        string value = keyValuePair.Value;
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            string text;
            switch (fieldNumber) {
            case 1:
                if ((text = source.ReadString()) != null) key = text;
                break;
            case 2:
                if ((text = source.ReadString()) != null) value = text;
                break;
            default:
                source.SkipField();
                break;
            }
        }
        return new KeyValuePair<string, string>(key, value);
    }

    static void Write(KeyValuePair<string, int> keyValuePair, ProtoWriter dest) {
        string key = keyValuePair.Key;
        if (key != null) {
            ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
            ProtoWriter.WriteString(key, dest);
        }
        ProtoWriter.WriteFieldHeader(2, WireType.Variant, dest);
        ProtoWriter.WriteInt32(keyValuePair.Value, dest);
    }

    static KeyValuePair<string, int> Read(KeyValuePair<string, int> keyValuePair, ProtoReader source) {
        string key = keyValuePair.Key;
        int value = keyValuePair.Value;
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            string text;
            switch (fieldNumber) {
            case 1:
                if ((text = source.ReadString()) != null) key = text;
                break;
            case 2:
                value = source.ReadInt32();
                break;
            default:
                source.SkipField();
                break;
            }
        }
        return new KeyValuePair<string, int>(key, value);
    }

    static readonly System.Type[] knownTypes = new[] {
        typeof(SaveFile),
        typeof(KeyValuePair<string, string>),
        typeof(KeyValuePair<string, int>),
    };

    protected override int GetKeyImpl(System.Type type) {
        return ((IList)knownTypes).IndexOf(type);
    }
    protected override void Serialize(int key, object value, ProtoWriter dest) {
        switch (key) {
        case 0:
            Write((SaveFile)value, dest);
            break;
        case 1:
            Write((KeyValuePair<string, string>)value, dest);
            break;
        case 2:
            Write((KeyValuePair<string, int>)value, dest);
            break;
        }
    }
    protected override object Deserialize(int key, object value, ProtoReader source) {
        switch (key) {
        case 0:
            return Read((SaveFile)value, source);
        case 1:
            return (value == null) ? Read(default(KeyValuePair<string, string>), source) : Read((KeyValuePair<string, string>)value, source);
        case 2:
            return (value == null) ? Read(default(KeyValuePair<string, int>), source) : Read((KeyValuePair<string, int>)value, source);
        }
        return null;
    }

    public SaveFileSerializer()
    {
    }
}
