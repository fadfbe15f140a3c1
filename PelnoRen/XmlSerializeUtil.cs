/*
 * Converts between objects of a caller-given type and XML, reading from a string or stream and
 * writing to a string. Each call builds its own XmlSerializer, so calls share no state.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace PelnoRen
{
    class XmlSerializeUtil
    {
        /**//// <summary>
        /// XML反序列化。把xml内容反序列化为对象。

        /// </summary>
        /// <param name="type"></param>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static object Deserialize(Type type, string xml)
        {
            // The reader is disposed once deserialization returns or throws.
            using (StringReader sr = new StringReader(xml))
            {
                XmlSerializer xmldes = new XmlSerializer(type);
                return xmldes.Deserialize(sr);
            }
        }

        /**//// <summary>
        /// XML反序列化。把流反序列化为对象。

        /// </summary>
        /// <param name="type"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static object Deserialize(Type type, Stream stream)
        {
            // Reading starts at the stream's current position, and the stream is left open for the
            // caller.
            XmlSerializer xmldes = new XmlSerializer(type);
            return xmldes.Deserialize(stream);
        }

        /**//// <summary>
        /// XML序列化。把Object序列化为字符串。

        /// </summary>
        /// <param name="type"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string Serializer(Type type, object obj)
        {
            string strXml = "";
            try
            {
                MemoryStream memoryStream = new MemoryStream();
                XmlSerializer xs = new XmlSerializer(type);
                xs.Serialize(memoryStream, obj);
                // Serializing leaves the position at the end; rewinding lets ReadToEnd return the
                // whole document rather than nothing.
                memoryStream.Position = 0;
                StreamReader sr = new StreamReader(memoryStream);
                strXml = sr.ReadToEnd();

                sr.Dispose();
                memoryStream.Dispose();
            }
            catch (Exception)
            {

            }
            // Still the empty initial value if any step above threw, since the catch discards the
            // exception.
            return strXml;
        }
    }
}
