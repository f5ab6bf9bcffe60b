/*
 * Builds one loss-of-qualification row for employment insurance and validates it. The row is
 * assembled by concatenating the lists of a fixed sequence of block builders. KoumokuList,
 * GetDataList and ErrorCheck call the blocks in the same order, so header i labels value i.
 * GetDataList receives the personal number and character-code setting that some blocks need.
 * ErrorCheck gathers each block's messages and, when there are any, indents them under one line
 * identifying the employee.
 */
using System;
using System.Collections.Generic;

using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.KoyoHoken
{
    /// <summary>
    /// 資格喪失情報
    /// </summary>
    static class ShikakuSoshitsuDataRecord
    {
        #region private const
         
        /// <summary>
        /// Form-type code passed to DataRecord_PrefixBlock as the first argument.
        /// </summary>
        private const string 帳票種別 = "10191";
        #endregion

        #region プロパティ

        /// <summary>
        /// 資格喪失項目名のリストを返します
        /// </summary>
        public static List<string> KoumokuList
        {
            // The order here must match GetDataList. Inserting or moving a block in only one of
            // them misaligns every later header and value.
            get
            {
                var koumokuList = new List<string>();
                koumokuList.AddRange(DataRecord_PrefixBlock.KoumokuList);                           /* ブロック 1~4 共通の項目 */
                koumokuList.AddRange(DataRecord_KoyoHihokenshaNoBlock.KoumokuList);                 /* ブロック     5 雇用保険   */
                koumokuList.AddRange(DataRecord_KoyoJigyoshoNumberBlock.KoumokuList);               /* ブロック     6 被保険者   */
                koumokuList.AddRange(DataRecord_KoyoShutokubiBlock.KoumokuList);                    /* ブロック     7 被保険者   */
                koumokuList.AddRange(ShikakuSoshitsuDataRecord_RishokuBlock.KoumokuList);           /* ブロック     8 被保険者   */
                koumokuList.AddRange(ShikakuSoshitsuDataRecord_Block1.KoumokuList);                 /* ブロック     9 被保険者   */
                koumokuList.AddRange(DataRecord_BirthdayBlock.KoumokuList);                         /* ブロック    11 被保険者   */
                koumokuList.AddRange(ShikakuSoshitsuDataRecord_Address.KoumokuList);                /* ブロック    12 被保険者   */
                // These blocks take a flag for their header list. GetDataList calls the same
                // blocks without it, except DataRecord_ForeignerBlock, which also receives false.
                koumokuList.AddRange(DataRecord_JigyoshoMei.GetKoumokuList(false));                 /* ブロック    21                 */
                koumokuList.AddRange(ShikakuSoshitsuDataRecord_Block2.KoumokuList);                 /* ブロック    25 被保険者   */
                koumokuList.AddRange(DataRecord_ShoteirodoJikan1WeekBlock.KoumokuList);             /* ブロック    27 被保険者   */
                koumokuList.AddRange(DataRecord_Atesaki.KoumokuList);                               /* ブロック    36 被保険者   */
                koumokuList.AddRange(DataRecord_ForeignerBlock.GetKoumokuList(false));              /* ブロック    38   外国人 */
                koumokuList.AddRange(DataRecord_SuffixBlock.GetKoumokuList(false));                 /* ブロック    41                 */
                koumokuList.AddRange(DataRecord_FreeInput.KoumokuList);                             /* ブロック 計 フリー入力欄 */
                return koumokuList;
            }
        }

        #endregion

        #region パブリック関数

        /// <summary>
        /// 資格喪失情報 の情報を作成します
        /// </summary>
        /// <param name="shikakuSoshitsuShain"></param>
        /// <param name="myNumber"></param>
        /// <param name="koyoHoken"></param>
        /// <param name="usableCharactorCodeType"></param>
        /// <returns></returns>
        public static List<string> GetDataList(BEShikakuSoshitsuShain shikakuSoshitsuShain, string myNumber, BEKoyoHoken koyoHoken, FdUsableCharactorCodeType usableCharactorCodeType)
        {
            // Values are appended block by block, so the row length is the sum of each block's
            // value count.
            var dataRecordList = new List<string>();

            /* 資格喪失情報 */
            dataRecordList.AddRange(DataRecord_PrefixBlock.GetDataList(帳票種別, myNumber));                                                        /* ブロック 1~4 共通                 */
            // The true argument and ShainKoyo are passed the same way in ErrorCheck, so the
            // emitted number and its validation use the same settings.
            dataRecordList.AddRange(DataRecord_KoyoHihokenshaNoBlock.GetDataList(true, shikakuSoshitsuShain.ShainKoyo));                            /* ブロック     5 雇用保険 最先頭番号必須     */
            dataRecordList.AddRange(DataRecord_KoyoJigyoshoNumberBlock.GetDataList(koyoHoken));                                                     /* ブロック     6 被保険者                       */
            dataRecordList.AddRange(DataRecord_KoyoShutokubiBlock.GetDataList(shikakuSoshitsuShain.ShainKoyo.KoyoShutokubi));                       /* ブロック     7 被保険者                       */
            dataRecordList.AddRange(ShikakuSoshitsuDataRecord_RishokuBlock.GetDataList(shikakuSoshitsuShain));                                      /* ブロック     8 被保険者                       */
            dataRecordList.AddRange(ShikakuSoshitsuDataRecord_Block1.GetDataList(shikakuSoshitsuShain));                                            /* ブロック     9 被保険者                       */
            dataRecordList.AddRange(DataRecord_BirthdayBlock.GetDataList(shikakuSoshitsuShain.Shain.Birthday));                                    /* ブロック    11 被保険者                       */
            dataRecordList.AddRange(ShikakuSoshitsuDataRecord_Address.GetDataList(shikakuSoshitsuShain, koyoHoken));                                /* ブロック    12 被保険者                       */
            dataRecordList.AddRange(DataRecord_JigyoshoMei.GetDataList(koyoHoken, usableCharactorCodeType));                                        /* ブロック    21                              */
            dataRecordList.AddRange(ShikakuSoshitsuDataRecord_Block2.GetDataList(shikakuSoshitsuShain));                                            /* ブロック    25 被保険者                       */
            dataRecordList.AddRange(DataRecord_ShoteirodoJikan1WeekBlock.GetDataList(shikakuSoshitsuShain.ShainKoyo));                              /* ブロック    27 被保険者                       */
            dataRecordList.AddRange(DataRecord_Atesaki.GetDataList(koyoHoken, usableCharactorCodeType));                                            /* ブロック    36 被保険者  帳票宛先省略可能一括委譲      */
            dataRecordList.AddRange(DataRecord_ForeignerBlock.GetDataList(shikakuSoshitsuShain.ShainKoyo, false));                                  /* ブロック    38   外国人                  */
            dataRecordList.AddRange(DataRecord_SuffixBlock.GetDataList());                                                                          /* ブロック    41                              */
            // The free-input column is filled from the employee code.
            dataRecordList.AddRange(DataRecord_FreeInput.GetDataList(shikakuSoshitsuShain.Shain.Code));                                        	/* 計 フリー入力欄 */

            return dataRecordList;
        }

        /// <summary>
        /// 資格喪失項目のエラーチェックを行います
        /// </summary>
        /// <param name="shikakuSoshitsuShain"></param>
        /// <param name="koyoHoken"></param>
        /// <param name="additionalChecksDenshiShinsei"></param>
        /// <returns></returns>
        public static List<string> ErrorCheck(BEShikakuSoshitsuShain shikakuSoshitsuShain, BEKoyoHoken koyoHoken, bool additionalChecksDenshiShinsei, FdUsableCharactorCodeType usableCharactorCodeType)
        {

            var errorList = new List<string>();

            // Messages are concatenated in block order, so the report follows the column order of
            // the row.
            errorList.AddRange(DataRecord_PrefixBlock.ErrorCheck());                                                         /* ブロック 1~4 共通                 */
            errorList.AddRange(DataRecord_KoyoHihokenshaNoBlock.ErrorCheck(true, shikakuSoshitsuShain.ShainKoyo));           /* ブロック     5 雇用保険 最先頭番号必須     */
            errorList.AddRange(DataRecord_KoyoJigyoshoNumberBlock.ErrorCheck(koyoHoken));                                    /* ブロック     6 被保険者                       */
            errorList.AddRange(DataRecord_KoyoShutokubiBlock.ErrorCheck(shikakuSoshitsuShain.ShainKoyo.KoyoShutokubi));      /* ブロック     7 被保険者                       */
            errorList.AddRange(ShikakuSoshitsuDataRecord_RishokuBlock.ErrorCheck(shikakuSoshitsuShain));                     /* ブロック     8 被保険者                       */
            errorList.AddRange(ShikakuSoshitsuDataRecord_Block1.ErrorCheck(shikakuSoshitsuShain));                           /* ブロック     9 被保険者                       */
            errorList.AddRange(DataRecord_BirthdayBlock.ErrorCheck(shikakuSoshitsuShain.Shain.Birthday));                   /* ブロック    11 被保険者                       */
            errorList.AddRange(ShikakuSoshitsuDataRecord_Address.ErrorCheck(shikakuSoshitsuShain, koyoHoken));               /* ブロック    12 被保険者                       */
            errorList.AddRange(DataRecord_JigyoshoMei.ErrorCheck(koyoHoken, usableCharactorCodeType));                       /* ブロック    21                              */
            errorList.AddRange(ShikakuSoshitsuDataRecord_Block2.ErrorCheck(shikakuSoshitsuShain));                           /* ブロック    25 被保険者                       */
            errorList.AddRange(DataRecord_ShoteirodoJikan1WeekBlock.ErrorCheck(shikakuSoshitsuShain.ShainKoyo));             /* ブロック    27 被保険者                       */
            // additionalChecksDenshiShinsei affects only the addressee block's checks.
            errorList.AddRange(DataRecord_Atesaki.ErrorCheck(koyoHoken, additionalChecksDenshiShinsei, usableCharactorCodeType));                                           /* ブロック    36 被保険者  帳票宛先省略可能一括委譲      */
            errorList.AddRange(DataRecord_ForeignerBlock.ErrorCheck(shikakuSoshitsuShain.ShainKoyo));                       /* ブロック    38   外国人                  */
            errorList.AddRange(DataRecord_SuffixBlock.ErrorCheck());                                                         /* ブロック    41                              */
            errorList.AddRange(DataRecord_FreeInput.ErrorCheck());                                                           /* 計 フリー入力欄 */

            // When nothing failed, the empty list is returned without a header line.
            if (errorList.Count > 0)
            {
                // ConvertAll returns a new list with each message prefixed by a full-width space.
                // The original list is discarded.
                errorList = errorList.ConvertAll(
                    new Converter<string, string>((string errrorLog) =>
                    {
                        return "　" + errrorLog;
                    }));

                errorList.Insert(0, string.Format("{0} {1}", shikakuSoshitsuShain.Shain.Code, shikakuSoshitsuShain.Shain.Name));
            }

            return errorList;
        }

        #endregion

    }
}
