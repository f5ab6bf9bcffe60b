/*
 * Converts between SendItemType values and procedure-name strings. GetProcName builds the full
 * name for a type. GetPropertyProcName maps a returned procedure name back to the enum's display
 * text by rebuilding every candidate, with a fallback to an older naming pattern for three types.
 * GetSendItemType and GetPropertyProcShortName then match strings against that display text from
 * Tool.GetEnumFieldText.
 */
using TORMETO.BaseFramework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// 電子申請の手続名を管理するクラスです。
    /// </summary>
    internal static class EGovProcedureName
    {
        /// <summary>
        /// 送信項目タイプに対応した手続名を取得します。
        /// </summary>
        /// <param name="sendItemType">送信項目タイプ</param>
        /// <param name="isMeisho">手続名称として末尾の文字列を付加するかどうか</param>
        /// <returns>手続名</returns>
        public static string GetProcName(SendItemType sendItemType, bool isMeisho = true)
        {
            string procName;
            // Five types have fixed names. Every other type uses the GetForCsv name plus the
            // CSV-attachment suffix, so a type GetForCsv does not map, such as None, throws here.
            switch (sendItemType)
            {
                case SendItemType.KoyoShutokuTodoke:
                    procName = "雇用保険被保険者資格取得届（連記式）";
                    break;
                case SendItemType.KoyoSoushitsuTodoke:
                    procName = "雇用保険被保険者資格喪失届（連記式）";
                    break;
                case SendItemType.Shaho70TotatsuTodoke:
                    procName = "厚生年金保険７０歳以上被用者該当届（７０歳到達時）（２０１９年５月以降手続き）";
                    break;
                case SendItemType.RodoGaisanKakutei:
                    procName = "労働保険年度更新申告";
                    break;
                case SendItemType.RodoZokaGaisan:
                    procName = "労働保険増加概算保険料の申告（継続）";
                    break;
                default:
                    procName = EGovDocumentName.GetForCsv(sendItemType) + "（ＣＳＶファイル添付方式）（２０２０年１２月以降手続き）";
                    break;
            }
            // With isMeisho true, KoyoSoushitsuTodoke becomes "雇用保険被保険者資格喪失届（連記式）（離職票交付なし）／電子申請",
            // and every other type only gains "／電子申請". With false, the bare name is returned.
            if (isMeisho)
            {
                if (sendItemType == SendItemType.KoyoSoushitsuTodoke)
                {
                    procName += "（離職票交付なし）";
                }
                procName += "／電子申請";
            }
            return procName;
        }

        /// <summary>
        /// 定型アプリ副属のリンクラベルにするために手続名を取得します。
        /// </summary>
        /// <param name="procName">手続名</param>
        /// <returns>定型アプリ副属のリンクラベルに使う手続名</returns>
        public static string GetPropertyProcName(string procName)
        {
            // リンクらベル表示用に手続名を電子政府から返ってきた文字列を"手続名"にします。
            foreach (SendItemType item in Enum.GetValues(typeof(SendItemType)).Cast<SendItemType>().Where((type) => { return type != SendItemType.None; }))
            {
                // GetProcName is called with its default isMeisho true, so only full names ending
                // in "／電子申請" can match.
                if (GetProcName(item) == procName)
                {
                    // Returns the enum's display text, which is the form GetSendItemType later
                    // matches against.
                    return Tool.GetEnumFieldText(item);
                }
            }
            // Reached only when no current-format name matched.
            return GetPropertyProcNameFromOldProcName(procName);
        }

        /// <summary>
        /// 定型アプリ副属のリンクラベルにするために手続名を旧手続名から取得します。
        /// </summary>
        /// <param name="procName">旧手続名</param>
        /// <returns>定型アプリ副属のリンクラベルに使う手続名</returns>
        private static string GetPropertyProcNameFromOldProcName(string procName)
        {
            // Only these three types are checked against the older naming pattern.
            var list = new List<SendItemType> { SendItemType.ShoyoShiharaiTodoke, SendItemType.SanteiKisoTodoke, SendItemType.GetsugakuHenkouTodoke };

            foreach (var item in list)
            {
                // The older names differ from current ones only in "（２０１９年５月以降手続き）" in place of
                // "（２０２０年１２月以降手続き）".
                if (EGovDocumentName.GetForCsv(item) + "（ＣＳＶファイル添付方式）（２０１９年５月以降手続き）／電子申請" == procName)
                {
                    return Tool.GetEnumFieldText(item);
                }
            }
            // A name matching neither pattern is returned unchanged, so callers may receive a raw
            // procedure name.
            return procName;
        }

        /// <summary>
        /// 定型アプリ副属のリンクラベルを短い文字列にします。
        /// </summary>
        /// <param name="propertyProcName">プロパティ保存用の手続名</param>
        /// <returns>プロパティ保存用の手続名を短くして表示する文字列</returns>
        public static string GetPropertyProcShortName(string propertyProcName)
        {
            // 「届書／申請／その他届」を短くして表示
            if (GetSendItemType(propertyProcName) != SendItemType.None)
            {
                // Names that resolve to a known type are shown unchanged. Everything else,
                // including raw names passed through by GetPropertyProcName, collapses to one
                // fixed label.
                return propertyProcName;
            }
            else
            {
                return "※その他届";
            }
        }

        /// <summary>
        /// プロパティ保存用の手続名に対応した送信項目タイプを取得します。
        /// </summary>
        /// <param name="propertyProcName">プロパティ保存用の手続名</param>
        /// <returns>送信項目タイプ。該当しない場合はNone</returns>
        public static SendItemType GetSendItemType(string propertyProcName)
        {
            // Linear search over all non-None values; the first value whose display text equals
            // the argument wins.
            foreach (SendItemType item in Enum.GetValues(typeof(SendItemType)).Cast<SendItemType>().Where((type) => { return type != SendItemType.None; }))
            {
                if (Tool.GetEnumFieldText(item) == propertyProcName)
                {
                    return item;
                }
            }
            // None serves only as the not-found result, which is why the search excludes it.
            return SendItemType.None;
        }
    }
}
