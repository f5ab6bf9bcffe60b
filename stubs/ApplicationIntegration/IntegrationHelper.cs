// Stand-in for TORMETO.BaseFramework.IntegrationHelper of the maker's framework: the XML form in which entities and
// conditions travel to an integrated application and back (XmlSerializer).
using System.IO;
using System.Xml.Serialization;

namespace TORMETO.BaseFramework
{
    /// <summary>連携で送受信するエンティティの XML 変換。</summary>
    public static partial class IntegrationHelper
    {
        /// <summary>エンティティを XML にします。null は空文字列です。</summary>
        public static string SerializeToXml<T>(T entity)
        {
            if (entity == null)
            {
                return string.Empty;
            }
            using (var writer = new StringWriter())
            {
                new XmlSerializer(entity.GetType()).Serialize(writer, entity);
                return writer.ToString();
            }
        }

        /// <summary>XML をエンティティに戻します。空の XML は既定値です。</summary>
        public static T DeserializeFromXml<T>(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return default(T);
            }
            using (var reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
