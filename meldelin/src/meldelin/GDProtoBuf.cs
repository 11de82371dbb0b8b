/*
 * Static wrapper around one shared gdserializer: Serialize writes an object to a stream, and
 * Deserialize reads one back as the requested type.
 */
using System.IO;

using gdserializer;

namespace meldelin
{
    class GDProtoBuf
    {
        private static gdserializer.gdserializer gdserializer = new gdserializer.gdserializer();

        static public void Serialize<T>(Stream destination, T instance)
        {
            gdserializer.Serialize(destination, instance);
        }

        static public T Deserialize<T>(Stream source)
        {
            return (T)gdserializer.Deserialize(source, null, typeof(T));
        }

    }
}
