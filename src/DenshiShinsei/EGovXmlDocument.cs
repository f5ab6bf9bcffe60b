/*
 * Base for the request and response XML wrappers in this namespace; it owns one XmlDocument and
 * offers helpers to append elements, sign them and read values by XPath. Request builders call the
 * parameterless InitializeDocument, append DataRoot and ApplData, optionally call Sign, then read
 * OuterXml. Response readers pass the received document to InitializeDocument(XmlDocument), call
 * RetrieveResult to copy an error code into a BusinessResult, then call RetrieveApplData, which
 * derived classes override to fill their entity. Document stays null until one of the two
 * InitializeDocument overloads runs.
 */
namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    using TORMETO.BaseFramework;
    using TORMETO.Pay.BusinessEntity.Master;
    using TORMETO.Pay.Tools;
    using System;
    using System.Globalization;
    using System.Net;
    using System.Security.Cryptography.X509Certificates;
    using System.Security.Cryptography.Xml;
    using System.Xml;

    /// <summary>
    /// XMLドキュメントを作成するためのユーティリティクラス。
    /// クラス化しようかと思いましたが、メソッドを呼び出す側の
    /// 記述量の増減が大体同じだったので見送りました。
    /// </summary>
    internal abstract class EGovXmlDocument
    {
        /// <summary>
        /// 返却されるXMLドキュメントの結果コードがエラーを表す
        /// ことを示します。
        /// </summary>
        public const int ResultErrorCode = 1;

        /// <summary>
        /// XMLドキュメントの取得に成功した場合に返される
        /// HttpStatusCodeを取得します。
        /// </summary>
        public virtual HttpStatusCode ResponseSuccessCode
        {
            get
            {
                // Derived classes override this when the service answers with another status, as
                // EGovUserIdXmlDocument does with 201 Created.
                return HttpStatusCode.OK;
            }
        }

        /// <summary>
        /// エラーファイル名。
        /// ファイルを取得するWebサービス以外のためここでは何もしないが
        /// 共通処理化のため簡易的に作成した。
        /// </summary>
        public virtual string ErrorFileName
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// エラーファイルのバイト配列です。
        /// ファイルを取得するWebサービス以外のためここでは何もしないが
        /// 共通処理化のため簡易的に作成した。
        /// </summary>
        public virtual byte[] ErrorFile
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// XMLドキュメントです。
        /// </summary>
        protected XmlDocument Document
        {
            get;
            private set;
        }

        public string OuterXml
        {
            get
            {
                // Throws NullReferenceException if read before either InitializeDocument overload
                // has run.
                return this.Document.OuterXml;
            }
        }

        public void InitializeDocument(XmlDocument xmlDocument)
        {
            // Used for responses: the given document is kept by reference, and all later reads run
            // against it.
            this.Document = xmlDocument;
        }

        /// <summary>
        /// ドキュメントを初期化します。
        /// </summary>
        protected void InitializeDocument()
        {
            // Replaces any previous document, so each body build starts empty with a version 1.0,
            // UTF-8 declaration and no standalone attribute.
            this.Document = new XmlDocument();
            XmlDeclaration declaration = this.Document.CreateXmlDeclaration("1.0", "UTF-8", string.Empty);
            this.Document.AppendChild(declaration);
        }

        /// <summary>
        /// レスポンスドキュメントの結果コードをチェックし、エラーの場合はエラー情報を設定します。
        /// </summary>
        /// <param name="businessResult">ビジネス実行結果</param>
        public void RetrieveResult(BusinessResult businessResult)
        {
            var resultCode = this.GetString("DataRoot/Result/Code");
            // Only code 1 is recorded as an error. An absent or empty Code, or any other number
            // such as 0, leaves businessResult untouched, while non-numeric text makes int.Parse
            // throw.
            if (!string.IsNullOrEmpty(resultCode) && int.Parse(resultCode) == ResultErrorCode)
            {
                // エラーの場合は、エラー情報を設定
                businessResult.SetErrorInfo(resultCode.ToString(), this.GetString("DataRoot/Result/Message"));
            }
        }

        /// <summary>
        /// レスポンスドキュメントからアプリデータ領域のクラス作成
        /// </summary>
        /// <param name="applData">アプリデータ領域</param>
        public virtual void RetrieveApplData<T>(T applData)
        {
        }

        #region プロテクテッドメソッド

        protected void Sign(X509Certificate2 cert)
        {
            // Signs only the ApplData subtree. The "#ApplData" reference resolves to the element
            // whose Id attribute is ApplData, as AppendChildWithId sets it. Sign must therefore
            // run after ApplData is complete, and any later change to ApplData would break the
            // digest.
            var signedXml = new SignedXml(this.Document);
            signedXml.SigningKey = PayCertSignTool.GetRSASHA256Key(cert);
            // Uses RSA-SHA256 for the signature and SHA-256 over canonical XML (C14N without
            // comments) for the reference digest.
            signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
            var reference = new Reference();
            reference.Uri = "#ApplData";
            reference.AddTransform(new XmlDsigC14NTransform());
            reference.DigestMethod = "http://www.w3.org/2001/04/xmlenc#sha256";
            signedXml.AddReference(reference);

            // Embeds the signing certificate in KeyInfo as X509Data next to the signature.
            var keyInfoData = new KeyInfoX509Data(cert);
            signedXml.KeyInfo.AddClause(keyInfoData);
            signedXml.ComputeSignature();
            // The Id is the current local time as yyyyMMddHHmmss. It sits on the Signature element
            // outside SignedInfo, so setting it after ComputeSignature leaves the signature value
            // valid. It must be set before GetXml to be written.
            signedXml.Signature.Id = DateTime.Now.ToSeirekiString("yyyyMMddHHmmss");
            var signElement = signedXml.GetXml();
            // GetXml returns an element owned by another XmlDocument, so it is deep-imported and
            // then appended as the last child of DataRoot, after ApplData.
            this.Document.DocumentElement.AppendChild(this.Document.ImportNode(signElement, true));
        }

        protected string GetString(string xpath)
        {
            return this.GetString(this.Document, xpath);
        }

        protected string GetString(XmlNode parent, string xpath)
        {
            // A null parent or a missing node both give null; a present but empty element gives an
            // empty string.
            XmlNode node = parent?.SelectSingleNode(xpath);

            if (node == null)
            {
                return null;
            }
            else
            {
                return node.InnerText;
            }
        }

        protected char[] GetCharArray(string xpath)
        {
            return this.GetCharArray(this.Document, xpath);
        }

        protected char[] GetCharArray(XmlNode parent, string xpath)
        {
            XmlNode node = parent.SelectSingleNode(xpath);

            // A missing node gives null; otherwise the text is returned as a new char array.
            if (node == null)
            {
                return null;
            }
            else
            {
                return node.InnerText.ToCharArray();
            }
        }

        protected int GetInt(XmlNode parent, string xpath)
        {
            // The element is required: a missing one passes null to int.Parse, which throws, and
            // non-numeric text throws too.
            return int.Parse(this.GetString(parent, xpath));
        }

        protected DateTime GetDateTime(string xpath)
        {
            return this.GetDateTime(this.Document, xpath);
        }

        protected DateTime GetDateTime(XmlNode parent, string xpath)
        {
            var dateString = this.GetString(parent, xpath);
            if (!string.IsNullOrEmpty(dateString))
            {
                // Expects exactly the 14-digit yyyyMMddHHmmss shape under the invariant culture;
                // any other shape throws FormatException.
                return DateTime.ParseExact(dateString, "yyyyMMddHHmmss", DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None);
            }
            else
            {
                // Missing or empty dates become DateTime.MinValue instead of failing.
                return default(DateTime);
            }
        }

        protected XmlNode AppendChild(XmlNode parent, string name)
        {
            // Elements are created in this document with no namespace, and the new element is
            // returned so callers can keep appending below it.
            XmlElement element = this.Document.CreateElement(name);
            parent.AppendChild(element);
            return element;
        }

        protected XmlNode AppendChild(XmlNode parent, string name, string value)
        {
            XmlNode child = this.AppendChild(parent, name);
            // The element is created even for null or empty values, so the output always contains
            // the tag, just empty.
            if (!string.IsNullOrEmpty(value))
            {
                child.InnerText = value;
            }

            return child;
        }

        protected XmlNode AppendChild<T>(XmlNode parent, string name, T value, ShosuType shosuTypeOnlyDecimal = ShosuType.MaruInt) where T : struct
        {
            XmlNode child = this.AppendChild(parent, name);
            // Decimals are formatted with the digit count that ShosuType selects; every other
            // struct uses its own ToString.
            if (typeof(T) == typeof(decimal))
            {
                child.InnerText = this.GetValueFormatShosuType(value, shosuTypeOnlyDecimal);
            }
            else
            {
                child.InnerText = value.ToString();
            }

            return child;
        }

        protected XmlNode AppendChild<T>(XmlNode parent, string name, T? value, bool setZeroWhenNull = false, ShosuType shosuTypeOnlyDecimal = ShosuType.MaruInt) where T : struct
        {
            XmlNode child = this.AppendChild(parent, name);
            // A null value gives an empty element, or "0" when setZeroWhenNull is set; the element
            // itself is always appended.
            if (value != null)
            {
                if (typeof(T) == typeof(decimal))
                {
                    child.InnerText = this.GetValueFormatShosuType(value.Value, shosuTypeOnlyDecimal);
                }
                else
                {
                    child.InnerText = value.ToString();
                }
            }
            else if (setZeroWhenNull)
            {
                child.InnerText = "0";
            }

            return child;
        }

        protected void AppendChildDate(XmlNode parent, IntDate date, PayIntDateTool.TORMETOEra era)
        {
            // Writes four children in era, year, month, day order, and for an empty date all four
            // are present but empty. Era text and year come from PayIntDateTool with the given
            // era; month and day come straight from the date.
            this.AppendChild(parent, "年号", !date.IsEmpty() ? Tool.GetEnumFieldText(typeof(PayIntDateTool.TORMETOEra), PayIntDateTool.GetLimitEraIndex(date, era)) : string.Empty);
            this.AppendChild(parent, "年", !date.IsEmpty() ? PayIntDateTool.GetEraLimitWarekiYear(date, era).ToString() : string.Empty);
            this.AppendChild(parent, "月", !date.IsEmpty() ? date.Month.ToString() : string.Empty);
            this.AppendChild(parent, "日", !date.IsEmpty() ? date.Day.ToString() : string.Empty);
        }

        protected XmlNode AppendChildWithId(XmlNode parent, string name)
        {
            XmlNode node = this.AppendChild(parent, name);
            // The Id attribute value equals the element name, which is what Sign's "#ApplData"
            // reference relies on.
            this.AppendAttribute(node, "Id", name);
            return node;
        }

        protected XmlNode AppendChildWithID(XmlNode parent, string name)
        {
            XmlNode node = this.AppendChild(parent, name);
            // Same as AppendChildWithId but with an upper-case ID attribute name.
            this.AppendAttribute(node, "ID", name);
            return node;
        }

        private XmlAttribute AppendAttribute(XmlNode node, string name)
        {
            XmlAttribute attribute = this.Document.CreateAttribute(name);
            // Creates and attaches an attribute with no value; the public overload sets the value
            // afterwards.
            node.Attributes.Append(attribute);
            return attribute;
        }

        protected XmlAttribute AppendAttribute(XmlNode node, string name, string value)
        {
            XmlAttribute attribute = this.AppendAttribute(node, name);
            attribute.Value = value;
            return attribute;
        }

        private string GetValueFormatShosuType<T>(T value, ShosuType shosuType) where T : struct
        {
            // The F-format digit count follows ShosuType: 1.26 gives "1" for MaruInt, "1.3" for
            // ShosuTent, "1.26" for ShosuHyakuth and "1.260" for Three. Any other ShosuType
            // throws.
            switch (shosuType)
            {
                case ShosuType.MaruInt:
                    return string.Format("{0:F0}", value);
                case ShosuType.ShosuTent:
                    return string.Format("{0:F1}", value);
                case ShosuType.ShosuHyakuth:
                    return string.Format("{0:F2}", value);
                case ShosuType.Three:
                    return string.Format("{0:F3}", value);
                default:
                    throw new TormetoArgumentException("想定外のshosuTypeが指定されました。");
            }
        }

        #endregion
    }
}
