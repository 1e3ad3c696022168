using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Common
{
    /// <summary>
    /// XmlSerializer shortcuts shared by the XML files beside a test (TestInfo.xml, Step.xml,
    /// NdaxConfig.xml, ...). Files are UTF-8, indented, without namespace declarations.
    /// </summary>
    internal static class XmlHelper
    {
        private static readonly Dictionary<Type, XmlSerializer> _serializers = new Dictionary<Type, XmlSerializer>();

        /// <summary>
        /// The serializer of type t. Nested public types of this library get the XML type name
        /// "Owner.Name", because many share a name (the enums DevType.type, StepType.type, ...).
        /// </summary>
        public static XmlSerializer GetSerializer(Type t)
        {
            lock (_serializers)
            {
                XmlSerializer serializer;
                if (!_serializers.TryGetValue(t, out serializer))
                {
                    var overrides = new XmlAttributeOverrides();
                    foreach (Type nested in typeof(XmlHelper).Assembly.GetTypes().Where(n => n.IsNestedPublic && !n.IsGenericType))
                    {
                        overrides.Add(nested, new XmlAttributes { XmlType = new XmlTypeAttribute(nested.DeclaringType.Name + "." + nested.Name) });
                    }
                    serializer = new XmlSerializer(t, overrides);
                    _serializers[t] = serializer;
                }
                return serializer;
            }
        }

        public static string Serialize<T>(T obj)
        {
            var settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            var ns = new XmlSerializerNamespaces();
            ns.Add(string.Empty, string.Empty);
            using (var ms = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(ms, settings))
                {
                    GetSerializer(typeof(T)).Serialize(writer, obj, ns);
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        public static T Deserialize<T>(string xml) where T : class
        {
            using (var reader = new StringReader(xml))
            {
                return (T)GetSerializer(typeof(T)).Deserialize(reader);
            }
        }

        /// <summary>
        /// The object in the file; null when the file is missing, and null with an error logged
        /// when it cannot be read.
        /// </summary>
        public static T LoadFile<T>(string strPath) where T : class
        {
            if (string.IsNullOrWhiteSpace(strPath) || !File.Exists(strPath))
            {
                return null;
            }
            try
            {
                return Deserialize<T>(File.ReadAllText(strPath, Encoding.UTF8));
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("{0}: {1}", strPath, ex));
                return null;
            }
        }
    }
}
