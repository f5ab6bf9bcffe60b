/*
 * Picks the health insurance specific name for an acquisition or a loss notification from
 * ShahoFdKoyumeisho and validates it. GetData and the private GetKenkoHokenKoyuMeisho choose the
 * field with the same switch, and any other notification type throws in both. ErrorCheck first
 * runs the value through FdDataConverter.ConvertKanji at width 10 and returns any message that
 * sets. It then format-checks the converted text with the same width and the character flags used
 * by the other specific items.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>健康保険固有名称</summary>
    /// <note>
    /// 任意　全角５桁　半角１０桁
    /// </note>
    internal static class ShakaiHoken_Record_KenkoHokenKoyuMeisho
    {
        /// <summary>
        /// 送信案件届出取得・喪失
        /// の行に記載する
        /// 健康保険固有名称を返却します。
        /// </summary>
        /// <param name="shakaiHoken">社保情報</param>
        /// <param name="sendItemType">送信案件届出</param>
        /// <returns>健康保険固有名称</returns>
        public static string GetData(BEShakaiHoken shakaiHoken, DenshiShinsei.SendItemType sendItemType)
        {
            // Only the two notification types have a name field; any other type is treated as a
            // caller error and throws.
            switch (sendItemType)
            {
                case DenshiShinsei.SendItemType.ShahoShutokuTodoke:
                    return shakaiHoken.ShahoFdKoyumeisho.KenpoKoyuMeishoShutoku;
                case DenshiShinsei.SendItemType.ShahoSoushitsuTodoke:
                    return shakaiHoken.ShahoFdKoyumeisho.KenpoKoyuMeishoSoshitsu;
                default: throw new TormetoArgumentException("想定外の送信案件届出が指定されました。");
            }
        }

        /// <summary>
        /// 健康保険固有名称の妥当性チェックを行います。
        /// </summary>
        /// <param name="shakaiHoken">社保情報</param>
        /// <param name="sendItemType">送信案件届出</param>
        /// <returns>
        /// 入力値。空白なら妥当性の問題なし。
        /// </returns>
        public static string ErrorCheck(BEShakaiHoken shakaiHoken, DenshiShinsei.SendItemType sendItemType)
        {
            var message = string.Empty;
            // message starts empty, so any text present after ConvertKanji is taken as a
            // conversion error and returned at once.
            var formattedKenkoHokenKoyuMeisho = FdDataConverter.ConvertKanji(GetKenkoHokenKoyuMeisho(shakaiHoken, sendItemType),
                "健康保険組合提出の「電子媒体管理項目名称」", 10, true, ref message);
            if (false == string.IsNullOrEmpty(message))
            {
                return string.Concat("「社会保険の登録」で", message);
            }
            // The converted text is what gets checked here, not the stored name, so this check
            // sees the form produced by the conversion.
            if (false == FdDataConverter.CheckFdData(formattedKenkoHokenKoyuMeisho,
                "健康保険組合提出の「電子媒体管理項目名称」", 10, true, false,
                (FdDataAllowTextFlags.AlphanumericZenkakuHankakuMixture | FdDataAllowTextFlags.HiraganaAndKatakanaZenkaku | FdDataAllowTextFlags.Zenkaku), ref message))
            {
                return string.Concat("「社会保険の登録」で", message);
            }

            return string.Empty;
        }

        /// <summary>
        /// 健康保険固有名称を返却します。
        /// </summary>
        /// <param name="shakaiHoken">社保情報</param>
        /// <param name="sendItemType">送信案件届出</param>
        /// <returns>健康保険固有名称</returns>
        private static string GetKenkoHokenKoyuMeisho(BEShakaiHoken shakaiHoken, DenshiShinsei.SendItemType sendItemType)
        {
            // Same switch as in GetData; a new notification type has to be added to both methods,
            // or one of them will throw.
            switch (sendItemType)
            {
                case DenshiShinsei.SendItemType.ShahoShutokuTodoke:
                    return shakaiHoken.ShahoFdKoyumeisho.KenpoKoyuMeishoShutoku;
                case DenshiShinsei.SendItemType.ShahoSoushitsuTodoke:
                    return shakaiHoken.ShahoFdKoyumeisho.KenpoKoyuMeishoSoshitsu;
                default: throw new TormetoArgumentException("想定外の送信案件届出が指定されました。");
            }
        }
    }
}
