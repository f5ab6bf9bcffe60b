/*
 * Builds block 10 of an employment-insurance acquisition record and validates it. The record has
 * six columns: the acquisition category, the insured person's name and kana, a changed name and
 * its kana, and sex. GetDataList and ErrorCheck both get their names from GetShainNameData. That
 * method decides which surname goes in which column, based on IsNeccessaryChengedName. When that
 * test is false, the two changed-name columns are emitted as empty strings and are not validated.
 */
using System.Collections.Generic;

using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.KoyoHoken
{
    /// <summary>
    /// ブロック 10 資格取得時の項目
    /// </summary>
    static class ShikakuShutokuDataRecord_Block1
    {
        #region private const

        /// <summary>
        /// Length limit passed to RecordTool.ConvertForUnicodeLength when the full name is built.
        /// ErrorCheckShainName separately passes 24 to FdDataConverter.CheckFdData for the same
        /// value.
        /// </summary>
        private const int UnicodeLengthShainName = 12;
        private const int UnicodeLengthShainKana = 20;

        #endregion

        #region プロパティ

        /// <summary>
        /// Column headers in the exact order GetDataList appends its values, so header index i
        /// labels value i. A new list is built on every get, so callers may modify the result.
        /// </summary>
        public static List<string> KoumokuList
        {
            get
            {
                return new List<string>()
                { 
                    "取得区分",
                    "被保険者氏名",
                    "被保険者氏名フリガナ（カタカナ）",
                    "変更後の氏名",
                    "変更後の氏名フリガナ（カタカナ）",
                    "性別"
                };
            }
        }

        #endregion

        #region パブリック関数

        /// <summary>
        /// ブロック 10 資格取得時の項目情報を作成します
        /// </summary>
        /// <param name="shikakuShutokuShain"></param>
        /// <returns></returns>
        public static List<string> GetDataList(BEShikakuShutokuShain shikakuShutokuShain)
        {
            var dataList = new List<string>();

            ShainNameData nameData = null;
            // Category column. KoyoShutokuType.None becomes an empty string, and any value other
            // than None, Shutoku and KyuShimeiOutput throws TormetoArgumentException.
            dataList.Add(ConvertToNumber(shikakuShutokuShain.ShikakuShutoku.KoyoHokenShutoku));

            // Passing false requests the insured-name columns. GetShainNameData chooses the
            // surname source for them.
            nameData = GetShainNameData(shikakuShutokuShain, false);
            dataList.Add(nameData.Name);
            dataList.Add(nameData.NameKana);

            // Both branches add exactly two values, which keeps the row at six columns in line
            // with KoumokuList.
            if (IsNeccessaryChengedName(shikakuShutokuShain))
            {
                nameData = GetShainNameData(shikakuShutokuShain, true);
                dataList.Add(nameData.Name);
                dataList.Add(nameData.NameKana);
            }
            else
            {
                dataList.Add(string.Empty);
                dataList.Add(string.Empty);
            }

            // Uses RecordTool's converter for Seibetsu. The local ConvertToNumber only accepts
            // KoyoShutokuType.
            dataList.Add(RecordTool.ConvertToNumber(shikakuShutokuShain.Shain.Seibetsu));

            return dataList;
        }

        /// <summary>
        /// ブロック 10 資格取得時の項目のエラーチェックを行います
        /// </summary>
        /// <param name="shikakuShutokuShain"></param>
        /// <returns></returns>
        public static List<string> ErrorCheck(BEShikakuShutokuShain shikakuShutokuShain)
        {
            // Collects one message per failed check, so several problems are reported together
            // rather than stopping at the first.
            var errorList = new List<string>();

            // Shared by reference across all the checks below. Its text is added to errorList only
            // right after a check returns false.
            var errorMessage = string.Empty;

            if (!RecordTool.ErrorCheckEmpty(ConvertToNumber(shikakuShutokuShain.ShikakuShutoku.KoyoHokenShutoku), "「取得区分」", ref errorMessage))
            {
                errorList.Add(errorMessage);
            }

            // Name and kana are checked separately, so a person can receive both messages.
            if (!ErrorCheckShainName(GetShainNameData(shikakuShutokuShain, false), ref errorMessage))
            {
                errorList.Add(errorMessage);
            }

            if (!ErrorCheckShainKana(GetShainNameData(shikakuShutokuShain, false), ref errorMessage))
            {
                errorList.Add(errorMessage);
            }

            // Same condition GetDataList uses to decide whether to fill the changed-name columns,
            // so validation covers exactly the columns that are emitted.
            if (IsNeccessaryChengedName(shikakuShutokuShain))
            {
                if (!ErrorCheckShainName(GetShainNameData(shikakuShutokuShain, true), ref errorMessage))
                {
                    errorList.Add(errorMessage);
                }

                if (!ErrorCheckShainKana(GetShainNameData(shikakuShutokuShain, true), ref errorMessage))
                {
                    errorList.Add(errorMessage);
                }
            }

            return errorList;
        }

        #endregion

        #region プライベート関数

        /// <summary>
        /// Intermediate form of one name column pair. Sei, Mei and their kana are the raw parts
        /// used for empty checks; Name and NameKana are the joined, length-converted values written
        /// to the record. IsChangedItem selects the label used in messages.
        /// </summary>
        private class ShainNameData
        {
            public bool IsChangedItem { get; set; }
            public string Sei { get; set; }
            public string SeiKana { get; set; }
            public string Mei { get; set; }
            public string MeiKana { get; set; }
            public string Name { get; set; }
            public string NameKana { get; set; }
        }

        /// <summary>
        /// ブロック 10 資格取得時の項目. 被保険者（フルネーム）のエラーチェックを行います.
        /// </summary>
        /// <param name="nameData"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        private static bool ErrorCheckShainName(ShainNameData nameData, ref string errorMessage)
        {
            var koumoku = (nameData.IsChangedItem) ?
                "「変更後の氏名」" : "「被保険者氏名」";

            // The check short-circuits: if Sei is empty, Mei is not checked. Either way the
            // failing check's message gets the request to enter both surname and given name
            // appended.
            if ((!RecordTool.ErrorCheckEmpty(nameData.Sei, koumoku, ref errorMessage))
                || (!RecordTool.ErrorCheckEmpty(nameData.Mei, koumoku, ref errorMessage)))
            {
                errorMessage += "姓と名を両方入力してください。";
                return false;
            }

            // Validates the joined Name, not the raw parts, with limit 24 and only the characters
            // FdDataAllowTextFlags.Kana permits.
            if (!FdDataConverter.CheckFdData(nameData.Name, koumoku, 24, false, false,
                        FdDataAllowTextFlags.Kana, ref errorMessage))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ブロック 10 資格取得時の項目. 被保険者（カタカナフルネーム）のエラーチェックを行います.
        /// </summary>
        /// <param name="nameData"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        private static bool ErrorCheckShainKana(ShainNameData nameData, ref string errorMessage)
        {
            var koumoku = (nameData.IsChangedItem) ?
                "「変更後の氏名フリガナ（カタカナ）」" : "「被保険者氏名フリガナ（カタカナ）」";

            // Same two-part empty test as the name check, applied to the kana parts.
            if ((!RecordTool.ErrorCheckEmpty(nameData.SeiKana, koumoku, ref errorMessage))
                || (!RecordTool.ErrorCheckEmpty(nameData.MeiKana, koumoku, ref errorMessage)))
            {
                errorMessage += "姓と名を両方入力してください。";
                return false;
            }

            // Validates the joined NameKana with limit 40 and the KatakanaKigou character set.
            if (!FdDataConverter.CheckFdData(nameData.NameKana, koumoku, 40, false, false,
                        FdDataAllowTextFlags.KatakanaKigou, ref errorMessage))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 変更後の氏名出力が必要な場合は、trueを返します
        /// </summary>
        /// <param name="shikakuShutokuShain"></param>
        /// <returns></returns>
        private static bool IsNeccessaryChengedName(BEShikakuShutokuShain shikakuShutokuShain)
        {
            // Requires both the category KyuShimeiOutput and the KyuShimeiOutput flag. Category
            // KyuShimeiOutput with the flag false still leaves the changed-name columns empty.
            return (shikakuShutokuShain.ShikakuShutoku.KoyoHokenShutoku == KoyoShutokuType.KyuShimeiOutput)
                && shikakuShutokuShain.ShikakuShutoku.KyuShimeiOutput;
        }

        #region 取得区分を数値へ変換

        /// <summary>
        /// KoyoShutokuTypeをEDIの仕様数値へ変換します
        /// </summary>
        /// <param name="koyoHokenShutoku"></param>
        /// <returns></returns>
        private static string ConvertToNumber(KoyoShutokuType koyoHokenShutoku)
        {
            // None gives "", Shutoku gives "1", and KyuShimeiOutput gives "2". An empty result is
            // what ErrorCheck reports as a missing category.
            switch (koyoHokenShutoku)
            {
                case KoyoShutokuType.None:
                    return string.Empty;
                case KoyoShutokuType.Shutoku:
                    return "1";
                case KoyoShutokuType.KyuShimeiOutput:
                    return "2";
                default:
                    throw new TormetoArgumentException(koyoHokenShutoku.ToString());
            }
        }

        #endregion

        /// <summary>
        /// シンプルな被保険者名データに変換します
        /// </summary>
        /// <param name="shikakuShutokuShain"></param>
        /// <param name="isChangedItem"></param>
        /// <returns></returns>
        private static ShainNameData GetShainNameData(BEShikakuShutokuShain shikakuShutokuShain, bool isChangedItem)
        {
            string sei = null;
            string seiKana = null;
            // The given name always comes from Shain. Only the surname source varies by column and
            // case.
            string mei = shikakuShutokuShain.Shain.Mei;
            string meiKana = shikakuShutokuShain.Shain.MeiKana;

            if (isChangedItem)
            {
                // For the changed-name column, Shain.Sei is used only when changed-name output is
                // needed.
                if (IsNeccessaryChengedName(shikakuShutokuShain))
                {
                    sei = shikakuShutokuShain.Shain.Sei;
                    seiKana = shikakuShutokuShain.Shain.SeiKana;
                }
                else
                {
                    // Returns all-empty strings with IsChangedItem left false. This path is
                    // reached only when the column is not emitted, because ErrorCheck skips these
                    // checks when IsNeccessaryChengedName is false.
                    return new ShainNameData
                    {
                        Sei = string.Empty,
                        SeiKana = string.Empty,
                        Mei = string.Empty,
                        MeiKana = string.Empty,
                        Name = string.Empty,
                        NameKana = string.Empty
                    };
                }
            }
            else
            {
                // When changed-name output is needed, the insured-name column takes
                // ShainName.Kyusei and its kana, and Shain.Sei moves to the changed-name column.
                // Otherwise the insured-name column uses Shain.Sei.
                if (IsNeccessaryChengedName(shikakuShutokuShain))
                {
                    sei = shikakuShutokuShain.ShainName.Kyusei;
                    seiKana = shikakuShutokuShain.ShainName.KyuseiKana;
                }
                else
                {
                    sei = shikakuShutokuShain.Shain.Sei;
                    seiKana = shikakuShutokuShain.Shain.SeiKana;
                }
            }

            return new ShainNameData
            {
                IsChangedItem = isChangedItem,
                Sei = sei,
                SeiKana = seiKana,
                Mei = mei,
                MeiKana = meiKana,
                Name = RecordTool.ConvertForUnicodeLength(
                    StringTool.ToZenkakuKana(sei + "　" + mei), UnicodeLengthShainName),
                NameKana = RecordTool.ConvertForUnicodeLength(seiKana + " " + meiKana, UnicodeLengthShainKana)
            };
        }

        #endregion
    }
}
