/*
 * Turns a ShikyukaiIndex into display strings and codes for a pay-date list. The index numbers the
 * previous-year (前年) and current-year (当年) monthly, one-off and bonus runs. The text helpers
 * subtract a fixed offset per group to get a 1-based run number, and they read the month value
 * through BESikyubi.GetKyuyo. GetSikyuKaiTextAll concatenates the run, month, calculated and
 * approved texts in that order. The list overload of GetSikyuGatsubunText relies on
 * CheckGatsubunVisible to decide whether all entities agree on one month. Other helpers shift a
 * fiscal year by month, collect one-off pay dates from employee flags, and range-check a run
 * number.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClCommon;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// Has no fields, so every method works only from its arguments and calls can come in any
    /// order.
    /// </summary>
    public static class PaySikyubiTools
    {
        /// <summary>
        /// 支給日インデックスに対応した
        /// 支給日回、年月分、計算済み、承認済みの文字列を取得する。
        /// </summary>
        /// <param name="sikyubiIndex">支給日インデックス</param>
        /// <param name="beSikyubiList">支給日Entityリスト</param>
        /// <param name="keisanzumi">計算済み</param>
        /// <param name="shoninzumi">承認済み</param>
        /// <returns>支給回、年月分、計算済み、承認済みの文字列</returns>
        public static string GetSikyuKaiTextAll(ShikyukaiIndex sikyubiIndex, List<BESikyubi> beSikyubiList, bool keisanzumi, bool shoninzumi)
        {
            // Each part is computed on its own. hasZennen is left at false, so a previous-year
            // index yields an empty run part and an empty month part. Only the marks remain, e.g.
            // '' + '' + ' ○' + '  承認 ×'.
            return GetSikyuKaiText(sikyubiIndex) +
                    GetSikyuGatsubunText(sikyubiIndex, beSikyubiList) +
                    GetSikyuKeisanzumiText(keisanzumi) +
                    GetSikyuShoninzumiText(shoninzumi);
        }

        /// <summary>
        /// 年末調整関係を前年、当年を付けて返す
        /// </summary>
        /// <param name="sikyubiIndex">支給日インデックス</param>
        /// <returns>前（当）年</returns>
        public static string GetZennenTonenText(ShikyukaiIndex sikyubiIndex)
        {
            string zennenTonen = string.Empty;

            // Every previous-year Tsuki, Ichiji and Shoyo member maps to '前年 ' and every
            // current-year one to '当年 '. Any other value falls to default and returns an empty
            // string.
            switch (sikyubiIndex)
            {

                case ShikyukaiIndex.Zennen_Tsuki1:
                case ShikyukaiIndex.Zennen_Tsuki2:
                case ShikyukaiIndex.Zennen_Tsuki3:
                case ShikyukaiIndex.Zennen_Tsuki4:
                case ShikyukaiIndex.Zennen_Tsuki5:
                case ShikyukaiIndex.Zennen_Tsuki6:
                case ShikyukaiIndex.Zennen_Tsuki7:
                case ShikyukaiIndex.Zennen_Tsuki8:
                case ShikyukaiIndex.Zennen_Tsuki9:
                case ShikyukaiIndex.Zennen_Tsuki10:
                case ShikyukaiIndex.Zennen_Tsuki11:
                case ShikyukaiIndex.Zennen_Tsuki12:
                case ShikyukaiIndex.Zennen_Tsuki13:

                case ShikyukaiIndex.Zennen_Ichiji1:
                case ShikyukaiIndex.Zennen_Ichiji2:
                case ShikyukaiIndex.Zennen_Ichiji3:
                case ShikyukaiIndex.Zennen_Ichiji4:
                case ShikyukaiIndex.Zennen_Ichiji5:

                case ShikyukaiIndex.Zennen_Shoyo1:
                case ShikyukaiIndex.Zennen_Shoyo2:
                case ShikyukaiIndex.Zennen_Shoyo3:
                case ShikyukaiIndex.Zennen_Shoyo4:
                case ShikyukaiIndex.Zennen_Shoyo5:
                case ShikyukaiIndex.Zennen_Shoyo6:

                    zennenTonen = "前年 ";
                    break;

                case ShikyukaiIndex.Tsuki1:
                case ShikyukaiIndex.Tsuki2:
                case ShikyukaiIndex.Tsuki3:
                case ShikyukaiIndex.Tsuki4:
                case ShikyukaiIndex.Tsuki5:
                case ShikyukaiIndex.Tsuki6:
                case ShikyukaiIndex.Tsuki7:
                case ShikyukaiIndex.Tsuki8:
                case ShikyukaiIndex.Tsuki9:
                case ShikyukaiIndex.Tsuki10:
                case ShikyukaiIndex.Tsuki11:
                case ShikyukaiIndex.Tsuki12:
                case ShikyukaiIndex.Tsuki13:

                case ShikyukaiIndex.Ichiji1:
                case ShikyukaiIndex.Ichiji2:
                case ShikyukaiIndex.Ichiji3:
                case ShikyukaiIndex.Ichiji4:
                case ShikyukaiIndex.Ichiji5:

                case ShikyukaiIndex.Shoyo1:
                case ShikyukaiIndex.Shoyo2:
                case ShikyukaiIndex.Shoyo3:
                case ShikyukaiIndex.Shoyo4:
                case ShikyukaiIndex.Shoyo5:
                case ShikyukaiIndex.Shoyo6:
                    zennenTonen = "当年 ";
                    break;

                default:
                    break;


            }

            return zennenTonen;
        }
        /// <summary>
        /// 支給日インデックスに対応した支給回の文字列を取得する。
        /// </summary>
        /// <param name="sikyubiIndex">支給日インデックス</param>
        /// <param name="hasZennen">前年が存在するかどうか</param>
        /// <returns>支給日回の文字列</returns>
        public static string GetSikyuKaiText(ShikyukaiIndex sikyubiIndex, bool hasZennen = false)
        {
            string sikyuKaiText = string.Empty;
            // sikyukai starts as the raw enum number, and each branch subtracts its group's offset
            // so the shown count starts at 1 within that group.
            int sikyukai = (int)sikyubiIndex;

            // 前年を表示する
            if (hasZennen)
            {
                // This switch runs only when hasZennen is true. Otherwise a previous-year index
                // matches nothing in either switch and the result is empty.
                switch (sikyubiIndex)
                {
                    case ShikyukaiIndex.Zennen_Tsuki1:
                    case ShikyukaiIndex.Zennen_Tsuki2:
                    case ShikyukaiIndex.Zennen_Tsuki3:
                    case ShikyukaiIndex.Zennen_Tsuki4:
                    case ShikyukaiIndex.Zennen_Tsuki5:
                    case ShikyukaiIndex.Zennen_Tsuki6:
                    case ShikyukaiIndex.Zennen_Tsuki7:
                    case ShikyukaiIndex.Zennen_Tsuki8:
                    case ShikyukaiIndex.Zennen_Tsuki9:
                    case ShikyukaiIndex.Zennen_Tsuki10:
                    case ShikyukaiIndex.Zennen_Tsuki11:
                    case ShikyukaiIndex.Zennen_Tsuki12:
                    case ShikyukaiIndex.Zennen_Tsuki13:
                        // No offset is applied here, so the shown count is the enum number itself.
                        // {0,2} right-aligns it in two characters, e.g. 7 gives ' 7回目'.
                        sikyuKaiText = string.Format("給与    {0,2}回目", sikyukai);
                        break;

                    case ShikyukaiIndex.Zennen_Ichiji1:
                    case ShikyukaiIndex.Zennen_Ichiji2:
                    case ShikyukaiIndex.Zennen_Ichiji3:
                    case ShikyukaiIndex.Zennen_Ichiji4:
                    case ShikyukaiIndex.Zennen_Ichiji5:

                        sikyukai -= 13; // 回目をIchijiで合わせるため、前年の給与数の13を引く。
                        // With the offset of 13, an index value of 15 becomes 15 - 13 = 2 and is
                        // shown as '一時払い 2回目'.
                        sikyuKaiText = string.Format("一時払い{0,2}回目", sikyukai);
                        break;

                    case ShikyukaiIndex.Zennen_Shoyo1:
                    case ShikyukaiIndex.Zennen_Shoyo2:
                    case ShikyukaiIndex.Zennen_Shoyo3:
                    case ShikyukaiIndex.Zennen_Shoyo4:
                    case ShikyukaiIndex.Zennen_Shoyo5:
                    case ShikyukaiIndex.Zennen_Shoyo6:

                        sikyukai -= 18; // 回目をShoyoで合わせるため、給与数の13 + 一時払いの回目数の5を引いて賞与のインデックスと「賞与」 〇〇回目を合わせる。
                        sikyuKaiText = string.Format("賞与    {0,2}回目", sikyukai);
                        break;
                    default:
                        break;
                }
            }

            // This switch runs whether or not hasZennen is set. It matches only current-year
            // members, so it never overwrites text from the first switch.
            switch (sikyubiIndex)
            {
                case ShikyukaiIndex.Tsuki1:
                case ShikyukaiIndex.Tsuki2:
                case ShikyukaiIndex.Tsuki3:
                case ShikyukaiIndex.Tsuki4:
                case ShikyukaiIndex.Tsuki5:
                case ShikyukaiIndex.Tsuki6:
                case ShikyukaiIndex.Tsuki7:
                case ShikyukaiIndex.Tsuki8:
                case ShikyukaiIndex.Tsuki9:
                case ShikyukaiIndex.Tsuki10:
                case ShikyukaiIndex.Tsuki11:
                case ShikyukaiIndex.Tsuki12:
                case ShikyukaiIndex.Tsuki13:
                    // The offset 24 turns the enum number into the count, e.g. a value of 30 gives
                    // 30 - 24 = 6 and '給与     6回目'.
                    sikyukai -= 24;
                    sikyuKaiText = string.Format("給与    {0,2}回目", sikyukai);
                    break;

                case ShikyukaiIndex.Ichiji1:
                case ShikyukaiIndex.Ichiji2:
                case ShikyukaiIndex.Ichiji3:
                case ShikyukaiIndex.Ichiji4:
                case ShikyukaiIndex.Ichiji5:
                    // The offset 37 is 24 plus the 13 monthly runs, mirroring the previous-year
                    // Ichiji offset of 13.
                    sikyukai -= 37;
                    sikyuKaiText = string.Format("一時払い{0,2}回目", sikyukai);
                    break;

                case ShikyukaiIndex.Shoyo1:
                case ShikyukaiIndex.Shoyo2:
                case ShikyukaiIndex.Shoyo3:
                case ShikyukaiIndex.Shoyo4:
                case ShikyukaiIndex.Shoyo5:
                case ShikyukaiIndex.Shoyo6:
                    // The offset 42 is 37 plus the 5 one-off runs, mirroring the previous-year
                    // Shoyo offset of 18.
                    sikyukai -= 42;
                    sikyuKaiText = string.Format("賞与    {0,2}回目", sikyukai);
                    break;
                default:
                    break;
            }

            return sikyuKaiText;
        }

        /// <summary>
        /// Returns a code in which one-off runs continue the monthly numbering instead of
        /// restarting at 1. Previous-year Tsuki and Ichiji keep their raw number, and current-year
        /// Tsuki and Ichiji subtract 24. Shoyo uses the same offsets as GetSikyuKaiText (18 and
        /// 42). Any other value returns 0. The Tsuki and Ichiji results equal the slot that
        /// GetSikyuGatsubunText passes to GetKyuyo.
        /// </summary>
        public static short GetTsukiCode(ShikyukaiIndex sikyubiIndex)
        {
            short result = 0;
            int sikyukai = (int)sikyubiIndex;
            switch (sikyubiIndex)
            {
                case ShikyukaiIndex.Zennen_Tsuki1:
                case ShikyukaiIndex.Zennen_Tsuki2:
                case ShikyukaiIndex.Zennen_Tsuki3:
                case ShikyukaiIndex.Zennen_Tsuki4:
                case ShikyukaiIndex.Zennen_Tsuki5:
                case ShikyukaiIndex.Zennen_Tsuki6:
                case ShikyukaiIndex.Zennen_Tsuki7:
                case ShikyukaiIndex.Zennen_Tsuki8:
                case ShikyukaiIndex.Zennen_Tsuki9:
                case ShikyukaiIndex.Zennen_Tsuki10:
                case ShikyukaiIndex.Zennen_Tsuki11:
                case ShikyukaiIndex.Zennen_Tsuki12:
                case ShikyukaiIndex.Zennen_Tsuki13:
                case ShikyukaiIndex.Zennen_Ichiji1:
                case ShikyukaiIndex.Zennen_Ichiji2:
                case ShikyukaiIndex.Zennen_Ichiji3:
                case ShikyukaiIndex.Zennen_Ichiji4:
                case ShikyukaiIndex.Zennen_Ichiji5:
                    // Unlike GetSikyuKaiText, Ichiji is not reduced by 13 here, so an index value
                    // of 15 gives 15, not 2.
                    result = (short)sikyukai;
                    break;

                case ShikyukaiIndex.Zennen_Shoyo1:
                case ShikyukaiIndex.Zennen_Shoyo2:
                case ShikyukaiIndex.Zennen_Shoyo3:
                case ShikyukaiIndex.Zennen_Shoyo4:
                case ShikyukaiIndex.Zennen_Shoyo5:
                case ShikyukaiIndex.Zennen_Shoyo6:
                    result = (short)(sikyukai - 18);
                    break;

                case ShikyukaiIndex.Tsuki1:
                case ShikyukaiIndex.Tsuki2:
                case ShikyukaiIndex.Tsuki3:
                case ShikyukaiIndex.Tsuki4:
                case ShikyukaiIndex.Tsuki5:
                case ShikyukaiIndex.Tsuki6:
                case ShikyukaiIndex.Tsuki7:
                case ShikyukaiIndex.Tsuki8:
                case ShikyukaiIndex.Tsuki9:
                case ShikyukaiIndex.Tsuki10:
                case ShikyukaiIndex.Tsuki11:
                case ShikyukaiIndex.Tsuki12:
                case ShikyukaiIndex.Tsuki13:

                case ShikyukaiIndex.Ichiji1:
                case ShikyukaiIndex.Ichiji2:
                case ShikyukaiIndex.Ichiji3:
                case ShikyukaiIndex.Ichiji4:
                case ShikyukaiIndex.Ichiji5:
                    // Ichiji shares the 24 offset with Tsuki instead of using 37, so current-year
                    // one-off codes also follow the 13 monthly ones.
                    result = (short)(sikyukai - 24);
                    break;

                case ShikyukaiIndex.Shoyo1:
                case ShikyukaiIndex.Shoyo2:
                case ShikyukaiIndex.Shoyo3:
                case ShikyukaiIndex.Shoyo4:
                case ShikyukaiIndex.Shoyo5:
                case ShikyukaiIndex.Shoyo6:
                    result = (short)(sikyukai - 42);
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// 支給日インデックスに対応した年月分の文字列を取得する。
        /// 年月分が未設定の場合は「 未設定」を返す。
        /// </summary>
        /// <param name="sikyubiIndex">支給日インデックス</param>
        /// <param name="beSikyubi">Entity</param>
        /// <param name="hasZennen">前年が存在するかどうか</param>
        /// <returns>支給日インデックスに対応した年月分の文字列</returns>
        public static string GetSikyuGatsubunText(ShikyukaiIndex sikyubiIndex, BESikyubi beSikyubi, bool hasZennen = false)
        {
            // Bonus indices of either year, and previous-year indices when hasZennen is false,
            // match neither range check and return an empty string.
            string sikyuGastubunText = string.Empty;

            // 前年を表示する
            if (hasZennen == true)
            {
                // The range test uses declaration order, so every member whose value lies between
                // Zennen_Tsuki1 and Zennen_Ichiji5 counts as a monthly or one-off run.
                if (sikyubiIndex >= ShikyukaiIndex.Zennen_Tsuki1 && sikyubiIndex <= ShikyukaiIndex.Zennen_Ichiji5)
                {
                    // The raw enum number is the GetKyuyo slot for the previous year, the same
                    // value GetTsukiCode returns. A null beSikyubi throws here.
                    int sikyuGatsubun = beSikyubi.GetKyuyo((int)sikyubiIndex).Gatsubun;
                    // A month of 0 means none is stored, and it is shown as ' 未設定' instead of '
                    // 0月分'.
                    if (sikyuGatsubun == 0)
                    {
                        sikyuGastubunText = " 未設定";
                    }
                    else
                    {
                        // {0,2} pads single digits, e.g. 4 gives '  4月分' and 11 gives ' 11月分'.
                        sikyuGastubunText = string.Format(" {0,2}月分", sikyuGatsubun);
                    }
                }
            }

            // 当年
            if (sikyubiIndex >= ShikyukaiIndex.Tsuki1 && sikyubiIndex <= ShikyukaiIndex.Ichiji5)
            {
                // Subtracting 24 gives the current-year slot, matching GetTsukiCode, so both years
                // address GetKyuyo the same way.
                int sikyuGatsubun = beSikyubi.GetKyuyo((int)sikyubiIndex - 24).Gatsubun;
                if (sikyuGatsubun == 0)
                {
                    sikyuGastubunText = " 未設定";
                }
                else
                {
                    sikyuGastubunText = string.Format(" {0,2}月分", sikyuGatsubun);
                }
            }

            return sikyuGastubunText;
        }

        /// <summary>
        /// 支給日インデックスに対応した年月分の文字列を取得する。
        /// Entityリストが空の場合は「 **月分」、年月分が複数種類設定されている場合は「       」、
        /// 年月分が設定されていない場合は「 未設定」を返す。
        /// 年月分が1種類だけ設定されている場合は、月分の文字列を返す。
        /// </summary>
        /// <param name="sikyubiIndex">支給日インデックス</param>
        /// <param name="beSikyubiList">支給日Entityリスト</param>
        /// <param name="hasZennen">前年が存在するかどうか</param>
        /// <returns>支給日インデックスに対応した年月分の文字列</returns>
        public static string GetSikyuGatsubunText(ShikyukaiIndex sikyubiIndex, List<BESikyubi> beSikyubiList, bool hasZennen = false)
        {
            // checkGatsubun repeats the range tests of CheckGatsubunVisible, so an out-of-range
            // index returns an empty string before the list is looked at.
            bool checkGatsubun = false;
            string sikyuGatsubunText = string.Empty;

            // 前年を表示する
            if (hasZennen == true
                && sikyubiIndex >= ShikyukaiIndex.Zennen_Tsuki1
                && sikyubiIndex <= ShikyukaiIndex.Zennen_Ichiji5)
            {
                checkGatsubun = true;
            }

            // 当年
            if (sikyubiIndex >= ShikyukaiIndex.Tsuki1 && sikyubiIndex <= ShikyukaiIndex.Ichiji5)
            {
                checkGatsubun = true;
            }

            if (checkGatsubun == false)
            {
                return sikyuGatsubunText;
            }

            // 支給日Entityリストが空文字の場合
            if (beSikyubiList == null || beSikyubiList.Count == 0)
            {
                // The null-or-empty test comes after the range test, so a bonus index with an
                // empty list still returns an empty string rather than ' **月分'.
                sikyuGatsubunText = " **月分"; // 不正値
                return sikyuGatsubunText;
            }

            int sikyubiListIndex;
            bool existsGatsubun;
            // A true result means the entities carry exactly one distinct nonzero month, and
            // sikyubiListIndex points to the first entity holding it. The single-entity overload
            // then formats that entity from the same slot. On false, existsGatsubun separates the
            // two outcomes: two or more different months give blanks, and no month at all gives '
            // 未設定'. Example: months [0, 4, 4] give '  4月分', [3, 5] give blanks, and [0, 0] gives '
            // 未設定'.
            if (CheckGatsubunVisible(sikyubiIndex, beSikyubiList, out sikyubiListIndex, out existsGatsubun, hasZennen) == true)
            {
                // 年月分が表示可能
                sikyuGatsubunText = GetSikyuGatsubunText(sikyubiIndex, beSikyubiList[sikyubiListIndex], hasZennen);
            }
            else if (existsGatsubun == true)
            {
                // 年月分が表示不可で、年月分が設定済みの場合
                sikyuGatsubunText = "       ";
            }
            else
            {
                // 年月分が表示不可で、年月分が未設定の場合
                sikyuGatsubunText = " 未設定";
            }

            return sikyuGatsubunText;
        }

        /// <summary>
        /// 計算済みの文字列を取得する。
        /// 計算済みがfalseの場合は「 ×」、trueの場合は「 ○」を返す。
        /// </summary>
        /// <param name="keisanzumi">計算済み</param>
        /// <returns>計算済みの文字列</returns>
        public static string GetSikyuKeisanzumiText(bool keisanzumi)
        {
            if (keisanzumi == false)
            {
                return " ×";
            }

            return " ○";
        }

        /// <summary>
        /// 承認済みの文字列を取得する
        /// 承認済みがfalseの場合は「  承認 ×」、trueの場合は「  承認 ○」を返す。
        /// </summary>
        /// <param name="shoninzumi">承認済み</param>
        /// <returns>承認済みの文字列</returns>
        public static string GetSikyuShoninzumiText(bool shoninzumi)
        {
            // Unlike the calculated text, which is only the mark, this always carries the '  承認'
            // label before ' ○' or ' ×'.
            return "  承認" + (shoninzumi ? " ○" : " ×");
        }

        /// <summary>
        /// 年月分が表示可能かの判定を行う。
        /// 表示可能な状態で、年月分が1種類だけ設定されている場合はtrueを返す。
        /// それ以外はfalseを返す。
        /// </summary>
        /// <param name="sikyubiIndex">支給日インデックス</param>
        /// <param name="beSikyubiList">支給日Entityリスト</param>
        /// <param name="sikyubiListIndex">支給日がリストに格納された配列のインデックス</param>
        /// <param name="existsGatsubun">年月分がいずれかの支給日Entityに格納されているか</param>
        /// <param name="hasZennen">前年が存在するかどうか</param>
        /// <returns></returns>
        public static bool CheckGatsubunVisible(ShikyukaiIndex sikyubiIndex, List<BESikyubi> beSikyubiList, out int sikyubiListIndex, out bool existsGatsubun, bool hasZennen = false)
        {
            // visibleCheck mirrors the range tests of the list overload of GetSikyuGatsubunText.
            bool visibleCheck = false;

            // 初期化
            sikyubiListIndex = -1;
            // Both out values are set before the first return, so callers can read them on every
            // path, including the early false returns.
            existsGatsubun = false;

            int sikyukai = (int)sikyubiIndex;
            // 前年を表示する
            if (hasZennen == true
                && sikyubiIndex >= ShikyukaiIndex.Zennen_Tsuki1
                && sikyubiIndex <= ShikyukaiIndex.Zennen_Ichiji5)
            {
                visibleCheck = true;
            }

            // 当年
            if (sikyubiIndex >= ShikyukaiIndex.Tsuki1 && sikyubiIndex <= ShikyukaiIndex.Ichiji5)
            {
                // The same -24 slot conversion as the single-entity overload. Previous-year
                // indices keep their raw value.
                sikyukai = sikyukai - 24;
                visibleCheck = true;
            }

            // 年月分表示デフォルト値：　trueなら => 表示　falseの場合　非表示
            if (visibleCheck == false)
            {
                return false;
            }

            // 支給日Entityリストが空文字の場合
            if (beSikyubiList == null || beSikyubiList.Count == 0)
            {
                // A null list returns false here instead of reaching the loop, with
                // sikyubiListIndex -1 and existsGatsubun false.
                return false;
            }

            // 年月分が1つでも設定済みかどうかを調べる。
            HashSet<short> gatsubunSet = new HashSet<short>();
            // Walks the entities in order and skips months of 0. HashSet.Add returns true only for
            // a month not seen yet, so repeats of a month change nothing.
            for (int idx = 0; idx < beSikyubiList.Count; idx++)
            {
                short gatsubun = beSikyubiList[idx].GetKyuyo(sikyukai).Gatsubun;

                if (gatsubun == 0)
                {
                    continue;
                }

                // 存在しないかつ設定されている場合
                if (gatsubunSet.Add(gatsubun))
                {
                    // 年月分が設定済み
                    existsGatsubun = true;

                    // 支給日Entityリストに「年月分が１つだけ設定されている」時、その配列のindexを記録する。
                    // 記録は0月以外。
                    if (gatsubunSet.Count == 1)
                    {
                        // Records only the first entity with the first nonzero month. Later
                        // entities with the same month fail Add and leave it unchanged.
                        sikyubiListIndex = idx;
                    }

                    // 年月分が2種類以上ある場合は、処理を中断し、年月分表示フラグをfalseにする
                    if (gatsubunSet.Count >= 2)
                    {
                        // A second distinct month settles the answer as false, so the rest of the
                        // list is skipped. existsGatsubun is already true at this point.
                        break;
                    }
                }
            }

            // 年月分が1種類でOKの場合のみtrueを返す。
            if (gatsubunSet.Count == 1)
            {
                // Example: months [0, 4, 4] give the set {4} and index 1, returning true. [4, 5]
                // stops at the second entity and returns false. [0, 0] leaves the set empty, the
                // index at -1 and existsGatsubun false.
                return true;
            }

            return false;
        }

        /// <summary>
        /// 年度分の調整
        /// </summary>
        /// <param name="tsukiCode"></param>
        /// <param name="gatsubun"></param>
        /// <param name="nendo"></param>
        /// <returns></returns>
        public static int AdjastGatsubunYear(int tsukiCode, int gatsubun, int nendo)
        {
            // Run code 1 with a month of 10 or later moves the year back one, and run code 12 or
            // 13 with a month before 10 moves it forward one. For a year N, (1, 12) gives N - 1,
            // (13, 2) gives N + 1, and (6, 11) gives N. A month of 0 with code 12 or 13 also
            // counts as before 10 and gives N + 1.
            if (tsukiCode == 1 && 10 <= gatsubun)
            {
                return nendo - 1;
            }
            if (tsukiCode == 12 || tsukiCode == 13)
            {
                if (gatsubun < 10)
                {
                    return nendo + 1;
                }
            }

            return nendo;
        }

        /// <summary>
        /// 一時払いの支給日リストを作成
        /// </summary>
        /// <param name="shainInfoList">社員情報リスト</param>
        /// <returns>一時払いの支給日リスト</returns>
        public static List<IchijiSikyubi> GetIchijiSikyubiList(List<TORMETO.Pay.BusinessEntity.Shain.BEShainInformation> shainInfoList)
        {
            // Keeps first-seen order. Each pair of one-off number and Sikyubi Id appears at most
            // once.
            List<IchijiSikyubi> notInputIchijiSikyubiList = new List<IchijiSikyubi>();

            // A null shainInfoList throws on ForEach, and each employee's Shain and
            // ShainNenchoMeisai are read without checks. Only the KanpuType values ending in 11 to
            // 15 add anything. Each selects one-off number 1 to 5 and reads GetKyuyo slot 14 to
            // 18, i.e. slot = 13 + number.
            shainInfoList.ForEach(shainInfo =>
            {
                if (shainInfo.ShainNenchoMeisai.KanpuFlg == TORMETO.Pay.BusinessEntity.Shain.KanpuType.TelecomIppan11)
                {
                    // 一時1
                    BESikyubiKyuyo besikyubikyuyo = shainInfo.Shain.Sikyubi.GetKyuyo(14);
                    // Adds an entry when slot 14 has no date or a date outside December, and no
                    // entry with number 1 and the same Sikyubi Id exists yet. A December date
                    // excludes it.
                    if ((besikyubikyuyo.Sikyubi == IntDate.Empty || besikyubikyuyo.Sikyubi.Month != 12)
                    && notInputIchijiSikyubiList.Exists(ichijiSikyubi => ichijiSikyubi.IchijiKaisu == 1 && ichijiSikyubi.Sikyubi.Id == shainInfo.Shain.Sikyubi.Id) == false)
                    {
                        notInputIchijiSikyubiList.Add(new IchijiSikyubi(shainInfo.Shain.Sikyubi, 1));
                    }
                }
                else if (shainInfo.ShainNenchoMeisai.KanpuFlg == TORMETO.Pay.BusinessEntity.Shain.KanpuType.TelecomIppan12)
                {
                    // 一時2
                    BESikyubiKyuyo besikyubikyuyo = shainInfo.Shain.Sikyubi.GetKyuyo(15);
                    // Same rule as one-off 1, using slot 15 and number 2.
                    if ((besikyubikyuyo.Sikyubi == IntDate.Empty || besikyubikyuyo.Sikyubi.Month != 12)
                    && notInputIchijiSikyubiList.Exists(ichijiSikyubi => ichijiSikyubi.IchijiKaisu == 2 && ichijiSikyubi.Sikyubi.Id == shainInfo.Shain.Sikyubi.Id) == false)
                    {
                        notInputIchijiSikyubiList.Add(new IchijiSikyubi(shainInfo.Shain.Sikyubi, 2));
                    }
                }
                else if (shainInfo.ShainNenchoMeisai.KanpuFlg == TORMETO.Pay.BusinessEntity.Shain.KanpuType.TelecomIppan13)
                {
                    // 一時3
                    BESikyubiKyuyo besikyubikyuyo = shainInfo.Shain.Sikyubi.GetKyuyo(16);
                    // Same rule, using slot 16 and number 3.
                    if ((besikyubikyuyo.Sikyubi == IntDate.Empty || besikyubikyuyo.Sikyubi.Month != 12)
                    && notInputIchijiSikyubiList.Exists(ichijiSikyubi => ichijiSikyubi.IchijiKaisu == 3 && ichijiSikyubi.Sikyubi.Id == shainInfo.Shain.Sikyubi.Id) == false)
                    {
                        notInputIchijiSikyubiList.Add(new IchijiSikyubi(shainInfo.Shain.Sikyubi, 3));
                    }
                }
                else if (shainInfo.ShainNenchoMeisai.KanpuFlg == TORMETO.Pay.BusinessEntity.Shain.KanpuType.TelecomIppan14)
                {
                    // 一時4
                    BESikyubiKyuyo besikyubikyuyo = shainInfo.Shain.Sikyubi.GetKyuyo(17);
                    // Same rule, using slot 17 and number 4.
                    if ((besikyubikyuyo.Sikyubi == IntDate.Empty || besikyubikyuyo.Sikyubi.Month != 12)
                    && notInputIchijiSikyubiList.Exists(ichijiSikyubi => ichijiSikyubi.IchijiKaisu == 4 && ichijiSikyubi.Sikyubi.Id == shainInfo.Shain.Sikyubi.Id) == false)
                    {
                        notInputIchijiSikyubiList.Add(new IchijiSikyubi(shainInfo.Shain.Sikyubi, 4));
                    }
                }
                else if (shainInfo.ShainNenchoMeisai.KanpuFlg == TORMETO.Pay.BusinessEntity.Shain.KanpuType.TelecomIppan15)
                {
                    // 一時5
                    BESikyubiKyuyo besikyubikyuyo = shainInfo.Shain.Sikyubi.GetKyuyo(18);
                    // Same rule, using slot 18 and number 5. Flags outside these five branches are
                    // skipped silently.
                    if ((besikyubikyuyo.Sikyubi == IntDate.Empty || besikyubikyuyo.Sikyubi.Month != 12)
                    && notInputIchijiSikyubiList.Exists(ichijiSikyubi => ichijiSikyubi.IchijiKaisu == 5 && ichijiSikyubi.Sikyubi.Id == shainInfo.Shain.Sikyubi.Id) == false)
                    {
                        notInputIchijiSikyubiList.Add(new IchijiSikyubi(shainInfo.Shain.Sikyubi, 5));
                    }
                }
            });

            return notInputIchijiSikyubiList;
        }
        /// <summary>
        /// 締め口が想定通りか検証します(WebAPIの不具合に対応するため)
        /// </summary>
        /// <param name="shikyukai">支給回</param>
        /// <param name="kyusho">給与賞与区分</param>
        /// <returns></returns>
        public static bool IsValidShikyukai(int shikyukai, KyuSho kyusho)
        {
            // Every KyuSho value other than Kyuyo gets the limit of 6.
            int max = kyusho == KyuSho.Kyuyo ? 18 : 6;//給与なら1～18、賞与なら1～6

            // Both bounds apply, so 0 and negatives fail. For example, 18 passes for Kyuyo, but 7
            // fails for any other KyuSho.
            return 0 < shikyukai && shikyukai <= max;
        }
    }
}
