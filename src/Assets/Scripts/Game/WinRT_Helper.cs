/*
 * Serializes an object to XML text with DataContractSerializer and reads it back. Deserialize
 * needs the same type the text was written from.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace WinRT
{
    /// <summary>
    /// Turns serializable data into text and back (DataContractSerializer's XML).
    /// </summary>
    public static class WinRT_Helper
    {
        public static string Serialize(object data)
        {
            var serializer = new DataContractSerializer(data.GetType());
            using (var writer = new StringWriter())
            {
                // The XmlWriter is disposed before ToString so that its buffered XML is flushed
                // into the string.
                using (var xml = XmlWriter.Create(writer))
                {
                    serializer.WriteObject(xml, data);
                }
                return writer.ToString();
            }
        }

        public static object Deserialize(string data, Type type)
        {
            var serializer = new DataContractSerializer(type);
            using (var reader = XmlReader.Create(new StringReader(data)))
            {
                // Returns object, which the caller casts to the type.
                return serializer.ReadObject(reader);
            }
        }
    }
}
