/*
 * Works out the date from which an automatically linked personnel change takes effect in pay. The
 * public method first picks a timing type from the integration setting, based on the reserve's
 * item type. It then returns one of four results: the announcement day, the day after it, a day
 * computed from a pay period and a configured day of month, or an empty date for the
 * pay-period-start case. For the computed case, a nested helper builds the pay period around the
 * announcement day and can step it one period forward. The method then picks between two candidate
 * days by their distance from that period's closing day.
 */
using System;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    public static class JkAutoIntegrationCalcTool
    {
        /// <summary>
        /// Content value that marks a working-status reserve as a retiree, so the retired timing
        /// setting is used instead of the staff one.
        /// </summary>
        private const int NAIYO_TAISHOKUSHA = 3;

        public static IntDate CalcApplicationTime(BEShainReserve reserve, BEPayIntegrationSetting setting)
        {
            switch (FindApplicationTimeType(reserve, setting))
            {
                case AutoApplicationTimeType.AnnounceDay:       // ※通知書の発効日をそのまま使用
                    return reserve.AnnounceDay;

                case AutoApplicationTimeType.AnnounceDayPlus1:  // ※通知書の発効日の翌日
                    return reserve.AnnounceDay.AddDays(1);

                case AutoApplicationTimeType.SpecifiedDate:     // ※通知書の発効日と適用時期設定から計算
                    return CalcApplicationTime(
                        setting.AutoApplicationTime_CutoffDay,
                        setting.AutoApplicationTime_Day,
                        reserve.AnnounceDay,
                        setting.AutoApplicationTime_NextMonth);

                case AutoApplicationTimeType.PayPeriodStartDay: // ※給与（賞与）計算期間の開始日
                    return IntDate.Empty;                       // 処理時点では該当項目より取得

                default:
                    throw new TormetoArgumentException("指定された自動連動適用時期設定区分は不正です。");
            }
        }

        private static AutoApplicationTimeType FindApplicationTimeType(BEShainReserve jkReserve, BEPayIntegrationSetting setting)
        {
            // Item types not listed below leave this at 0, which still goes through the same
            // conversion.
            short sourceValue = 0;

            switch (jkReserve.ItemType)
            {
                case ItemType.Shurojokyo:
                    // 内容が「退職者」の場合、退職者の設定項目を取得
                    // それ以外は社員の設定項目
                    sourceValue = jkReserve.Content == NAIYO_TAISHOKUSHA
                        ? setting.AutoApplicationTime_Retired
                        : setting.AutoApplicationTime_StaffWork;
                    break;

                case ItemType.KyushokuJiyu:
                    sourceValue = setting.AutoApplicationTime_StaffWork;
                    break;

                case ItemType.TaishokuDate:
                    sourceValue = setting.AutoApplicationTime_Retired;
                    break;

                case ItemType.Bumon:
                case ItemType.Yakushoku:
                    sourceValue = setting.AutoApplicationTime_OrgPost;
                    break;

                case ItemType.KyuyoTaikei:
                    sourceValue = setting.AutoApplicationTime_PayItemName;
                    break;
            }

            return JkIntegrationValueCopier_ToPay.ConvertToAutoApplicationTimeType(sourceValue);
        }

        private static IntDate CalcApplicationTime(
            short shimebi,
            short applicationDay,
            IntDate announceDay,
            bool appliesInNextTerm)
        {
            // The period ends on the first closing day on or after the announcement day and starts
            // the day after the closing day before it.
            var calc = new ChinginKeisanKikanManager(shimebi, announceDay);

            if (appliesInNextTerm)
            {
                calc.Next();
            }

            // The candidates are the first matching day from the period start and the first
            // matching day after the period end.
            var previousShimebiDay = FindDate(calc.FromDate, applicationDay);
            var nearestShimebiDay = FindDate(calc.ToDate.AddDays(1), applicationDay);

            // Example: closing day 20, application day 25, announcement on the 10th gives a period
            // from the prior month's 21st to this month's 20th; the prior 25th is about 25 days
            // before the closing day and this month's 25th is 5 days after, so the later day wins,
            // and equal distances also pick the later day.
            var prevShimeDifferenceSpan = (DateTime)calc.ToDate - (DateTime)previousShimebiDay;
            var nearestDifferenceSpan = (DateTime)calc.ToDate - (DateTime)nearestShimebiDay;

            // 締日から近い側を適用時期として用いる。(正負は関係なしに絶対値で比較)
            return Math.Abs(prevShimeDifferenceSpan.Days) >= Math.Abs(nearestDifferenceSpan.Days)
                ? nearestShimebiDay : previousShimebiDay;
        }

        private static IntDate FindDate(IntDate startDate, short targetDay)
        {
            // Clamps the target to the month's length, so 31 matches the 30th in a 30-day month.
            Func<int, int, short> getConvertedTargetDay = (year, month)
                => (short)Math.Min(targetDay, IntDate.DaysInMonth(year, month));

            var date = startDate;
            while (date.Day != getConvertedTargetDay(date.Year, date.Month))
            {
                date = date.AddDays(1);
            }
            return date;
        }

        /// <summary>チンギン計算期間を処理するヤツ</summary>
        private class ChinginKeisanKikanManager
        {
            private IntDate m_PreviousToDate;
            private short m_Shimebi;

            /// <summary>
            /// Derived from the previous closing day rather than stored, so it always follows it.
            /// </summary>
            public IntDate FromDate { get { return m_PreviousToDate.AddDays(1); } }
            public IntDate ToDate { get; private set; }

            public ChinginKeisanKikanManager(short shimebi, IntDate date)
            {
                Reset(shimebi, date);
            }

            public void Reset(short shimebi, IntDate date)
            {
                m_Shimebi = shimebi;
                MoveTerm(date);
            }

            public void Previous()
            {
                // The previous closing day is itself a closing day, so the new period ends exactly
                // there.
                MoveTerm(m_PreviousToDate);
            }

            public void Next()
            {
                // Starting the day after the current end makes the next closing day found the end
                // of the following period.
                MoveTerm(ToDate.AddDays(1));
            }

            private void MoveTerm(IntDate date)
            {
                ToDate = FindShimebiDate(date, false);
                // Searches backward from one day before, so the start boundary is strictly earlier
                // than the date even when the date is itself a closing day.
                m_PreviousToDate = FindShimebiDate(date, true);
            }

            private IntDate FindShimebiDate(IntDate date, bool oneBefore = false)
            {
                var increase = oneBefore ? -1 : 1;
                var intDate = date;
                if (oneBefore)
                {
                    intDate = intDate.AddDays(increase);
                }

                while (!IsShimebi(intDate))
                {
                    intDate = intDate.AddDays(increase);
                }

                return intDate;
            }

            private bool IsShimebi(IntDate date)
            {
                var daysInMonth = IntDate.DaysInMonth(date.Year, date.Month);
                // Clamps closing days past the month's end, so a closing day of 31 falls on the
                // last day of shorter months.
                var target = Math.Min(m_Shimebi, daysInMonth);

                return date.Day == target;
            }
        }
    }
}
