/*
 * Provides fund specific items 1 to 10 as a list of ten strings and validates each of them.
 * CreateKoyuKoumokuInfoList pairs each stored value with its caption and a width of 10.
 * GetDataList and ErrorCheck both walk that same list, so output order and message order follow
 * items 1 to 10. A null item yields ten empty strings from GetDataList, keeping the field count
 * fixed, and an empty error list from ErrorCheck. ErrorCheck collects every failing item instead
 * of stopping at the first.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>厚生年金基金固有項目1～10</summary>
    /// <note>
    /// 任意　全角半角とも10桁
    /// </note>
    internal static class ShakaiHoken_Record_KoseiNenkinKikinKoyuKoumoku
    {
        /// <summary>
        /// Holds one item's value together with the caption and width used to check it; instances
        /// live only for the duration of a single call.
        /// </summary>
        private class KoyuKoumokuInformation
        {
            /// <summary>固有項目</summary>
            /// <remarks>申請に記載する項目</remarks>
            public string Value { get; set; }

            /// <summary>キャプション</summary>
            /// <remarks>エラー時に内容を伝えるメッセージに記載する項目</remarks>
            public string Caption { get; set; }

            /// <summary>文字数</summary>
            /// <remarks>項目の文字数</remarks>
            public int Length { get; set; }
        }

        /// <summary>
        /// 基金固有項目1～10を返却します。
        /// </summary>
        /// <param name="koyuKoumoku">社保固有項目</param>
        /// <returns>
        /// 基金固有項目1～10の１０項目分のStringが格納されたListを返却します。
        /// </returns>
        public static List<string> GetDataList(BEShahoFdKoyukoumoku koyuKoumoku)
        {
            var retList = new List<string>();

            // The record layout expects exactly ten fields, so a missing item still produces ten
            // empty strings instead of an empty list.
            if (null == koyuKoumoku)
            {
                // 項目1～10はないが数が足りないので空文字で追加
                for (var i = 0; i < 10; i++)
                {
                    retList.Add(string.Empty);
                }
                return retList;
            }

            // Values come out in the fixed order 1 to 10 of this list, so reordering
            // CreateKoyuKoumokuInfoList would shift the output fields.
            var infoList = CreateKoyuKoumokuInfoList(koyuKoumoku);

            // データの登録
            foreach (var info in infoList)
            {
                retList.Add(info.Value);
            }

            return retList;
        }

        /// <summary>
        /// 固有項目の妥当性チェックを行います。
        /// </summary>
        /// <param name="koyuKoumoku">社保固有項目</param>
        /// <returns>
        /// チェック結果リスト
        /// </returns>
        public static List<string> ErrorCheck(BEShahoFdKoyukoumoku koyuKoumoku)
        {
            var ret = new List<string>();

            // No item means nothing to validate, and the empty list signals that there are no
            // errors.
            if (null == koyuKoumoku) { return ret; }

            var infoList = CreateKoyuKoumokuInfoList(koyuKoumoku);
            foreach (var info in infoList)
            {
                // message is reset for each item, so one failure's text never carries into the
                // next. For example, if items 2 and 7 fail, the result holds two prefixed
                // messages, for item 2 and then item 7.
                var message = string.Empty;
                if (false == ErrorCheckKouKoumoku(info.Value, info.Caption, info.Length, ref message))
                {
                    message = "電子媒体固有項目の設定ダイアログで" + message;
                    ret.Add(message);
                }
            }

            return ret;
        }

        /// <summary>
        /// 固有項目の妥当性チェックを行います。
        /// </summary>
        /// <param name="value">入力された値</param>
        /// <param name="caption">チェック対象項目名</param>
        /// <param name="length">項目の文字数指定</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        /// <returns>
        /// 妥当ならTrue
        /// </returns>
        private static bool ErrorCheckKouKoumoku(string value, string caption, int length, ref string errorMessage)
        {
            // 形式チェック
            if (false == FdDataConverter.CheckFdData(value,
                caption, length, true, false, (
                    FdDataAllowTextFlags.AlphanumericZenkakuHankakuMixture |
                    FdDataAllowTextFlags.HiraganaAndKatakanaZenkaku |
                    FdDataAllowTextFlags.Zenkaku
                ), ref errorMessage))
            {
                // Failure means CheckFdData rejected the value at the given width with the
                // combined mixed-width, kana and full-width flags; errorMessage then holds its
                // text.
                return false;
            }

            return true;
        }

        /// <summary>
        /// 基金固有項目1～10の情報を格納したものを作成します。
        /// </summary>
        /// <param name="koyuKoumoku">社保固有項目</param>
        /// <returns>
        /// 基金固有項目1～10の情報を格納したもの
        /// </returns>
        private static List<KoyuKoumokuInformation> CreateKoyuKoumokuInfoList(BEShahoFdKoyukoumoku koyuKoumoku)
        {
            // Every entry has width 10. A per-item width set here would be picked up by
            // ErrorCheck, while GetDataList uses only Value.
            return new List<KoyuKoumokuInformation>()
            {
                new KoyuKoumokuInformation()
                {
                    Value = koyuKoumoku.KikinKoyukoumoku1,
                    Caption = "「基金固有項目１」",
                    Length = 10,
                },
                new KoyuKoumokuInformation()
                {
                    Value = koyuKoumoku.KikinKoyukoumoku2,
                    Caption = "「基金固有項目２」",
                    Length = 10,
                },
                new KoyuKoumokuInformation()
                {
                    Value = koyuKoumoku.KikinKoyukoumoku3,
                    Caption = "「基金固有項目３」",
                    Length = 10,
                },
                new KoyuKoumokuInformation()
                {
                    Value = koyuKoumoku.KikinKoyukoumoku4,
                    Caption = "「基金固有項目４」",
                    Length = 10,
                },
                new KoyuKoumokuInformation()
                {
                    Value = koyuKoumoku.KikinKoyukoumoku5,
                    Caption = "「基金固有項目５」",
                    Length = 10,
                },
                new KoyuKoumokuInformation()
                {
                    Value = koyuKoumoku.KikinKoyukoumoku6,
                    Caption = "「基金固有項目６」",
                    Length = 10,
                },
                new KoyuKoumokuInformation()
                {
                    Value = koyuKoumoku.KikinKoyukoumoku7,
                    Caption = "「基金固有項目７」",
                    Length = 10,
                },
                new KoyuKoumokuInformation()
                {
                    Value = koyuKoumoku.KikinKoyukoumoku8,
                    Caption = "「基金固有項目８」",
                    Length = 10,
                },
                new KoyuKoumokuInformation()
                {
                    Value = koyuKoumoku.KikinKoyukoumoku9,
                    Caption = "「基金固有項目９」",
                    Length = 10,
                },
                new KoyuKoumokuInformation()
                {
                    Value = koyuKoumoku.KikinKoyukoumoku10,
                    Caption = "「基金固有項目１０」",
                    Length = 10,
                }
            };
        }
    }
}
