/*
 * Builds the text of common.xml from an employment-insurance or social-insurance application. Each
 * public GetXml overload looks up the submission office by the application's id in its own
 * dictionary, then passes the applicant names, that office and the folder names to GetXmlCore.
 * GetXmlCore calls InitializeDocument and then writes into the shared Document from the base
 * class, moving a node cursor down and up. It writes a Common element with length-limited names,
 * the prefecture, empty placeholder elements, and one Procedure element per folder name.
 */
using System.Collections.Generic;
using System.Xml;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// マイナポータル連携で使用するXMLファイル「common.xml」を表します。
    /// </summary>
    internal class MynaCommonXmlDocument : MynaXmlDocumentBase
    {
        #region コンストラクタ・システムの初期化

        /// <summary>
        /// <see cref="MynaCommonXmlDocument"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public MynaCommonXmlDocument() : base()
        {
        }
        #endregion

        #region パブリックプロパティ

        /// <summary>
        /// 出力されるXMLファイルの名前を取得します
        /// </summary>
        public string FileName => "common.xml";
        #endregion

        #region パブリックメソッド

        /// <summary>
        /// 入力されたパラメータをもとに、XMLを作成します。
        /// </summary>
        /// <param name="sendItemType">処理種別。</param>
        /// <param name="denshiShinsei">雇用保険被保険者電子申請オブジェクト。</param>
        /// <param name="folderName">folder###の文字列。</param>
        /// <returns>マイナポータル連携で使用する"common.xml"の内容。</returns>
        public string GetXml(SendItemType sendItemType, BEKoyoHokenDenshiShinsei denshiShinsei, string folderName)
        {
            // The office is found by AnteishoId; its Pref feeds SubmissionPrefecture and its Id
            // feeds every SubmissionID element.
            var dest = new EGovEmploymentSecurityOfficeDictionary().SearchById(denshiShinsei.AnteishoId);
            // The single folder name is wrapped in a one-item list so both overloads can share
            // GetXmlCore; this path always yields exactly one Procedure element.
            var folderNameList = new List<string> { folderName };
            return GetXmlCore(sendItemType, denshiShinsei.ShinseiHojinName, denshiShinsei.ShinseiSei, denshiShinsei.ShinseiMei, dest, folderNameList);
        }

        /// <summary>
        /// 入力されたパラメータをもとに、XMLを作成します。
        /// </summary>
        /// <param name="sendItemType">処理種別。</param>
        /// <param name="denshiShinsei">社会保険被保険者電子申請オブジェクト。</param>
        /// <param name="folderNameList">folder###の文字列のリスト。</param>
        /// <returns>マイナポータル連携で使用する"common.xml"の内容。</returns>
        public string GetXml(SendItemType sendItemType, BEShakaiHokenDenshiShinsei denshiShinsei, IEnumerable<string> folderNameList)
        {
            // Social-insurance applications resolve the office through a different dictionary,
            // keyed by TeishutusakiId, and may pass several folders, giving one Procedure element
            // per folder.
            var dest = new EGovPensionOfficeDictionary().SearchById(denshiShinsei.TeishutusakiId);
            return GetXmlCore(sendItemType, denshiShinsei.ShinseiHojinName, denshiShinsei.ShinseiSei, denshiShinsei.ShinseiMei, dest, folderNameList);
        }

        /// <summary>
        /// 入力されたパラメータをもとに、XMLを作成します。
        /// </summary>
        /// <param name="sendItemType">処理種別。</param>
        /// <param name="hojinName">事業所名。</param>
        /// <param name="sei">申請者姓。</param>
        /// <param name="mei">申請者名。</param>
        /// <param name="submissionDest">申請先。</param>
        /// <param name="folderNameList">folder###の文字列のリスト。</param>
        /// <returns>マイナポータル連携で使用する"common.xml"の内容。</returns>
        private string GetXmlCore(SendItemType sendItemType, string hojinName, string sei, string mei, BEEGovSubmissionDest submissionDest, IEnumerable<string> folderNameList)
        {
            // InitializeDocument runs before any element is appended, because every later step
            // writes into Document.
            InitializeDocument();

            // node is a moving cursor: AppendChild returns the new element to descend into, and
            // ParentNode climbs back out.
            var node = Document as XmlNode;

            node = AppendChild(node, "Common");
            // The corporate name goes through the base length helper with 25 as its limit.
            AppendChild(node, "CorporateName", GetSubstringOverLength(hojinName, 25));  //法人名

            // The shortened surname is kept in a variable because the first-name call takes it as
            // input.
            var seiPurpose = GetSubstringOverLength(sei, 11);
            AppendChild(node, "RepresentativeLastName", seiPurpose);    //代表者名（姓）
            // GetSubstringOverTotalLength receives 12 together with the already-shortened surname,
            // so the first name's limit is worked out from both parts rather than from the first
            // name alone.
            AppendChild(node, "RepresentativeFirstName", GetSubstringOverTotalLength(mei, 12, new string[] { seiPurpose }));  //代表者名（名）

            // GetPrefecture makes sure the office's prefecture carries its 都, 府 or 県 suffix.
            AppendChild(node, "SubmissionPrefecture", GetPrefecture(submissionDest.Pref));  //申請先
            // 以下の項目は、本システムが送信するXMLでは使用しないが、項目が無くなるとエラーになるので空の要素を出力する。
            AppendChild(node, "ReferenceNumber");
            AppendChild(node, "ETaxUserID");
            AppendChild(node, "ETaxPassword");
            AppendChild(node, "ElTaxUserID");
            AppendChild(node, "ElTaxPassword");

            // The cursor moves into Procedures, and each loop pass appends one Procedure element
            // beneath it.
            node = AppendChild(node, "Procedures");

            foreach (var folderName in folderNameList)
            {
                // The cursor descends into the new Procedure element so that its pid, FolderName
                // and SubmissionID are written inside it.
                node = AppendChild(node, "Procedure");
                // The pid depends only on sendItemType, so every Procedure in one call gets the
                // same value; an unlisted type throws here.
                AppendAttribute(node, "pid", GetProcedureId(sendItemType));//手続
                AppendChild(node, "FolderName", folderName); //手続きに対応するフォルダ名
                AppendChild(node, "SubmissionID", submissionDest.Id);//申請先機関コード

                // Climbing back to Procedures keeps each later Procedure a sibling; without this
                // step each one would be nested inside the previous one.
                node = node.ParentNode;
            }

            // Walks back from Procedures to Common.
            node = node.ParentNode;

            // Walks back from Common to the document level.
            node = node.ParentNode;

            // Returns the serialized document as a whole, whatever the cursor's final position is.
            return Document.OuterXml;
        }
        #endregion

        #region プライベートメソッド

        /// <summary>
        /// 手続に対応するpid属性値を取得します。
        /// </summary>
        /// <param name="sendItemType">処理種別。</param>
        /// <returns>手続に対応するpid属性値。</returns>
        private static string GetProcedureId(SendItemType sendItemType)
        {
            // The six social-insurance and health-insurance types all map to the same pid.
            // KoyoShutokuTodoke and KoyoSoushitsuTodoke each have a separate pid.
            switch (sendItemType)
            {
                case SendItemType.ShoyoShiharaiTodoke:
                    return "004011305001653f0004h66-rld4-rusf-4q0s-zx5ij50ub5zu";
                case SendItemType.GetsugakuHenkouTodoke:
                    return "004011305001653f0004h66-rld4-rusf-4q0s-zx5ij50ub5zu";
                case SendItemType.SanteiKisoTodoke:
                    return "004011305001653f0004h66-rld4-rusf-4q0s-zx5ij50ub5zu";
                case SendItemType.KoyoShutokuTodoke:
                    return "006000012070001f0006qp8-fqr1-b797-45wf-kgzua5qxzilg";
                case SendItemType.KoyoSoushitsuTodoke:
                    return "006000012070001f0006thd-ej2q-cmlt-42wk-is0w0rx6tvxb";
                case SendItemType.ShahoShutokuTodoke:
                    return "004011305001653f0004h66-rld4-rusf-4q0s-zx5ij50ub5zu";
                case SendItemType.ShahoSoushitsuTodoke:
                    return "004011305001653f0004h66-rld4-rusf-4q0s-zx5ij50ub5zu";
                case SendItemType.Shaho70TotatsuTodoke:
                    return "004011305001653f0004h66-rld4-rusf-4q0s-zx5ij50ub5zu";
                default:
                    // Any type without a case, including values added to the enum later, throws
                    // instead of writing an empty pid.
                    throw new TormetoArgumentException("想定外のsendItemTypeが指定されました。");
            }
        }
        /// <summary>
        /// 都道府県用の文字列を取得します。
        /// </summary>
        /// <param name="pref">都道府県名。</param>
        /// <returns>末尾に都・府・県を補った都道府県文字列。</returns>
        private string GetPrefecture(string pref)
        {
            // Names that already end in 都, 道, 府 or 県 are returned unchanged, such as "大阪府" →
            // "大阪府". A null pref fails the two equality checks and then throws at EndsWith.
            if (pref == "東京都" || pref == "北海道" || pref.EndsWith("府") || pref.EndsWith("県"))
            {
                return pref;
            }

            // Only the bare name "東京" gets 都: "東京" → "東京都".
            if (pref == "東京")
            {
                return pref + "都";
            }
            else if (pref == "京都" || pref == "大阪")
            {
                // "京都" → "京都府" and "大阪" → "大阪府". "京都" ends in neither 府 nor 県, so the first check
                // does not catch it.
                return pref + "府";
            }
            else
            {
                // Every other bare name gets 県, for example "神奈川" → "神奈川県".
                return pref + "県";
            }
        }
        #endregion
    }
}
