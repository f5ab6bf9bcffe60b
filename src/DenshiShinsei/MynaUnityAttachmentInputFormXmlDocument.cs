/*
 * Fills the attachment form XML with the given attachment list. ResourceName tells the base class
 * which template resource to use, and the base class's Document and NsManager hold the XML being
 * edited. GetXml adds a SelectedProcedure element with a fixed pid, then finds the OriginProcedure
 * element with that same pid and marks it selected. It then writes each document's name and file
 * name into that procedure's existing Attachment elements in list order. The result is the
 * serialized Document.
 */
using System.Collections.Generic;
using System.Xml;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// マイナポータル連携で使用するXMLファイル「UnityAttachmentInputForm.xml」を表します。
    /// </summary>
    internal class MynaUnityAttachmentInputFormXmlDocument : MynaXmlDocumentBase
    {
        #region コンストラクタ・システムの初期化

        /// <summary>
        /// <see cref="MynaUnityAttachmentInputFormXmlDocument"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public MynaUnityAttachmentInputFormXmlDocument() : base()
        {
        }
        #endregion

        #region パブリックプロパティ

        /// <summary>
        /// 出力されるXMLファイルの名前を取得します
        /// </summary>
        public string FileName => "UnityAttachmentInputForm.xml";
        /// <summary>
        /// XMLのひな形となるリソースの名前を取得します。
        /// </summary>
        protected override string ResourceName => "MynaUnityAttachmentInputForm";
        #endregion

        #region パブリックメソッド

        /// <summary>
        /// 入力されたパラメータをもとに、XMLを作成します。
        /// </summary>
        /// <param name="attachmentDocumentList">添付書類一覧。</param>
        /// <returns>マイナポータル連携で使用する"UnityAttachmentInputForm.xml"の内容。</returns>
        public string GetXml(List<BEDenshiShinseiAttachDocument> attachmentDocumentList)
        {
            // The md prefix is resolved through NsManager, so the query only matches elements in
            // the namespace bound to md.
            var procedures = Document.SelectSingleNode("descendant::md:SelectedProcedures", NsManager);
            // The new element is created in the NamespaceURIMd namespace so it matches its
            // md-prefixed siblings.
            var procedure = AppendChild(procedures, "SelectedProcedure", nameSpace: NamespaceURIMd);
            AppendAttribute(procedure, "pid", "006000012070001f0007lrr-sve7-ct2m-4dei-fkqxsz1sm342001");
            // Collects every OriginProcedure element anywhere in the document, in document order.
            var knockOutProcedures = SelectNodes(Document, "OriginProcedure");
            foreach (XmlNode knockOutProcedure in knockOutProcedures)
            {
                // Only the procedure whose pid equals the one just written to SelectedProcedure is
                // filled in; all others are skipped.
                if (GetAttribute(knockOutProcedure, "pid") != "006000012070001f0007lrr-sve7-ct2m-4dei-fkqxsz1sm342001")
                {
                    continue;
                }
                SetAttribute(knockOutProcedure, "selected", "yes");
                var attachments = SelectNodes(knockOutProcedure, "Attachment");
                // The i-th document goes into the i-th Attachment element. The XmlNodeList indexer
                // returns null when there are more documents than Attachment elements. Attachment
                // elements beyond the list's count are left as they were.
                for (int i = 0; i < attachmentDocumentList.Count; i++)
                {
                    SetAttribute(attachments[i], "attName", attachmentDocumentList[i].DocumentName);
                    // The file name goes into the attachment's md:Value child, while the document
                    // name goes into its attName attribute.
                    SetString(attachments[i], "md:Value", attachmentDocumentList[i].FileName);
                }
                // Stops after the first matching procedure. If none matches, only the new
                // SelectedProcedure element changes the output.
                break;
            }
            return Document.OuterXml;
        }
        #endregion

        #region プライベートメソッド

        /// <summary>
        /// ノード以下から条件に一致する複数のノードを取得します。
        /// </summary>
        /// <param name="node">取得元のノード。</param>
        /// <param name="name">プレフィックスを除いたノードの名前。</param>
        /// <returns>取得されたノード。</returns>
        private XmlNodeList SelectNodes(XmlNode node, string name)
        {
            // Uses the descendant axis, so it matches md-prefixed elements at any depth under
            // node, not just direct children.
            return node.SelectNodes($"descendant::md:{name}", NsManager);
        }
        #endregion
    }
}
