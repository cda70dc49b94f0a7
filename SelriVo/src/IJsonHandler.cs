/*
 * Declares JSON reading, writing of temporary and debug files, serialization, generic
 * deserialization, file size lookup and schema validation.
 */
using Newtonsoft.Json;

namespace SelriVo
{
    public interface IJsonHandler
    {
        string ReadJsonFile(string file);
        string ReadEmbeddedJsonFile(string resourceName);
        string CreateTempJsonFile(string content, string file);
        string CreateDebugJsonFile(string content, string file, string path);
        /// <summary>
        /// AbstractBuffer uses the returned string as a local path, which it later passes to
        /// GetSize and File.Delete.
        /// </summary>
        string FileFromByteArray(byte[] content, string file);
        string Serialize(object toSerialize);
        long GetSize(string file);
        T Deserialize<T>(string json);
        bool Validate(string content, string schema);
    }
}
