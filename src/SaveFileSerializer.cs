using System;
using System.Collections.Generic;
using System.Collections;
using ProtoBuf;
using ProtoBuf.Meta;
#pragma warning disable CS1591, CS0612
using ProtobufSaveFile;

public sealed class SaveFileSerializer: TypeModel {
    static void Write(SaveFile value, ProtoWriter dest) {
        if (((object)value).GetType() != typeof(SaveFile)) ThrowUnexpectedSubtype(typeof(SaveFile), ((object)value).GetType());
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
        ProtoWriter.AppendExtensionData((IExtensible)value, dest);
    }
    static SaveFile Read(SaveFile value, ProtoReader source) {
        int num;
        while ((num = source.ReadFieldHeader()) > 0) {
            switch (num) {
            case 1: {
                if ((object)value == null) {
                    SaveFile object2;
                    ProtoReader.NoteObject(object2 = new SaveFile(), source);
                    value = object2;
                }
                var tmp = value.stringValues;
                if (tmp == null) tmp = new Dictionary<string, string>();
                var field1 = source.FieldNumber;
                do {
                    SubItemToken subItemToken = ProtoReader.StartSubItem(source);
                    var pair = Read(default(KeyValuePair<string, string>), source);
                    ProtoReader.EndSubItem(subItemToken, source);
                    ((ICollection<KeyValuePair<string, string>>)tmp).Add(pair);
                }
                while (source.TryReadFieldHeader(field1));
                break;
            }
            case 2: {
                if ((object)value == null) {
                    SaveFile object3;
                    ProtoReader.NoteObject(object3 = new SaveFile(), source);
                    value = object3;
                }
                var tmp = value.intValues;
                if (tmp == null) tmp = new Dictionary<string, int>();
                var field2 = source.FieldNumber;
                do {
                    SubItemToken subItemToken = ProtoReader.StartSubItem(source);
                    var pair = Read(default(KeyValuePair<string, int>), source);
                    ProtoReader.EndSubItem(subItemToken, source);
                    ((ICollection<KeyValuePair<string, int>>)tmp).Add(pair);
                }
                while (source.TryReadFieldHeader(field2));
                break;
            }
            default:
                if ((object)value == null) {
                    SaveFile value2;
                    ProtoReader.NoteObject(value2 = new SaveFile(), source);
                    value = value2;
                }
                source.AppendExtensionData((IExtensible)value);
                break;
            }
        }
        if ((object)value == null) {
            SaveFile value3;
            ProtoReader.NoteObject(value3 = new SaveFile(), source);
            value = value3;
        }
        return value;
    }

    static void Write(KeyValuePair<string, string> keyValuePair, ProtoWriter dest) {
        string value = keyValuePair.Key;
        if (value != null) {
            ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
            ProtoWriter.WriteString(value, dest);
        }
        string value2 = keyValuePair.Value;
        if (value2 != null) {
            ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
            ProtoWriter.WriteString(value2, dest);
        }
    }

    static KeyValuePair<string, string> Read(KeyValuePair<string, string> keyValuePair, ProtoReader source) {
        string key = keyValuePair.Key;
        string value = keyValuePair.Value;
        int num;
        while ((num = source.ReadFieldHeader()) > 0) {
            string value2;
            switch (num) {
            case 1:
                if ((value2 = source.ReadString()) != null) key = value2;
                break;
            case 2:
                if ((value2 = source.ReadString()) != null) value = value2;
                break;
            default:
                source.SkipField();
                break;
            }
        }
        keyValuePair = new KeyValuePair<string, string>(key, value);
        return keyValuePair;
    }

    static void Write(KeyValuePair<string, int> keyValuePair, ProtoWriter dest) {
        string value = keyValuePair.Key;
        if (value != null) {
            ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
            ProtoWriter.WriteString(value, dest);
        }
        int value2 = keyValuePair.Value;
        ProtoWriter.WriteFieldHeader(2, WireType.Variant, dest);
        ProtoWriter.WriteInt32(value2, dest);
    }

    static KeyValuePair<string, int> Read(KeyValuePair<string, int> keyValuePair, ProtoReader source) {
        string key = keyValuePair.Key;
        int value = keyValuePair.Value;
        int num;
        while ((num = source.ReadFieldHeader()) > 0) {
            string text;
            switch (num) {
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
        keyValuePair = new KeyValuePair<string, int>(key, value);
        return keyValuePair;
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
