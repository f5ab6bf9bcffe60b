/*
 * Maps each SendItemType to the fixed document-name strings an application is made of.
 * GetForApplyForm chooses the form name and GetForCsv the data name. The ConfigInfo variants pass
 * either name through GetConfigInfo, which appends a fixed suffix, and GetList assembles two or
 * four of these names in a set order. Types outside each mapping throw TormetoArgumentException.
 */
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// 電子申請のドキュメント名を管理するクラスです。
    /// </summary>
    public static class EGovDocumentName
    {
        #region 定数

        /// <summary>
        /// 届書－d-Kandoの場合(社会保険)
        /// </summary>
        public const string ApplyForm = "健康保険厚生年金保険ＣＳＶ形式届書総括票";

        /// <summary>
        /// 届書－d-Kandoの場合(雇用保険)
        /// </summary>
        public const string ApplyFormForKoyoHoken = "雇用保険ＣＳＶ形式届書総括票（送信用）";

        /// <summary>
        /// 7O歳到達届書－d-Kandoの場合
        /// </summary>
        public const string ApplyFormForTurn70 = "健康保険厚生年金保険被保険者資格喪失届／厚生年金保険７０歳以上被用者該当届（７０歳到達時）";

        /// <summary>
        /// 労働保険概算・確定保険料等申告書の場合
        /// </summary>
        public const string ApplyFormForRodoGaisanKakutei = "労働保険概算・確定保険料等申告書（継続事業）";

        /// <summary>
        /// 労働保険増加概算保険料申告書の場合
        /// </summary>
        public const string ApplyFormForRodoZokaGaisan = "労働保険増加概算保険料申告書（継続事業）";

        // 以下は届書以外

        /// <summary>
        /// 賞与支払届の場合
        /// </summary>
        public const string ShoyoShiharaiTodoke = "健康保険・厚生年金保険被保険者賞与支払届／７０歳以上被用者賞与支払届";

        /// <summary>
        /// 月額変更届の場合
        /// </summary>
        public const string GetsugakuHenkouTodoke = "健康保険・厚生年金保険被保険者報酬月額変更届／７０歳以上被用者月額変更届";

        /// <summary>
        /// 算定基礎届の場合
        /// </summary>
        public const string SanteiKisoTodoke = "健康保険・厚生年金保険被保険者報酬月額算定基礎届／７０歳以上被用者算定基礎届";

        /// <summary>
        /// 雇用取得／喪失届の場合
        /// </summary>
        public const string KoyoHokenShutokuSoushitsuTodoke = "磁気媒体届書";

        /// <summary>
        /// 社会取得届の場合
        /// </summary>
        public const string ShahoShutokuTodoke = "健康保険・厚生年金保険被保険者資格取得届／７０歳以上被用者該当届";

        /// <summary>
        /// 社会喪失届の場合
        /// </summary>
        public const string ShahoSoushitsuTodoke = "健康保険・厚生年金保険被保険者資格喪失届／７０歳以上被用者不該当届";

        #endregion

        /// <summary>
        /// 届書名を取得します。
        /// </summary>
        /// <param name="sendItemType">送信項目タイプ</param>
        /// <returns>届書名</returns>
        public static string GetForApplyForm(SendItemType sendItemType)
        {
            // The five social-insurance types share the single ApplyForm name, and both
            // employment-insurance types share ApplyFormForKoyoHoken. Each remaining type has its
            // own form name.
            switch (sendItemType)
            {
                case SendItemType.ShoyoShiharaiTodoke:
                case SendItemType.GetsugakuHenkouTodoke:
                case SendItemType.SanteiKisoTodoke:
                case SendItemType.ShahoShutokuTodoke:
                case SendItemType.ShahoSoushitsuTodoke:
                    return ApplyForm;
                case SendItemType.KoyoShutokuTodoke:
                case SendItemType.KoyoSoushitsuTodoke:
                    return ApplyFormForKoyoHoken;
                case SendItemType.Shaho70TotatsuTodoke:
                    return ApplyFormForTurn70;
                case SendItemType.RodoGaisanKakutei:
                    return ApplyFormForRodoGaisanKakutei;
                case SendItemType.RodoZokaGaisan:
                    return ApplyFormForRodoZokaGaisan;
                // Any value not listed above, such as None, throws instead of returning an empty
                // name.
                default:
                    throw new TormetoArgumentException("想定外のsendItemTypeが指定されました。");
            }
        }

        /// <summary>
        /// 届書に対する構成情報名を取得します。
        /// </summary>
        /// <param name="sendItemType">送信項目タイプ</param>
        /// <returns>届書に対する構成情報名</returns>
        public static string GetForApplyFormConfigInfo(SendItemType sendItemType)
        {
            // For example, ShoyoShiharaiTodoke maps to ApplyForm, giving
            // "健康保険厚生年金保険ＣＳＶ形式届書総括票に対する構成情報". It throws for the same types GetForApplyForm
            // rejects.
            return GetConfigInfo(GetForApplyForm(sendItemType));
        }

        /// <summary>
        /// 申請データ名を取得します。
        /// </summary>
        /// <param name="sendItemType">送信項目タイプ</param>
        /// <returns>申請データ名</returns>
        public static string GetForCsv(SendItemType sendItemType)
        {
            // Only the six types that carry CSV data are mapped. Shaho70TotatsuTodoke,
            // RodoGaisanKakutei and RodoZokaGaisan reach the default and throw, so callers must
            // skip them, as GetList does.
            switch (sendItemType)
            {
                case SendItemType.ShoyoShiharaiTodoke:
                    return ShoyoShiharaiTodoke;
                case SendItemType.GetsugakuHenkouTodoke:
                    return GetsugakuHenkouTodoke;
                case SendItemType.SanteiKisoTodoke:
                    return SanteiKisoTodoke;
                case SendItemType.KoyoShutokuTodoke:
                case SendItemType.KoyoSoushitsuTodoke:
                    // Both employment-insurance notifications use the same data name, so the name
                    // alone cannot tell them apart.
                    return KoyoHokenShutokuSoushitsuTodoke;
                case SendItemType.ShahoShutokuTodoke:
                    return ShahoShutokuTodoke;
                case SendItemType.ShahoSoushitsuTodoke:
                    return ShahoSoushitsuTodoke;
                default:
                    throw new TormetoArgumentException("想定外のsendItemTypeが指定されました。");
            }
        }

        /// <summary>
        /// 申請データに対する構成情報名を取得します。
        /// </summary>
        /// <param name="sendItemType">送信項目タイプ</param>
        /// <returns>申請データに対する構成情報名</returns>
        public static string GetForCsvConfigInfo(SendItemType sendItemType)
        {
            // Throws for any type GetForCsv does not map, because the name is resolved before the
            // suffix is added.
            return GetConfigInfo(GetForCsv(sendItemType));
        }

        /// <summary>
        /// [引数]+"に対する構成情報"を取得します。
        /// </summary>
        /// <param name="documentName">ドキュメント名</param>
        /// <returns>[引数]+"に対する構成情報"</returns>
        public static string GetConfigInfo(string documentName)
        {
            // No null check is made; a null documentName gives the bare suffix, because C# string
            // concatenation treats null as empty.
            return documentName + "に対する構成情報";
        }

        /// <summary>
        /// 指定された送信項目タイプに関連するドキュメント名のリストを返します。
        /// </summary>
        /// <param name="sendItemType">送信項目タイプ</param>
        public static List<string> GetList(SendItemType sendItemType)
        {
            // Names are added in a fixed order: form, form config, then data and data config when
            // present.
            List<string> returnList = new List<string>();
            // 届書
            returnList.Add(GetForApplyForm(sendItemType));
            // 届書に対する構成情報
            returnList.Add(GetForApplyFormConfigInfo(sendItemType));

            // 届書のみのものはカット
            if (sendItemType != SendItemType.Shaho70TotatsuTodoke
                && sendItemType != SendItemType.RodoGaisanKakutei
                && sendItemType != SendItemType.RodoZokaGaisan)
            {
                // 申請データ
                returnList.Add(GetForCsv(sendItemType));
                // 申請データに対する構成情報
                returnList.Add(GetForCsvConfigInfo(sendItemType));
            }

            // For KoyoShutokuTodoke the list holds four entries: ApplyFormForKoyoHoken, its config
            // name, "磁気媒体届書" and that name's config name. For Shaho70TotatsuTodoke it holds two.
            // An unmapped type throws on the first Add, so a partial list is never returned.
            return returnList;
        }
    }
}
