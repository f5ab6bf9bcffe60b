/*
 * Builds a BEGetsujiReportCondition that lists which system item codes and user item codes a
 * monthly report must fetch, derived from the cells of a BEKoumokuPtn. In Shuyaku mode it first
 * groups every item code of all given BEKyuyoTaikei entries under its ShuyakuCode and then expands
 * each cell through that map; in KyotsuGyoji mode each cell code is classified directly. Both
 * paths turn the code chosen by isKyuyo into the UseOtherItem flag instead of an item. Codes are
 * gathered in hash sets, so each is added once.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools {
    public static class PayKoumokuTools {
        /// <summary>
        /// 月給情報検索用の条件情報を作成します。
        /// </summary>
        /// <param name="beKoumokuPtn">項目パターン情報。</param>
        /// <param name="beKyuyoTaikeiList">給与体系情報リスト。</param>
        /// <param name="isKyuyo">給与かどうか。</param>
        /// <returns>給与明細初期表示用の検索条件。</returns>
        public static BEGetsujiReportCondition CreateGetsujiReportCondition(BEKoumokuPtn beKoumokuPtn, List<BEKyuyoTaikei> beKyuyoTaikeiList, Boolean isKyuyo) {
            var beGetsujiCondition = new BEGetsujiReportCondition();

            var tempSystemItemList = new HashSet<string>();
            var tempUserItemList = new HashSet<string>();

            // Stays null outside Shuyaku mode; it is read only in the Shuyaku case below.
            Dictionary<string, HashSet<string>> dicKoumoku = null;
            if (beKoumokuPtn.KoseiKoumoku == KoumokuMode.Shuyaku) {
                // 体系構成項目から作る場合はここで処理順とともに必要項目を取得しておく
                dicKoumoku = new Dictionary<string, HashSet<string>>();

                beKyuyoTaikeiList.ForEach(beKyuyoTaikei => {
                    beKyuyoTaikei.TaikeiKoumoku.Koumokus.ForEach(beKoumoku => {
                        // Item codes sharing a ShuyakuCode are merged into one set across all
                        // taikei, so a code listed under the same ShuyakuCode by two taikei is
                        // stored once.
                        var key = beKoumoku.ShuyakuCode;

                        if (!dicKoumoku.ContainsKey(key)) {
                            dicKoumoku[key] = new HashSet<string>();
                        }

                        dicKoumoku[key].Add(beKoumoku.Code);
                    });
                });
            }

            // This code is never fetched as an item; it only switches UseOtherItem on.
            string getsujiFuyoCode = (isKyuyo) ? "DC011" : "HC011";

            beKoumokuPtn.KoumokuPtnCellList.ForEach(cell => {
                var cellKoumokuCode = cell.KoumokuCode;
                // Modes other than Shuyaku and KyotsuGyoji match no case and add nothing for the
                // cell.
                switch (beKoumokuPtn.KoseiKoumoku) {
                    case KoumokuMode.Shuyaku:
                        // The six total cells map to fixed system codes, each being the cell code
                        // without its leading Z.
                        if (cellKoumokuCode == "ZDC014") {
                            // 給与支給額合計項目
                            tempSystemItemList.Add("DC014");
                        }
                        else if (cellKoumokuCode == "ZDC015") {
                            // 給与控除額合計項目
                            tempSystemItemList.Add("DC015");
                        }
                        else if (cellKoumokuCode == "ZDC016") {
                            // 給与振込額合計項目
                            tempSystemItemList.Add("DC016");
                        }
                        else if (cellKoumokuCode == "ZHC014") {
                            // 賞与支給額合計項目
                            tempSystemItemList.Add("HC014");
                        }
                        else if (cellKoumokuCode == "ZHC015") {
                            // 賞与控除額合計項目
                            tempSystemItemList.Add("HC015");
                        }
                        else if (cellKoumokuCode == "ZHC016") {
                            // 賞与振込額合計項目
                            tempSystemItemList.Add("HC016");
                        }
                        else if (dicKoumoku.ContainsKey(cellKoumokuCode)) {
                            // A cell found in the map expands to every item code grouped under it;
                            // a cell code absent from the map adds nothing.
                            var code = dicKoumoku[cellKoumokuCode];
                            // The user or system decision is made once per cell from its
                            // ShuyakuCode, so all grouped codes go to the same list, apart from
                            // the UseOtherItem code in the system branch.
                            if (MDShuyaku.IsUserCode(cellKoumokuCode)) {
                                foreach (var str in code) {
                                    tempUserItemList.Add(str);
                                }
                            }
                            else {
                                foreach (var str in code) {
                                    if (str == getsujiFuyoCode) {
                                        // その他項目
                                        beGetsujiCondition.UseOtherItem = true;
                                    }
                                    else {
                                        tempSystemItemList.Add(str);
                                    }
                                }
                            }
                        }
                        break;

                    case KoumokuMode.KyotsuGyoji:
                        // Here the cell code itself is the item code, tested with MDKoumoku rather
                        // than MDShuyaku.
                        if (MDKoumoku.IsUserCode(cellKoumokuCode)) {
                            tempUserItemList.Add(cellKoumokuCode);
                        }
                        else if (cellKoumokuCode == getsujiFuyoCode) {
                            // その他項目
                            beGetsujiCondition.UseOtherItem = true;
                        }
                        else {
                            tempSystemItemList.Add(cellKoumokuCode);
                        }
                        break;
                }
            });

            // The de-duplicated sets are appended to the condition's collections, so any codes
            // already present in those collections are not checked against them.
            beGetsujiCondition.SystemItemCollection.AddRange(tempSystemItemList);
            beGetsujiCondition.UserItemCollection.AddRange(tempUserItemList);

            return beGetsujiCondition;
        }
    }
}
