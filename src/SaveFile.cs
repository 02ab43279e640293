/*
 * The save file as it goes to disk: every saved string and int by key. SaveFileSerializer writes
 * and reads it as protobuf, stringValues as field 1 and intValues as field 2, each entry a
 * key/value message. Unknown fields read from a newer file are kept as extension data and written
 * back. Both tables exist from construction, since SaveGame fills them straight away and the
 * serializer reads into them without replacing them.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public class SaveFile : IExtensible
{
    [ProtoMember(1)]
    public Dictionary<string, string> stringValues;

    [ProtoMember(2)]
    public Dictionary<string, int> intValues;

    private IExtension extensionData;

    public SaveFile()
    {
        stringValues = new Dictionary<string, string>();
        intValues = new Dictionary<string, int>();
    }

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
        return Extensible.GetExtensionObject(ref extensionData, createIfMissing);
    }
}
