using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace calbeBex.Utilities
{
    /// <summary>
    /// XML serialisation of the engine's objects: no declaration and no namespace attributes, so
    /// the root reads as a bare tag such as &lt;ResourceObjectFilePath&gt;.
    /// </summary>
    internal static class ObjectUtils
    {
        internal static string serialize<T>(T obj)
        {
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            namespaces.Add("", "");
            using (StringWriter writer = new StringWriter())
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(writer, new XmlWriterSettings { OmitXmlDeclaration = true }))
                {
                    new XmlSerializer(obj.GetType()).Serialize(xmlWriter, obj, namespaces);
                }
                return writer.ToString();
            }
        }

        internal static object deserialize(string xml, Type type)
        {
            using (StringReader reader = new StringReader(xml))
            {
                return new XmlSerializer(type).Deserialize(reader);
            }
        }

        internal static T Clone<T>(T obj)
        {
            return (T)deserialize(serialize(obj), obj.GetType());
        }
    }
}
