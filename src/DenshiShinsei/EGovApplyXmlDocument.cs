/*
 * Builds the XML request bodies for an electronic application sent over HTTP, and reads the XML
 * that comes back. Each builder starts with InitializeDocument and then moves a cursor variable
 * down and up the inherited Document with the base AppendChild helpers. It returns
 * Document.OuterXml, so every result string is a snapshot taken before the next builder rewrites
 * the same Document. The public GetApplyForm picks one of four private overloads by SendItemType.
 * GetConfigInfo builds the configuration XML and, when certificates are given, signs it through
 * SignConfigInfo and the nested UriEscapeSignedXml. GetErrorMessage and GetEGovApply read response
 * fields from Document, and switch tables map each SendItemType to the identifiers the builders
 * embed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Xml;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Threading;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Tool;
using TORMETO.Pay.Tools;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// Extends EGovXmlDocument. The builders write into the inherited Document, and the readers
    /// query it with paths such as DataRoot/ApplData/ErrorCount. An instance holds one tree at a
    /// time, so building a request and reading a response share that same Document.
    /// </summary>
    internal class EGovApplyXmlDocument : EGovXmlDocument
    {
        /// <summary>
        /// A SignedXml subclass that changes only how a same-document reference is resolved.
        /// SignConfigInfo writes the reference fragment in percent-escaped form. This class turns
        /// that fragment back into raw text before the base lookup, so it can match the id
        /// attribute value as it is stored in Document.
        /// </summary>
        private class UriEscapeSignedXml : SignedXml
        {
            public UriEscapeSignedXml(XmlDocument document) : base(document)
            {

            }

            /// <summary>
            /// The base GetIdElement searches the document for an element whose Id-style attribute
            /// equals idValue. Unescaping first lets an escaped fragment of non-ASCII characters
            /// match the unescaped attribute. A value with no percent sequences passes through
            /// unchanged, so plain ASCII ids keep working.
            /// </summary>
            public override XmlElement GetIdElement(XmlDocument document, string idValue)
            {
                return base.GetIdElement(document, Uri.UnescapeDataString(idValue));
            }
        }

        /// <summary>
        /// Reports 202 Accepted as the HTTP status that counts as success for this request type,
        /// instead of another 2xx code.
        /// </summary>
        public override HttpStatusCode ResponseSuccessCode => HttpStatusCode.Accepted;

        /// <summary>
        /// HTTPリクエストに送信するXmlを作成します。
        /// </summary>
        public void CreateHttpBody(string fileName, string fileData)
        {
            // As in every builder here, nothing is appended before this call. The tree is then
            // grown from Document itself, and the local node variable always marks where the next
            // element goes.
            InitializeDocument();
            var node = Document as XmlNode;
            node = AppendChild(node, "DataRoot");
            node = AppendChildWithId(node, "ApplData");
            node = AppendChildWithId(node, "Upload");
            // FileName and FileData are plain children of Upload. fileData is written as the
            // caller passes it; this method does not transform the content.
            AppendChild(node, "FileName", fileName);
            AppendChild(node, "FileData", fileData);
            // These steps only move the local cursor back toward the root and change nothing in
            // Document. The method returns nothing, so the caller reads the finished body from
            // Document afterwards.
            node = node.ParentNode; // Upload
            node = node.ParentNode; // ApplData
            node = node.ParentNode; // DataRoot
        }

        /// <summary>
        /// HTTPレスポンスのXmlからエラー文を取得します。
        /// </summary>
        public string GetErrorMessage(List<SendItemType> sendItemTypeList)
        {
            // Builds the text in up to two parts: a general result message, then a per-error list.
            // Either part may be missing. When both are absent, the method returns an empty string
            // rather than null.
            var sb = new StringBuilder();
            var message = GetString("DataRoot/Result/Message");
            if (!string.IsNullOrEmpty(message))
            {
                sb.AppendLine("電子申請でエラーが発生しました。");
                sb.AppendLine();
                sb.AppendLine(string.Join("", sendItemTypeList.ConvertAll(sendItemType => $"【{Tool.GetEnumFieldText(sendItemType)}】")));
                sb.AppendLine($"\u3000{message}");
            }
            var errorCountText = GetString("DataRoot/ApplData/ErrorCount");
            // When ErrorCount is missing, empty or 0, the method returns here with whatever the
            // general part produced. A non-numeric ErrorCount makes int.Parse throw
            // FormatException, so the error list is never reached in that case.
            if (string.IsNullOrEmpty(errorCountText) || int.Parse(errorCountText) == 0)
            {
                return sb.ToString();
            }
            // The header is written here only if the general part did not already write it, so it
            // appears once at most.
            if (sb.Length == 0)
            {
                sb.AppendLine("電子申請でエラーが発生しました。");
            }
            sb.AppendLine();
            // Each Error element is credited to the first send type whose GetProcId value occurs
            // in its FolderName. The break stops after that match. An error whose folder matches
            // no type in sendItemTypeList is left out of the text entirely. GetFolderName produces
            // names such as 4950000020832000(1), which this Contains test finds.
            foreach (XmlNode errorNode in Document.SelectNodes("DataRoot/ApplData/Error"))
            {
                var folderName = GetString(errorNode, "FolderName");
                foreach (var sendItemType in sendItemTypeList)
                {
                    if (folderName.Contains(GetProcId(sendItemType)))
                    {
                        // Each matched error takes four lines: the bracketed type label, then
                        // Content indented once, then the folder name and file name indented twice
                        // with ideographic spaces.
                        sb.AppendLine($"【{Tool.GetEnumFieldText(sendItemType)}】");
                        sb.AppendLine($"\u3000{GetString(errorNode, "Content")}");
                        sb.AppendLine($"\u3000\u3000{folderName}");
                        sb.AppendLine($"\u3000\u3000{GetString(errorNode, "FileName")}");
                        break;
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 構成情報XMLを作成します。
        /// </summary>
        public string GetConfigManagement(SendItemType sendItemType, BEEGovDenshiShinsei denshiShinsei, List<BEDenshiShinseiAttachDocument> attachDocumentList, string remitterNameKana)
        {
            InitializeDocument();
            var node = Document as XmlNode;
            // One const feeds both the stylesheet processing instruction and the STYLESHEET
            // element. The 様式ID literal below repeats the same id, so the three values must be
            // changed together.
            const string href = "999000000000000001.xsl";
            var processingInstruction = Document.CreateProcessingInstruction("xml-stylesheet", $"href=\"{href}\" type=\"text/xsl\"");
            // The processing instruction is appended to Document before DataRoot exists, so it
            // comes before the root element in OuterXml.
            node.AppendChild(processingInstruction);
            node = AppendChild(node, "DataRoot");
            AppendChild(node, "様式ID", "999000000000000001");
            AppendChild(node, "様式バージョン", "0001");
            AppendChild(node, "STYLESHEET", href);
            // 構成情報 is created with AppendChildWithID. GetConfigInfo creates it the same way, and
            // SignConfigInfo's first reference points at this element by id.
            node = AppendChildWithID(node, "構成情報");
            node = AppendChild(node, "管理情報");
            node = AppendChild(node, "手続番号");
            // The same fixed 受付行政機関ID literal is written in GetConfigInfo, so the two builders
            // must be kept in step.
            AppendChild(node, "受付行政機関ID", "100495");
            AppendChild(node, "手続ID", GetProcId(sendItemType));
            node = node.ParentNode; // 手続番号
            // Passes true as the second argument to EGovProcedureName.GetProcName. The
            // employment-insurance form builder passes false for its 手続名.
            AppendChild(node, "手続名称", EGovProcedureName.GetProcName(sendItemType, true));
            AppendChild(node, "初回受付番号");
            AppendChild(node, "申請種別", "新規申請");
            node = AppendChild(node, "申請者連絡先情報");
            node = AppendChild(node, "申請者情報");
            // Surname and given name are joined by GetNameAddSpace. The zip element is
            // string.Concat of the parts that SeparateZipCode returns, so the parts are written
            // with nothing between them.
            AppendChild(node, "氏名", GetNameAddSpace(denshiShinsei.ShinseiSei, denshiShinsei.ShinseiMei));
            AppendChild(node, "氏名フリガナ", GetNameAddSpace(denshiShinsei.ShinseiSeiKana, denshiShinsei.ShinseiMeiKana));
            AppendChild(node, "役職", denshiShinsei.ShinseiYakushoku);
            AppendChild(node, "法人団体名", denshiShinsei.ShinseiHojinName);
            AppendChild(node, "法人団体名フリガナ", denshiShinsei.ShinseiHojinKana);
            AppendChild(node, "部門名", denshiShinsei.ShinseiBumon);
            AppendChild(node, "部門名フリガナ", denshiShinsei.ShinseiBumonKana);
            AppendChild(node, "郵便番号", string.Concat(BEShakaiHokenJoho.SeparateZipCode(denshiShinsei.ShinseiZip)));
            AppendChild(node, "住所", denshiShinsei.ShinseiAddress1 + denshiShinsei.ShinseiAddress2);
            AppendChild(node, "住所フリガナ", denshiShinsei.ShinseiAddress1Kana + denshiShinsei.ShinseiAddress2Kana);
            AppendChild(node, "電話番号", BEShakaiHokenJoho.GetJoinedTel(denshiShinsei.ShinseiTel));
            AppendChild(node, "FAX番号", BEShakaiHokenJoho.GetJoinedTel(denshiShinsei.ShinseiFax));
            AppendChild(node, "電子メールアドレス", denshiShinsei.ShinseiMailAddress);
            node = node.ParentNode; // 申請者情報
            node = AppendChild(node, "連絡先情報");
            // The contact block repeats the applicant block's element names and order, filled from
            // the Renraku fields of the same denshiShinsei object.
            AppendChild(node, "氏名", GetNameAddSpace(denshiShinsei.RenrakuSei, denshiShinsei.RenrakuMei));
            AppendChild(node, "氏名フリガナ", GetNameAddSpace(denshiShinsei.RenrakuSeiKana, denshiShinsei.RenrakuMeiKana));
            AppendChild(node, "役職", denshiShinsei.RenrakuYakushoku);
            AppendChild(node, "法人団体名", denshiShinsei.RenrakuHojinName);
            AppendChild(node, "法人団体名フリガナ", denshiShinsei.RenrakuHojinKana);
            AppendChild(node, "部門名", denshiShinsei.RenrakuBumon);
            AppendChild(node, "部門名フリガナ", denshiShinsei.RenrakuBumonKana);
            AppendChild(node, "郵便番号", string.Concat(BEShakaiHokenJoho.SeparateZipCode(denshiShinsei.RenrakuZip)));
            AppendChild(node, "住所", denshiShinsei.RenrakuAddress1 + denshiShinsei.RenrakuAddress2);
            AppendChild(node, "住所フリガナ", denshiShinsei.RenrakuAddress1Kana + denshiShinsei.RenrakuAddress2Kana);
            AppendChild(node, "電話番号", BEShakaiHokenJoho.GetJoinedTel(denshiShinsei.RenrakuTel));
            AppendChild(node, "FAX番号", BEShakaiHokenJoho.GetJoinedTel(denshiShinsei.RenrakuFax));
            AppendChild(node, "電子メールアドレス", denshiShinsei.RenrakuMailAddress);
            node = node.ParentNode; // 連絡先情報
            // The delegation block is always written with three empty children.
            node = AppendChild(node, "委任登録票添付情報");
            AppendChild(node, "発行番号");
            AppendChild(node, "委任登録票名称");
            AppendChild(node, "委任登録票ファイル名称");
            node = node.ParentNode; // 委任登録票添付情報
            node = node.ParentNode; // 申請者連絡先情報
            node = node.ParentNode; // 管理情報
            // The lambda reassigns the captured node. Each attachment steps into a new 添付書類属性情報
            // and back out again, so node is at 構成情報 once the loop ends. The attachments land
            // after 管理情報 in list order, and an empty list adds none.
            attachDocumentList.ForEach(ad =>
            {
                node = AppendChild(node, "添付書類属性情報");
                AppendChild(node, "添付種別", "添付");
                AppendChild(node, "添付書類名称", ad.DocumentName);
                AppendChild(node, "添付書類ファイル名称", ad.FileName);
                AppendChild(node, "提出情報", "1");
                node = node.ParentNode;
            });
            node = AppendChild(node, "手数料情報");
            // Six fee slots, 手数料1 to 手数料6, are always written with four empty children each.
            // GetConfigInfo writes the same fixed block.
            for (var i = 0; i < 6; i++)
            {
                node = AppendChild(node, $"手数料{i + 1}");
                AppendChild(node, "手数料識別子");
                AppendChild(node, "略科目コード");
                AppendChild(node, "略科目名");
                AppendChild(node, "振込金額");
                node = node.ParentNode;
            }
            node = node.ParentNode; // 手数料情報
            AppendChild(node, "通信欄");
            node = AppendChild(node, "府省照会情報");
            // Ten inquiry slots, 府省照会1 to 府省照会10, are always written with two empty children each,
            // again matching GetConfigInfo.
            for (var i = 0; i < 10; i++)
            {
                node = AppendChild(node, $"府省照会{i + 1}");
                AppendChild(node, "府省照会情報ラベル");
                AppendChild(node, "府省照会情報");
                node = node.ParentNode;
            }
            node = node.ParentNode; // 府省照会情報
            node = AppendChild(node, "提出先情報");
            // The destination identifier and name come from denshiShinsei. GetConfigInfo writes
            // these same elements empty.
            AppendChild(node, "提出先識別子", denshiShinsei.TeishutusakiId);
            AppendChild(node, "提出先名称", denshiShinsei.TeishutusakiName);
            node = node.ParentNode; // 提出先情報
            // After this step node is DataRoot, so その他 becomes a sibling of 構成情報 rather than a
            // child of it.
            node = node.ParentNode; // 構成情報
            node = AppendChild(node, "その他");
            node = AppendChild(node, "納付関連情報");
            // Only RodoGaisanKakutei and RodoZokaGaisan get payment method 1 and the remitter
            // kana. Every other type writes both elements empty, and remitterNameKana is ignored.
            var isRodoGaisanKakutei = sendItemType == SendItemType.RodoGaisanKakutei || sendItemType == SendItemType.RodoZokaGaisan;
            AppendChild(node, "納付方法", isRodoGaisanKakutei ? "1" : string.Empty);
            AppendChild(node, "振込者氏名カナ", isRodoGaisanKakutei ? remitterNameKana : string.Empty);
            node = node.ParentNode; // 納付関連情報
            node = node.ParentNode; // その他
            node = node.ParentNode; // DataRoot
            return Document.OuterXml;
        }

        /// <summary>
        /// 標準フォーマットのXMLを作成します。
        /// </summary>
        public string GetApplyForm(BEDenshiShinseiApplyCondition condtion, BEShakaiHoken shakaiHoken, BEKoyoHoken koyoHoken, BEDenshiShinseiApplyTurn70ShainCondition turn70shain, DenshiShinseiSendType denshiShinseiSendType)
        {
            // The overloads are told apart by parameter types. The social insurance forms take
            // shakaiHoken, the two employment forms take koyoHoken, the age-70 form takes
            // shakaiHoken with turn70shain, and the labor forms take
            // koyoHoken.KoyoHokenDenshiShinsei. Arguments a case does not pass on are never read
            // for it, but the labor cases dereference koyoHoken right here.
            switch (condtion.SendItemType)
            {
                case SendItemType.ShoyoShiharaiTodoke:
                case SendItemType.GetsugakuHenkouTodoke:
                case SendItemType.SanteiKisoTodoke:
                case SendItemType.ShahoShutokuTodoke:
                case SendItemType.ShahoSoushitsuTodoke:
                    return this.GetApplyForm(condtion, shakaiHoken, denshiShinseiSendType);
                case SendItemType.KoyoShutokuTodoke:
                case SendItemType.KoyoSoushitsuTodoke:
                    return this.GetApplyForm(condtion, koyoHoken, denshiShinseiSendType);
                case SendItemType.Shaho70TotatsuTodoke:
                    return this.GetApplyForm(condtion, shakaiHoken, turn70shain);
                case SendItemType.RodoGaisanKakutei:
                case SendItemType.RodoZokaGaisan:
                    return this.GetApplyForm(condtion, koyoHoken.KoyoHokenDenshiShinsei);
                default:
                    // Any other SendItemType throws TormetoArgumentException before
                    // InitializeDocument runs, so Document is left as it was.
                    throw new TormetoArgumentException("想定外のSendItemTypeが指定されました。");
            }
        }

        private string GetApplyForm(BEDenshiShinseiApplyCondition condtion, BEShakaiHoken shakaiHoken, DenshiShinseiSendType denshiShinseiSendType)
        {
            InitializeDocument();
            var node = Document as XmlNode;
            // GetApplyFormId is used three times: in the processing instruction, in 様式ID, and with
            // .xsl appended in STYLESHEET. All three must name the same form.
            var processingInstruction = Document.CreateProcessingInstruction("xml-stylesheet", $"type=\"text/xsl\" href=\"{GetApplyFormId(condtion.SendItemType) + ".xsl"}\"");
            node.AppendChild(processingInstruction);
            node = AppendChild(node, "DataRoot");
            AppendChild(node, "様式ID", GetApplyFormId(condtion.SendItemType));
            // The version is hard-coded as 0001, which is the value GetApplyStyleVersion gives
            // these five types. A change must be made in both places.
            AppendChild(node, "様式バージョン", "0001");
            AppendChild(node, "STYLESHEET", GetApplyFormId(condtion.SendItemType) + ".xsl");
            AppendChild(node, "様式コピー情報", "0");
            AppendChild(node, "Doctype", "1");
            // The body tag comes from GetApplyFormATagName and is the same for all five social
            // insurance types; the trailing comment near the end names it.
            node = AppendChild(node, GetApplyFormATagName(condtion.SendItemType));
            // When a consultant number exists, it is used as the submitter id. Otherwise the id is
            // the prefecture code derived from Address1, then the first office symbol, the dash
            // character in the literal, and the second symbol. The result then goes through
            // ToZenkaku.
            var shohoOffice = !string.IsNullOrEmpty(shakaiHoken.ShakaiHokenDenshiShinsei.SharoshiNo) ?
                shakaiHoken.ShakaiHokenDenshiShinsei.SharoshiNo :
                MDShahoFdTodofuken.GetTodofukenCode(shakaiHoken.ShakaiHokenJoho.Address1) + shakaiHoken.ShakaiHokenJoho.FdJigyoshoKigo1 + "‐" + shakaiHoken.ShakaiHokenJoho.FdJigyoshoKigo2;
            AppendChild(node, "識別情報x提出元ID", DenshiShinseiDataConverter.ToZenkaku(shohoOffice));
            // TrimStart strips leading zeros, so 000123 becomes 123 and a serial made only of
            // zeros becomes an empty element.
            AppendChild(node, "識別情報x通番", condtion.SerialNumber.TrimStart('0'));
            node = AppendChild(node, "作成年月日");
            // The year is the era year from GetEraLimitWarekiYear. Month and day are written with
            // no zero padding, so March 5 gives 3 and 5.
            AppendChild(node, "年", PayIntDateTool.GetEraLimitWarekiYear(condtion.CreationDate).ToString());
            AppendChild(node, "月", condtion.CreationDate.Month.ToString());
            AppendChild(node, "日", condtion.CreationDate.Day.ToString());
            node = node.ParentNode;
            // Each office symbol part goes through ToHankakuNumberToZenkakuOthers, while the
            // submitter id above used ToZenkaku.
            AppendChild(node, "事業所整理記号x都道府県コード", DenshiShinseiDataConverter.ToHankakuNumberToZenkakuOthers(MDShahoFdTodofuken.GetTodofukenCode(shakaiHoken.ShakaiHokenJoho.Address1)));
            AppendChild(node, "事業所整理記号x郡市区記号", DenshiShinseiDataConverter.ToHankakuNumberToZenkakuOthers(shakaiHoken.ShakaiHokenJoho.FdJigyoshoKigo1));
            AppendChild(node, "事業所整理記号x事業所記号", DenshiShinseiDataConverter.ToHankakuNumberToZenkakuOthers(shakaiHoken.ShakaiHokenJoho.FdJigyoshoKigo2));
            // shohoOffice is reused here. A NenkinJigyoshoNum of 0 means there is no number and
            // gives empty text. Otherwise its decimal text goes through GetStartSubString with
            // length 5.
            shohoOffice = shakaiHoken.ShakaiHokenJoho.NenkinJigyoshoNum != 0 
                ? shakaiHoken.ShakaiHokenJoho.NenkinJigyoshoNum.ToString() 
                : string.Empty;
            AppendChild(node, "事業所番号", StringTool.GetStartSubString(shohoOffice, 5));
            // Only the count element that matches the send type receives DataCount, and its
            // siblings stay empty. 届書合計 always gets DataCount. For example, SanteiKisoTodoke with
            // 12 records fills the 算定基礎届 count and 届書合計 with 12, and leaves the acquisition, loss,
            // monthly-change and bonus counts empty.
            AppendChild(node, "届書総件数x資格取得届70歳以上被用者該当届", condtion.SendItemType == SendItemType.ShahoShutokuTodoke ? condtion.DataCount.ToString() : string.Empty);
            // This count and the two 国年 totals below are written empty for every type.
            AppendChild(node, "届書数x被扶養者異動国年3号被保険者関係届");
            AppendChild(node, "届書数x資格喪失届70歳以上被用者不該当届", condtion.SendItemType == SendItemType.ShahoSoushitsuTodoke ? condtion.DataCount.ToString() : string.Empty);
            AppendChild(node, "届書数x月額変更届70歳以上被用者月額変更届", condtion.SendItemType == SendItemType.GetsugakuHenkouTodoke ? condtion.DataCount.ToString() : string.Empty);
            AppendChild(node, "届書数x算定基礎届70歳以上被用者算定基礎届", condtion.SendItemType == SendItemType.SanteiKisoTodoke ? condtion.DataCount.ToString() : string.Empty);
            AppendChild(node, "届書数x賞与支払届70歳以上被用者賞与支払届", condtion.SendItemType == SendItemType.ShoyoShiharaiTodoke ? condtion.DataCount.ToString() : string.Empty);
            AppendChild(node, "届書総件数x届書合計", condtion.DataCount.ToString());
            AppendChild(node, "届書総件数x国年x国民年金第3号被保険者関係届");
            AppendChild(node, "届書総件数x国年x届書合計");
            AppendChild(node, "備考", condtion.Biko);
            // The zip is cut by position, not by searching for a separator: GetStartSubString
            // takes length 3, then GetSubString takes offset 4 and length 4. The stored ZipCode
            // layout must fit those offsets. The same cut appears in the other form builders.
            AppendChild(node, "事業所所在地x郵便番号x親番号", StringTool.GetStartSubString(shakaiHoken.ShakaiHokenJoho.ZipCode, 3));
            AppendChild(node, "事業所所在地x郵便番号x子番号", StringTool.GetSubString(shakaiHoken.ShakaiHokenJoho.ZipCode, 4, 4));
            // The Myna send type selects the Myna-prefixed address, office name and employer name.
            // Any other send type uses the EGov-prefixed fields.
            AppendChild(node, "事業所所在地", denshiShinseiSendType == DenshiShinseiSendType.Myna ? shakaiHoken.ShakaiHokenJoho.MynaAddress : shakaiHoken.ShakaiHokenJoho.EGovAddress);
            AppendChild(node, "事業所名称", denshiShinseiSendType == DenshiShinseiSendType.Myna ? shakaiHoken.ShakaiHokenJoho.MynaJigyoshoMei : shakaiHoken.ShakaiHokenJoho.EGovJigyoshoMei);
            AppendChild(node, "事業主氏名", denshiShinseiSendType == DenshiShinseiSendType.Myna ? shakaiHoken.ShakaiHokenJoho.MynaEmployerName : shakaiHoken.ShakaiHokenJoho.EGovEmployerName);
            node = AppendChild(node, "電話番号");
            // The result of GetSeparatedTel is indexed 0 to 2 for area code, exchange and number,
            // so it must hold at least three parts.
            var tel = shakaiHoken.ShakaiHokenJoho.GetSeparatedTel();
            AppendChild(node, "市外局番", tel[0]);
            AppendChild(node, "局番", tel[1]);
            AppendChild(node, "番号", tel[2]);
            node = node.ParentNode; // 電話番号
            node = AppendChild(node, "提出年月日");
            AppendChild(node, "年", PayIntDateTool.GetEraLimitWarekiYear(condtion.SubmissionDate).ToString());
            AppendChild(node, "月", condtion.SubmissionDate.Month.ToString());
            AppendChild(node, "日", condtion.SubmissionDate.Day.ToString());
            node = node.ParentNode; // 提出年月日
            // The variable is reused a third time, now for the consultant name. It stays empty
            // without SharoshiNo; otherwise it takes the Myna-style name or the EGov name
            // according to the send type.
            shohoOffice = string.Empty;
            if (!string.IsNullOrEmpty(shakaiHoken.ShakaiHokenDenshiShinsei.SharoshiNo))
            {
                shohoOffice = denshiShinseiSendType == DenshiShinseiSendType.Myna ? 
                    shakaiHoken.ShakaiHokenDenshiShinsei.MynaSharoshiNameEGovStyle : 
                    shakaiHoken.ShakaiHokenDenshiShinsei.EGovSharoshiName;
            }
            AppendChild(node, "社会保険労務士の提出代行者名", shohoOffice);
            // Paper notification writes 1. Otherwise the element is present but empty.
            AppendChild(node, "通知書希望形式", condtion.IsNotifiedByPaper ? "1" : string.Empty);
            node = AppendChild(node, "添付書類");
            // Mail and Electronic are tested separately, so both can be 1 at once. なし is 1 only
            // when the flags equal None exactly, which means it is never set alongside either of
            // the others.
            AppendChild(node, "郵送", condtion.AttachDocumentFlags.HasFlag(AttachDocumentFlags.Mail) ? "1" : string.Empty);
            AppendChild(node, "電子", condtion.AttachDocumentFlags.HasFlag(AttachDocumentFlags.Electronic) ? "1" : string.Empty);
            AppendChild(node, "なし", condtion.AttachDocumentFlags == AttachDocumentFlags.None ? "1" : string.Empty);
            node = node.ParentNode; // 添付書類
            AppendChild(node, "Xmit", "0");
            node = node.ParentNode; // A-330450-001_1
            node = node.ParentNode; // DataRoot
            return Document.OuterXml;
        }

        private string GetApplyForm(BEDenshiShinseiApplyCondition condtion, BEKoyoHoken koyoHoken, DenshiShinseiSendType denshiShinseiSendType)
        {
            InitializeDocument();
            var node = Document as XmlNode;
            var processingInstruction = Document.CreateProcessingInstruction("xml-stylesheet", $"href=\"{GetApplyFormId(condtion.SendItemType) + ".xsl"}\" type=\"text/xsl\"");
            node.AppendChild(processingInstruction);
            node = AppendChild(node, "DataRoot");
            AppendChild(node, "様式ID", GetApplyFormId(condtion.SendItemType));
            // Version 0003 matches what GetApplyStyleVersion gives the two employment types. The
            // body tag is a literal because GetApplyFormATagName has no case for these types and
            // would throw.
            AppendChild(node, "様式バージョン", "0003");
            AppendChild(node, "STYLESHEET", GetApplyFormId(condtion.SendItemType) + ".xsl");
            AppendChild(node, "様式コピー情報", "0");
            AppendChild(node, "Doctype", "1");
            node = AppendChild(node, "A-CSV形式届書総括票-001");
            // Passes false to EGovProcedureName.GetProcName, while the configuration builders pass
            // true.
            AppendChild(node, "手続名", EGovProcedureName.GetProcName(condtion.SendItemType, false));
            node = AppendChild(node, "事業所番号");
            // The first two office-number parts are left-padded with zeros to 4 and 6 characters:
            // 12 becomes 0012 and 345 becomes 000345. PadLeft never shortens a longer value. The
            // check-digit part is written as stored.
            AppendChild(node, "事業所番号4桁", koyoHoken.KoyoHokenJoho.KoyoJigyoshoNum1.PadLeft(4, '0'));
            AppendChild(node, "事業所番号6桁", koyoHoken.KoyoHokenJoho.KoyoJigyoshoNum2.PadLeft(6, '0'));
            AppendChild(node, "事業所番号CD", koyoHoken.KoyoHokenJoho.KoyoJigyoshoNum3);
            node = node.ParentNode; // 事業所番号
            node = AppendChild(node, "作成年月日");
            // The era is written as text: the index from GetLimitEraIndex is looked up in the
            // TORMETOEra enum through GetEnumFieldText. Then come the era year and the unpadded
            // month and day.
            AppendChild(node, "年号", Tool.GetEnumFieldText(typeof(PayIntDateTool.TORMETOEra), PayIntDateTool.GetLimitEraIndex(condtion.CreationDate)));
            AppendChild(node, "年", PayIntDateTool.GetEraLimitWarekiYear(condtion.CreationDate).ToString());
            AppendChild(node, "月", condtion.CreationDate.Month.ToString());
            AppendChild(node, "日", condtion.CreationDate.Day.ToString());
            node = node.ParentNode; // 作成年月日
            AppendChild(node, "届出件数", condtion.DataCount.ToString());
            // KoyoShutokuTodoke gets the 第６条 sentence. The only other type that reaches this
            // overload, KoyoSoushitsuTodoke, gets the 第７条 sentence.
            AppendChild(node, "雇用保険法施行規則_表示", condtion.SendItemType == SendItemType.KoyoShutokuTodoke ? "雇用保険法施行規則第６条第1項の規定により、上記のとおり届けます。" : "雇用保険法施行規則第７条第1項の規定により、上記のとおり届けます。");
            node = AppendChild(node, "提出年月日");
            AppendChild(node, "年号", Tool.GetEnumFieldText(typeof(PayIntDateTool.TORMETOEra), PayIntDateTool.GetLimitEraIndex(condtion.SubmissionDate)));
            AppendChild(node, "年", PayIntDateTool.GetEraLimitWarekiYear(condtion.SubmissionDate).ToString());
            AppendChild(node, "月", condtion.SubmissionDate.Month.ToString());
            AppendChild(node, "日", condtion.SubmissionDate.Day.ToString());
            node = node.ParentNode; // 提出年月日
            // The Myna send type picks MynaAnteisho and the Myna electronic-media address, office
            // and employer fields. Any other send type picks the unprefixed ones.
            AppendChild(node, "あて先", denshiShinseiSendType == DenshiShinseiSendType.Myna ? koyoHoken.KoyoHokenJoho.MynaAnteisho : koyoHoken.KoyoHokenJoho.Anteisho);
            node = AppendChild(node, "郵便番号");
            AppendChild(node, "配達局番号", StringTool.GetStartSubString(koyoHoken.KoyoHokenJoho.ZipCode, 3));
            AppendChild(node, "町域番号", StringTool.GetSubString(koyoHoken.KoyoHokenJoho.ZipCode, 4, 4));
            node = node.ParentNode;
            AppendChild(node, "事業所所在地", denshiShinseiSendType == DenshiShinseiSendType.Myna ? koyoHoken.KoyoHokenJoho.MynaDenshiBaitaiAddress : koyoHoken.KoyoHokenJoho.DenshiBaitaiAddress);
            AppendChild(node, "事業所名称", denshiShinseiSendType == DenshiShinseiSendType.Myna ? koyoHoken.KoyoHokenJoho.MynaDenshiBaitaiJigyoshoMei : koyoHoken.KoyoHokenJoho.DenshiBaitaiJigyoshoMei);
            AppendChild(node, "事業主氏名", denshiShinseiSendType == DenshiShinseiSendType.Myna ? koyoHoken.KoyoHokenJoho.MynaDenshiBaitaiEmployerName : koyoHoken.KoyoHokenJoho.DenshiBaitaiEmployerName);
            node = AppendChild(node, "事業主電話番号");
            // SeparateTel splits the employer phone, and indexes 0 to 2 go to the area code, local
            // exchange and subscriber number elements.
            var tel = BEShakaiHokenJoho.SeparateTel(koyoHoken.KoyoHokenJoho.Tel);
            AppendChild(node, "市外局番", tel[0]);
            AppendChild(node, "市内局番", tel[1]);
            AppendChild(node, "加入者番号", tel[2]);
            node = node.ParentNode; // 事業主電話番号
            node = AppendChild(node, "社会保険労務士記載欄");
            // Every consultant field below depends on SharoshiNo being non-empty. Without it, each
            // element is still written but left empty.
            var shohoVisible = !string.IsNullOrEmpty(koyoHoken.KoyoHokenDenshiShinsei.SharoshiNo);
            node = AppendChild(node, "作成年月日");
            // The consultant creation date is the build-time date from IntDate.Today, not
            // condition.CreationDate.
            var dateNow = IntDate.Today;
            AppendChild(node, "年号", shohoVisible ? Tool.GetEnumFieldText(typeof(PayIntDateTool.TORMETOEra), PayIntDateTool.GetLimitEraIndex(dateNow)) : string.Empty);
            AppendChild(node, "年", shohoVisible ? PayIntDateTool.GetEraLimitWarekiYear(dateNow).ToString() : string.Empty);
            AppendChild(node, "月", shohoVisible ? dateNow.Month.ToString() : string.Empty);
            AppendChild(node, "日", shohoVisible ? dateNow.Day.ToString() : string.Empty);
            node = node.ParentNode; // 作成年月日
            AppendChild(node, "提出代行者_事務代理者の表示", shohoVisible ? Tool.GetEnumFieldText(koyoHoken.KoyoHokenDenshiShinsei.SharoshiHyoji) : string.Empty);
            var sharoshiName = string.Empty;
            if (shohoVisible)
            {
                sharoshiName = denshiShinseiSendType == DenshiShinseiSendType.Myna ?
                    koyoHoken.KoyoHokenDenshiShinsei.MynaSharoshiNameEGovStyle :
                    koyoHoken.KoyoHokenDenshiShinsei.EGovSharoshiName;
            }
            AppendChild(node, "氏名", sharoshiName);
            node = AppendChild(node, "電話番号");
            // The default of three null entries keeps all three phone elements in the output when
            // there is no consultant. With a consultant, SeparateTel replaces the array.
            var sharoshiTel = new string[3];
            if (shohoVisible)
            {
                sharoshiTel = BEShakaiHokenJoho.SeparateTel(koyoHoken.KoyoHokenDenshiShinsei.SharoshiTel);
            }
            AppendChild(node, "市外局番", sharoshiTel[0]);
            AppendChild(node, "市内局番", sharoshiTel[1]);
            AppendChild(node, "加入者番号", sharoshiTel[2]);
            node = node.ParentNode; // 電話番号
            node = node.ParentNode; // 社会保険労務士記載欄
            AppendChild(node, "Xmit", "0");
            node = node.ParentNode; // A-CSV形式届書総括票-001
            node = node.ParentNode; // DataRoot
            return Document.OuterXml;
        }

        private string GetApplyForm(BEDenshiShinseiApplyCondition condtion, BEShakaiHoken shakaiHoken, BEDenshiShinseiApplyTurn70ShainCondition turn70shain)
        {
            InitializeDocument();
            var node = Document as XmlNode;
            // href first holds the form id. It is then reused for the pension office number, the
            // consultant name, both employee names, the identifier, the total pay and the
            // attachment code. Each value is written before the next one overwrites it.
            var href = GetApplyFormId(condtion.SendItemType);
            var processingInstruction = Document.CreateProcessingInstruction("xml-stylesheet", $"type=\"text/xsl\" href=\"{href}.xsl\"");
            node.AppendChild(processingInstruction);
            node = AppendChild(node, "DataRoot");
            AppendChild(node, "様式ID", href);
            AppendChild(node, "様式バージョン", "0001");
            AppendChild(node, "STYLESHEET", href + ".xsl");
            AppendChild(node, "様式コピー情報", "0");
            AppendChild(node, "Doctype", "1");
            // Page 1 elements sit under the P1_ element and carry a P1_ prefix. Page 2 elements
            // sit under a P2_ sibling. The tag names are literals, not lookups.
            node = AppendChild(node, "G00006-A-330392-001_1");
            node = AppendChild(node, "P1_G00006-A-330392-001_1");
            AppendChild(node, "P1_標題x厚生年金保険", "厚生年金保険");
            node = AppendChild(node, "P1_提出年月日");
            AppendChild(node, "P1_年", PayIntDateTool.GetEraLimitWarekiYear(condtion.SubmissionDate).ToString());
            AppendChild(node, "P1_月", condtion.SubmissionDate.Month.ToString());
            AppendChild(node, "P1_日", condtion.SubmissionDate.Day.ToString());
            node = node.ParentNode; // P1_提出年月日
            AppendChild(node, "P1_事業所整理記号x都道府県コード", DenshiShinseiDataConverter.ToHankakuNumberToZenkakuOthers(MDShahoFdTodofuken.GetTodofukenCode(shakaiHoken.ShakaiHokenJoho.Address1)));
            AppendChild(node, "P1_事業所整理記号x郡市区記号", DenshiShinseiDataConverter.ToHankakuNumberToZenkakuOthers(shakaiHoken.ShakaiHokenJoho.FdJigyoshoKigo1));
            AppendChild(node, "P1_事業所整理記号x事業所記号", DenshiShinseiDataConverter.ToHankakuNumberToZenkakuOthers(shakaiHoken.ShakaiHokenJoho.FdJigyoshoKigo2));
            // A NenkinJigyoshoNum of 0 gives empty text. Otherwise its digits go through
            // GetStartSubString with length 5, as in the social insurance overload.
            href = shakaiHoken.ShakaiHokenJoho.NenkinJigyoshoNum != 0 ? shakaiHoken.ShakaiHokenJoho.NenkinJigyoshoNum.ToString() : string.Empty;
            AppendChild(node, "P1_事業所番号", StringTool.GetStartSubString(href, 5));
            AppendChild(node, "P1_事業所所在地x郵便番号x親番号", StringTool.GetStartSubString(shakaiHoken.ShakaiHokenJoho.ZipCode, 3));
            AppendChild(node, "P1_事業所所在地x郵便番号x子番号", StringTool.GetSubString(shakaiHoken.ShakaiHokenJoho.ZipCode, 4, 4));
            // Unlike the social insurance overload, there is no Myna branch here. The EGov address
            // and employer name, the EGovJigyoshoMeiKonenAge70 office name and, below,
            // EGovSharoshiName are always used.
            AppendChild(node, "P1_事業所所在地", shakaiHoken.ShakaiHokenJoho.EGovAddress);
            AppendChild(node, "P1_事業所名称", shakaiHoken.ShakaiHokenJoho.EGovJigyoshoMeiKonenAge70);
            AppendChild(node, "P1_事業主氏名", shakaiHoken.ShakaiHokenJoho.EGovEmployerName);
            node = AppendChild(node, "P1_電話番号");
            var tel = shakaiHoken.ShakaiHokenJoho.GetSeparatedTel();
            AppendChild(node, "P1_市外局番", tel[0]);
            AppendChild(node, "P1_局番", tel[1]);
            AppendChild(node, "P1_番号", tel[2]);
            node = node.ParentNode; // P1_電話番号
            href = !string.IsNullOrEmpty(shakaiHoken.ShakaiHokenDenshiShinsei.SharoshiNo) ? shakaiHoken.ShakaiHokenDenshiShinsei.EGovSharoshiName : string.Empty;
            AppendChild(node, "P1_社会保険労務士の提出代行者名", href);
            // The pension reference number goes through GetStartSubString with length 6.
            AppendChild(node, "P1_被保険者整理番号", StringTool.GetStartSubString(turn70shain.ShainShaho.KoseiNenkinSeiriNo, 6));
            // The kana name is converted by ToZenkaku and cut to its first 25 characters, so a
            // 30-character result keeps characters 0 to 24. The kanji name below follows the same
            // steps with a 12-character limit. Length counts UTF-16 code units.
            href = DenshiShinseiDataConverter.ToZenkaku(GetNameAddSpace(turn70shain.Shain.SeiKana, turn70shain.Shain.MeiKana));
            if (href.Length > 25)
            {
                href = href.Substring(0, 25);
            }
            AppendChild(node, "P1_氏名xカナ氏名", href);
            href = DenshiShinseiDataConverter.ToZenkaku(GetNameAddSpace(turn70shain.Shain.Sei, turn70shain.Shain.Mei));
            if (href.Length > 12)
            {
                href = href.Substring(0, 12);
            }
            AppendChild(node, "P1_氏名x漢字氏名", href);
            node = AppendChild(node, "P1_生年月日");
            var birthday = turn70shain.Shain.Birthday;
            // The birth era is written as the integer value of the ShahoEraType enum. The
            // employment overload writes era text instead.
            AppendChild(node, "P1_元号", ((int)PayIntDateTool.GetShahoEraType(birthday)).ToString());
            AppendChild(node, "P1_年", PayIntDateTool.GetEraLimitWarekiYear(birthday).ToString());
            AppendChild(node, "P1_月", birthday.Month.ToString());
            AppendChild(node, "P1_日", birthday.Day.ToString());
            node = node.ParentNode; // P1_生年月日
            // MyNumber is used when it is non-empty. A null or empty MyNumber falls back to
            // KisoNenkinNo.
            href = !string.IsNullOrEmpty(turn70shain.MyNumber) ? turn70shain.MyNumber : turn70shain.ShainShaho.KisoNenkinNo;
            AppendChild(node, "P1_個人番号または基礎年金番号", href);
            // Each remark flag writes 有 when its condition holds and is empty otherwise. The third
            // tests the SonotaKibikou bit with HasFlag.
            AppendChild(node, "P1_備考x該当x二以上事業所勤務者", turn70shain.ShainShaho.NiijoJigyoshoKinmusha ? 
                "有" : string.Empty);
            AppendChild(node, "P1_備考x該当x短時間労働者", turn70shain.Shain.TanjikanRodoshaKubun == TanjikanRodoshaKubun.TaishouRodosha ? 
                "有" : string.Empty);
            AppendChild(node, "P1_備考x該当xその他", turn70shain.ShikakuSoshitsu.ShahoBikoFlag.HasFlag(ShahoShikakuSoshitsuBikoFlags.SonotaKibikou) ? 
                "有" : string.Empty);
            AppendChild(node, "P1_備考xその他", turn70shain.ShikakuSoshitsu.ShahoBiko);
            node = AppendChild(node, "P1_喪失年月日");
            var soshitsubi = turn70shain.ShainShaho.KoseiNenkinSoshitsubi;
            // When the loss date IsEmpty, all four date parts are written empty instead of being
            // computed from an empty date.
            AppendChild(node, "P1_元号", !soshitsubi.IsEmpty() ? ((int)PayIntDateTool.GetShahoEraType(soshitsubi)).ToString() : string.Empty);
            AppendChild(node, "P1_年", !soshitsubi.IsEmpty() ? PayIntDateTool.GetEraLimitWarekiYear(soshitsubi).ToString() : string.Empty);
            AppendChild(node, "P1_月", !soshitsubi.IsEmpty() ? soshitsubi.Month.ToString() : string.Empty);
            AppendChild(node, "P1_日", !soshitsubi.IsEmpty() ? soshitsubi.Day.ToString() : string.Empty);
            node = node.ParentNode; // P1_喪失年月日
            // The loss cause is the fixed code 6 for every record this overload builds.
            AppendChild(node, "P1_喪失原因", "6");
            node = AppendChild(node, "P1_該当年月日");
            var turn70Date = turn70shain.Turn70Date;
            AppendChild(node, "P1_元号", ((int)PayIntDateTool.GetShahoEraType(turn70Date)).ToString());
            AppendChild(node, "P1_年", PayIntDateTool.GetEraLimitWarekiYear(turn70Date).ToString());
            AppendChild(node, "P1_月", turn70Date.Month.ToString());
            AppendChild(node, "P1_日", turn70Date.Day.ToString());
            node = node.ParentNode; // P1_該当年月日
            // Each amount is capped at 9999999 and formatted with F0, which gives no decimals and
            // no group separators. The total is the capped sum of the raw amounts. For example,
            // 9000000 and 1500000 are written as they are, while their total of 10500000 is capped
            // to 9999999.
            AppendChild(node, "P1_報酬月額x通貨", $"{Math.Min(turn70shain.ShikakuSoshitsu.Tsuka, 9999999):F0}");
            AppendChild(node, "P1_報酬月額x現物", $"{Math.Min(turn70shain.ShikakuSoshitsu.Genbutsu, 9999999):F0}");
            href = $"{Math.Min(turn70shain.ShikakuSoshitsu.Tsuka + turn70shain.ShikakuSoshitsu.Genbutsu, 9999999):F0}";
            AppendChild(node, "P1_報酬月額x合計", href);
            AppendChild(node, "P1_通知書希望形式", condtion.IsNotifiedByPaper ? "1" : string.Empty);
            AppendChild(node, "P1_Xmit", "0");
            node = node.ParentNode; // P1_G00006-A-330392-001_1
            node = AppendChild(node, "P2_G00006-A-330392-001_2");
            node = AppendChild(node, "P2_添付書類");
            // The attachment code is 0 with no flags, 1 for Mail and 2 for Electronic. Electronic
            // is tested last, so with both flags set the code is 2.
            href = "0";
            if (condtion.AttachDocumentFlags.HasFlag(AttachDocumentFlags.Mail))
            {
                href = "1";
            }
            if (condtion.AttachDocumentFlags.HasFlag(AttachDocumentFlags.Electronic))
            {
                href = "2";
            }
            AppendChild(node, "P2_その他", href);
            // Writes the first attached document's name, or null when the list is empty. A null
            // AttachDocumentList makes FirstOrDefault throw ArgumentNullException.
            AppendChild(node, "P2_その他名称", condtion.AttachDocumentList.FirstOrDefault()?.DocumentName);
            node = node.ParentNode; // P2_添付書類
            // The processing and collection categories are the fixed values 1 and 2 for every
            // record.
            AppendChild(node, "P2_届書処理区分", "1");
            AppendChild(node, "P2_回収区分", "2");
            AppendChild(node, "P2_Xmit", "0");
            node = node.ParentNode; // P2_G00006-A-330392-001_2
            node = node.ParentNode; // G00006-A-330392-001_1
            node = node.ParentNode; // DataRoot
            return Document.OuterXml;
        }

        private string GetApplyForm(BEDenshiShinseiApplyCondition condition, BEKoyoHokenDenshiShinsei koyoHokenDenshiShinsei)
        {
            InitializeDocument();
            var node = Document as XmlNode;
            var processingInstruction = Document.CreateProcessingInstruction("xml-stylesheet", $"href=\"{GetApplyFormId(condition.SendItemType) + ".xsl"}\" type=\"text/xsl\"");
            node.AppendChild(processingInstruction);
            // This is true only for RodoGaisanKakutei. The dispatcher sends only that type and
            // RodoZokaGaisan here, so false means the 増加 form. Every AppendAttributeGaisanKakutei
            // call below then does nothing.
            var isGaisanKakutei = condition.SendItemType == SendItemType.RodoGaisanKakutei;
            // gyomuSetting supplies most amounts and dates and is dereferenced on both paths, so
            // it must be set for either form.
            var gyomuSetting = condition.KisoChinginShinkokushoSetting;
            node = AppendChild(node, "DataRoot");
            AppendChild(node, "様式ID", GetApplyFormId(condition.SendItemType));
            // Unlike the other form overloads, the version is taken from GetApplyStyleVersion
            // rather than hard-coded.
            AppendChild(node, "様式バージョン", GetApplyStyleVersion(condition.SendItemType));
            AppendChild(node, "STYLESHEET", GetApplyFormId(condition.SendItemType) + ".xsl");
            AppendChild(node, "様式コピー情報", "0");
            node = AppendChild(node, GetApplyFormATagName(condition.SendItemType));
            // xml:space is the standard XML attribute telling consumers to keep whitespace inside
            // the form body.
            AppendAttribute(node, "xml:space", "preserve");
            // From here on, elements go through the DispName helpers, so each one carries a
            // DispName attribute. The SetPrefix variants read the parent's DispName, so their
            // parent must have been created by one of these helpers.
            node = AppendChildWithDispName(node, "申請年月日");
            AppendChildDateWithDispNameSetPrefix(node, condition.SubmissionDate);
            // Index 1 is the year child, since the date children are treated as era, year, month
            // and day at items 0 to 3 further down. Only 確定 marks it, with NeedToReplaceYear 0.
            // The period dates below use -1, 0 and 1 in the same attribute.
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.ChildNodes[1], "NeedToReplaceYear", "0");
            node = node.ParentNode; // 申請年月日
            // あて先郵便番号
            node = AppendChildWithDispName(node, "あて先郵便番号");
            // The bureau zip parts, address and PrePrint keys are filled only for 確定. For 増加 the
            // elements still exist but are empty. tyakochuZip is reused for the second zip part.
            var tyakochuZip = isGaisanKakutei ? StringTool.GetStartSubString(koyoHokenDenshiShinsei.RodokyokuZip, 3) : string.Empty;
            AppendChildWithDispNameSetPrefix(node, "配達局番号", tyakochuZip);
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "RODOKYOKU_POST_NO_HITTKK_NO");
            tyakochuZip = isGaisanKakutei ? StringTool.GetSubString(koyoHokenDenshiShinsei.RodokyokuZip, 4, 4) : string.Empty;
            AppendChildWithDispNameSetPrefix(node, "町域番号", tyakochuZip);
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "RODOKYOKU_POST_NO_CHIK_NO");
            node = node.ParentNode;
            var tyakochu = isGaisanKakutei ? koyoHokenDenshiShinsei.RodokyokuAddress : null;
            AppendChildWithDispName(node, "あて先住所", tyakochu);
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "RODOKYOKU_ADDR");
            // A new dictionary is built and searched by RodokyokuId. The null-conditional access
            // turns a missing entry into an empty element. 確定 writes the entry's Name, and 増加
            // writes its Pref.
            var shoKuhu = new EGovLaborBureauAndInspectionOfficeDictionary().SearchById(koyoHokenDenshiShinsei.RodokyokuId);
            AppendChildWithDispName(node, "あて先", isGaisanKakutei ? shoKuhu?.Name : shoKuhu?.Pref);
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "TORIATSUKAICHO_MEI");
            // 入力徴定コード is 5 for 増加 and empty for 確定. TkSeq 2 and Type ChoteiCd are added on both
            // forms.
            AppendChildWithDispName(node, "入力徴定コード", isGaisanKakutei ? string.Empty : "5");
            AppendAttribute(node.LastChild, "TkSeq", "2");
            AppendAttribute(node.LastChild, "Type", "ChoteiCd");
            // 労働保険番号
            node = AppendChildWithDispName(node, "労働保険番号");
            AppendAttribute(node, "TkSeq", "3");
            AppendAttribute(node, "Type", "rohoNo");
            // Each part's DispName is built from the parent, for example 労働保険番号の府県. Each part also
            // gets a 確定-only PrePrint key.
            AppendChildWithDispNameSetPrefix(node, "府県", koyoHokenDenshiShinsei.RodoHokenNoTodofuken);
            AppendAttribute(node.LastChild, "TkSeq", "3");
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "PREF_CD");
            AppendChildWithDispNameSetPrefix(node, "所掌", koyoHokenDenshiShinsei.RodoHokenNoShosho);
            AppendAttribute(node.LastChild, "TkSeq", "3");
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "SHOSHO_CD");
            AppendChildWithDispNameSetPrefix(node, "管轄", koyoHokenDenshiShinsei.RodoHokenNoKankatsu);
            AppendAttribute(node.LastChild, "TkSeq", "3");
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "KNKT_CD1");
            AppendChildWithDispNameSetPrefix(node, "基幹番号", koyoHokenDenshiShinsei.RodoHokenNoKikan);
            AppendAttribute(node.LastChild, "TkSeq", "3");
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "ROHO_KIKN_NO");
            AppendChildWithDispNameSetPrefix(node, "枝番号", koyoHokenDenshiShinsei.RodoHokenNoEda);
            AppendAttribute(node.LastChild, "TkSeq", "3");
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "ROHO_NO_SUB_NO");
            node = node.ParentNode; // 労働保険番号
            // 各種区分
            node = AppendChildWithDispName(node, "各種区分");
            // Values here are filled only for 確定. 管轄_2 and 保険関係 get an explicit DispName, while 業種
            // and 産業分類 take the parent prefix, as in 各種区分の業種.
            AppendChildWithDispName(node, "管轄_2", isGaisanKakutei ? koyoHokenDenshiShinsei.KakushuKubunKankatsu : string.Empty, "各種区分の管轄（2）");
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "KNKT_CD2");
            AppendChildWithDispName(node, "保険関係", isGaisanKakutei ? koyoHokenDenshiShinsei.KakushuKubunHoken : string.Empty, "各種区分の保険関係等");
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "HKNKKI_KBN");
            AppendChildWithDispNameSetPrefix(node, "業種", isGaisanKakutei ? koyoHokenDenshiShinsei.KakushuKubunGyoshu : string.Empty);
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "E_SSIYO_GYSH_KBN_CD");
            AppendChildWithDispNameSetPrefix(node, "産業分類", isGaisanKakutei ? koyoHokenDenshiShinsei.KakushuKubunSangyo : string.Empty);
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "SANGYO_BRI_CD");
            node = node.ParentNode; // 各種区分
            // The element name depends on the form. 確定 gets 提出年月日 with an empty date; 増加 gets
            // 増加年月日 with ZokaDate. The trailing comment names only the first.
            node = AppendChildWithDispName(node, isGaisanKakutei ? "提出年月日" : "増加年月日");
            AppendAttribute(node, "TkSeq", "4");
            AppendAttribute(node, "Type", "dateA");
            AppendChildDateWithDispNameSetPrefix(node, isGaisanKakutei ? IntDate.Empty : gyomuSetting.ZokaDate);
            // The four date children are decorated by position. Items 0 to 3 get TistGng, TistYy,
            // TistMm and TistDd for 確定 only, and TkSeq 4 on both forms. This relies on the date
            // helper having added exactly four children to a fresh node.
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.ChildNodes.Item(0), "TistGng", "GNG");
            AppendAttribute(node.ChildNodes.Item(0), "TkSeq", "4");
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.ChildNodes.Item(1), "TistYy", "YY");
            AppendAttribute(node.ChildNodes.Item(1), "TkSeq", "4");
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.ChildNodes.Item(2), "TistMm", "MM");
            AppendAttribute(node.ChildNodes.Item(2), "TkSeq", "4");
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.ChildNodes.Item(3), "TistDd", "DD");
            AppendAttribute(node.ChildNodes.Item(3), "TkSeq", "4");
            node = node.ParentNode; // 提出年月日
            node = AppendChildWithDispName(node, "事業廃止等年月日");
            AppendAttribute(node, "TkSeq", "5");
            AppendAttribute(node, "Type", "dateA");
            // The abolition date is filled only when the form is 確定 and JigyoHaishi is set.
            // Otherwise an empty date is passed, and its four children still get TkSeq 5.
            var date = isGaisanKakutei && gyomuSetting.JigyoHaishi ? gyomuSetting.JigyoHaishiDate : IntDate.Empty;
            AppendChildDateWithDispNameSetPrefix(node, date);
            AppendAttribute(node.ChildNodes.Item(0), "TkSeq", "5");
            AppendAttribute(node.ChildNodes.Item(1), "TkSeq", "5");
            AppendAttribute(node.ChildNodes.Item(2), "TkSeq", "5");
            AppendAttribute(node.ChildNodes.Item(3), "TkSeq", "5");
            node = node.ParentNode; // 事業廃止等年月日
            // A null value gives an empty element. Its DispName is 事業廃止等理由 rather than the element
            // name.
            AppendChildWithDispName(node, "事業廃止等理由1", null, "事業廃止等理由");
            AppendAttribute(node.LastChild, "TkSeq", "6");
            // The worker counts are filled only for 確定. For 増加, the string overload with no value
            // writes an empty element whose DispName is its name. TkSeq goes on LastChild in both
            // cases.
            if (isGaisanKakutei)
            {
                AppendChildWithDispName(node, "常時使用労働者数", gyomuSetting.JojiShiyoRodoshaCount);
            }
            else
            {
                AppendChildWithDispName(node, "常時使用労働者数");
            }
            AppendAttribute(node.LastChild, "TkSeq", "7");
            if (isGaisanKakutei)
            {
                AppendChildWithDispName(node, "雇用保険被保険者数", gyomuSetting.KoyoHokenHihokenshaCount);
            }
            else
            {
                AppendChildWithDispName(node, "雇用保険被保険者数");
            }
            AppendAttribute(node.LastChild, "TkSeq", "8");
            // Elements written without a value argument are empty on both forms and carry only
            // DispName and TkSeq.
            AppendChildWithDispName(node, "免除対象高年齢労働者数");
            AppendAttribute(node.LastChild, "TkSeq", "9");
            AppendChildWithDispName(node, "保険関係");
            AppendAttribute(node.LastChild, "TkSeq", "10");
            AppendChildWithDispName(node, "片保険理由コード", null);
            AppendAttribute(node.LastChild, "TkSeq", "11");
            // 確定保険料算定内訳
            node = AppendChildWithDispName(node, "確定保険料算定内訳");
            node = AppendChildWithDispNameSetPrefix(node, "算定開始年月日");
            AppendChildDateWithDispNameSetPrefix(node, isGaisanKakutei ? gyomuSetting.KakuteiSanteiDateFrom : IntDate.Empty);
            // The confirmed period marks its start year with NeedToReplaceYear -1 and its end year
            // with 0. The estimated period below uses 0 and 1. All four marks are 確定-only.
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.ChildNodes.Item(1), "NeedToReplaceYear", "-1");
            node = node.ParentNode; // 算定開始年月日
            node = AppendChildWithDispNameSetPrefix(node, "算定終了年月日");
            AppendChildDateWithDispNameSetPrefix(node, isGaisanKakutei ? gyomuSetting.KakuteiSanteiDateTo : IntDate.Empty);
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.ChildNodes.Item(1), "NeedToReplaceYear", "0");
            node = node.ParentNode; // 算定終了年月日
            if (isGaisanKakutei)
            {
                AppendChildWithDispName(node, "労働算定額", gyomuSetting.KakuteiRodoHokenSanteiKisogaku, attributeValue: "確定保険料算定内訳の労働保険料の保険料算定基礎額");
                AppendAttribute(node.LastChild, "TkSeq", "12");
                // Rates pass ShosuType.Three to the base AppendChild, while amounts keep the
                // default MaruInt. Because ShosuType sits in the fourth position, this call
                // resolves to the non-nullable generic overload. The calls that pass false first
                // resolve to the nullable one.
                AppendChildWithDispName(node, "労働保険料率", gyomuSetting.KakuteiRodoHokenHokenRyoritsu, ShosuType.Three, "確定保険料算定内訳の労働保険料の保険料率");
                AppendAttribute(node.LastChild, "PrePrint", "E_SSIYO_KKT_ROHORYO_RATE");
                AppendChildWithDispName(node, "労働保険料額", gyomuSetting.KakuteiRodoHokenKakuteiHokenRyogaku, attributeValue: "確定保険料算定内訳の労働保険料の確定保険料額");
                AppendAttribute(node.LastChild, "TkSeq", "13");
                AppendChildWithDispName(node, "労災算定額", gyomuSetting.KakuteiRosaiHokenSanteiKisogaku, attributeValue: "確定保険料算定内訳の労災保険分の保険料算定基礎額");
                AppendAttribute(node.LastChild, "TkSeq", "14");
                AppendChildWithDispName(node, "労災保険料率", gyomuSetting.KakuteiRosaiHokenHokenRyoritsu, false, ShosuType.Three, "確定保険料算定内訳の労災保険分の保険料率");
                AppendAttribute(node.LastChild, "PrePrint", "E_SSIYO_KKT_ROSAI_RYO_RATE");
                AppendChildWithDispName(node, "労災保険料額", gyomuSetting.KakuteiRosaiHokenKakuteiHokenRyogaku, attributeValue: "確定保険料算定内訳の労災保険分の確定保険料額");
                AppendAttribute(node.LastChild, "TkSeq", "15");
                // In the 確定 branch, the employment-applicable and older-worker amounts and the
                // older-worker rate are written empty.
                AppendChildWithDispName(node, "雇用適用算定額", attributeValue: "確定保険料算定内訳の雇用保険法適用者分の保険料算定基礎額");
                AppendAttribute(node.LastChild, "TkSeq", "16");
                AppendChildWithDispNameSetPrefix(node, "未申告区分", null);
                AppendAttribute(node.LastChild, "PrePrint", "NON_SKK_HYJ_FLG");
                AppendChildWithDispName(node, "高年齢算定額", attributeValue: "確定保険料算定内訳の高年齢労働者分の保険料算定基礎額");
                AppendAttribute(node.LastChild, "TkSeq", "17");
                AppendChildWithDispName(node, "高年齢保険料率", attributeValue: "確定保険料算定内訳の高年齢労働者分の保険料率");
                AppendChildWithDispName(node, "高年齢保険料額", attributeValue: "確定保険料算定内訳の高年齢労働者分の確定保険料額");
                AppendAttribute(node.LastChild, "TkSeq", "18");
                AppendChildWithDispName(node, "対象者算定額", gyomuSetting.KakuteiKoyoHokenSanteiKisogaku, attributeValue: "確定保険料算定内訳の雇用保険分の保険料算定基礎額");
                AppendAttribute(node.LastChild, "TkSeq", "19");
                AppendChildWithDispName(node, "対象者保険料率", gyomuSetting.KakuteiKoyoHokenHokenRyoritsu, false, ShosuType.Three, "確定保険料算定内訳の雇用保険分の保険料率");
                AppendAttribute(node.LastChild, "PrePrint", "E_SSIYO_KKT_KOHORYO_RATE");
                AppendChildWithDispName(node, "対象者保険料額", gyomuSetting.KakuteiKoyoHokenKakuteiHokenRyogaku, attributeValue: "確定保険料算定内訳の雇用保険分の確定保険料額");
                AppendAttribute(node.LastChild, "TkSeq", "20");
            }
            else
            {
                AppendChildWithDispName(node, "労働算定額", attributeValue: "確定保険料算定内訳の労働保険料の保険料算定基礎額");
                AppendAttribute(node.LastChild, "TkSeq", "12");
                AppendChildWithDispName(node, "労働保険料率", attributeValue: "確定保険料算定内訳の労働保険料の保険料率");
                AppendChildWithDispName(node, "労働保険料額", attributeValue: "確定保険料算定内訳の労働保険料の確定保険料額");
                AppendAttribute(node.LastChild, "TkSeq", "13");
                AppendChildWithDispName(node, "労災算定額", attributeValue: "確定保険料算定内訳の労災保険分の保険料算定基礎額");
                AppendAttribute(node.LastChild, "TkSeq", "14");
                AppendChildWithDispName(node, "労災保険料率", attributeValue: "確定保険料算定内訳の労災保険分の保険料率");
                AppendChildWithDispName(node, "労災保険料額", attributeValue: "確定保険料算定内訳の労災保険分の確定保険料額");
                AppendAttribute(node.LastChild, "TkSeq", "15");
                AppendChildWithDispName(node, "雇用適用算定額", attributeValue: "確定保険料算定内訳の雇用保険法適用者分の保険料算定基礎額");
                AppendAttribute(node.LastChild, "TkSeq", "16");
                AppendChildWithDispName(node, "高年齢算定額", attributeValue: "確定保険料算定内訳の高年齢労働者分の保険料算定基礎額");
                AppendAttribute(node.LastChild, "TkSeq", "17");
                AppendChildWithDispName(node, "高年齢保険料率", attributeValue: "確定保険料算定内訳の高年齢労働者分の保険料率");
                AppendChildWithDispName(node, "高年齢保険料額", attributeValue: "確定保険料算定内訳の高年齢労働者分の確定保険料額");
                AppendAttribute(node.LastChild, "TkSeq", "18");
                AppendChildWithDispName(node, "対象者算定額", attributeValue: "確定保険料算定内訳の雇用保険分の保険料算定基礎額");
                AppendAttribute(node.LastChild, "TkSeq", "19");
                AppendChildWithDispName(node, "対象者保険料率", attributeValue: "確定保険料算定内訳の雇用保険分の保険料率");
                AppendChildWithDispName(node, "対象者保険料額", attributeValue: "確定保険料算定内訳の雇用保険分の確定保険料額");
                AppendAttribute(node.LastChild, "TkSeq", "20");
            }
            node = node.ParentNode; // 確定保険料算定内訳
            // 拠出金
            node = AppendChildWithDispName(node, "拠出金", attributeValue: "一般拠出金");
            if (isGaisanKakutei)
            {
                AppendChildWithDispName(node, "一般拠出金算定額", gyomuSetting.KakuteiIppanKyoshutsukinSanteiKisogaku, attributeValue: "一般拠出金の拠出金算定基礎額");
                AppendAttribute(node.LastChild, "TkSeq", "36");
                AppendChildWithDispName(node, "一般拠出金率", gyomuSetting.KakuteiIppanKyoshutsukinRitsu, false, ShosuType.Three, "一般拠出金の拠出金率");
                AppendAttribute(node.LastChild, "PrePrint", "E_SSIYO_KSTKIN_RATE");
                AppendChildWithDispNameSetPrefix(node, "一般拠出金額", gyomuSetting.KakuteiIppanKyoshutsukinGaku);
                AppendAttribute(node.LastChild, "TkSeq", "37");
            }
            else
            {
                AppendChildWithDispName(node, "一般拠出金算定額", attributeValue: "一般拠出金の拠出金算定基礎額");
                AppendAttribute(node.LastChild, "TkSeq", "36");
                AppendChildWithDispName(node, "一般拠出金率", attributeValue: "一般拠出金の拠出金率");
                AppendChildWithDispNameSetPrefix(node, "一般拠出金額");
                AppendAttribute(node.LastChild, "TkSeq", "37");
            }
            node = node.ParentNode; // 拠出金
            // 概算保険料算定内訳
            node = AppendChildWithDispName(node, "概算保険料算定内訳");
            node = AppendChildWithDispNameSetPrefix(node, "算定開始年月日");
            // Both forms fill the estimated period: 確定 from the Gaisan dates and 増加 from the Zoka
            // dates. Only 確定 adds the year marks 0 and 1.
            AppendChildDateWithDispNameSetPrefix(node, isGaisanKakutei ? gyomuSetting.GaisanSanteiDateFrom : gyomuSetting.ZokaSanteiDateFrom);
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.ChildNodes.Item(1), "NeedToReplaceYear", "0");
            node = node.ParentNode;
            node = AppendChildWithDispNameSetPrefix(node, "算定終了年月日");
            AppendChildDateWithDispNameSetPrefix(node, isGaisanKakutei ? gyomuSetting.GaisanSanteiDateTo : gyomuSetting.ZokaSanteiDateTo);
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.ChildNodes.Item(1), "NeedToReplaceYear", "1");
            node = node.ParentNode; // 算定終了年月日
            if (isGaisanKakutei)
            {
                // メリット区分 exists only on the 確定 form. Its text is メリット when MeritType is Merit, and
                // empty otherwise.
                AppendChildWithDispNameSetPrefix(node, "メリット区分", gyomuSetting.MeritType == MeritType.Merit ? "メリット" : string.Empty);
                AppendAttribute(node.LastChild, "PrePrint", "MERIT_HYJ_FLG");
            }
            // zoka inserts 増加 into the DispName of the three estimated-premium amounts. For 増加 one
            // reads 概算保険料算定内訳の労働保険料の増加概算保険料額; for 確定 the same text has no 増加.
            var zoka = isGaisanKakutei ? string.Empty : "増加";
            // Estimated amounts and rates are filled from gyomuSetting on both forms. Rate
            // PrePrint keys are added only for 確定.
            AppendChildWithDispName(node, "労働算定額", gyomuSetting.GaisanRodoHokenSanteiMikomigaku, attributeValue: "概算保険料算定内訳の労働保険料の保険料算定基礎額の見込額");
            AppendAttribute(node.LastChild, "TkSeq", "21");
            AppendChildWithDispName(node, "労働保険料率", gyomuSetting.GaisanRodoHokenHokenRyoritsu, ShosuType.Three, "概算保険料算定内訳の労働保険料の保険料率");
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "E_SSIYO_GS_ROHORYO_RATE");
            AppendChildWithDispName(node, "労働保険料額", gyomuSetting.GaisanRodoHokenGaisanHokenRyogaku, attributeValue: $"概算保険料算定内訳の労働保険料の{zoka}概算保険料額");
            AppendAttribute(node.LastChild, "TkSeq", "22");
            AppendChildWithDispName(node, "労災算定額", gyomuSetting.GaisanRosaiHokenSanteiMikomigaku, attributeValue: "概算保険料算定内訳の労災保険分の保険料算定基礎額の見込額");
            AppendAttribute(node.LastChild, "TkSeq", "23");
            AppendChildWithDispName(node, "労災保険料率", gyomuSetting.GaisanRosaiHokenHokenRyoritsu, shosuTypeOnlyDecimal: ShosuType.Three, attributeValue: "概算保険料算定内訳の労災保険分の保険料率");
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "E_SSIYO_GS_ROSAI_RYO_RATE");
            AppendChildWithDispName(node, "労災保険料額", gyomuSetting.GaisanRosaiHokenGaisanHokenRyogaku, attributeValue: $"概算保険料算定内訳の労災保険分の{zoka}概算保険料額");
            AppendAttribute(node.LastChild, "TkSeq", "24");
            AppendChildWithDispName(node, "雇用適用算定額", attributeValue: "概算保険料算定内訳の雇用保険法適用者分の保険料算定基礎額の見込額");
            AppendAttribute(node.LastChild, "TkSeq", "25");
            AppendChildWithDispName(node, "高年齢算定額", attributeValue: "概算保険料算定内訳の高年齢労働者分の保険料算定基礎額の見込額");
            AppendAttribute(node.LastChild, "TkSeq", "26");
            AppendChildWithDispName(node, "雇用算定額", gyomuSetting.GaisanKoyoHokenSanteiMikomigaku, attributeValue: "概算保険料算定内訳の雇用保険分の保険料算定基礎額の見込額");
            AppendAttribute(node.LastChild, "TkSeq", "27");
            AppendChildWithDispName(node, "雇用保険料率", gyomuSetting.GaisanKoyoHokenHokenRyoritsu, shosuTypeOnlyDecimal: ShosuType.Three, attributeValue: "概算保険料算定内訳の雇用保険分の保険料率");
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "E_SSIYO_GS_KOHORYO_RATE");
            AppendChildWithDispName(node, "雇用保険料額", gyomuSetting.GaisanKoyoHokenGaisanHokenRyogaku, attributeValue: $"概算保険料算定内訳の雇用保険分の{zoka}概算保険料額");
            AppendAttribute(node.LastChild, "TkSeq", "28");
            node = node.ParentNode; // 概算保険料算定内訳
            // This second 郵便番号 and the 電話番号 group after it are always written with null parts.
            // They carry only TkSeq 29 and 30 and their Type attributes.
            node = AppendChildWithDispName(node, "郵便番号");
            AppendAttribute(node, "TkSeq", "29");
            AppendAttribute(node, "Type", "addrNo");
            AppendChildWithDispNameSetPrefix(node, "配達局番号", null);
            AppendAttribute(node.LastChild, "TkSeq", "29");
            AppendChildWithDispNameSetPrefix(node, "町域番号", null);
            AppendAttribute(node.LastChild, "TkSeq", "29");
            node = node.ParentNode; // 郵便番号
            node = AppendChildWithDispName(node, "電話番号");
            AppendAttribute(node, "TkSeq", "30");
            AppendAttribute(node, "Type", "TelNo");
            AppendChildWithDispNameSetPrefix(node, "市外局番", null);
            AppendAttribute(node.LastChild, "TkSeq", "30");
            AppendChildWithDispNameSetPrefix(node, "市内局番", null);
            AppendAttribute(node.LastChild, "TkSeq", "30");
            AppendChildWithDispNameSetPrefix(node, "加入者番号", null);
            AppendAttribute(node.LastChild, "TkSeq", "30");
            node = node.ParentNode; // 電話番号
            AppendChildWithDispName(node, "納付回数", gyomuSetting.NofuCount);
            AppendAttribute(node.LastChild, "TkSeq", "31");
            AppendChildWithDispName(node, "検算有無区分", null);
            AppendAttribute(node.LastChild, "TkSeq", "32");
            AppendChildWithDispName(node, "算調対象区分", null);
            AppendAttribute(node.LastChild, "TkSeq", "33");
            AppendChildWithDispName(node, "データ指示コード", null);
            AppendAttribute(node.LastChild, "TkSeq", "34");
            AppendChildWithDispName(node, "再入力区分", null);
            AppendAttribute(node.LastChild, "TkSeq", "35");
            // 確定 writes one 申告済保険料額 with a PrePrint key, and passes true for setZeroWhenNull on
            // 充当額, 還付額 and 不足額. 増加 writes an empty first and a filled second 申告済 element, empty
            // 充当, 還付 and 不足 elements, and 増加保険料額.
            if (isGaisanKakutei)
            {
                AppendChildWithDispName(node, "申告済保険料額", gyomuSetting.ShinkokuzumiGaisanHokenRyogaku, attributeValue: "申告済概算保険料額");
                AppendAttribute(node.LastChild, "PrePrint", "SKK_ZM_GS_HKNRYO");
                AppendChildWithDispName(node, "充当額", gyomuSetting.Jutogaku, true);
                AppendChildWithDispName(node, "還付額", gyomuSetting.Kanpugaku, true);
                AppendAttribute(node.LastChild, "TkSeq", "39");
                AppendChildWithDispName(node, "不足額", gyomuSetting.Fusokugaku, true);
            }
            else
            {
                AppendChildWithDispName(node, "申告済保険料額1", attributeValue: "申告済概算保険料額1");
                AppendChildWithDispName(node, "申告済保険料額2", gyomuSetting.ShinkokuzumiGaisanHokenRyogaku, attributeValue: "申告済概算保険料額2");
                AppendChildWithDispName(node, "充当額");
                AppendChildWithDispName(node, "還付額");
                AppendAttribute(node.LastChild, "TkSeq", "39");
                AppendChildWithDispName(node, "不足額");
                AppendChildWithDispName(node, "増加保険料額", gyomuSetting.ZokaGaisanHokenRyogaku, attributeValue: "増加概算保険料額");
            }
            // The DispName of 第1期 is 全期又は第1期, so its prefixed children read like 全期又は第1期の概算保険料額.
            // Charge and shortage amounts are filled only for 確定; the premium and payment amounts
            // are filled for both forms.
            node = AppendChildWithDispName(node, "第1期", attributeValue: "全期又は第1期");
            AppendChildWithDispNameSetPrefix(node, "概算保険料額", gyomuSetting.FirstGaisanHokenRyogaku);
            if (isGaisanKakutei)
            {
                AppendChildWithDispNameSetPrefix(node, "労働保険料充当額", gyomuSetting.FirstRodoHokenJutogaku, true);
                AppendChildWithDispNameSetPrefix(node, "不足額", gyomuSetting.FirstFusokugaku);
            }
            else
            {
                AppendChildWithDispNameSetPrefix(node, "労働保険料充当額");
                AppendChildWithDispNameSetPrefix(node, "不足額");
            }
            AppendChildWithDispNameSetPrefix(node, "今期労働保険料", gyomuSetting.FirstRodoHokenryo);
            if (isGaisanKakutei)
            {
                AppendChildWithDispNameSetPrefix(node, "一般拠出金充当額", gyomuSetting.FirstIppanKyoshutsukinJutogaku, true);
                AppendChildWithDispName(node, "一般拠出金額", gyomuSetting.FirstIppanKyoshutsukinGaku, true, attributeValue: "全期又は第1期の一般拠出金");
            }
            else
            {
                AppendChildWithDispNameSetPrefix(node, "一般拠出金充当額");
                AppendChildWithDispName(node, "一般拠出金額", attributeValue: "全期又は第1期の一般拠出金");
            }
            AppendChildWithDispNameSetPrefix(node, "今期納付額", gyomuSetting.FirstNofugaku);
            node = node.ParentNode; // 第1期
            node = AppendChildWithDispName(node, "第2期");
            // For the second and third installments, 概算保険料額 passes true for setZeroWhenNull.
            // 労働保険料充当額 is filled only for 確定, and 納付額 for both forms.
            AppendChildWithDispNameSetPrefix(node, "概算保険料額", gyomuSetting.SecondGaisanHokenRyogaku, true);
            if (isGaisanKakutei)
                AppendChildWithDispNameSetPrefix(node, "労働保険料充当額", gyomuSetting.SecondRodoHokenJutogaku);
            else
                AppendChildWithDispNameSetPrefix(node, "労働保険料充当額");
            AppendChildWithDispNameSetPrefix(node, "納付額", gyomuSetting.SecondNofugaku);
            node = node.ParentNode; // 第2期
            node = AppendChildWithDispName(node, "第3期");
            AppendChildWithDispNameSetPrefix(node, "概算保険料額", gyomuSetting.ThirdGaisanHokenRyogaku, true);
            if (isGaisanKakutei)
                AppendChildWithDispNameSetPrefix(node, "労働保険料充当額", gyomuSetting.ThirdRodoHokenJutogaku);
            else
                AppendChildWithDispNameSetPrefix(node, "労働保険料充当額");
            AppendChildWithDispNameSetPrefix(node, "納付額", gyomuSetting.ThirdNofugaku);
            node = node.ParentNode; // 第3期
            // 成立年月日 appears only on the 増加 form, filled from HokenKankeiSeiritsuDate with the
            // DispName 保険関係成立年月日.
            if (!isGaisanKakutei)
            {
                node = AppendChildWithDispName(node, "成立年月日", attributeValue: "保険関係成立年月日");
                AppendChildDateWithDispNameSetPrefix(node, gyomuSetting.HokenKankeiSeiritsuDate);
                node = node.ParentNode;
            }
            // For 確定 with JigyoHaishi set, the reason is written as (n) followed by the enum's
            // field text, where n is the enum's integer value plus 1; a value of 0 gives (1). In
            // every other case it is empty.
            var shohoOffice = string.Empty;
            if (isGaisanKakutei)
            {
                if (gyomuSetting.JigyoHaishi)
                {
                    shohoOffice = $"({((int)gyomuSetting.JigyoHaishiRiyu) + 1}){Tool.GetEnumFieldText(gyomuSetting.JigyoHaishiRiyu)}";
                }
            }
            AppendChildWithDispName(node, "事業廃止等理由2", shohoOffice);
            // The work type comes from koyoHokenDenshiShinsei. The two coverage elements write a
            // fixed label when their flag is set and are empty otherwise. 特掲事業 is always one of
            // its two labels.
            AppendChildWithDispName(node, "事業の種類", koyoHokenDenshiShinsei.JigyoSagyoType, attributeValue: "事業又は作業の種類");
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "GYSH_MEI");
            AppendChildWithDispName(node, "加入保険_労災", koyoHokenDenshiShinsei.KanyuRodoHokenRosai ? "(イ)労災保険" : string.Empty, attributeValue: "加入している労働保険の労災");
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "HKNKKI_CD");
            AppendChildWithDispName(node, "加入保険_雇用", koyoHokenDenshiShinsei.KanyuRodoHokenKoyo ? "(ロ)雇用保険" : string.Empty, attributeValue: "加入している労働保険の雇用");
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "HKNKKI_CD");
            AppendChildWithDispName(node, "特掲事業", koyoHokenDenshiShinsei.TokkeiJigyo ? "(イ)該当する" : "(ロ)該当しない");
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "TOKUKEI_JGY_CD");
            // 事業 holds the address, with DispName 事業の所在地, and the name, with Pri 2. 確定 adds a
            // second copy of the labor insurance number, with PrePrint keys, and an empty 分割コード.
            node = AppendChildWithDispName(node, "事業");
            AppendChildWithDispName(node, "住所", gyomuSetting.JigyoAddress, attributeValue: "事業の所在地");
            AppendChildWithDispNameSetPrefix(node, "名称", gyomuSetting.JigyoMeisho);
            AppendAttribute(node.LastChild, "Pri", "2");
            if (isGaisanKakutei)
            {
                node = AppendChildWithDispNameSetPrefix(node, "労働保険番号", null);
                AppendChildWithDispNameSetPrefix(node, "府県", koyoHokenDenshiShinsei.RodoHokenNoTodofuken);
                AppendAttribute(node.LastChild, "PrePrint", "PREF_CD");
                AppendChildWithDispNameSetPrefix(node, "所掌", koyoHokenDenshiShinsei.RodoHokenNoShosho);
                AppendAttribute(node.LastChild, "PrePrint", "SHOSHO_CD");
                AppendChildWithDispNameSetPrefix(node, "管轄", koyoHokenDenshiShinsei.RodoHokenNoKankatsu);
                AppendAttribute(node.LastChild, "PrePrint", "KNKT_CD1");
                AppendChildWithDispNameSetPrefix(node, "基幹番号", koyoHokenDenshiShinsei.RodoHokenNoKikan);
                AppendAttribute(node.LastChild, "PrePrint", "ROHO_KIKN_NO");
                AppendChildWithDispNameSetPrefix(node, "枝番号", koyoHokenDenshiShinsei.RodoHokenNoEda);
                AppendAttribute(node.LastChild, "PrePrint", "ROHO_NO_SUB_NO");
                node = node.ParentNode; // 労働保険番号
                AppendChildWithDispName(node, "分割コード", null);
                AppendAttribute(node.LastChild, "PrePrint", "TYY_UPD_SKKSHO_BNKT_CD");
            }
            node = node.ParentNode; // 事業
            // 事業主
            node = AppendChildWithDispName(node, "事業主");
            node = AppendChildWithDispNameSetPrefix(node, "郵便番号", null);
            AppendChildWithDispNameSetPrefix(node, "配達局番号", StringTool.GetStartSubString(gyomuSetting.JigyonushiZip, 3));
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "JGYN_POST_NO_HITTKK_NO");
            AppendChildWithDispNameSetPrefix(node, "町域番号", StringTool.GetSubString(gyomuSetting.JigyonushiZip, 4, 4));
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "JGYN_POST_NO_CHIK_NO");
            node = node.ParentNode; // 郵便番号
            node = AppendChildWithDispNameSetPrefix(node, "電話番号", null);
            // SeparateTelRodoHoken, not SeparateTel, splits the employer phone for this form, and
            // indexes 0 to 2 are written. 氏名 gets Pri 1, where the business name above got 2.
            var tel = BEShakaiHokenJoho.SeparateTelRodoHoken(gyomuSetting.JigyonushiTel);
            AppendChildWithDispNameSetPrefix(node, "市外局番", tel[0]);
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "JGYN_TEL_NO_SHIGAI_NO");
            AppendChildWithDispNameSetPrefix(node, "市内局番", tel[1]);
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "JGYN_TEL_NO_SHINAI_NO");
            AppendChildWithDispNameSetPrefix(node, "加入者番号", tel[2]);
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "JGYN_TEL_NO_KNYSHA_NO");
            node = node.ParentNode; // 電話番号
            AppendChildWithDispNameSetPrefix(node, "住所", gyomuSetting.JigyonushiAddress);
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "JGYN_ADDR");
            AppendChildWithDispNameSetPrefix(node, "名称", gyomuSetting.JigyonushiMeisho);
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "JGYN_MEI");
            AppendChildWithDispNameSetPrefix(node, "氏名", gyomuSetting.JigyonushiName);
            AppendAttribute(node.LastChild, "Pri", "1");
            node = node.ParentNode; // 事業主
            // 社会保険労務士
            node = AppendChildWithDispName(node, "社会保険労務士");
            // As in the employment overload, consultant fields are empty without SharoshiNo, and
            // the date is today when the number is present. The name here is always
            // EGovSharoshiName, with no Myna branch.
            var shohoVisible = !string.IsNullOrEmpty(koyoHokenDenshiShinsei.SharoshiNo);
            node = AppendChildWithDispNameSetPrefix(node, "作成年月日", null);
            AppendChildDateWithDispNameSetPrefix(node, shohoVisible ? IntDate.Today : IntDate.Empty);
            node = node.ParentNode; // 作成年月日
            AppendChildWithDispNameSetPrefix(node, "表示", shohoVisible ? Tool.GetEnumFieldText(koyoHokenDenshiShinsei.SharoshiHyoji) : string.Empty);
            AppendChildWithDispNameSetPrefix(node, "氏名", shohoVisible ? koyoHokenDenshiShinsei.EGovSharoshiName : string.Empty);
            node = AppendChildWithDispNameSetPrefix(node, "電話番号", null);
            // Three null entries keep all three consultant phone elements when there is no
            // consultant.
            var sharoshiTel = new string[3];
            if (shohoVisible)
            {
                sharoshiTel = BEShakaiHokenJoho.SeparateTelRodoHoken(koyoHokenDenshiShinsei.SharoshiTel);
            }
            AppendChildWithDispNameSetPrefix(node, "市外局番", sharoshiTel[0]);
            AppendChildWithDispNameSetPrefix(node, "市内局番", sharoshiTel[1]);
            AppendChildWithDispNameSetPrefix(node, "加入者番号", sharoshiTel[2]);
            node = node.ParentNode; // 電話番号
            node = node.ParentNode; // 社会保険労務士
            // 納付
            node = AppendChildWithDispName(node, "納付");
            // The form type and revenue category codes differ by form, and the remaining codes are
            // fixed. 納付額 is FirstNofugaku on both forms, and 増加 repeats it as the premium.
            AppendChildWithDispNameSetPrefix(node, "帳票種別", isGaisanKakutei ? "30841" : "30840");
            AppendChildWithDispNameSetPrefix(node, "会計コード", "0847");
            AppendChildWithDispNameSetPrefix(node, "所管コード", "6118");
            AppendChildWithDispNameSetPrefix(node, "収納区分", isGaisanKakutei ? "62" : "51");
            AppendChildWithDispNameSetPrefix(node, "科目区分", "1");
            AppendChildWithDispNameSetPrefix(node, "納付額", gyomuSetting.FirstNofugaku);
            AppendChildWithDispNameSetPrefix(node, "労働保険料", isGaisanKakutei ? gyomuSetting.FirstRodoHokenryo : gyomuSetting.FirstNofugaku);
            // The cast gives both branches the nullable decimal type that the T? overload takes.
            // For 増加, together with setZeroWhenNull true, the general contribution is written from
            // 0.
            AppendChildWithDispNameSetPrefix(node, "一般拠出金", isGaisanKakutei ? gyomuSetting.FirstIppanKyoshutsukinGaku : (decimal?)0, true);
            // 概算_期 is 1 for 確定. For 増加 it is an empty element with the fixed DispName 納付の概算期.
            if (isGaisanKakutei)
                AppendChildWithDispNameSetPrefix(node, "概算_期", "1");
            else
                AppendChildWithDispName(node, "概算_期", null, attributeValue: "納付の概算期");
            AppendChildWithDispNameSetPrefix(node, "納付理由", isGaisanKakutei ? string.Empty : "1");
            node = node.ParentNode; // 納付
            // Only the 確定 form gets the contribution determination date, taken from the static
            // IppanKyoshutsukinDate, and the プレ印字 block.
            if (isGaisanKakutei)
            {
                node = AppendChildWithDispName(node, "拠出金判定年月日", attributeValue: "拠出金の判定年月日");
                AppendChildDateWithDispNameSetPrefix(node, BEKisoChinginShinkokushoSetting.IppanKyoshutsukinDate);
                node = node.ParentNode; // 拠出金判定年月日
                // プレ印字
                node = AppendChildWithDispName(node, "プレ印字");
                // 印字_あて先郵便番号
                node = AppendChildWithDispName(node, "印字_あて先郵便番号");
                AppendChildWithDispNameSetPrefix(node, "配達局番号");
                AppendChildWithDispNameSetPrefix(node, "町域番号");
                node = node.ParentNode; // 印字_あて先郵便番号
                AppendChildWithDispName(node, "フラグ_あて先郵便番号");
                AppendChildWithDispName(node, "印字_あて先住所");
                AppendChildWithDispName(node, "フラグ_あて先住所");
                AppendChildWithDispName(node, "印字_あて先");
                AppendChildWithDispName(node, "フラグ_あて先");
                // 印字_労働保険番号
                node = AppendChildWithDispName(node, "印字_労働保険番号");
                AppendChildWithDispNameSetPrefix(node, "府県");
                AppendChildWithDispNameSetPrefix(node, "所掌");
                AppendChildWithDispNameSetPrefix(node, "管轄");
                AppendChildWithDispNameSetPrefix(node, "基幹番号");
                AppendChildWithDispNameSetPrefix(node, "枝番号");
                node = node.ParentNode; // 印字_労働保険番号
                AppendChildWithDispName(node, "フラグ_労働保険番号");
                // 印字_各種区分
                node = AppendChildWithDispName(node, "印字_各種区分");
                AppendChildWithDispNameSetPrefix(node, "印字_管轄_2");
                AppendChildWithDispNameSetPrefix(node, "フラグ_管轄_2");
                AppendChildWithDispNameSetPrefix(node, "印字_保険関係");
                AppendChildWithDispNameSetPrefix(node, "フラグ_保険関係");
                AppendChildWithDispNameSetPrefix(node, "印字_業種");
                AppendChildWithDispNameSetPrefix(node, "フラグ_業種");
                AppendChildWithDispNameSetPrefix(node, "印字_産業分類");
                AppendChildWithDispNameSetPrefix(node, "フラグ_産業分類");
                node = node.ParentNode; // 印字_各種区分
                AppendChildWithDispName(node, "印字_常時使用労働者数", null);
                AppendAttribute(node.LastChild, "PrePrint", "JOJI_USE_RODOSHA_CNT");
                AppendChildWithDispName(node, "フラグ_常時使用労働者数");
                AppendChildWithDispName(node, "印字_雇用保険被保険者数", null);
                AppendAttribute(node.LastChild, "PrePrint", "KOYO_HIHKNSHA_CNT");
                AppendChildWithDispName(node, "フラグ_雇用保険被保険者数");
                AppendChildWithDispName(node, "印字_免除対象高年齢労働者数", null);
                AppendChildWithDispName(node, "フラグ_免除対象高年齢労働者数");
                // 印字_確定保険料算定内訳
                node = AppendChildWithDispName(node, "印字_確定保険料算定内訳");
                AppendChildWithDispNameSetPrefix(node, "印字_労働保険料率", null);
                AppendAttribute(node.LastChild, "PrePrint", "E_SSIYO_KKT_ROHORYO_RATE");
                AppendChildWithDispNameSetPrefix(node, "フラグ_労働保険料率");
                AppendChildWithDispNameSetPrefix(node, "印字_労災保険料率", null);
                AppendAttribute(node.LastChild, "PrePrint", "E_SSIYO_KKT_ROSAI_RYO_RATE");
                AppendChildWithDispNameSetPrefix(node, "フラグ_労災保険料率");
                AppendChildWithDispNameSetPrefix(node, "印字_未申告区分");
                AppendChildWithDispNameSetPrefix(node, "フラグ_未申告区分");
                AppendChildWithDispNameSetPrefix(node, "印字_高年齢保険料率");
                AppendChildWithDispNameSetPrefix(node, "フラグ_高年齢保険料率");
                AppendChildWithDispNameSetPrefix(node, "印字_対象者保険料率", null);
                AppendAttribute(node.LastChild, "PrePrint", "E_SSIYO_KKT_KOHORYO_RATE");
                AppendChildWithDispNameSetPrefix(node, "フラグ_対象者保険料率");
                node = node.ParentNode; // 印字_確定保険料算定内訳
                AppendChildWithDispName(node, "印字_一般拠出金", null);
                AppendAttribute(node.LastChild, "PrePrint", "E_SSIYO_KSTKIN_RATE");
                AppendChildWithDispName(node, "フラグ_一般拠出金");
                // 印字_概算保険料算定内訳
                node = AppendChildWithDispName(node, "印字_概算保険料算定内訳");
                AppendChildWithDispNameSetPrefix(node, "印字_メリット区分");
                AppendChildWithDispNameSetPrefix(node, "フラグ_メリット区分");
                AppendChildWithDispNameSetPrefix(node, "印字_労働保険料率", null);
                AppendAttribute(node.LastChild, "PrePrint", "E_SSIYO_GS_ROHORYO_RATE");
                AppendChildWithDispNameSetPrefix(node, "フラグ_労働保険料率");
                AppendChildWithDispNameSetPrefix(node, "印字_労災保険料率", null);
                AppendAttribute(node.LastChild, "PrePrint", "E_SSIYO_GS_ROSAI_RYO_RATE");
                AppendChildWithDispNameSetPrefix(node, "フラグ_労災保険料率");
                AppendChildWithDispNameSetPrefix(node, "印字_雇用保険料率", null);
                AppendAttribute(node.LastChild, "PrePrint", "E_SSIYO_GS_KOHORYO_RATE");
                AppendChildWithDispNameSetPrefix(node, "フラグ_雇用保険料率");
                node = node.ParentNode; // 印字_概算保険料算定内訳
                AppendChildWithDispName(node, "印字_申告済保険料額", null);
                AppendAttribute(node.LastChild, "PrePrint", "SKK_ZM_GS_HKNRYO");
                AppendChildWithDispName(node, "フラグ_申告済保険料額");
                AppendChildWithDispName(node, "印字_事業の種類", null, attributeValue: "印字_事業又は作業の種類");
                AppendAttribute(node.LastChild, "PrePrint", "GYSH_MEI");
                AppendChildWithDispName(node, "フラグ_事業の種類", attributeValue: "フラグ_事業又は作業の種類");
                AppendChildWithDispName(node, "印字_加入保険_労災", null, attributeValue: "印字_加入している労働保険の労災");
                AppendAttribute(node.LastChild, "PrePrint", "HKNKKI_CD");
                AppendChildWithDispName(node, "フラグ_加入保険_労災", attributeValue: "フラグ_加入している労働保険の労災");
                AppendChildWithDispName(node, "印字_加入保険_雇用", null, attributeValue: "印字_加入している労働保険の雇用");
                AppendAttribute(node.LastChild, "PrePrint", "HKNKKI_CD");
                AppendChildWithDispName(node, "フラグ_加入保険_雇用", attributeValue: "フラグ_加入している労働保険の雇用");
                AppendChildWithDispName(node, "印字_特掲事業", null);
                AppendAttribute(node.LastChild, "PrePrint", "TOKUKEI_JGY_CD");
                AppendChildWithDispName(node, "フラグ_特掲事業");
                // 印字_事業
                node = AppendChildWithDispName(node, "印字_事業");
                // 印字_分割コード
                AppendChildWithDispNameSetPrefix(node, "印字_分割コード");
                AppendChildWithDispNameSetPrefix(node, "フラグ_分割コード");
                node = node.ParentNode; // 印字_事業
                // 印字_事業主
                node = AppendChildWithDispName(node, "印字_事業主");
                // 印字_郵便番号
                node = AppendChildWithDispName(node, "印字_郵便番号");
                AppendChildWithDispName(node, "印字_配達局番号", null, attributeValue: "印字_事業主の郵便番号の配達局番号");
                AppendAttribute(node.LastChild, "PrePrint", "JGYN_POST_NO_HITTKK_NO");
                AppendChildWithDispName(node, "印字_町域番号", null, attributeValue: "印字_事業主の郵便番号の町域番号");
                AppendAttribute(node.LastChild, "PrePrint", "JGYN_POST_NO_CHIK_NO");
                node = node.ParentNode; // 印字_郵便番号
                AppendChildWithDispName(node, "フラグ_郵便番号");
                // 印字_電話番号
                node = AppendChildWithDispName(node, "印字_電話番号");
                AppendChildWithDispName(node, "印字_市外局番", null, attributeValue: "印字_事業主の電話番号の市外局番");
                AppendAttribute(node.LastChild, "PrePrint", "JGYN_TEL_NO_SHIGAI_NO");
                AppendChildWithDispName(node, "印字_市内局番", null, attributeValue: "印字_事業主の電話番号の市内局番");
                AppendAttribute(node.LastChild, "PrePrint", "JGYN_TEL_NO_SHINAI_NO");
                AppendChildWithDispName(node, "印字_加入者番号", null, attributeValue: "印字_事業主の電話番号の加入者番号");
                AppendAttribute(node.LastChild, "PrePrint", "JGYN_TEL_NO_KNYSHA_NO");
                node = node.ParentNode; // 印字_電話番号
                AppendChildWithDispName(node, "フラグ_電話番号");
                AppendChildWithDispName(node, "印字_住所", null, attributeValue: "印字_事業主の住所");
                AppendAttribute(node.LastChild, "PrePrint", "JGYN_ADDR");
                AppendChildWithDispName(node, "フラグ_住所", attributeValue: "フラグ_事業主の住所");
                AppendChildWithDispName(node, "印字_名称", null, attributeValue: "印字_事業主の名称");
                AppendAttribute(node.LastChild, "PrePrint", "JGYN_MEI");
                AppendChildWithDispName(node, "フラグ_名称", attributeValue: "フラグ_事業主の名称");
                node = node.ParentNode; // 印字_事業主
                AppendChildWithDispName(node, "印字_法人番号", null);
                AppendAttribute(node.LastChild, "PrePrint", "HOJIN_NO");
                AppendChildWithDispName(node, "フラグ_法人番号");
                node = node.ParentNode; // プレ印字
            }
            // The refund intent is the integer value of JutoIshiType plus 1, written only for 確定
            // when Jutogaku has a value. Otherwise it is empty.
            var juto = string.Empty;
            if (isGaisanKakutei)
            {
                if (gyomuSetting.Jutogaku.HasValue)
                {
                    juto = $"{((int)gyomuSetting.JutoIshiType) + 1}";
                }
            }
            AppendChildWithDispName(node, "充当意思", juto);
            AppendAttribute(node.LastChild, "TkSeq", "38");
            // The batch flag is the fixed value 8 on both forms.
            AppendChildWithDispName(node, "一括申請判別フラグ", "8");
            var hojinNo = string.Empty;
            if (isGaisanKakutei)
            {
                // For 確定 with HojinNoType.Myna, the company's MyNumber is used, so
                // condition.Kaisha must be set on that path. Any other 確定 setting gets the fixed
                // zero-filled literal. 増加 leaves the element empty.
                hojinNo = HojinNoType.Myna == gyomuSetting.HojinNoType ? condition.Kaisha.MyNumber : "0000000000000";
            }
            AppendChildWithDispName(node, "法人番号", hojinNo);
            AppendAttribute(node.LastChild, "TkSeq", "42");
            AppendAttributeGaisanKakutei(isGaisanKakutei, node.LastChild, "PrePrint", "HOJIN_NO");
            // scriptCheck is added with plain AppendChild, so it has no DispName.
            AppendChild(node, "scriptCheck", "1");
            // The first step leaves the form body tag. The next leaves DataRoot's level, and
            // OuterXml then covers the whole document.
            node = node.ParentNode;
            node = node.ParentNode; // DataRoot
            return Document.OuterXml;
        }

        /// <summary>
        /// A null or empty value calls the name-only AppendChild; otherwise the value is written.
        /// DispName is attributeValue when that is non-empty, and the element name otherwise. For
        /// example, (保険関係, null, null) gives DispName 保険関係.
        /// </summary>
        private XmlNode AppendChildWithDispName(XmlNode parent, string name, string value = null, string attributeValue = null)
        {
            var child = string.IsNullOrEmpty(value) ? AppendChild(parent, name) : AppendChild(parent, name, value);
            AppendAttribute(child, "DispName", string.IsNullOrEmpty(attributeValue) ? name : attributeValue);
            return child;
        }

        /// <summary>
        /// Handles non-nullable struct values and forwards the ShosuType to the base AppendChild,
        /// which decides how it is written. DispName follows the same rule as the string overload.
        /// </summary>
        private XmlNode AppendChildWithDispName<T>(XmlNode parent, string name, T value, ShosuType shosuTypeOnlyDecimal = ShosuType.MaruInt, string attributeValue = null) where T : struct
        {
            var child = AppendChild(parent, name, value, shosuTypeOnlyDecimal);
            AppendAttribute(child, "DispName", string.IsNullOrEmpty(attributeValue) ? name : attributeValue);
            return child;
        }

        /// <summary>
        /// Handles nullable struct values. setZeroWhenNull and ShosuType are forwarded to the base
        /// AppendChild. A bool in the fourth position is what selects this overload over the
        /// non-nullable one.
        /// </summary>
        private XmlNode AppendChildWithDispName<T>(XmlNode parent, string name, T? value, bool setZeroWhenNull = false, ShosuType shosuTypeOnlyDecimal = ShosuType.MaruInt, string attributeValue = null) where T : struct
        {
            var child = AppendChild(parent, name, value, setZeroWhenNull, shosuTypeOnlyDecimal);
            AppendAttribute(child, "DispName", string.IsNullOrEmpty(attributeValue) ? name : attributeValue);
            return child;
        }

        /// <summary>
        /// DispName becomes the parent's DispName, then の, then name. For example, 事業主 with 住所
        /// gives 事業主の住所. A parent with no DispName makes Attributes["DispName"] null, so .Value
        /// throws NullReferenceException.
        /// </summary>
        private XmlNode AppendChildWithDispNameSetPrefix(XmlNode parent, string name, string value = null)
        {
            return AppendChildWithDispName(parent, name, value, $"{parent.Attributes["DispName"].Value}の{name}");
        }

        /// <summary>
        /// Same prefix rule as the string version, for nullable values. setZeroWhenNull and
        /// ShosuType are passed through.
        /// </summary>
        private XmlNode AppendChildWithDispNameSetPrefix<T>(XmlNode parent, string name, T? value, bool setZeroWhenNull = false, ShosuType shosuTypeOnlyDecimal = ShosuType.MaruInt) where T : struct
        {
            return AppendChildWithDispName(parent, name, value, setZeroWhenNull, shosuTypeOnlyDecimal, $"{parent.Attributes["DispName"].Value}の{name}");
        }

        /// <summary>
        /// 日付の子要素を追加し、各子要素の"DispName"属性に
        /// 親要素の"DispName"属性の値と"の"と子要素名をつないだ文字列を設定します。
        /// </summary>
        /// <param name="parent">親要素</param>
        /// <param name="date">日付</param>
        private void AppendChildDateWithDispNameSetPrefix(XmlNode parent, IntDate date, PayIntDateTool.TORMETOEra era = PayIntDateTool.TORMETOEra.EGov)
        {
            // Every child of parent is decorated, not only the ones AppendChildDate added, so
            // parent must be a freshly created element; each caller here passes one. Each child's
            // DispName is the parent's DispName, then の, then the child's element name.
            AppendChildDate(parent, date, era);
            var value = parent.Attributes["DispName"].Value;
            foreach (XmlNode childNode in parent.ChildNodes)
            {
                AppendAttribute(childNode, "DispName", $"{value}の{childNode.Name}");
            }
        }

        /// <summary>
        /// Adds the attribute only for the 確定 form, so the 増加 form never gets PrePrint,
        /// NeedToReplaceYear or Tist attributes.
        /// </summary>
        private void AppendAttributeGaisanKakutei(bool isGaisanKakutei, XmlNode node, string name, string value)
        {
            if (!isGaisanKakutei)
            {
                return;
            }
            AppendAttribute(node, name, value);
        }

        /// <summary>
        /// 構成情報XMLを作成します。
        /// </summary>
        public string GetConfigInfo(bool isApplyForm, SendItemType sendItemType, BEDenshiShinseiAttachDocument attachDocument, List<X509Certificate2> certList)
        {
            InitializeDocument();
            var node = Document as XmlNode;
            // For an attachment, the stylesheet instruction is added and the form id ends in 1.
            // For the application form, there is no instruction and the id ends in 9. STYLESHEET
            // below uses the same id.
            if (!isApplyForm)
            {
                const string href = "999000000000000001.xsl";
                var processingInstruction = Document.CreateProcessingInstruction("xml-stylesheet", $"href=\"{href}\" type=\"text/xsl\"");
                node.AppendChild(processingInstruction);
            }
            node = AppendChild(node, "DataRoot");
            var formIdEnd = isApplyForm ? "9" : "1";
            AppendChild(node, "様式ID", $"99900000000000000{formIdEnd}");
            AppendChild(node, "様式バージョン", "0001");
            AppendChild(node, "STYLESHEET", $"99900000000000000{formIdEnd}.xsl");
            node = AppendChildWithID(node, "構成情報");
            node = AppendChild(node, "管理情報");
            node = AppendChild(node, "手続番号");
            AppendChild(node, "受付行政機関ID", "100495");
            // The application form gets the F-suffixed procedure id, and attachments get the
            // T-suffixed one; for employment types the file name chooses between two. procId is
            // then reused for the 申請種別 text.
            var procId = isApplyForm ? GetProcIdForApplyForm(sendItemType) : GetProcIdForAttachDocument(sendItemType, attachDocument.FileName);
            AppendChild(node, "手続ID", procId);
            node = node.ParentNode; // 手続番号
            AppendChild(node, "手続名称", EGovProcedureName.GetProcName(sendItemType, true));
            AppendChild(node, "初回受付番号");
            procId = isApplyForm ? "申請書作成" : "添付書類署名";
            AppendChild(node, "申請種別", procId);
            node = AppendChild(node, "申請者連絡先情報");
            node = AppendChild(node, "申請者情報");
            // Applicant and contact blocks are written with every child empty, unlike
            // GetConfigManagement, which fills them.
            AppendChild(node, "氏名");
            AppendChild(node, "氏名フリガナ");
            AppendChild(node, "役職");
            AppendChild(node, "法人団体名");
            AppendChild(node, "法人団体名フリガナ");
            AppendChild(node, "部門名");
            AppendChild(node, "部門名フリガナ");
            AppendChild(node, "郵便番号");
            AppendChild(node, "住所");
            AppendChild(node, "住所フリガナ");
            AppendChild(node, "電話番号");
            AppendChild(node, "FAX番号");
            AppendChild(node, "電子メールアドレス");
            node = node.ParentNode; // 申請者情報
            node = AppendChild(node, "連絡先情報");
            AppendChild(node, "氏名");
            AppendChild(node, "氏名フリガナ");
            AppendChild(node, "役職");
            AppendChild(node, "法人団体名");
            AppendChild(node, "法人団体名フリガナ");
            AppendChild(node, "部門名");
            AppendChild(node, "部門名フリガナ");
            AppendChild(node, "郵便番号");
            AppendChild(node, "住所");
            AppendChild(node, "住所フリガナ");
            AppendChild(node, "電話番号");
            AppendChild(node, "FAX番号");
            AppendChild(node, "電子メールアドレス");
            node = node.ParentNode; // 連絡先情報
            node = AppendChild(node, "委任登録票添付情報");
            AppendChild(node, "発行番号");
            AppendChild(node, "委任登録票名称");
            AppendChild(node, "委任登録票ファイル名称");
            node = node.ParentNode; // 委任登録票添付情報
            node = node.ParentNode; // 申請者連絡先情報
            node = node.ParentNode; // 管理情報
            // Only attachments get the attribute block. For the application form, its file is
            // described in 申請書属性情報 instead.
            if (!isApplyForm)
            {
                node = AppendChild(node, "添付書類属性情報");
                AppendChild(node, "添付種別", "添付");
                AppendChild(node, "添付書類名称", attachDocument.DocumentName);
                AppendChild(node, "添付書類ファイル名称", attachDocument.FileName);
                AppendChild(node, "提出情報", "1");
                node = node.ParentNode;
            }
            node = AppendChild(node, "手数料情報");
            for (var i = 0; i < 6; i++)
            {
                node = AppendChild(node, $"手数料{i + 1}");
                AppendChild(node, "手数料識別子");
                AppendChild(node, "略科目コード");
                AppendChild(node, "略科目名");
                AppendChild(node, "振込金額");
                node = node.ParentNode;
            }
            node = node.ParentNode; // 手数料情報
            AppendChild(node, "通信欄");
            node = AppendChild(node, "府省照会情報");
            for (var i = 0; i < 10; i++)
            {
                node = AppendChild(node, $"府省照会{i + 1}");
                AppendChild(node, "府省照会情報ラベル");
                AppendChild(node, "府省照会情報");
                node = node.ParentNode;
            }
            node = node.ParentNode; // 府省照会情報
            node = AppendChild(node, "提出先情報");
            AppendChild(node, "提出先識別子");
            AppendChild(node, "提出先名称");
            node = node.ParentNode; // 提出先情報
            // This block is filled only for the application form, and for an attachment each child
            // is empty. attachDocument is read on both paths, so it must never be null.
            node = AppendChild(node, "申請書属性情報");
            AppendChild(node, "申請書様式ID", isApplyForm ? GetApplyFormId(sendItemType) : string.Empty );
            AppendChild(node, "申請書様式バージョン", isApplyForm ? GetApplyStyleVersion(sendItemType) : string.Empty);
            AppendChild(node, "申請書様式名称", isApplyForm ? attachDocument.DocumentName : string.Empty);
            AppendChild(node, "申請書ファイル名称", isApplyForm ? attachDocument.FileName : string.Empty);
            node = node.ParentNode; // 申請書属性情報
            node = node.ParentNode; // 構成情報
            // With a null certList there is no 署名情報. Otherwise 署名情報 becomes a child of DataRoot
            // after 構成情報 is closed, and each certificate adds one Signature element to it. An
            // empty list leaves 署名情報 empty.
            if (certList != null)
            {
                node = AppendChild(node, "署名情報");
                this.SignConfigInfo(node, certList, attachDocument);
                node = node.ParentNode; // 署名情報
            }
            node = AppendChild(node, "その他");
            node = AppendChild(node, "納付関連情報");
            // Both payment children are written empty here, while GetConfigManagement fills them
            // for the labor types.
            AppendChild(node, "納付方法");
            AppendChild(node, "振込者氏名カナ");
            node = node.ParentNode; // 納付関連情報
            node = node.ParentNode; // その他
            node = node.ParentNode; // DataRoot
            return Document.OuterXml;
        }

        /// <summary>
        /// HTTP通信で登録したeGov申請データを返却します。
        /// </summary>
        public BEDenshiShinseiApply GetEGovApply()
        {
            // Reads SendNumber and SendDate from the response held in Document. The date parsing
            // is done by the base GetDateTime.
            return new BEDenshiShinseiApply
            {
                SendNumber = this.GetString("DataRoot/ApplData/SendNumber"),
                SendDate = this.GetDateTime("DataRoot/ApplData/SendDate"),
            };
        }

        public string GetFolderName(SendItemType sendItemType, int index = 1)
        {
            // The index defaults to 1, so RodoGaisanKakutei with index 2 gives
            // 4950019900028000(2). GetErrorMessage matches folders through this proc-id part.
            return $"{GetProcId(sendItemType)}({index})";
        }

        public string GetApplyFormFileName(SendItemType sendItemType)
        {
            // The file name is the form id with _01.xml appended, for example
            // 495000020832030634_01.xml for ShoyoShiharaiTodoke.
            return this.GetApplyFormId(sendItemType) + "_01.xml";
        }

        public string GetCsvFileName(SendItemType sendItemType)
        {
            // Only the social and employment types have CSV names; the age-70 and labor types
            // throw. GetProcIdForAttachDocument calls this only for the two employment types, so
            // it never throws there.
            switch (sendItemType)
            {
                case SendItemType.ShoyoShiharaiTodoke:
                case SendItemType.GetsugakuHenkouTodoke:
                case SendItemType.SanteiKisoTodoke:
                case SendItemType.ShahoShutokuTodoke:
                case SendItemType.ShahoSoushitsuTodoke:
                    return "SHFD0006.CSV";
                case SendItemType.KoyoShutokuTodoke:
                    return "10101-shutoku.csv";
                case SendItemType.KoyoSoushitsuTodoke:
                    return "10191-soshitsu.csv";
                default:
                    throw new TormetoArgumentException("想定外のsendItemTypeが指定されました。");
            }
        }

        public string GetConfigInfoFileName()
        {
            // Pauses briefly before reading the clock, so two calls in a row are less likely to
            // produce the same millisecond stamp in the file name.
            Thread.Sleep(1);
            return "kousei" + DateTime.Now.ToSeirekiString("yyyyMMddHHmmssfff") + ".xml";
        }

        private string GetApplyFormId(SendItemType sendItemType)
        {
            // Each SendItemType the builders accept must appear here and in GetProcId,
            // GetProcIdForApplyForm, GetProcIdForAttachDocument and GetApplyStyleVersion. A
            // missing case shows up as TormetoArgumentException at build time.
            switch (sendItemType)
            {
                case SendItemType.ShoyoShiharaiTodoke: return "495000020832030634";
                case SendItemType.GetsugakuHenkouTodoke: return "495000020831030634";
                case SendItemType.SanteiKisoTodoke: return "495000020830030634";
                case SendItemType.KoyoShutokuTodoke: return "495000020161029113";
                case SendItemType.KoyoSoushitsuTodoke: return "495000020162029115";
                case SendItemType.ShahoShutokuTodoke: return "495000020828030634";
                case SendItemType.ShahoSoushitsuTodoke: return "495000020829030634";
                case SendItemType.Shaho70TotatsuTodoke: return "495000020720030518";
                case SendItemType.RodoGaisanKakutei: return "495001902801810004";
                case SendItemType.RodoZokaGaisan: return "495001901801810002";
                default:
                    throw new TormetoArgumentException("想定外のsendItemTypeが指定されました。");
            }
        }

        private string GetProcId(SendItemType sendItemType)
        {
            // The three procedure-id tables share the first 13 characters per type and differ only
            // in the last three. GetProcId ends in 000 and is used for folders, config management
            // and error matching. The form table ends in F01, and the attachment table in T01 or
            // T02.
            switch (sendItemType)
            {
                case SendItemType.ShoyoShiharaiTodoke: return "4950000020832000";
                case SendItemType.GetsugakuHenkouTodoke: return "4950000020831000";
                case SendItemType.SanteiKisoTodoke: return "4950000020830000";
                case SendItemType.KoyoShutokuTodoke: return "4950000020161000";
                case SendItemType.KoyoSoushitsuTodoke: return "4950000020162000";
                case SendItemType.ShahoShutokuTodoke: return "4950000020828000";
                case SendItemType.ShahoSoushitsuTodoke: return "4950000020829000";
                case SendItemType.Shaho70TotatsuTodoke: return "4950000020720000";
                case SendItemType.RodoGaisanKakutei: return "4950019900028000";
                case SendItemType.RodoZokaGaisan: return "4950019900018000";
                default:
                    throw new TormetoArgumentException("想定外のsendItemTypeが指定されました。"); 
            }
        }

        private string GetProcIdForApplyForm(SendItemType sendItemType)
        {
            switch (sendItemType)
            {
                case SendItemType.ShoyoShiharaiTodoke: return "4950000020832F01";
                case SendItemType.GetsugakuHenkouTodoke: return "4950000020831F01";
                case SendItemType.SanteiKisoTodoke: return "4950000020830F01";
                case SendItemType.KoyoShutokuTodoke: return "4950000020161F01";
                case SendItemType.KoyoSoushitsuTodoke: return "4950000020162F01";
                case SendItemType.ShahoShutokuTodoke: return "4950000020828F01";
                case SendItemType.ShahoSoushitsuTodoke: return "4950000020829F01";
                case SendItemType.Shaho70TotatsuTodoke: return "4950000020720F01";
                case SendItemType.RodoGaisanKakutei: return "4950019900028F01";
                case SendItemType.RodoZokaGaisan: return "4950019900018F01";
                default:
                    throw new TormetoArgumentException("想定外のsendItemTypeが指定されました。");
            }
        }

        private string GetProcIdForAttachDocument(SendItemType sendItemType, string attachDocumentFileName)
        {
            switch (sendItemType)
            {
                case SendItemType.ShoyoShiharaiTodoke: return "4950000020832T01";
                case SendItemType.GetsugakuHenkouTodoke: return "4950000020831T01";
                case SendItemType.SanteiKisoTodoke: return "4950000020830T01";
                // Employment types return T01 when the attachment's file name exactly equals the
                // name from GetCsvFileName, with a case-sensitive ordinal comparison. Any other
                // file name returns T02.
                case SendItemType.KoyoShutokuTodoke: return (attachDocumentFileName == GetCsvFileName(sendItemType) ? "4950000020161T01" : "4950000020161T02");
                case SendItemType.KoyoSoushitsuTodoke: return (attachDocumentFileName == GetCsvFileName(sendItemType) ? "4950000020162T01" : "4950000020162T02");
                case SendItemType.ShahoShutokuTodoke: return "4950000020828T01";
                case SendItemType.ShahoSoushitsuTodoke: return "4950000020829T01";
                case SendItemType.Shaho70TotatsuTodoke: return "4950000020720T01";
                case SendItemType.RodoGaisanKakutei: return "4950019900028T01";
                case SendItemType.RodoZokaGaisan: return "4950019900018T01";
                default:
                    throw new TormetoArgumentException("想定外のsendItemTypeが指定されました。");
            }
        }

        private string GetApplyFormATagName(SendItemType sendItemType)
        {
            // Covers only the social and labor types. The employment and age-70 overloads write
            // their body tags as literals.
            switch (sendItemType)
            {
                case SendItemType.ShoyoShiharaiTodoke:
                case SendItemType.GetsugakuHenkouTodoke:
                case SendItemType.SanteiKisoTodoke:
                case SendItemType.ShahoShutokuTodoke:
                case SendItemType.ShahoSoushitsuTodoke: return "A-330450-001_1";
                case SendItemType.RodoGaisanKakutei: return "A-810004-001_1";
                case SendItemType.RodoZokaGaisan: return "A-810002-001_1";
                default:
                    throw new TormetoArgumentException("想定外のsendItemTypeが指定されました。");
            }
        }

        private string GetApplyStyleVersion(SendItemType sendItemType)
        {
            // Used by the labor overload and GetConfigInfo. The social and employment overloads
            // hard-code the same values, so a change here must be made there too.
            switch (sendItemType)
            {
                case SendItemType.ShoyoShiharaiTodoke:
                case SendItemType.GetsugakuHenkouTodoke:
                case SendItemType.SanteiKisoTodoke:
                case SendItemType.ShahoShutokuTodoke:
                case SendItemType.ShahoSoushitsuTodoke:
                case SendItemType.Shaho70TotatsuTodoke: return "0001";
                case SendItemType.KoyoShutokuTodoke:
                case SendItemType.KoyoSoushitsuTodoke: return "0003";
                case SendItemType.RodoGaisanKakutei: return "0023";
                case SendItemType.RodoZokaGaisan: return "0015";
                default:
                    throw new TormetoArgumentException("想定外のsendItemTypeが指定されました。");
            }
        }
        private string GetNameAddSpace(string sei, string mei)
        {
            // Joins the parts with the ideographic space U+3000, and TrimEnd drops trailing
            // whitespace including that space. (A, empty) gives A, two empty parts give an empty
            // string, and an empty surname keeps the leading space. Null parts act as empty
            // strings.
            return (sei + "\u3000" + mei).TrimEnd();
        }

        private void SignConfigInfo(XmlNode node, List<X509Certificate2> certList, BEDenshiShinseiAttachDocument attachDocument)
        {
            // Each certificate gets its own UriEscapeSignedXml over the whole Document and its own
            // Signature element.
            certList.ForEach(cert =>
               {
                   var signedXml = new UriEscapeSignedXml(Document);
                   // The key comes from PayCertSignTool. RSA-SHA256 is the signature method, and
                   // both references below use SHA-256 digests.
                   signedXml.SigningKey = PayCertSignTool.GetRSASHA256Key(cert);
                   signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
                   var reference = new Reference();
                   // The first reference is a same-document fragment pointing at 構成情報 by id. It is
                   // written percent-escaped, and UriEscapeSignedXml unescapes it for the lookup.
                   // The C14N transform canonicalizes the element before digesting.
                   reference.Uri = "#%E6%A7%8B%E6%88%90%E6%83%85%E5%A0%B1";//構成情報
                   reference.AddTransform(new XmlDsigC14NTransform());
                   reference.DigestMethod = "http://www.w3.org/2001/04/xmlenc#sha256";
                   signedXml.AddReference(reference);
                   // The second reference is detached: its digest covers the attachment bytes read
                   // from the stream, and its URI is the escaped file name. ComputeSignature reads
                   // the stream, so it must run inside the using block.
                   using (var stream = new MemoryStream(attachDocument.Data))
                   {
                       reference = new Reference(stream);
                       reference.Uri = Uri.EscapeDataString(attachDocument.FileName);
                       reference.DigestMethod = "http://www.w3.org/2001/04/xmlenc#sha256";
                       signedXml.AddReference(reference);
                       // KeyInfo embeds the certificate as X509 data in each Signature.
                       signedXml.KeyInfo.AddClause(new KeyInfoX509Data(cert));
                       signedXml.ComputeSignature();
                       // The Id is set after ComputeSignature. It sits on the Signature element,
                       // outside SignedInfo, so the signature value does not change. The stamp has
                       // one-second resolution.
                       signedXml.Signature.Id = DateTime.Now.ToSeirekiString("yyyyMMddHHmmss");
                       var xmlDigitalSignature = signedXml.GetXml();
                       // ImportNode makes a deep copy owned by Document, which XmlNode.AppendChild
                       // requires of any node it inserts. The copy goes under the 署名情報 node passed
                       // in.
                       node.AppendChild(Document.ImportNode(xmlDigitalSignature, true));
                   }
               });
        }

    }
}
