/*
 * Serializes with camelCase keys, compact output and null properties left out, and deserializes
 * with the same settings. Reads files as UTF-8 and reads embedded schema resources. Writes content
 * into the temp folder or a chosen debug folder and returns the full path. Validate only checks
 * that the top-level keys an embedded schema lists under "required" are present.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System.IO;
using System.Linq;
using System.Text;
using static SelriVo.Internal.Helpers;

namespace SelriVo.Internal.Handlers
{
    /// <summary>
    /// JSON text and local files of the buffers. Local files go to the user's temp folder, where Receive
    /// also reads the downloads.
    /// </summary>
    internal class JsonHandler : IJsonHandler
    {
        // Compact, camelCase keys: the checksum regexes of ShaHandler expect "checksum" with at most one
        // space after the colon.
        private static readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore,
            Formatting = Formatting.None
        };

        public string ReadJsonFile(string file)
        {
            Check.NotEmpty(file, nameof(file));
            return File.ReadAllText(file, Encoding.UTF8);
        }

        public string ReadEmbeddedJsonFile(string resourceName)
        {
            Check.NotEmpty(resourceName, nameof(resourceName));
            var assembly = typeof(JsonHandler).Assembly;
            // The match is by suffix, because resource names carry a namespace prefix. For
            // example, "Root.Schemas.a.json" ends with "a.json". The first match wins, and First
            // throws when none matches.
            var name = assembly.GetManifestResourceNames().First(n => n.EndsWith(resourceName));
            using (var reader = new StreamReader(assembly.GetManifestResourceStream(name), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        public string CreateTempJsonFile(string content, string file)
        {
            return WriteFile(Path.GetTempPath(), file, Encoding.UTF8.GetBytes(content));
        }

        public string CreateDebugJsonFile(string content, string file, string path)
        {
            // A null or empty path falls back to the temp folder.
            return WriteFile(string.IsNullOrEmpty(path) ? Path.GetTempPath() : path, file, Encoding.UTF8.GetBytes(content));
        }

        public string FileFromByteArray(byte[] content, string file)
        {
            return WriteFile(Path.GetTempPath(), file, content);
        }

        public string Serialize(object toSerialize)
        {
            return JsonConvert.SerializeObject(toSerialize, SerializerSettings);
        }

        public long GetSize(string file)
        {
            return new FileInfo(file).Length;
        }

        public T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, SerializerSettings);
        }

        /// <summary>
        /// The content must be a JSON object holding every key the schema requires.
        /// </summary>
        public bool Validate(string content, string schema)
        {
            // Only the schema's "required" array is used. Types, nested objects and other schema
            // rules are not checked.
            var required = JObject.Parse(ReadEmbeddedJsonFile(schema))["required"].Values<string>();
            // A top-level array or scalar becomes null and fails validation, and malformed text
            // makes Parse throw. A key whose value is JSON null still counts as present, so
            // {"id":null} satisfies "id".
            var json = JToken.Parse(content) as JObject;
            return json != null && required.All(key => json[key] != null);
        }

        private static string WriteFile(string folder, string file, byte[] content)
        {
            Check.NotEmpty(file, nameof(file));
            var path = Path.Combine(folder, file);
            // Any existing file at that path is overwritten.
            File.WriteAllBytes(path, content);
            return path;
        }
    }
}
