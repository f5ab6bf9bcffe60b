/*
 * Orders BEShainReserve items by looking up each item's staff information in a dictionary built
 * once from the list given to the constructor. Compare puts nulls first, then items whose ShainId
 * has no staff entry, and then applies the chosen sort kind. Ties fall back to ItemType and,
 * except in the announce-day order, to AnnounceDay. Codes are compared through StringTool with the
 * collation given at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools {
    /// <summary>
    /// 社員予約一覧ソート機能を提供するクラスです。
    /// </summary>
    public class PayShainReserveComparer : IComparer<BEShainReserve> {
        /// <summary>
        /// Keyed by Shain.Id, which is matched against each reserve's ShainId.
        /// </summary>
        private Dictionary<int, BEShainInformation> m_ShainInfoDic;
        private ShainReserveSortOrderKind m_SortOrderKind;
        private DatabaseCollationType m_Collation;

        /// <summary>
        /// 社員予約一覧ソート機能を初期化。
        /// </summary>
        /// <param name="shainInfoList">BE社員情報リスト</param>
        /// <param name="sortOrderKind">BE社員予約リストソート</param>
        /// <param name="collation">BE照合順序列挙型</param>
        public PayShainReserveComparer(List<BEShainInformation> shainInfoList, ShainReserveSortOrderKind sortOrderKind, DatabaseCollationType collation) {
            // ToDictionary throws when two entries share a Shain.Id, so the constructor fails on
            // duplicate staff.
            this.m_ShainInfoDic = shainInfoList.ToDictionary<BEShainInformation, int>(delegate(BEShainInformation shainInfo) {
                return shainInfo.Shain.Id;
            });
            this.m_SortOrderKind = sortOrderKind;
            this.m_Collation = collation;
        }

        public int Compare(BEShainReserve x, BEShainReserve y) {
            if (x == null || y == null) {
                return this.CompareNull(x, y);
            }
            // Items with no staff entry sort before items that have one, and two such items
            // compare equal whatever their other fields; missing against found returns -1.
            if (this.m_ShainInfoDic.ContainsKey(x.ShainId) == false && this.m_ShainInfoDic.ContainsKey(y.ShainId) == false) { return 0; }
            if (this.m_ShainInfoDic.ContainsKey(x.ShainId) == false) { return -1; }
            if (this.m_ShainInfoDic.ContainsKey(y.ShainId) == false) { return 1; }
            var xShainInfo = this.m_ShainInfoDic[x.ShainId];
            var yShainInfo = this.m_ShainInfoDic[y.ShainId];

            var result = 0;
            switch (this.m_SortOrderKind) {
                case ShainReserveSortOrderKind.BumonShainCode:
                    result = this.CompareBumonShainCode(xShainInfo, yShainInfo);
                    break;
                case ShainReserveSortOrderKind.ShainCode:
                    result = this.CompareShainCode(xShainInfo, yShainInfo);
                    break;
                case ShainReserveSortOrderKind.ApplicationTimeShainCode:
                    result = this.CompareApplicationTimeShainCode(x, y);
                    break;
                case ShainReserveSortOrderKind.AnnounceDayShainCode:
                    result = this.CompareAnnounceDayShainCode(x, y);
                    break;
                default:
                    // An unknown sort kind throws rather than returning an arbitrary order.
                    throw new InvalidOperationException("想定されていない社員予約の並び順の種類が指定されています。");
            }
            if (result != 0) { return result; }

            // ItemType breaks any tie left by the chosen order.
            result = x.ItemType.CompareTo(y.ItemType);
            // AnnounceDay is not compared again for AnnounceDayShainCode, because that order
            // compared it first.
            if (result != 0 || this.m_SortOrderKind == ShainReserveSortOrderKind.AnnounceDayShainCode) { return result; }

            // Example: same staff code and ItemType but announce days one day apart, so the
            // earlier day sorts first.
            return x.AnnounceDay.CompareTo(y.AnnounceDay);
        }

        /// <summary>
        /// Reached only when at least one side is null: null sorts before any item, and two nulls
        /// are equal.
        /// </summary>
        private int CompareNull(BEShainReserve x, BEShainReserve y) {
            if (x == null && y == null) { return 0; }
            if (x == null) { return -1; }
            return 1;
        }

        private int CompareBumonShainCode(BEShainInformation xShainInfo, BEShainInformation yShainInfo) {
            // Delegates to the shared comparison by department order and then staff code, with the
            // same collation.
            return PayClTool.CompareByBumonOrderIdShainCode(xShainInfo, yShainInfo, this.m_Collation);
        }

        private int CompareShainCode(BEShainInformation xShainInfo, BEShainInformation yShainInfo) {
            return StringTool.Compare(xShainInfo.Shain.Code, yShainInfo.Shain.Code, this.m_Collation);
        }

        private int CompareApplicationTimeShainCode(BEShainReserve xShainReserve, BEShainReserve yShainReserve) {
            // Earlier application time comes first; the staff code only breaks ties.
            var result = xShainReserve.ApplicationTime.CompareTo(yShainReserve.ApplicationTime);
            if (result != 0) { return result; }

            // These lookups cannot fail, because Compare has already returned for any ShainId
            // missing from the dictionary.
            var xShainInfo = this.m_ShainInfoDic[xShainReserve.ShainId];
            var yShainInfo = this.m_ShainInfoDic[yShainReserve.ShainId];
            return this.CompareShainCode(xShainInfo, yShainInfo);
        }

        private int CompareAnnounceDayShainCode(BEShainReserve xShainReserve, BEShainReserve yShainReserve) {
            var result = xShainReserve.AnnounceDay.CompareTo(yShainReserve.AnnounceDay);
            if (result != 0) { return result; }

            var xShainInfo = this.m_ShainInfoDic[xShainReserve.ShainId];
            var yShainInfo = this.m_ShainInfoDic[yShainReserve.ShainId];
            return this.CompareShainCode(xShainInfo, yShainInfo);
        }
    }
}
