using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Utils
{
    /// <summary>
    /// XML files of the game: plain (settings, stages) or byte-encoded (profile files).
    /// </summary>
    public static class Serializer
    {
        public enum EncryptionType
        {
            None,
            Byte
        }

        /// <summary>
        /// Each byte of the UTF-8 XML is XORed with this key in Byte files; the same step decodes.
        /// </summary>
        private const byte ByteKey = 0x5A;

        /// <summary>
        /// Reads a file; throws when it is missing or not a valid T.
        /// </summary>
        public static T Load<T>(string path, EncryptionType encryption)
        {
            var bytes = Transform(File.ReadAllBytes(path), encryption);
            using (var stream = new MemoryStream(bytes))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        /// <summary>
        /// Reads plain XML text (resources).
        /// </summary>
        public static T LoadFromText<T>(string text, EncryptionType encryption)
        {
            using (var reader = new StringReader(text))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        /// <summary>
        /// Writes the object over the file.
        /// </summary>
        public static void Save<T>(T obj, string path, EncryptionType encryption)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new StreamWriter(stream, new UTF8Encoding(false)))
                {
                    new XmlSerializer(typeof(T)).Serialize(writer, obj);
                }

                File.WriteAllBytes(path, Transform(stream.ToArray(), encryption));
            }
        }

        private static byte[] Transform(byte[] bytes, EncryptionType encryption)
        {
            if (encryption == EncryptionType.Byte)
            {
                for (var i = 0; i < bytes.Length; i++)
                {
                    bytes[i] ^= ByteKey;
                }
            }

            return bytes;
        }
    }
}
