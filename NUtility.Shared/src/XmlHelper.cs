/*
 * Serializes objects to XML strings and files and back with XmlSerializer, keeping one serializer
 * per type in a locked dictionary. Saving runs GetXml, then an optional IXmlSaveStrategy rewrite,
 * then NFileHelper.TrySaveFile. Loading reads the text through NFileHelper.TryReadAllText, applies
 * an optional IXmlConversionStrategy rewrite, and then deserializes. The static constructor gives
 * DefaultNamespaces an empty prefix and namespace. Passing that to the serializer keeps the usual
 * xsi and xsd declarations off the root element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using NUtility.Shared.Logging;

namespace NUtility.Shared
{
    public interface IXmlConversionStrategy
    {
        string Convert(string xml);
    }

    public interface IXmlSaveStrategy
    {
        string Convert(string xml);
    }

    public static class XmlHelper
    {
        /// <summary>
        /// Serializers are reused because building an XmlSerializer for a type is costly.
        /// </summary>
        private static readonly Dictionary<Type, XmlSerializer> _serializers = new Dictionary<Type, XmlSerializer>();

        /// <summary>
        /// This field is public and mutable. Setting it to null makes GetXml call the Serialize
        /// overload without namespaces.
        /// </summary>
        public static XmlSerializerNamespaces DefaultNamespaces = new XmlSerializerNamespaces();

        /// <summary>
        /// The XML declaration is left out. CheckCharacters false means characters that are invalid
        /// in XML are not rejected while writing.
        /// </summary>
        public static readonly XmlWriterSettings IndentSettings = new XmlWriterSettings
        {
            OmitXmlDeclaration = true,
            CloseOutput = true,
            Indent = true,
            NewLineOnAttributes = true,
            IndentChars = " ",
            Encoding = new UTF8Encoding(false),
            CheckCharacters = false
        };

        public static readonly XmlWriterSettings NoIndentSettings = new XmlWriterSettings
        {
            OmitXmlDeclaration = true,
            CloseOutput = true,
            Indent = false,
            NewLineOnAttributes = false,
            Encoding = new UTF8Encoding(false),
            CheckCharacters = false
        };

        static XmlHelper()
        {
            DefaultNamespaces.Add(String.Empty, String.Empty);
        }

        public static string GetXml<T>(T obj, bool indent) where T : class
        {
            var sb = new StringBuilder(10240);
            // Disposing the writer flushes its buffered output into sb. That is why sb.ToString is
            // read only after the using block ends.
            using (XmlWriter xw = GetWriter(sb, indent))
            {
                XmlSerializer xs = GetXmlSerializer<T>();
                if (DefaultNamespaces != null)
                {
                    xs.Serialize(xw, obj, DefaultNamespaces);
                }
                else
                {
                    xs.Serialize(xw, obj);
                }
            }
            return sb.ToString();
        }

        private static XmlWriter GetWriter(StringBuilder sb, bool indent)
        {
            XmlWriterSettings settings = indent ? IndentSettings : NoIndentSettings;
            return XmlWriter.Create(sb, settings);
        }

        /// <summary>
        /// The conversion runs on the raw text before parsing, so it can rewrite the XML into a
        /// shape the serializer for T accepts. Malformed XML makes Deserialize throw
        /// InvalidOperationException.
        /// </summary>
        public static T LoadFromXml<T>(string xml, IXmlConversionStrategy conversion = null) where T : class
        {
            if (conversion != null)
            {
                xml = conversion.Convert(xml);
            }

            using (TextReader reader = new StringReader(xml))
            {
                XmlSerializer serializer = GetXmlSerializer<T>();
                return (T)serializer.Deserialize(reader);
            }
        }

        private static XmlSerializer GetXmlSerializer<T>()
        {
            XmlSerializer serializer;
            // The lock covers both the lookup and the construction, so two threads never build
            // serializers for the same type. Other types wait while one is being built.
            lock (_serializers)
            {
                Type type = typeof(T);
                if (_serializers.TryGetValue(type, out serializer))
                {
                    return serializer;
                }
                
                serializer = new XmlSerializer(type);
                _serializers[type] = serializer;
            }
            return serializer;
        }

        /// <summary>
        /// The steps run in order: serialize, optionally rewrite, then save. The async flag and
        /// logger are passed unchanged to NFileHelper.TrySaveFile.
        /// </summary>
        public static void SaveToFile<T>(IBraratorLogger logger, T value, bool indent, string filePath, bool async, IXmlSaveStrategy conversion = null) where T : class
        {
            string xml = GetXml(value, indent);
            if (conversion != null)
            {
                xml = conversion.Convert(xml);
            }
            NFileHelper.TrySaveFile(logger, filePath, xml, async);
        }

        /// <summary>
        /// Returns null when the file does not exist. File.Exists also returns false for a null or
        /// empty path.
        /// </summary>
        public static T LoadFromFile<T>(string filePath, IXmlConversionStrategy conversion = null) where T : class
        {
            if (!File.Exists(filePath))
            {
                return null;
            }

            // The read is given a null logger.
            string text = NFileHelper.TryReadAllText(null, filePath);
            return LoadFromXml<T>(text, conversion);
        }
    }
}
