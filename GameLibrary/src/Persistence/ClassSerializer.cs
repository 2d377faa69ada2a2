/*
 * Turns an object into an XML string and back with XmlSerializer, using the declared type T in
 * both directions, so a round trip needs the same T each way.
 */
using System.IO;
using System.Xml.Serialization;

namespace GameLibrary.Persistence
{
    public static class ClassSerializer
    {
        public static string Serialize<T>(T objectToSerialize)
        {
            var serializer = new XmlSerializer(typeof(T));

            using(var writer = new StringWriter())
            {
                serializer.Serialize(writer, objectToSerialize);
                return writer.ToString();
            }
        }

        public static T Deserialize<T>(string objectString)
        {
            var serializer = new XmlSerializer(typeof(T));

            using(var reader = new StringReader(objectString))
            {
                // Malformed XML makes XmlSerializer throw InvalidOperationException.
                return (T)serializer.Deserialize(reader);
            }
        }
    }
}
