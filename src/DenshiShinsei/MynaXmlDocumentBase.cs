/*
 * Loads an XML template from a resource embedded in a shared assembly under the common application
 * data folder, and offers helpers to build or edit XML in the current Document. Load picks a
 * "Before" or "After" variant of the resource by comparing a date, which a config file can
 * override, with the resource's RecordDate. Derived classes supply ResourceName. Load is the only
 * code here that creates NsManager, so SetString's namespace-qualified XPath needs Load to run
 * first. InitializeDocument instead starts an empty document with only a UTF-8 declaration, for
 * building XML from scratch, and leaves NsManager as it was.
 */
using TORMETO.BaseFramework;
using System;
using System.IO;
using System.Linq;
using System.Resources;
using System.Xml;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// XMLファイルのベースクラス
    /// </summary>
    internal abstract class MynaXmlDocumentBase
    {
        /// <summary>
        /// 名前空間：http://soap.sforce.com/2006/04/metadata
        /// </summary>
        protected const string NamespaceURIMd = "http://soap.sforce.com/2006/04/metadata";

        /// <summary>
        /// XMLドキュメントのプロパティ
        /// </summary>
        protected XmlDocument Document { get; private set; }

        /// <summary>
        /// 名前空間マネージャのプロパティ
        /// </summary>
        protected XmlNamespaceManager NsManager { get; set; }

        /// <summary>
        /// リソース名のプロパティ
        /// </summary>
        protected virtual string ResourceName { get; }

        /// <summary>
        /// XMLファイルを読み込みます
        /// </summary>
        /// <param name="today">読み込み対象の当日日付</param>
        /// <returns><see cref="BusinessResult"/></returns>
        public BusinessResult Load(IntDate today)
        {
            // The result is never filled in; failures surface as exceptions, not as entries in
            // this object.
            BusinessResult result = new BusinessResult();

            // XMLドキュメント準備
            this.Document = new XmlDocument();

            // dllファイルパス
            var now = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // The DLL is looked up at
            // CommonApplicationData\TORMETO\Shared\TORMETO.MynaInputForm.dll, independent of where
            // this program runs from.
            var filePath = Path.Combine(now, "TORMETO", "Shared", "TORMETO.MynaInputForm.dll");

            if (!File.Exists(filePath))
            {
                // A missing DLL throws instead of returning a failed result, so callers must
                // handle TormetoFileIOException.
                throw new TormetoFileIOException("以下のファイルが存在しません。" + Environment.NewLine + filePath);
            }

            // configファイルパス
            var configFilePath = filePath + ".config";
            // The config file is optional; without it the caller's date is used unchanged.
            if (File.Exists(configFilePath))
            {
                // configファイルの値取得
                XmlConfigReader configReader = XmlConfigReader.FromFilePath(configFilePath);

                try
                {
                    // An absent or empty TestMachineDate key leaves today as passed in.
                    string testMachienDate = configReader.GetString("TestMachineDate", string.Empty);
                    if (!string.IsNullOrEmpty(testMachienDate))
                    {
                        // The value is parsed as a plain integer and handed to IntDate;
                        // non-numeric text throws here and is rewrapped below with the config
                        // path.
                        today = new IntDate(int.Parse(testMachienDate));
                    }
                }
                catch (Exception e)
                {
                    // The original exception is kept as the inner exception, so the parse failure
                    // detail is not lost.
                    throw new InvalidOperationException(
                        "テスト用マシン日付が不正です。yyyyMMdd形式で指定してください。" +
                        Environment.NewLine + configFilePath, e);
                }
            }

            // dllの値取得
            var loadAssembly = System.Reflection.Assembly.LoadFrom(filePath);
            // Only the first manifest resource of the assembly is used; its ".resources" suffix is
            // removed because ResourceManager expects the base name.
            var setting = new ResourceManager(loadAssembly.GetManifestResourceNames()[0].Replace(".resources", string.Empty), loadAssembly);
            // The cast throws if RecordDate is missing or is not a DateTime.
            var recordDate = (DateTime)setting.GetObject("RecordDate");
            // A date strictly before RecordDate selects "Before" + ResourceName; the same day or
            // later selects "After". For example, with ResourceName "X" the key is "BeforeX" or
            // "AfterX".
            var resourceName = (today < (IntDate)recordDate ? "Before" : "After") + this.ResourceName;
            var resourceString = setting.GetString(resourceName);

            // XMLドキュメントの読み込み
            this.Document.LoadXml(resourceString);
            // 名前空間マネージャ作成
            this.NsManager = new XmlNamespaceManager(this.Document.NameTable);
            // The "md" prefix registered here is what XPath expressions passed to SetString must
            // use for the metadata namespace.
            NsManager.AddNamespace("md", NamespaceURIMd);

            return result;
        }

        /// <summary>
        /// ドキュメントのinit
        /// </summary>
        protected void InitializeDocument()
        {
            // XMLドキュメント準備
            this.Document = new XmlDocument();
            // Encodingを指定してXml宣言の作成
            this.Document.AppendChild(this.Document.CreateXmlDeclaration("1.0", "UTF-8", string.Empty));
        }

        /// <summary>
        /// 項目の指定文字数以上を指定文字数までで切り捨てて返す
        /// </summary>
        /// <param name="value">切り捨て対象値</param>
        /// <param name="limitLength">指定文字数</param>
        /// <returns>切り捨て後文字列</returns>
        protected static string GetSubstringOverLength(string value, int limitLength)
        {
            // Length counts UTF-16 characters; for example ("ABCDE", 3) returns "ABC", and a
            // shorter value is returned unchanged.
            if (value.Length > limitLength)
            {
                value = value.Substring(0, limitLength);
            }

            return value;
        }

        /// <summary>
        /// 合計長を超過する部分の文字列を返す
        /// </summary>
        /// <param name="value">対象値</param>
        /// <param name="limitLength">指定文字数</param>
        /// <param name="args">部分文字切り捨て対象外の文字列</param>
        /// <returns>合計長を超過する部分の文字列</returns>
        protected static string GetSubstringOverTotalLength(string value, int limitLength, params string[] args)
        {
            // The other strings' lengths are reserved first. Example: limit 10 with args "ab" and
            // "cde" totals 5, so value is cut to 5 characters; if args already reach 10, the
            // result is empty.
            int argsTotalLength = args.Sum(arg => arg.Length);
            if (argsTotalLength >= limitLength)
            {
                return string.Empty;
            }

            return GetSubstringOverLength(value, limitLength - argsTotalLength);
        }

        /// <summary>
        /// 子ノードの追加
        /// </summary>
        /// <param name="parent">親ノード</param>
        /// <param name="name">ノード名</param>
        /// <param name="value">値</param>
        /// <param name="nameSpace">名前空間</param>
        /// <returns>追加したノード</returns>
        protected XmlNode AppendChild(XmlNode parent, string name, string value = null, string nameSpace = null)
        {
            // A null or empty nameSpace creates the element with no namespace; otherwise it is
            // created in the given namespace URI.
            var xmlElement = string.IsNullOrEmpty(nameSpace) ? this.Document.CreateElement(name) : this.Document.CreateElement(name, nameSpace);
            parent.AppendChild(xmlElement);
            // A null or empty value leaves the element with no text content at all.
            if (!string.IsNullOrEmpty(value))
            {
                xmlElement.InnerText = value;
            }

            return xmlElement;
        }

        /// <summary>
        /// 属性の追加
        /// </summary>
        /// <param name="node">ノード</param>
        /// <param name="name">属性名</param>
        /// <param name="value">属性値</param>
        /// <returns>追加した属性</returns>
        protected XmlAttribute AppendAttribute(XmlNode node, string name, string value)
        {
            var xmlAttribute = this.Document.CreateAttribute(name);
            node.Attributes.Append(xmlAttribute);
            xmlAttribute.Value = value;

            return xmlAttribute;
        }

        /// <summary>
        /// 文字列のセットを行います
        /// </summary>
        /// <param name="parent">親ノード</param>
        /// <param name="xpath">xpath</param>
        /// <param name="value">文字列</param>
        protected void SetString(XmlNode parent, string xpath, string value)
        {
            // An empty value keeps the node's existing text rather than clearing it.
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            else
            {
                // Relies on NsManager, which Load sets up.
                XmlNode selectNode = parent.SelectSingleNode(xpath, this.NsManager);
                if (selectNode == null)
                {
                    // A path that matches nothing is ignored silently, so a wrong XPath produces
                    // no error.
                    return;
                }
                
                selectNode.InnerText = value;
            }
        }

        /// <summary>
        /// 属性値のセットを行います
        /// </summary>
        /// <param name="node">ノード</param>
        /// <param name="name">属性名</param>
        /// <param name="value">属性値</param>
        protected void SetAttribute(XmlNode node, string name, string value)
        {
            // Only an existing attribute is updated; a missing one is not created, which
            // AppendAttribute must do instead.
            XmlNode setNode = node.Attributes.GetNamedItem(name);
            if (setNode == null)
            {
                return;
            }

            setNode.Value = value;
        }

        /// <summary>
        /// 属性値の取得を行います
        /// </summary>
        /// <param name="node">ノード</param>
        /// <param name="name">属性名</param>
        /// <returns>属性値</returns>
        protected string GetAttribute(XmlNode node, string name)
        {
            XmlNode getNode = node.Attributes.GetNamedItem(name);
            if (getNode == null)
            {
                // A missing attribute yields the same empty string as an attribute whose value is
                // empty.
                return string.Empty;
            }

            return getNode.Value;
        }
    }
}
