/*
 * Deep-copies objects by serializing them with BinaryFormatter into memory and reading them back,
 * so every object the source reaches must be [Serializable].
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace CECommon
{
    public static class ObjectCopier
    {
        static ObjectCopier()
        {
            AppContext.SetSwitch("System.Runtime.Serialization.EnableUnsafeBinaryFormatterSerialization", true);
        }

        // Deep copy of a [Serializable] object
        public static T Clone<T>(T source)
        {
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, source);
                // Rewinds the stream; otherwise Deserialize would start reading at its end.
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}
