// Stand-in for the engine's PowerLanguage library: turning a serializable object into a string and back.
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace PowerLanguage
{
    /// <summary>Objects are kept as the Base64 text of their binary serialization.</summary>
    public static class SerializeUtils
    {
        public static string Save(object data)
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, data);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        public static object Load(string data)
        {
            using (var stream = new MemoryStream(Convert.FromBase64String(data)))
                return new BinaryFormatter().Deserialize(stream);
        }
    }
}
