/*
 * Builds one data record of the employment insurance acquisition form by joining fifteen column
 * blocks in a fixed order. KoumokuList, GetDataList and ErrorCheck each walk the same block
 * sequence, so the names, values and messages stay aligned. A block added to one of them must be
 * added at the same position in the others. ErrorCheck prefixes any collected messages with the
 * employee's code and name, so each employee's problems appear as one group.
 */
using System.Collections.Generic;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.KoyoHoken
{
    /// <summary>
    /// 資格取得届のデータレコードを生成します。
    /// </summary>
    internal static class ShikakuShutokuDataRecord
    {
        /// <summary>
        /// 帳票種別
        /// </summary>
        /// <remarks>
        /// 資格取得届用
        /// </remarks>
        private const string 帳票種別 = "10101";

        /// <summary>
        /// 項目名一覧を取得します。
        /// </summary>
        public static List<string> KoumokuList
        {
            get
            {
                // The block order here is the column order of the record and must match
                // GetDataList.
                List<string> koumokus = new List<string>();

                koumokus.AddRange(DataRecord_PrefixBlock.KoumokuList);
                koumokus.AddRange(DataRecord_KoyoHihokenshaNoBlock.KoumokuList);
                koumokus.AddRange(ShikakuShutokuDataRecord_Block1.KoumokuList);
                koumokus.AddRange(DataRecord_BirthdayBlock.KoumokuList);
                koumokus.AddRange(DataRecord_KoyoJigyoshoNumberBlock.KoumokuList);
                koumokus.AddRange(DataRecord_KoyoShutokubiBlock.KoumokuList);
                koumokus.AddRange(ShikakuShutokuDataRecord_Block2.KoumokuList);
                koumokus.AddRange(DataRecord_ShoteirodoJikan1WeekBlock.KoumokuList);
                koumokus.AddRange(ShikakuShutokuDataRecord_KeiyakuKikanBlock.KoumokuList);
                koumokus.AddRange(DataRecord_JigyoshoMei.GetKoumokuList(true));
                koumokus.AddRange(DataRecord_ForeignerBlock.GetKoumokuList(true));
                koumokus.AddRange(ShikakuShutokuDataRecord_Biko.KoumokuList);
                koumokus.AddRange(DataRecord_Atesaki.KoumokuList);
                koumokus.AddRange(DataRecord_SuffixBlock.GetKoumokuList(true));
                koumokus.AddRange(DataRecord_FreeInput.KoumokuList);

                return koumokus;
            }
        }

        /// <summary>
        /// レコードデータを取得します。
        /// </summary>
        public static List<string> GetDataList(BEShikakuShutokuShain shikakuShutokuShain, string myNumber, BEKoyoHoken koyoHoken, FdUsableCharactorCodeType usableCharactorCodeType)
        {
            List<string> dataList = new List<string>();

            // The form type constant fills the first column of the prefix block.
            dataList.AddRange(DataRecord_PrefixBlock.GetDataList(帳票種別, myNumber));
            // Whether the insured person number is required depends on the acquisition type,
            // through IsNeccessaryKoyoHihokenshaNo. ErrorCheck passes the same flag to the same
            // block.
            dataList.AddRange(DataRecord_KoyoHihokenshaNoBlock.GetDataList(IsNeccessaryKoyoHihokenshaNo(shikakuShutokuShain.ShikakuShutoku), shikakuShutokuShain.ShainKoyo));
            dataList.AddRange(ShikakuShutokuDataRecord_Block1.GetDataList(shikakuShutokuShain));
            // Several blocks take only part of the employee data, such as the birthday, the
            // acquisition date or the employee code.
            dataList.AddRange(DataRecord_BirthdayBlock.GetDataList(shikakuShutokuShain.Shain.Birthday));
            dataList.AddRange(DataRecord_KoyoJigyoshoNumberBlock.GetDataList(koyoHoken));
            dataList.AddRange(DataRecord_KoyoShutokubiBlock.GetDataList(shikakuShutokuShain.ShainKoyo.KoyoShutokubi));
            dataList.AddRange(ShikakuShutokuDataRecord_Block2.GetDataList(shikakuShutokuShain));
            dataList.AddRange(DataRecord_ShoteirodoJikan1WeekBlock.GetDataList(shikakuShutokuShain.ShainKoyo));
            dataList.AddRange(ShikakuShutokuDataRecord_KeiyakuKikanBlock.GetDataList(shikakuShutokuShain));
            dataList.AddRange(DataRecord_JigyoshoMei.GetDataList(koyoHoken, usableCharactorCodeType));
            dataList.AddRange(DataRecord_ForeignerBlock.GetDataList(shikakuShutokuShain.ShainKoyo, true));
            dataList.AddRange(ShikakuShutokuDataRecord_Biko.GetDataList(shikakuShutokuShain));
            dataList.AddRange(DataRecord_Atesaki.GetDataList(koyoHoken, usableCharactorCodeType));
            dataList.AddRange(DataRecord_SuffixBlock.GetDataList());
            dataList.AddRange(DataRecord_FreeInput.GetDataList(shikakuShutokuShain.Shain.Code));

            return dataList;
        }

        /// <summary>
        /// レコードデータのエラーチェックを行います。
        /// </summary>
        public static List<string> ErrorCheck(BEShikakuShutokuShain shikakuShutokuShain, BEKoyoHoken koyoHoken, bool additionalChecksDenshiShinsei, FdUsableCharactorCodeType usableCharactorCodeType)
        {
            List<string> errorMessages = new List<string>();

            // Every block's messages are collected. Checking does not stop at the first failing
            // block.
            errorMessages.AddRange(DataRecord_PrefixBlock.ErrorCheck());
            errorMessages.AddRange(DataRecord_KoyoHihokenshaNoBlock.ErrorCheck(IsNeccessaryKoyoHihokenshaNo(shikakuShutokuShain.ShikakuShutoku), shikakuShutokuShain.ShainKoyo));
            errorMessages.AddRange(ShikakuShutokuDataRecord_Block1.ErrorCheck(shikakuShutokuShain));
            errorMessages.AddRange(DataRecord_BirthdayBlock.ErrorCheck(shikakuShutokuShain.Shain.Birthday));
            errorMessages.AddRange(DataRecord_KoyoJigyoshoNumberBlock.ErrorCheck(koyoHoken));
            errorMessages.AddRange(DataRecord_KoyoShutokubiBlock.ErrorCheck(shikakuShutokuShain.ShainKoyo.KoyoShutokubi));
            errorMessages.AddRange(ShikakuShutokuDataRecord_Block2.ErrorCheck(shikakuShutokuShain));
            errorMessages.AddRange(DataRecord_ShoteirodoJikan1WeekBlock.ErrorCheck(shikakuShutokuShain.ShainKoyo));
            errorMessages.AddRange(ShikakuShutokuDataRecord_KeiyakuKikanBlock.ErrorCheck(shikakuShutokuShain));
            errorMessages.AddRange(DataRecord_JigyoshoMei.ErrorCheck(koyoHoken, usableCharactorCodeType));
            errorMessages.AddRange(DataRecord_ForeignerBlock.ErrorCheck(shikakuShutokuShain.ShainKoyo));
            errorMessages.AddRange(ShikakuShutokuDataRecord_Biko.ErrorCheck(shikakuShutokuShain));
            errorMessages.AddRange(DataRecord_Atesaki.ErrorCheck(koyoHoken, additionalChecksDenshiShinsei, usableCharactorCodeType));
            errorMessages.AddRange(DataRecord_SuffixBlock.ErrorCheck());
            errorMessages.AddRange(DataRecord_FreeInput.ErrorCheck());

            if (errorMessages.Count > 0)
            {
                errorMessages = errorMessages.ConvertAll<string>(
                    errrorLog => "　" + errrorLog);
                errorMessages.Insert(0, string.Format("{0} {1}", shikakuShutokuShain.Shain.Code, shikakuShutokuShain.Shain.Name));
            }

            return errorMessages;
        }

        /// <summary>
        /// 雇用保険の資格取得がある場合にtrueを返します。
        /// 資格区分によって被保険者番号を必須とするかを分けるためです。
        /// </summary>
        private static bool IsNeccessaryKoyoHihokenshaNo(BEShikakuShutoku shikakuShutoku)
        {
            // Returns true only when KoyoHokenShutoku equals KyuShimeiOutput. Every other
            // acquisition type passes false to the insured person number block.
            return shikakuShutoku.KoyoHokenShutoku == KoyoShutokuType.KyuShimeiOutput;
        }
    }
}
