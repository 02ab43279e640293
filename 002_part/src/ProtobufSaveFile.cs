/*
 * The namespace of the save file's protobuf schema, which SaveFileSerializer imports. It holds the
 * field numbers of SaveFile's two tables, which SaveFile's attributes name and the serializer
 * writes as literals. SaveFile itself stays in the global namespace because SaveGame uses it
 * without this import.
 */
namespace ProtobufSaveFile
{
    public static class SaveFileFields
    {
        public const int StringValues = 1;
        public const int IntValues = 2;
    }
}
