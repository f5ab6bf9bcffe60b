/*
 * Turns the ten fund-submission management item names stored on a BEShakaiHoken into send fields
 * and validates them. CreateKoyuMeishoInfoList chooses the acquisition set or the loss set of ten
 * values by SendItemType and pairs each value with a maximum length of 20. GetDataList emits the
 * values in that order. ErrorCheck runs each one through ErrorCheckKoyuMeisho, which converts the
 * text with ConvertKanji and then checks its character classes with CheckFdData. Both public
 * methods go through the same builder, so both throw for any send item type other than the two
 * notifications it handles.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClTools.DenshiShinsei;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClCommon;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 「厚生年金基金提出の「電子媒体管理項目名称１」」から
    /// 「厚生年金基金提出の「電子媒体管理項目名称１０」」情報の出力、エラーチェックを行います。
    /// </summary>
    internal static class ShakaiHoken_Record_KoseiNenkinKikinKoyuMeisho
    {
        /// <summary>
        /// 「厚生年金基金提出の「電子媒体管理項目名称１」」から
        /// 「厚生年金基金提出の「電子媒体管理項目名称１０」」情報を返します。
        /// </summary>
        /// <param name="shakaiHoken"></param>
        /// <param name="sendItemType"></param>
        /// <returns></returns>
        public static List<string> GetDataList(BEShakaiHoken shakaiHoken, SendItemType sendItemType)
        {
            // Entries follow the builder's order, so name 1 is first and name 10 is last. Values
            // are copied as stored, without the conversion or length checks that ErrorCheck
            // applies.
            List<string> result = new List<string>();

            // Propagates TormetoArgumentException from CreateKoyuMeishoInfoList when sendItemType
            // is neither ShahoShutokuTodoke nor ShahoSoushitsuTodoke.
            CreateKoyuMeishoInfoList(shakaiHoken, sendItemType).ForEach(koyuMeisho =>
            {
                result.Add(koyuMeisho.Value);
            });

            return result;
        }

        /// <summary>
        /// 電子申請用の「厚生年金基金提出の「電子媒体管理項目名称１」」から
        /// 「厚生年金基金提出の「電子媒体管理項目名称１０」」のエラーチェックを行います。
        /// </summary>
        /// <param name="shakaiHoken">社会保険</param>
        /// <param name="sendItemType">送信種別</param>
        /// <returns>エラーメッセージ</returns>
        public static List<string> ErrorCheck(BEShakaiHoken shakaiHoken, SendItemType sendItemType)
        {
            // Holds one message per name that fails, in name order. An empty list is returned when
            // no check fails.
            List<string> errorMessageList = new List<string>();

            // Declared once outside the loop and passed by ref to each ErrorCheckKoyuMeisho call.
            // Its content therefore carries from one iteration into the next and is not reset per
            // name.
            string errorMessage = string.Empty;

            // 厚生年金基金提出の「電子媒体管理項目名称１」から
            // 厚生年金基金提出の「電子媒体管理項目名称１０」
            List<KoyuMeishoInformation> koyuMeishoInformationList = CreateKoyuMeishoInfoList(shakaiHoken, sendItemType);
            for (int i = 0; i < koyuMeishoInformationList.Count; i++)
            {
                // The caption number is the list index plus one, so index 0 yields 電子媒体管理項目名称1 and
                // index 9 yields 電子媒体管理項目名称10.
                string caption = string.Format("厚生年金基金提出の「電子媒体管理項目名称{0}」", i + 1);
                KoyuMeishoInformation koyuMeisho = koyuMeishoInformationList[i];
                // The item's Length, 20 for every entry the builder creates, is passed as the
                // maximum length for both conversion and validation.
                if (!ErrorCheckKoyuMeisho(koyuMeisho.Value, caption, koyuMeisho.Length, ref errorMessage))
                {
                    // Adds the 「社会保険の登録」で prefix and writes the combined text back into
                    // errorMessage. The next iteration's checks see that text.
                    errorMessage = "「社会保険の登録」で" + errorMessage;
                    errorMessageList.Add(errorMessage);
                }
            }

            return errorMessageList;
        }

        /// <summary>
        /// 電子媒体固有名称のエラーチェックを行います。
        /// </summary>
        /// <param name="value">電子媒体固有名称</param>
        /// <param name="caption">名称</param>
        /// <param name="maxLength">最大桁数</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        /// <returns>エラーチェック結果（True：エラーなし False：エラーあり）</returns>
        private static bool ErrorCheckKoyuMeisho(string value, string caption, int maxLength, ref string errorMessage)
        {
            // 全角カタカナを半角に変換する。
            string convertKatakana = FdDataConverter.ConvertKanji(value, caption, maxLength, true, ref errorMessage);
            // Any non-empty errorMessage after ConvertKanji leads to false, including one already
            // set before the call. The character check below is then skipped.
            if (string.IsNullOrEmpty(errorMessage) == false)
            {
                return false;
            }

            // ACCEPT TYPEによるエラーチェックする（NULL許可）
            if (FdDataConverter.CheckFdData(convertKatakana, caption, maxLength, true,
                false,
                FdDataAllowTextFlags.Number
                | FdDataAllowTextFlags.Alphabet
                | FdDataAllowTextFlags.Kana
                | FdDataAllowTextFlags.Kigou,
                ref errorMessage) == false)
            {
                // The converted text, not the raw value, is checked against maxLength with digits,
                // alphabet, kana and symbols allowed. errorMessage is passed by ref so CheckFdData
                // can report the reason.
                return false;
            }

            // Reached only when conversion left errorMessage empty and the character check passed.
            return true;
        }

        /// <summary>
        /// 厚生年金基金提出の「電子媒体管理項目名称１」
        /// から「電子媒体管理項目名称１０」の情報を作成する。
        /// </summary>
        /// <param name="shakaiHoken"></param>
        /// <param name="sendItemType"></param>
        /// <returns></returns>
        private static List<KoyuMeishoInformation> CreateKoyuMeishoInfoList(BEShakaiHoken shakaiHoken, SendItemType sendItemType)
        {
            // The send type selects which ten ShahoFdKoyumeisho properties are read. Each case
            // builds a new list, so the caller owns the result.
            switch (sendItemType)
            {
                // 社会保険資格取得届
                case SendItemType.ShahoShutokuTodoke:
                    // Acquisition notification: reads ShutokuKikinKoyuMeisho1 through 10 in
                    // numeric order, each with a limit of 20.
                    return new List<KoyuMeishoInformation>()
                        {
                            new KoyuMeishoInformation()
                            {
                                // Reads through shakaiHoken.ShahoFdKoyumeisho, so that object must
                                // be non-null or a NullReferenceException is thrown before any
                                // list is returned.
                                Value = shakaiHoken.ShahoFdKoyumeisho.ShutokuKikinKoyuMeisho1,
                                Length = 20
                            },
                            new KoyuMeishoInformation()
                            {
                                Value = shakaiHoken.ShahoFdKoyumeisho.ShutokuKikinKoyuMeisho2,
                                Length = 20
                            },
                            new KoyuMeishoInformation()
                            {
                                Value = shakaiHoken.ShahoFdKoyumeisho.ShutokuKikinKoyuMeisho3,
                                Length = 20
                            },
                            new KoyuMeishoInformation()
                            {
                                Value = shakaiHoken.ShahoFdKoyumeisho.ShutokuKikinKoyuMeisho4,
                                Length = 20
                            },
                            new KoyuMeishoInformation()
                            {
                                Value = shakaiHoken.ShahoFdKoyumeisho.ShutokuKikinKoyuMeisho5,
                                Length = 20
                            },
                            new KoyuMeishoInformation()
                            {
                                Value = shakaiHoken.ShahoFdKoyumeisho.ShutokuKikinKoyuMeisho6,
                                Length = 20
                            },
                            new KoyuMeishoInformation()
                            {
                                Value = shakaiHoken.ShahoFdKoyumeisho.ShutokuKikinKoyuMeisho7,
                                Length = 20
                            },
                            new KoyuMeishoInformation()
                            {
                                Value = shakaiHoken.ShahoFdKoyumeisho.ShutokuKikinKoyuMeisho8,
                                Length = 20
                            },
                            new KoyuMeishoInformation()
                            {
                                Value = shakaiHoken.ShahoFdKoyumeisho.ShutokuKikinKoyuMeisho9,
                                Length = 20
                            },
                            new KoyuMeishoInformation()
                            {
                                Value = shakaiHoken.ShahoFdKoyumeisho.ShutokuKikinKoyuMeisho10,
                                Length = 20
                            },
                        };
                // 社会保険資格喪失届
                case SendItemType.ShahoSoushitsuTodoke:
                    // Loss notification: the same ten-entry shape, built from
                    // SoshitsuKikinKoyuMeisho1 through 10.
                    return new List<KoyuMeishoInformation>()
                        {
                            new KoyuMeishoInformation()
                            {
                                Value = shakaiHoken.ShahoFdKoyumeisho.SoshitsuKikinKoyuMeisho1,
                                Length = 20
                            },
                            new KoyuMeishoInformation()
                            {
                                Value = shakaiHoken.ShahoFdKoyumeisho.SoshitsuKikinKoyuMeisho2,
                                Length = 20
                            },
                            new KoyuMeishoInformation()
                            {
                                Value = shakaiHoken.ShahoFdKoyumeisho.SoshitsuKikinKoyuMeisho3,
                                Length = 20
                            },
                            new KoyuMeishoInformation()
                            {
                                Value = shakaiHoken.ShahoFdKoyumeisho.SoshitsuKikinKoyuMeisho4,
                                Length = 20
                            },
                            new KoyuMeishoInformation()
                            {
                                Value = shakaiHoken.ShahoFdKoyumeisho.SoshitsuKikinKoyuMeisho5,
                                Length = 20
                            },
                            new KoyuMeishoInformation()
                            {
                                Value = shakaiHoken.ShahoFdKoyumeisho.SoshitsuKikinKoyuMeisho6,
                                Length = 20
                            },
                            new KoyuMeishoInformation()
                            {
                                Value = shakaiHoken.ShahoFdKoyumeisho.SoshitsuKikinKoyuMeisho7,
                                Length = 20
                            },
                            new KoyuMeishoInformation()
                            {
                                Value = shakaiHoken.ShahoFdKoyumeisho.SoshitsuKikinKoyuMeisho8,
                                Length = 20
                            },
                            new KoyuMeishoInformation()
                            {
                                Value = shakaiHoken.ShahoFdKoyumeisho.SoshitsuKikinKoyuMeisho9,
                                Length = 20
                            },
                            new KoyuMeishoInformation()
                            {
                                Value = shakaiHoken.ShahoFdKoyumeisho.SoshitsuKikinKoyuMeisho10,
                                Length = 20
                            },
                        };
                default:
                    // Any other SendItemType throws. GetDataList and ErrorCheck therefore fail
                    // instead of returning empty lists.
                    throw new TormetoArgumentException("想定外の送信案件届出が指定されました。");
            }
        }

        /// <summary>
        /// 管理項目名称
        /// </summary>
        private class KoyuMeishoInformation
        {
            /// <summary>
            /// Text that GetDataList sends as is and that ErrorCheck converts and validates.
            /// </summary>
            public string Value { get; set; }
            /// <summary>
            /// Maximum length handed to ConvertKanji and CheckFdData as maxLength.
            /// </summary>
            public int Length { get; set; }
        }
    }
}
