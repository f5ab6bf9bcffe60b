/*
 * Fills an XML template with company, applicant, contact and procedure data and returns the
 * finished document as a string. GetXml is the only public entry point. It builds two lookup
 * dictionaries keyed by pairs of template ids. It then walks the md-namespaced Basic, Submission
 * and OriginProcedure elements and writes a value wherever an element's id pair has an entry. The
 * Basic pass keys on (categoryId, columnid) and the procedure pass on (FormItem id, Fragment id).
 * All edits go straight into the shared Document, so the returned text carries every change made
 * to it before and during the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using TORMETO.Pay.BusinessEntity;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Tool;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// Mynaポータル(ユニティー)への入力結果を表すXmlDocument
    /// </summary>
    class MynaUnityInputFormXmlDocument : MynaXmlDocumentBase
    {
        #region プロパティ

        /// <summary>
        /// A fixed output name that does not depend on the condition or data later passed to
        /// GetXml.
        /// </summary>
        public string FileName
        {
            get
            {
                return "UnityInputForm.xml";
            }
        }

        /// <summary>
        /// Xmlのテンプレートとなる埋め込みリソースの名前
        /// </summary>
        protected override string ResourceName
        {
            get
            {
                return "MynaUnityInputForm";
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// ファイル出力用Xmlを生成する
        /// </summary>
        public string GetXml(BEDenshiShinseiApplyCondition condition, BEShakaiHoken shakaiHoken)
        {
            // 書き換え対象のデータのデータ辞書
            Dictionary<Tuple<string, string>, string> basicReplacements = this.GetBasicDataDict(condition, shakaiHoken.ShakaiHokenDenshiShinsei);

            // [基本情報] - 各入力項目へ値をセットする
            foreach (XmlNode basic in this.SelectNodes(this.Document, "Basic"))
            {
                // Each Basic element takes its category from a direct md:BasicCategory child,
                // while its columns are found at any depth below it. The pair (categoryId,
                // columnid) is the lookup key: for example, category BC005 with column B006 picks
                // up the head-office city.
                string categoryId = this.GetCategoryId(basic, "BasicCategory");
                foreach (XmlNode col in this.SelectNodes(basic, "BasicColumn"))
                {
                    string categoryNo = this.GetColumnid(col);
                    string value;
                    // Columns with no dictionary entry keep whatever the template already holds. A
                    // key that exists with a null value, such as the BC018 entries when no
                    // corporate data is set, is not skipped and reaches SetString as null.
                    if (!basicReplacements.TryGetValue(Tuple.Create(categoryId, categoryNo), out value))
                    {
                        // 入力項目が見つからない場合、特に何もしないで次に進む
                        continue;
                    }
                    // The value goes into the column's md:Value child, not onto the column element
                    // itself.
                    this.SetString(col, "md:Value", value);
                }
            }

            // [送信情報] - 各入力項目へ値をセットする
            foreach (XmlNode submission in this.SelectNodes(this.Document, "Submission"))
            {
                string categoryId = this.GetCategoryId(submission, "SubmissionCategory");
                // Only the SC009 submission category is filled and every other category is passed
                // over. The break at the end of the loop body stops after the first SC009 found,
                // so a repeated SC009 block is left untouched.
                if (categoryId != "SC009")
                {
                    // SC009 - 任意入力-その他届書添付
                    continue;
                }
                foreach (XmlNode col in this.SelectNodes(submission, "SubmissionColumn"))
                {
                    string columnid = this.GetColumnid(col);
                    string text;
                    // Only S091 and S093 take values from the health-insurance-society data. Every
                    // other column under SC009 is written with null rather than left as the
                    // template had it.
                    switch (columnid)
                    {
                        case "S091":
                            // 健保組合名称
                            text = shakaiHoken.ShakaiHokenDenshiShinsei.KenkoHokenKumiaiTeishutsusakiName;
                            break;
                        case "S093":
                            // 記号
                            text = shakaiHoken.ShakaiHokenDenshiShinsei.KenkoHokenKumiaiCode1;
                            break;
                        default:
                            text = null;
                            break;
                    }
                    this.SetString(col, "md:Value", text);
                }
                break;
            }

            // [選択した電子申請手続き(SelectedProcedures/SelectedProcedure)] - Xml構造をつくる
            XmlNode selectedProceduresElem = this.Document.SelectSingleNode("descendant::md:SelectedProcedures", this.NsManager);
            // A new SelectedProcedure element is appended under SelectedProcedures on each call.
            // Its pid must stay equal to the pid tested in the OriginProcedure loop below, or the
            // procedure marked as chosen here and the one filled there will differ.
            XmlNode selectedProcedureElem = this.AppendChild(selectedProceduresElem, "SelectedProcedure", null, NamespaceURIMd);
            this.AppendAttribute(selectedProcedureElem, "pid", "006000012070001f0007lrr-sve7-ct2m-4dei-fkqxsz1sm342001");

            // 各電子申請手続き(OriginProcedures/OriginProcedure)のデータ辞書
            Dictionary<Tuple<string, string>, string> originReplacements = this.GetOriginProcedureDataDict(condition, shakaiHoken);
            // Only the OriginProcedure whose pid matches is marked selected and filled. The break
            // after its body stops at the first match, so other procedures in the template are
            // left as they are.
            foreach (XmlNode originProcedure in this.SelectNodes(this.Document, "OriginProcedure"))
            {
                if (this.GetAttribute(originProcedure, "pid") != "006000012070001f0007lrr-sve7-ct2m-4dei-fkqxsz1sm342001")
                {
                    continue;
                }
                // Procedures that do not match keep the selected value the template gave them.
                this.SetAttribute(originProcedure, "selected", "yes");

                foreach (XmlNode formItem in this.SelectNodes(originProcedure, "FormItem"))
                {
                    // The FormItem id is the first half of the originReplacements key; the
                    // Fragment id found below is the second half.
                    string itemId = this.GetAttribute(formItem, "id");
                    foreach (XmlNode fragment in this.SelectNodes(originProcedure, "Fragment")) // formItemよりも下の階層にあるので、originProcedureに対して検索する
                    {
                        string fragmentId = this.GetAttribute(fragment, "id");
                        string value;
                        if (!originReplacements.TryGetValue(Tuple.Create(itemId, fragmentId), out value))
                        {
                            continue;
                        }
                        // A null or empty value adds no Value element and leaves the fragment
                        // empty. For example, with SendItemType SanteiKisoTodoke the four other
                        // per-type count fragments get nothing.
                        if (!string.IsNullOrEmpty(value))
                        {
                            this.AppendChild(fragment, "Value", value, NamespaceURIMd);
                        }
                    }
                }
                break;
            }

            // OuterXml serialises the whole modified document, including the parts of the template
            // that were not touched.
            return this.Document.OuterXml;
        }

        /// <summary>
        /// 書き換え対象のデータのデータ辞書を作成する
        /// </summary>
        private Dictionary<Tuple<string, string>, string> GetBasicDataDict(BEDenshiShinseiApplyCondition condition, BEShakaiHokenDenshiShinsei shakaiHokenDenshiShinsei)
        {
            // 法人情報のいずれかが取得できている場合、Trueになる
            bool isSetHojinJoho = !new string[] { condition.Kaisha.MyNumber, shakaiHokenDenshiShinsei.ShinseiHojinName, shakaiHokenDenshiShinsei.ShinseiHojinKana }.All(string.IsNullOrEmpty);
            // The applicant number, contact fax and contact phone are split with SeparateTel, and
            // the representative phone and fax with the health-insurance-society variants. Every
            // result is read at indexes 0 to 2, so each split must yield at least three elements
            // or an IndexOutOfRangeException follows.
            string[] shinseiTels = BEShakaiHokenJoho.SeparateTel(shakaiHokenDenshiShinsei.ShinseiTel);
            string[] denwas = BEShakaiHokenJoho.SeparateTelKenkoHokenKumiai(shakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiDaihyoTel);
            string[] faxs = BEShakaiHokenJoho.SeparateFaxKenkoHokenKumiai(shakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiDaihyoFax);
            string[] renrakuFax = BEShakaiHokenJoho.SeparateTel(shakaiHokenDenshiShinsei.RenrakuFax);
            string[] renrakuTel = BEShakaiHokenJoho.SeparateTel(shakaiHokenDenshiShinsei.RenrakuTel);

            // データ辞書(CategoryNo, ColumnNo, Value)
            // 基本情報
            Dictionary<Tuple<string, string>, string> userReplacements = new Dictionary<Tuple<string, string>, string>();
            // Indexer assignment silently overwrites a repeated key. Each (category, column) pair
            // here appears once, and several columns share one category: BC005, for example, holds
            // B005, B006, B007 and B039.
            userReplacements[Tuple.Create("BC001", "B001")] = condition.Kaisha.MyNumber;                                                              // 法人番号
            // The corporate name is passed with a limit of 25, while its kana at B003 goes in
            // unchanged.
            userReplacements[Tuple.Create("BC002", "B002")] = GetSubstringOverLength(shakaiHokenDenshiShinsei.ShinseiHojinName, 25);                  // 申請法人名
            userReplacements[Tuple.Create("BC003", "B003")] = shakaiHokenDenshiShinsei.ShinseiHojinKana;                                              // 申請法人名フリガナ
            // The three corporate-type entries are emptied unless at least one of corporate
            // number, corporate name or corporate kana is non-empty. With all three null or empty,
            // isSetHojinJoho is false and these keys map to null.
            userReplacements[Tuple.Create("BC018", "B019")] = isSetHojinJoho ? shakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiHojinkaku : null;      // 法人格
            userReplacements[Tuple.Create("BC018", "B041")] = isSetHojinJoho ? shakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiHojinkakuSonotaName : null; // 法人格(その他)
            userReplacements[Tuple.Create("BC018", "B020")] = isSetHojinJoho ? TORMETO.BaseFramework.Tool.GetEnumFieldText(shakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiHojinkakuZengoKubun) : null; // 法人の種類
            // Hyphens are stripped, so "123-4567" becomes "1234567". A null zip makes Replace
            // throw NullReferenceException, so this field needs a non-null value, even if that
            // value is empty.
            userReplacements[Tuple.Create("BC004", "B004")] = shakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiHontenZip.Replace("-", string.Empty);    // 郵便番号
            userReplacements[Tuple.Create("BC005", "B005")] = shakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiHontenTodofuken;                        // 都道府県
            userReplacements[Tuple.Create("BC005", "B006")] = shakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiHontenShikuchoson;                      // 市区町村
            userReplacements[Tuple.Create("BC005", "B007")] = shakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiHontenBanchi;                           // 番地
            // The text after the block number is passed with a limit of 37, together with the
            // prefecture, city and block-number parts. The representative address below uses 40
            // and the notifying office address in the procedure data uses 50.
            userReplacements[Tuple.Create("BC005", "B039")] = GetSubstringOverTotalLength(                                                            // 番地以降
                shakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiHontenAfterAddress,
                37,
                shakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiHontenTodofuken,
                shakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiHontenShikuchoson,
                shakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiHontenBanchi);
            userReplacements[Tuple.Create("BC008", "B008")] = shinseiTels[0];                                                                         // 申請法人代表者届出電話番号(市外局番)
            userReplacements[Tuple.Create("BC008", "B017")] = shinseiTels[1];                                                                         // 申請法人代表者MyNaポータル電話番号(市内局番)
            userReplacements[Tuple.Create("BC008", "B018")] = shinseiTels[2];                                                                         // 申請法人代表者MyNaポータル電話番号(加入者番号)
            // Year, month and day go into three separate columns of BC009. The year is formatted
            // through ToSeirekiString, while month and day come from plain ToString calls.
            userReplacements[Tuple.Create("BC009", "B009")] = condition.SubmissionDate.ToSeirekiString("yyyy");                                      // 作成年月日(年)
            userReplacements[Tuple.Create("BC009", "B010")] = condition.SubmissionDate.Month.ToString();                                              // 作成年月日(月)
            userReplacements[Tuple.Create("BC009", "B011")] = condition.SubmissionDate.Day.ToString();                                                // 作成年月日(日)
            userReplacements[Tuple.Create("BC012", "B012")] = GetSubstringOverLength(shakaiHokenDenshiShinsei.ShinseiSei, 12);                        // 申請代行者の代表者の氏
            // The given name is passed with a limit of 12 together with the family name, the same
            // limit used for the family name at B012. The kana pair at B013 and B022 is handled
            // the same way with 24.
            userReplacements[Tuple.Create("BC012", "B021")] = GetSubstringOverTotalLength(
                shakaiHokenDenshiShinsei.ShinseiMei,
                12,// 最大文字数
                shakaiHokenDenshiShinsei.ShinseiSei
                );
            userReplacements[Tuple.Create("BC013", "B013")] = shakaiHokenDenshiShinsei.ShinseiSeiKana;                                               // フリガナ
            userReplacements[Tuple.Create("BC013", "B022")] = GetSubstringOverTotalLength(
                shakaiHokenDenshiShinsei.ShinseiMeiKana,
                24,// 最大文字数
                shakaiHokenDenshiShinsei.ShinseiSeiKana
                );
            // Hyphens are removed as at B004, with the same need for a non-null zip.
            userReplacements[Tuple.Create("BC014", "B014")] = shakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiDaihyoZip.Replace("-", string.Empty);   // 郵便番号
            userReplacements[Tuple.Create("BC015", "B015")] = shakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiDaihyoTodofuken;                       // 都道府県
            userReplacements[Tuple.Create("BC015", "B023")] = shakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiDaihyoShikuchoson;                     // 市区町村
            userReplacements[Tuple.Create("BC015", "B024")] = shakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiDaihyoBanchi;                          // 番地
            userReplacements[Tuple.Create("BC015", "B040")] = GetSubstringOverTotalLength(                                                            // 番地以降
                shakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiDaihyoAfterAddress,
                40,
                shakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiDaihyoTodofuken,
                shakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiDaihyoShikuchoson,
                shakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiDaihyoBanchi);
            userReplacements[Tuple.Create("BC016", "B016")] = denwas[0];                                                                              // 代表者の電話番号(市外局番)
            userReplacements[Tuple.Create("BC016", "B025")] = denwas[1];                                                                              // 代表者の電話番号(市内局番)
            userReplacements[Tuple.Create("BC016", "B026")] = denwas[2];                                                                              // 代表者の電話番号(加入者番号)
            userReplacements[Tuple.Create("BC046", "B045")] = faxs[0];                                                                                // 代表者のFAX番号(市外局番)
            userReplacements[Tuple.Create("BC046", "B046")] = faxs[1];                                                                                // 代表者のFAX番号(市内局番)
            userReplacements[Tuple.Create("BC046", "B047")] = faxs[2];                                                                                // 代表者のFAX番号(加入者番号)
            userReplacements[Tuple.Create("BC047", "B048")] = shakaiHokenDenshiShinsei.ShinseiMailAddress;                                            // 申請代行者のメールアドレス
            userReplacements[Tuple.Create("BC042", "B042")] = renrakuFax[0];                                                                          // 連絡者のFAX(市外局番)
            userReplacements[Tuple.Create("BC042", "B043")] = renrakuFax[1];                                                                          // 連絡者のFAX(市内局番)
            userReplacements[Tuple.Create("BC042", "B044")] = renrakuFax[2];                                                                          // 連絡者のFAX(加入者番号)
            // Family and given names are joined with no separator before the limit of 30, so "A"
            // and "B" become "AB".
            userReplacements[Tuple.Create("BC030", "B030")] = GetSubstringOverLength(shakaiHokenDenshiShinsei.RenrakuSei + shakaiHokenDenshiShinsei.RenrakuMei, 30);  // 連絡者名
            // The four address parts are joined directly, with no separator and no length limit. A
            // null part adds nothing, because C# string concatenation treats null as empty.
            userReplacements[Tuple.Create("BC031", "B031")] = shakaiHokenDenshiShinsei.KenkoHokenKumiaiRenrakuTodofuken + shakaiHokenDenshiShinsei.KenkoHokenKumiaiRenrakuShikuchoson + shakaiHokenDenshiShinsei.KenkoHokenKumiaiRenrakuBanchi + shakaiHokenDenshiShinsei.KenkoHokenKumiaiRenrakuAfterAddress;  // 連絡者の所属団体の所在地(都道府県、市区町村、番地以降)
            // The gender enum is written as its numeric value, not its name, so a member whose
            // underlying value is 1 is sent as "1".
            userReplacements[Tuple.Create("BC032", "B032")] = ((int)shakaiHokenDenshiShinsei.KenkoHokenKumiaiRenrakuTantoSeibetsu).ToString();     // 連絡者の性別
            // The birthday is formatted as a continuous year-month-day string with no separators.
            userReplacements[Tuple.Create("BC032", "B033")] = shakaiHokenDenshiShinsei.KenkoHokenKumiaiRenrakuTantoBirthday.ToSeirekiString("yyyyMMdd");  // 連絡者の生年月日
            userReplacements[Tuple.Create("BC032", "B034")] = shakaiHokenDenshiShinsei.RenrakuMailAddress;                                            // 連絡者のメールアドレス
            userReplacements[Tuple.Create("BC032", "B035")] = renrakuTel[0];                                                                          // 連絡者の連絡先電話番号(市外局番)
            userReplacements[Tuple.Create("BC032", "B036")] = renrakuTel[1];                                                                          // 連絡者の連絡先電話番号(市内局番)
            userReplacements[Tuple.Create("BC032", "B037")] = renrakuTel[2];                                                                          // 連絡者の連絡先電話番号(加入者番号)
            // The limit of 25 matches the applicant corporate name at B002; the kana at B050 is
            // not limited.
            userReplacements[Tuple.Create("BC048", "B049")] = GetSubstringOverLength(shakaiHokenDenshiShinsei.RenrakuHojinName, 25);                  // 連絡者の所属機関名
            userReplacements[Tuple.Create("BC049", "B050")] = shakaiHokenDenshiShinsei.RenrakuHojinKana;                                              // 連絡者の所属機関名フリガナ
            return userReplacements;
        }

        /// <summary>
        /// 各電子申請手続きの書き換え対象のデータのデータ辞書を作成する
        /// </summary>
        private Dictionary<Tuple<string, string>, string> GetOriginProcedureDataDict(BEDenshiShinseiApplyCondition condition, BEShakaiHoken shakaiHoken)
        {
            // The applicant phone is split the same way as in GetBasicDataDict, and indexes 0 to 2
            // feed the employer phone fragments further down.
            string[] shinseiTels = BEShakaiHokenJoho.SeparateTel(shakaiHoken.ShakaiHokenDenshiShinsei.ShinseiTel);
            // The health-insurance office number is converted with StringTool.ToHankakuKana and
            // then passed with a limit of 4. The result is reused for three fragments and as the
            // fallback on the next line.
            string jigyoshoNumHankaku = GetSubstringOverLength(StringTool.ToHankakuKana(shakaiHoken.ShakaiHokenJoho.KenkoJigyoshoNum), 4);

            // 各電子申請手続きの書き換え対象のデータのデータ辞書
            Dictionary<Tuple<string, string>, string> replacements = new Dictionary<Tuple<string, string>, string>();
            // When SharoshiNo is null or empty, the converted office number is used in its place.
            replacements[Tuple.Create("ccd9936c-1f25-4e06-a2d6-7a314ad99fde", "fa9259c0-4f64-4198-81f3-efa323646478")] = !string.IsNullOrEmpty(shakaiHoken.ShakaiHokenDenshiShinsei.SharoshiNo) ? shakaiHoken.ShakaiHokenDenshiShinsei.SharoshiNo : jigyoshoNumHankaku; // 社労士の社労士番号／事業所整理記号
            replacements[Tuple.Create("ccd9936c-1f25-4e06-a2d6-7a314ad99fde", "ab573a9c-781b-4db5-b367-0c1d3480fead")] = condition.SerialNumber;                                                              // 連番
            // These three date fragments use today's date, whereas the group further down uses
            // condition.SubmissionDate, so the two differ whenever the submission date is not
            // today.
            replacements[Tuple.Create("4bcf1d37-2405-47b2-96bd-4d08c563cfa3", "1beeb3c6-4f98-4517-911d-f21a425ef823")] = IntDate.Today.ToSeirekiString("yyyy");                                          // 作成年月日
            replacements[Tuple.Create("4bcf1d37-2405-47b2-96bd-4d08c563cfa3", "4f9fd8e2-e419-493e-ab7d-84a4f317aee1")] = IntDate.Today.Month.ToString();
            replacements[Tuple.Create("4bcf1d37-2405-47b2-96bd-4d08c563cfa3", "d006d19a-10d6-4f88-9891-ca2c995f6587")] = IntDate.Today.Day.ToString();
            // The prefecture code is derived from Address1 through
            // MDShahoFdTodofuken.GetTodofukenCode rather than taken from a separate prefecture
            // field.
            replacements[Tuple.Create("3db8c246-9ea5-4550-a21b-a6f4d0de9f26", "59af80b4-4f05-4e98-8092-4774dcd9ce30")] = MDShahoFdTodofuken.GetTodofukenCode(shakaiHoken.ShakaiHokenJoho.Address1);                                     // 事業所所在地_都道府県
            // The FD office symbol goes through
            // DenshiShinseiDataConverter.ToHankakuNumberToZenkakuOthers before it is stored.
            replacements[Tuple.Create("3db8c246-9ea5-4550-a21b-a6f4d0de9f26", "c955114e-a987-41c7-bef3-f3cdd60d0841")] = DenshiShinseiDataConverter.ToHankakuNumberToZenkakuOthers(shakaiHoken.ShakaiHokenJoho.FdJigyoshoKigo1);    // 整理記号(FD用)
            replacements[Tuple.Create("3db8c246-9ea5-4550-a21b-a6f4d0de9f26", "7f75f8ff-e055-41ce-aa18-898bd9044387")] = jigyoshoNumHankaku;                                                                                 // 健保事業所整理記号
            replacements[Tuple.Create("860d8ed4-2781-4501-9d7a-40c406aa7258", "6616df29-400d-4cb8-bc39-b8a67cffee5a")] = jigyoshoNumHankaku;                                                                                 // 健康保険組合指定事業所番号
            // At most one of these five per-type counts is set: the one matching
            // condition.SendItemType. The rest map to null and so get no Value in GetXml. For
            // example, ShahoSoushitsuTodoke with DataCount 8 fills only the second fragment of
            // this group, with "8".
            replacements[Tuple.Create("5f24447b-f1c0-4e06-a0f4-535c8ec9c33f", "63dc0026-0967-4b4b-9810-e8215ec91afb")] = condition.SendItemType == SendItemType.ShahoShutokuTodoke ? condition.DataCount.ToString() : null;
            replacements[Tuple.Create("5f24447b-f1c0-4e06-a0f4-535c8ec9c33f", "a97b50f1-2b26-4209-9ee4-c8b302a965e5")] = condition.SendItemType == SendItemType.ShahoSoushitsuTodoke ? condition.DataCount.ToString() : null;
            replacements[Tuple.Create("5f24447b-f1c0-4e06-a0f4-535c8ec9c33f", "fdb638a8-6fc7-4de8-9eef-034c86f0a435")] = condition.SendItemType == SendItemType.GetsugakuHenkouTodoke ? condition.DataCount.ToString() : null;
            replacements[Tuple.Create("5f24447b-f1c0-4e06-a0f4-535c8ec9c33f", "b5264075-8acd-4516-91e5-ebdae2f0c45e")] = condition.SendItemType == SendItemType.SanteiKisoTodoke ? condition.DataCount.ToString() : null;
            replacements[Tuple.Create("5f24447b-f1c0-4e06-a0f4-535c8ec9c33f", "bae72094-84c1-4f84-b074-bb98d8af4ef6")] = condition.SendItemType == SendItemType.ShoyoShiharaiTodoke ? condition.DataCount.ToString() : null;
            // This count is written for every SendItemType, so in the same example it also
            // receives "8".
            replacements[Tuple.Create("5f24447b-f1c0-4e06-a0f4-535c8ec9c33f", "f8a7b9b5-0333-4742-942b-41665b26ee0d")] = condition.DataCount.ToString();
            // An empty or null Biko adds no Value element at all.
            replacements[Tuple.Create("d722a644-c486-4f5a-b87c-c76933c71d6b", "e4627fc2-6c90-45a3-8165-9a7ecb4666da")] = condition.Biko;                                                                                    // 備考
            // The same hyphen removal and non-null requirement apply as for the zip codes in
            // GetBasicDataDict.
            replacements[Tuple.Create("d635781a-60fb-485e-9064-656099c95daa", "e5deb819-8e1b-497f-922e-58ebc1dfbefd")] = shakaiHoken.ShakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiTodokedeJigyoshoZip.Replace("-", string.Empty); // 届出事業所所在地_郵便番号
            replacements[Tuple.Create("cae5e094-833c-4470-b001-7f3eb87db98d", "1824430b-6e32-479d-a251-dc601a0b3425")] = shakaiHoken.ShakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiTodokedeJigyoshoTodofuken;                 // 届出事業所所在地_都道府県
            replacements[Tuple.Create("cae5e094-833c-4470-b001-7f3eb87db98d", "6da37b65-efec-4f40-a7a2-10f8d27f26ab")] = shakaiHoken.ShakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiTodokedeJigyoshoShikuchoson;               // 届出事業所所在地_市区町村
            replacements[Tuple.Create("cae5e094-833c-4470-b001-7f3eb87db98d", "6dc07998-bdce-4971-a343-446e2a374676")] = shakaiHoken.ShakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiTodokedeJigyoshoBanchi;                    // 届出事業所所在地_番地
            // The limit is 50 here, with the three leading address parts passed alongside, as for
            // the Basic addresses.
            replacements[Tuple.Create("cae5e094-833c-4470-b001-7f3eb87db98d", "56667b66-b4c8-4bc7-8c8f-440bbbe3cc3a")] = GetSubstringOverTotalLength(                                                                        // 届出事業所所在地_市区町村の番地以降
                shakaiHoken.ShakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiTodokedeJigyoshoAfterAddress,
                50,
                shakaiHoken.ShakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiTodokedeJigyoshoTodofuken,
                shakaiHoken.ShakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiTodokedeJigyoshoShikuchoson,
                shakaiHoken.ShakaiHokenDenshiShinsei.KenkoHokenKumiaiShinseiTodokedeJigyoshoBanchi);
            replacements[Tuple.Create("271360dd-8193-4e8a-9323-c421796f8e3a", "315a5062-a0b7-49ea-a98a-1101dcaff10a")] = shakaiHoken.ShakaiHokenJoho.MynaJigyoshoMei;                                          // MyNaポータル事業所名
            // The employer name fragments use the same applicant family and given names and the
            // same limit of 12 as B012 and B021.
            replacements[Tuple.Create("e2ab94a3-6950-4796-afdd-6edb28b8ae55", "c48d08d7-ad51-4fc7-a49b-d9183bb977ae")] = GetSubstringOverLength(shakaiHoken.ShakaiHokenDenshiShinsei.ShinseiSei, 12);                         // 事業主の氏名_氏
            replacements[Tuple.Create("e2ab94a3-6950-4796-afdd-6edb28b8ae55", "62b81aa8-e5f9-4b4e-8428-57f9774c285b")] = GetSubstringOverTotalLength(                                                                          // 事業主の氏名_名
                shakaiHoken.ShakaiHokenDenshiShinsei.ShinseiMei,
                12,
                shakaiHoken.ShakaiHokenDenshiShinsei.ShinseiSei);
            replacements[Tuple.Create("9815bbd5-74b9-45c9-bc79-1077e94d2895", "d8faddc4-c9a7-4cf6-9f72-aa78b6f4b88d")] = shinseiTels[0];                                                                          // 事業主の電話番号(市外局番)
            replacements[Tuple.Create("9815bbd5-74b9-45c9-bc79-1077e94d2895", "bc632611-adb7-4bc7-af41-aeea5a4202e9")] = shinseiTels[1];                                                                          // 事業主の電話番号(市内局番)
            replacements[Tuple.Create("9815bbd5-74b9-45c9-bc79-1077e94d2895", "cb1a165a-0b5b-4dee-a4b0-165065fdf46c")] = shinseiTels[2];                                                                          // 事業主の電話番号(加入者番号)
            replacements[Tuple.Create("ae704949-264d-46f6-9dd1-261828eb0645", "1eaf5f1e-4a60-4b3f-be20-841bc132cc1a")] = condition.SubmissionDate.ToSeirekiString("yyyy");                                       // 作成年月日
            replacements[Tuple.Create("ae704949-264d-46f6-9dd1-261828eb0645", "350cc890-21fc-4c21-ae20-7237e55fba74")] = condition.SubmissionDate.Month.ToString();
            replacements[Tuple.Create("ae704949-264d-46f6-9dd1-261828eb0645", "00be10fc-fc7e-4937-8510-7121e1accd05")] = condition.SubmissionDate.Day.ToString();
            replacements[Tuple.Create("32c2f67c-fb97-487d-a0e4-2ad3371aabeb", "0a9feb4b-10b6-4511-ba6a-a125923d8ad4")] = shakaiHoken.ShakaiHokenDenshiShinsei.SharoshiSei;                                     // 社労士の氏名_姓
            replacements[Tuple.Create("32c2f67c-fb97-487d-a0e4-2ad3371aabeb", "cd3c0d43-bfd6-460d-a02b-cdfaafaf286d")] = shakaiHoken.ShakaiHokenDenshiShinsei.SharoshiMei;                                     // 社労士の氏名_名
            replacements[Tuple.Create("5ff16000-7303-48d6-b081-7158e647596b", "aa350262-24a1-4e31-b56a-4ae99fce12ea")] = !string.IsNullOrEmpty(condition.Kaisha.MyNumber) ? condition.Kaisha.MyNumber : "9111111111111"; // 法人番号、未登録の場合は値が空白なので、不正な値が一応入力されている状態をつくる
            replacements[Tuple.Create("2eb4bfd6-3abf-497f-935b-ba90dec16c58", "9dcce030-4224-43fc-b5f2-e21a2e71a718")] = shakaiHoken.ShakaiHokenDenshiShinsei.KenkoHokenKumiaiHokenshaNo;                          // 保険者番号
            replacements[Tuple.Create("1a665385-4971-4d2e-aa25-b306c526b711", "442ead65-1d9d-41ba-8339-88467dbb8ad0")] = shakaiHoken.ShakaiHokenDenshiShinsei.KenkoHokenKumiaiTeishutsusakiName;               // 提出先機関／健康保険組合
            // Each flag is tested on its own, so Mail and Electronic may both be "on". An unset
            // flag maps to null and adds nothing.
            replacements[Tuple.Create("d05c88ac-6726-4ea3-9ed3-debcdc63749e", "fa9bdae8-97cd-4fdb-a076-192b15906a1d")] = condition.AttachDocumentFlags.HasFlag(AttachDocumentFlags.Mail) ? "on" : null;                // 添付書類の提出方法 - 郵送
            replacements[Tuple.Create("d05c88ac-6726-4ea3-9ed3-debcdc63749e", "6db8f610-c03b-47a6-88c6-019d019e9024")] = condition.AttachDocumentFlags.HasFlag(AttachDocumentFlags.Electronic) ? "on" : null;          // 添付書類の提出方法 - 電子
            return replacements;
        }

        /// <summary>
        /// 指定した名前のノード群を取得(子孫)
        /// </summary>
        private XmlNodeList SelectNodes(XmlNode node, string name)
        {
            // The descendant axis searches every level below the node, not only its direct
            // children, and the md prefix must be bound in NsManager for the query to resolve.
            return node.SelectNodes("descendant::md:" + name, this.NsManager);
        }

        /// <summary>
        /// CategoryIdを取得
        /// </summary>
        private string GetCategoryId(XmlNode node, string name)
        {
            // Unlike SelectNodes, this looks only at a direct child and takes the first match.
            XmlNode cateElem = node.SelectSingleNode("md:" + name, this.NsManager);
            return this.GetAttribute(cateElem, "categoryId");
        }

        /// <summary>
        /// ColumnIdを取得
        /// </summary>
        private string GetColumnid(XmlNode node)
        {
            // The attribute name is spelled in lowercase, columnid, unlike categoryId used for
            // categories.
            return this.GetAttribute(node, "columnid");
        }

        /// <summary>
        /// 数字のみを半角に変換
        /// </summary>
        private static string ToHankakuOnlyNumbers(string value)
        {
            // Each character that char.IsDigit accepts, which includes full-width digits as well
            // as ASCII ones, is passed one at a time through StringTool.ToHankakuKana. All other
            // characters are copied unchanged, and a null value throws as soon as the loop starts.
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                sb.Append(char.IsDigit(c) ? StringTool.ToHankakuKana(c.ToString()) : c.ToString());
            }
            return sb.ToString();
        }

        #endregion
    }
}
