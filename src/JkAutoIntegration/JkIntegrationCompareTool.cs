/*
 * Compares payroll-side records with their jk counterparts and turns each differing field into a
 * BESyncItem that carries a label and display text for both sides. Each Compare* method is a lazy
 * iterator that stops early when a required entity is null, and it checks fields in a fixed order,
 * so rows come out in that order. Amount and print-name checks translate jk item numbers into pay
 * item codes through two static maps built once when the type initializes. Reserve comparisons for
 * work state, department or position, and pay system go through nested comparers derived from
 * StaffReserveComparerBase. Each comparer builds pay-shaped reserves from jk data, sets
 * AddMinDate, AddMaxDate and the date lists, and then calls CompareReserve, which matches reserves
 * by announce day and classifies them by SyncReserveState.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.JkAutoIntegration {
    /// <summary>
    /// jk統合連携比較ツールクラス
    /// </summary>
    public static class JkIntegrationCompareTool {
        /// <summary>
        /// 扶養名称の姓名分割文字数
        /// </summary>
        public const Int32 FuyouSeimeiSeparateLength = 20;

        /// <summary>
        /// Maps a jk shikyu item number (shikyu.No) to the pay item code for the same payment.
        /// ComparePayItemName and CompareStaffPay_KingakuCore use that code as a key into koumoku
        /// dictionaries and payTarget.GetValue. The map is built once, so a number missing from it
        /// makes those indexer lookups throw KeyNotFoundException.
        /// </summary>
        static Dictionary<Int16, String> s_ShikyuJkNoPayCodeDict = JkAutoIntegrationTool.CreateShikyuCodeJkNoDict();
        /// <summary>
        /// Same mapping for kojo item numbers, used by the KojoList loops; a number that appears in
        /// both jk lists is resolved independently by each map.
        /// </summary>
        static Dictionary<Int16, String> s_KojoJkNoPayCodeDict = JkAutoIntegrationTool.CreateKojoCodeJkNoDict();

        /// <summary>
        /// Walks the company fields in a fixed order and yields one BESyncItem for each field whose
        /// pay and jk values differ, so an empty sequence means the two records agree. Only the
        /// Code row carries SyncItemFlags.Code, which lets callers tell a key mismatch from a plain
        /// value mismatch.
        /// </summary>
        public static IEnumerable<BESyncItem> CompareComp(BEKaisha payEntity, BEJPComp jkEntity) 
        {
            // Because the method is an iterator, this null check runs on the first MoveNext rather
            // than when CompareComp is called; a null on either side ends the sequence with no
            // items.
            if (payEntity == null || jkEntity == null) {
                yield break;
            }
            if (payEntity.Code != jkEntity.Code) {
                yield return new BESyncItem() { SyncItemFlags = SyncItemFlags.Code, Name = "コード", 
                    PayDisplayText = payEntity.Code, JkDisplayText = jkEntity.Code };
            }
            if (payEntity.Name != jkEntity.Name) {
                yield return new BESyncItem() { Name = "会社名", PayDisplayText = payEntity.Name, JkDisplayText = jkEntity.Name };
            }
            if (payEntity.Kana != jkEntity.Kana) {
                yield return new BESyncItem() { Name = "会社ﾌﾘｶﾞﾅ", PayDisplayText = payEntity.Kana, JkDisplayText = jkEntity.Kana };
            }
            // The jk side keeps the calendar mode as a number, so it is cast to KoyomiMode before
            // comparing; a number that matches no member still casts and simply compares unequal.
            var jkKoyomi = (KoyomiMode)jkEntity.Koyomi;
            if (payEntity.Koyomi != jkKoyomi) {
                // Only KoyomiMode.Seireki gets the first label and every other value gets the
                // second, so both display texts can read the same even when the raw values differ.
                Func<KoyomiMode, String> toText = (koyomi) => { return koyomi == KoyomiMode.Seireki ? "西暦" : "和暦"; };
                yield return new BESyncItem() { Name = "使用する暦", PayDisplayText = toText(payEntity.Koyomi), JkDisplayText = toText(jkKoyomi) };
            }
            if (payEntity.ZipCode != jkEntity.ZipCode) {
                yield return new BESyncItem() { Name = "郵便番号", PayDisplayText = payEntity.ZipCode, JkDisplayText = jkEntity.ZipCode };
            }
            if (payEntity.Address1 != jkEntity.Address1) {
                yield return new BESyncItem() { Name = "住所１", PayDisplayText = payEntity.Address1, JkDisplayText = jkEntity.Address1 };
            }
            if (payEntity.Address2 != jkEntity.Address2) {
                yield return new BESyncItem() { Name = "住所２", PayDisplayText = payEntity.Address2, JkDisplayText = jkEntity.Address2 };
            }
            if (payEntity.Address1Kana != jkEntity.Address1Kana) {
                yield return new BESyncItem() { Name = "住所１ﾌﾘｶﾞﾅ", PayDisplayText = payEntity.Address1Kana, JkDisplayText = jkEntity.Address1Kana };
            }
            if (payEntity.Address2Kana != jkEntity.Address2Kana) {
                yield return new BESyncItem() { Name = "住所２ﾌﾘｶﾞﾅ", PayDisplayText = payEntity.Address2Kana, JkDisplayText = jkEntity.Address2Kana };
            }
            if (payEntity.Tel != jkEntity.Tel) {
                yield return new BESyncItem() { Name = "TEL", PayDisplayText = payEntity.Tel, JkDisplayText = jkEntity.Tel };
            }
            if (payEntity.Fax != jkEntity.Fax) {
                yield return new BESyncItem() { Name = "FAX", PayDisplayText = payEntity.Fax, JkDisplayText = jkEntity.Fax };
            }
            // The pay Employer* fields are paired with the jk President* properties by position
            // here, not by name, so swapping two checks would silently compare the wrong fields.
            if (payEntity.EmployerSei != jkEntity.PresidentLastName) {
                yield return new BESyncItem() { Name = "代表者 姓", PayDisplayText = payEntity.EmployerSei, JkDisplayText = jkEntity.PresidentLastName };
            }
            if (payEntity.EmployerMei != jkEntity.PresidentFirstName) {
                yield return new BESyncItem() { Name = "代表者 名", PayDisplayText = payEntity.EmployerMei, JkDisplayText = jkEntity.PresidentFirstName };
            }
            if (payEntity.EmployerSeiKana != jkEntity.PresidentLastKana) {
                yield return new BESyncItem() { Name = "代表者 姓ﾌﾘｶﾞﾅ", PayDisplayText = payEntity.EmployerSeiKana, JkDisplayText = jkEntity.PresidentLastKana };
            }
            if (payEntity.EmployerMeiKana != jkEntity.PresidentFirstKana) {
                yield return new BESyncItem() { Name = "代表者 名ﾌﾘｶﾞﾅ", PayDisplayText = payEntity.EmployerMeiKana, JkDisplayText = jkEntity.PresidentFirstKana };
            }
            // Digit counts are shown with the 桁 suffix on both sides; e.g. BumonCodeKeta 4 against
            // OrgCodeLength 6 yields "4桁" and "6桁".
            if (payEntity.BumonCodeKeta != jkEntity.OrgCodeLength) {
                yield return new BESyncItem() { Name = "部門コード桁数", PayDisplayText = String.Format("{0}桁", payEntity.BumonCodeKeta), JkDisplayText = String.Format("{0}桁", jkEntity.OrgCodeLength) };
            }
            if (payEntity.ShainCodeKeta != jkEntity.StaffCodeLength) {
                yield return new BESyncItem() { Name = "社員コード桁数", PayDisplayText = String.Format("{0}桁", payEntity.ShainCodeKeta), JkDisplayText = String.Format("{0}桁", jkEntity.StaffCodeLength) };
            }
        }

        /// <summary>
        /// Compares a position record: Code is checked with Object.Equals, and the pay Name is
        /// matched against jk Name1, the same property StaffBelongReserveComparer shows for jk
        /// posts.
        /// </summary>
        public static IEnumerable<BESyncItem> ComparePost(BEYakushoku payEntity, BEMasterData jkEntity)
        {
            if (payEntity == null || jkEntity == null) {
                yield break;
            }
            // Object.Equals accepts null on either side and treats two nulls as equal, so a code
            // unset on both sides yields no row.
            if (!Object.Equals(payEntity.Code, jkEntity.Code)) {
                yield return new BESyncItem() { SyncItemFlags = SyncItemFlags.Code, Name = "コード", 
                    PayDisplayText = payEntity.Code, JkDisplayText = jkEntity.Code };
            }
            if (payEntity.Name != jkEntity.Name1) {
                yield return new BESyncItem() { Name = "役職名", PayDisplayText = payEntity.Name, JkDisplayText = jkEntity.Name1 };
            }
        }

        /// <summary>
        /// Compares a pay system with a jk pay item name set in three steps: code and name, then
        /// the print name of every jk shikyu and kojo entry, then a fixed list of pay codes against
        /// named jk properties. A null payEntity skips everything through the outer if, and a null
        /// jkEntity ends the sequence. Print-name rows carry SyncItemFlags.ShikyuKojoKoumoku.
        /// </summary>
        public static IEnumerable<BESyncItem> ComparePayItemName(BEKyuyoTaikei payEntity, BEPayItemName jkEntity)
        {
            if (payEntity != null) {
                if (jkEntity == null) {
                    yield break;
                }
                // payEntity.TaikeiKihon is dereferenced directly, so the pay system passed in must
                // carry its basic record.
                if (!Object.Equals(payEntity.TaikeiKihon.Code, jkEntity.Code)) {
                    yield return new BESyncItem() { SyncItemFlags = SyncItemFlags.Code, Name = "コード", 
                        PayDisplayText = payEntity.TaikeiKihon.Code, JkDisplayText = jkEntity.Code };
                }
                if (payEntity.TaikeiKihon.Name != jkEntity.Name) {
                    yield return new BESyncItem() { Name = "給与体系名", PayDisplayText = payEntity.TaikeiKihon.Name, JkDisplayText = jkEntity.Name };
                }
                // Keys the pay items by Code so each jk entry can be matched directly.
                // ToDictionary throws ArgumentException if two items share a code. Every later
                // indexer lookup throws KeyNotFoundException if the translated code is absent, so
                // the pay system must contain every code the jk side refers to.
                var sourceKoumokuDict = payEntity.TaikeiKoumoku.Koumokus.ToDictionary<BEKoumoku, String>((koumoku) => { return koumoku.Code; });
                // Each jk entry is translated to a pay code through s_ShikyuJkNoPayCodeDict and
                // compared with that item's PrintName. The row label is the pay code plus the
                // print-name suffix, so for a code C the label reads "C 印刷用項目名".
                foreach (var shikyu in jkEntity.ShikyuList) {
                    if (shikyu.Name != sourceKoumokuDict[s_ShikyuJkNoPayCodeDict[shikyu.No]].PrintName) {
                        yield return new BESyncItem() { SyncItemFlags = SyncItemFlags.ShikyuKojoKoumoku,
                            Name = s_ShikyuJkNoPayCodeDict[shikyu.No] + " 印刷用項目名",
                            PayDisplayText = sourceKoumokuDict[s_ShikyuJkNoPayCodeDict[shikyu.No]].PrintName,
                            JkDisplayText = shikyu.Name };
                    }
                }
                // Same pass over kojo entries through the kojo map.
                foreach (var kojo in jkEntity.KojoList) {
                    if (kojo.Name != sourceKoumokuDict[s_KojoJkNoPayCodeDict[kojo.No]].PrintName) {
                        yield return new BESyncItem() { SyncItemFlags = SyncItemFlags.ShikyuKojoKoumoku,
                            Name = s_KojoJkNoPayCodeDict[kojo.No] + " 印刷用項目名",
                            PayDisplayText = sourceKoumokuDict[s_KojoJkNoPayCodeDict[kojo.No]].PrintName,
                            JkDisplayText = kojo.Name };
                    }
                }
                // Builds the print-name row for the fixed codes below; it reads the pay text from
                // sourceKoumokuDict when called, so the code passed must exist there.
                Func<String, String, BESyncItem> funcCreateItem = (payCode, jkValue) => { 
                    return new BESyncItem() { SyncItemFlags = SyncItemFlags.ShikyuKojoKoumoku,
                        Name = payCode + " 印刷用項目名",
                        PayDisplayText = sourceKoumokuDict[payCode].PrintName,
                        JkDisplayText = jkValue };
                };
                // From here each fixed pay code is paired with one named jk property, and a row is
                // yielded when the print names differ. Rows come out in this listing order, which
                // is not the numeric order of the codes.
                if (sourceKoumokuDict["BA014"].PrintName != jkEntity.ZangyoHeijitsuFutsu) {
                    yield return funcCreateItem("BA014", jkEntity.ZangyoHeijitsuFutsu);
                }
                if (sourceKoumokuDict["BA018"].PrintName != jkEntity.ZangyoHeijitsuShinya) {
                    yield return funcCreateItem("BA018", jkEntity.ZangyoHeijitsuShinya);
                }
                if (sourceKoumokuDict["BA022"].PrintName != jkEntity.ZangyoKyujitsuFutsu) {
                    yield return funcCreateItem("BA022", jkEntity.ZangyoKyujitsuFutsu);
                }
                if (sourceKoumokuDict["BA026"].PrintName != jkEntity.ZangyoKyujitsuShinya) {
                    yield return funcCreateItem("BA026", jkEntity.ZangyoKyujitsuShinya);
                }
                if (sourceKoumokuDict["BA006"].PrintName != jkEntity.ZangyoHoteiKyujitsu) {
                    yield return funcCreateItem("BA006", jkEntity.ZangyoHoteiKyujitsu);
                }
                if (sourceKoumokuDict["BA007"].PrintName != jkEntity.ZangyoHoteiShinya) {
                    yield return funcCreateItem("BA007", jkEntity.ZangyoHoteiShinya);
                }
                if (sourceKoumokuDict["BA015"].PrintName != jkEntity.ZangyoHeijitsuFutsu45) {
                    yield return funcCreateItem("BA015", jkEntity.ZangyoHeijitsuFutsu45);
                }
                if (sourceKoumokuDict["BA016"].PrintName != jkEntity.ZangyoHeijitsuFutsu60) {
                    yield return funcCreateItem("BA016", jkEntity.ZangyoHeijitsuFutsu60);
                }
                if (sourceKoumokuDict["BA017"].PrintName != jkEntity.ZangyoHeijitsuFutsuDaikyu) {
                    yield return funcCreateItem("BA017", jkEntity.ZangyoHeijitsuFutsuDaikyu);
                }
                if (sourceKoumokuDict["BA019"].PrintName != jkEntity.ZangyoHeijitsuShinya45) {
                    yield return funcCreateItem("BA019", jkEntity.ZangyoHeijitsuShinya45);
                }
                if (sourceKoumokuDict["BA020"].PrintName != jkEntity.ZangyoHeijitsuShinya60) {
                    yield return funcCreateItem("BA020", jkEntity.ZangyoHeijitsuShinya60);
                }
                if (sourceKoumokuDict["BA021"].PrintName != jkEntity.ZangyoHeijitsuShinyaDaikyu) {
                    yield return funcCreateItem("BA021", jkEntity.ZangyoHeijitsuShinyaDaikyu);
                }
                if (sourceKoumokuDict["BA023"].PrintName != jkEntity.ZangyoKyujitsuFutsu45) {
                    yield return funcCreateItem("BA023", jkEntity.ZangyoKyujitsuFutsu45);
                }
                if (sourceKoumokuDict["BA024"].PrintName != jkEntity.ZangyoKyujitsuFutsu60) {
                    yield return funcCreateItem("BA024", jkEntity.ZangyoKyujitsuFutsu60);
                }
                if (sourceKoumokuDict["BA025"].PrintName != jkEntity.ZangyoKyujitsuFutsuDaikyu) {
                    yield return funcCreateItem("BA025", jkEntity.ZangyoKyujitsuFutsuDaikyu);
                }
                if (sourceKoumokuDict["BA027"].PrintName != jkEntity.ZangyoKyujitsuShinya45) {
                    yield return funcCreateItem("BA027", jkEntity.ZangyoKyujitsuShinya45);
                }
                if (sourceKoumokuDict["BA028"].PrintName != jkEntity.ZangyoKyujitsuShinya60) {
                    yield return funcCreateItem("BA028", jkEntity.ZangyoKyujitsuShinya60);
                }
                if (sourceKoumokuDict["BA029"].PrintName != jkEntity.ZangyoKyujitsuShinyaDaikyu) {
                    yield return funcCreateItem("BA029", jkEntity.ZangyoKyujitsuShinyaDaikyu);
                }
                // The last two pairs sit outside the jk Zangyo* group but are compared the same
                // way, against JikoByokiKekkin and ChikokuSotai.
                if (sourceKoumokuDict["BA011"].PrintName != jkEntity.JikoByokiKekkin) {
                    yield return funcCreateItem("BA011", jkEntity.JikoByokiKekkin);
                }
                if (sourceKoumokuDict["BA010"].PrintName != jkEntity.ChikokuSotai) {
                    yield return funcCreateItem("BA010", jkEntity.ChikokuSotai);
                }
            }
        }

        /// <summary>
        /// Compares a department with its jk counterpart, starting with the parent link and ending
        /// with the basic pay system; compareInfo supplies the tables that translate ids between
        /// the two sides. requiredParent forces the parent step even when the links agree. Unlike
        /// the other Compare methods, a null entity does not end the sequence before the parent
        /// step, so a department present on only one side can still report its parent.
        /// </summary>
        public static IEnumerable<BESyncItem> CompareOrg(BEBumon payEntity, BEJPOrg jkEntity, BECompareOrgInformation compareInfo, Boolean requiredParent)
        {
            // The parent step runs when requiredParent is set, when either entity is null, or when
            // the links disagree. Pay ParentId 1 is paired with jk ParentOldId -1, and any other
            // pay parent must be found in PayOrgDict with an OldId equal to jk ParentOldId.
            // Example: ParentId 5 with PayOrgDict[5].OldId 12 matches ParentOldId 12, but not 13
            // or -1.
            if (requiredParent || 
                payEntity == null || jkEntity == null || 
                (payEntity.ParentId == 1 && jkEntity.ParentOldId != -1) ||
                (payEntity.ParentId != 1 &&
                (jkEntity.ParentOldId == -1 ||
                    (!compareInfo.PayOrgDict.ContainsKey(payEntity.ParentId) || compareInfo.PayOrgDict[payEntity.ParentId].OldId != jkEntity.ParentOldId)))) {

                String label = "親部門";
                String payParentText = String.Empty;
                BEBumon payParent = null;
                // payEntity can be null at this point, hence the guard. The text is the parent
                // code built by GetCode with the configured digit count, followed by the name.
                if (payEntity != null && compareInfo.BumonDict.TryGetValue(payEntity.ParentId, out payParent)) {
                    payParentText = String.Format("{0} {1}", payParent.GetCode(compareInfo.BumonDict, compareInfo.BumonKeta), payParent.Name);
                }
                String jkParentText = String.Empty;
                BEJPOrg jkParent = null;
                // A ParentOldId of -1 skips the lookup and leaves the jk text empty; an id missing
                // from OrgDict also leaves it empty.
                if (jkEntity != null && jkEntity.ParentOldId != -1 && compareInfo.OrgDict.TryGetValue(jkEntity.ParentOldId, out jkParent)) {
                    jkParentText = String.Format("{0} {1}", jkParent.GetCode(compareInfo.OrgDict, compareInfo.OrgKeta), jkParent.Name);
                }
                // When neither side resolves to a department, no parent row is yielded, even if
                // requiredParent is set or the links disagree.
                if (!String.IsNullOrEmpty(payParentText) || !String.IsNullOrEmpty(jkParentText)) {
                    yield return new BESyncItem() { 
                        SyncItemFlags = SyncItemFlags.ParentBumon, Name = label, PayDisplayText = payParentText, JkDisplayText = jkParentText };
                }
            }

            // From here both entities are needed, so the parent row above is the only output for a
            // department present on one side.
            if (payEntity == null || jkEntity == null) {
                yield break;
            }
            if (!Object.Equals(payEntity.Code, jkEntity.Code)) {
                yield return new BESyncItem() { SyncItemFlags = SyncItemFlags.Code, Name = "コード", 
                    PayDisplayText = payEntity.Code, JkDisplayText = jkEntity.Code };
            }
            if (payEntity.Name != jkEntity.Name) {
                yield return new BESyncItem() { Name = "部門名", PayDisplayText = payEntity.Name, JkDisplayText = jkEntity.Name };
            }
            if (payEntity.Kana != jkEntity.Kana) {
                yield return new BESyncItem() { Name = "ﾌﾘｶﾞﾅ", PayDisplayText = payEntity.Kana, JkDisplayText = jkEntity.Kana };
            }
            // Level is compared as a number and shown with ToString on each side.
            if (payEntity.Level != jkEntity.Level) {
                yield return new BESyncItem() { Name = "階層深度", PayDisplayText = payEntity.Level.ToString(), JkDisplayText = jkEntity.Level.ToString() };
            }

            // A pay TaikeiId of 0 or less and a jk PayItemNameId of -1 are handled as unset below
            // and shown with the unset label.
            Int32 payTaikeiId = payEntity.TaikeiId;
            Int32 jkPayItemNameId = jkEntity.PayItemNameId;
            // && binds tighter than ||, so the row appears when either side is unset, or when
            // neither cross table agrees. CrossTaikeiDict maps the pay id to a jk id directly, and
            // CrossCodeTaikeiDict maps it to an entry whose Id is compared. A match in either
            // table suppresses the row; e.g. CrossTaikeiDict[3] = 7 with jk id 7 is enough even if
            // CrossCodeTaikeiDict disagrees.
            if (payTaikeiId <= 0 || jkPayItemNameId == -1 || 
                (!compareInfo.CrossTaikeiDict.ContainsKey(payTaikeiId) || compareInfo.CrossTaikeiDict[payTaikeiId] != jkPayItemNameId) &&
                (!compareInfo.CrossCodeTaikeiDict.ContainsKey(payTaikeiId) || compareInfo.CrossCodeTaikeiDict[payTaikeiId].Id != jkPayItemNameId)) {

                var label = "基本給与体系";
                // A positive pay id is read with the KyuyoTaikeiDict indexer, and a jk id other
                // than -1 with the PayItemNameDict indexer, so both ids must be present in those
                // tables or the lookup throws.
                var payText = payTaikeiId > 0 ? String.Format("{0} {1}", compareInfo.KyuyoTaikeiDict[payTaikeiId].TaikeiKihon.Code, 
                    compareInfo.KyuyoTaikeiDict[payTaikeiId].TaikeiKihon.Name) : "未設定";
                var jkText = jkPayItemNameId != -1 ? String.Format("{0} {1}", compareInfo.PayItemNameDict[jkPayItemNameId].Code,
                    compareInfo.PayItemNameDict[jkPayItemNameId].Name) : "未設定";
                yield return new BESyncItem() { Name = label, PayDisplayText = payText, JkDisplayText = jkText };
            }
        }

        /// <summary>
        /// Compares the employee's basic personal fields with jkEntity.Personal; koyomi only
        /// changes how differing dates are displayed, not whether they differ.
        /// </summary>
        public static IEnumerable<BESyncItem> CompareStaffBasic(BEShainInformation payEntity, BEJPStaff jkEntity, KoyomiMode koyomi)
        {
            if (payEntity == null || jkEntity == null) {
                yield break;
            }
            if (!Object.Equals(payEntity.Shain.Code, jkEntity.Code)) {
                yield return new BESyncItem() { SyncItemFlags = SyncItemFlags.Code, Name = "社員コード",
                    PayDisplayText = payEntity.Shain.Code, JkDisplayText = jkEntity.Code };
            }
            if (payEntity.Shain.Sei != jkEntity.Personal.LastName) {
                yield return new BESyncItem() { Name = "氏名（姓）", PayDisplayText = payEntity.Shain.Sei, JkDisplayText = jkEntity.Personal.LastName };
            }
            if (payEntity.Shain.Mei != jkEntity.Personal.FirstName) {
                yield return new BESyncItem() { Name = "氏名（名）", PayDisplayText = payEntity.Shain.Mei, JkDisplayText = jkEntity.Personal.FirstName };
            }
            if (payEntity.Shain.SeiKana != jkEntity.Personal.LastKana) {
                yield return new BESyncItem() { Name = "ﾌﾘｶﾞﾅ（姓）", PayDisplayText = payEntity.Shain.SeiKana, JkDisplayText = jkEntity.Personal.LastKana };
            }
            if (payEntity.Shain.MeiKana != jkEntity.Personal.FirstKana) {
                yield return new BESyncItem() { Name = "ﾌﾘｶﾞﾅ（名）", PayDisplayText = payEntity.Shain.MeiKana, JkDisplayText = jkEntity.Personal.FirstKana };
            }
            // Dates are compared as IntDate values. GetDisplayText_IntDate turns an empty date
            // into empty text, so a row may show a date on one side and nothing on the other.
            if (payEntity.Shain.Birthday != jkEntity.Personal.BirthDate) {
                var payValue = GetDisplayText_IntDate(payEntity.Shain.Birthday, koyomi);
                var jkValue = GetDisplayText_IntDate(jkEntity.Personal.BirthDate, koyomi);
                yield return new BESyncItem() { Name = "生年月日", PayDisplayText = payValue, JkDisplayText = jkValue };
            }

            // Only jk Gender 2 maps to Woman; every other value, including the -1 checked next,
            // maps to Man.
            Seibetsu jkSeibetsu = jkEntity.Personal.Gender == 2 ? Seibetsu.Woman : Seibetsu.Man;
            // A jk Gender of -1 always yields a row, even when the pay side is Man and the mapped
            // value would agree. The jk text then shows the unset label instead of a gender.
            if (jkEntity.Personal.Gender == -1 || payEntity.Shain.Seibetsu != jkSeibetsu) {
                Func<Seibetsu, String> toText = (seibetsu) => { return seibetsu == Seibetsu.Man ? "男" : "女"; };
                yield return new BESyncItem() { Name = "性別", 
                    PayDisplayText = toText(payEntity.Shain.Seibetsu),
                    JkDisplayText = jkEntity.Personal.Gender == -1 ? "未設定" : toText(jkSeibetsu) };
            }
            if (payEntity.ShainName.Kyusei != jkEntity.Personal.MaidenName) {
                yield return new BESyncItem() { Name = "旧姓", PayDisplayText = payEntity.ShainName.Kyusei, JkDisplayText = jkEntity.Personal.MaidenName };
            }
            if (payEntity.ShainName.KyuseiKana != jkEntity.Personal.MaidenKana) {
                yield return new BESyncItem() { Name = "旧姓ﾌﾘｶﾞﾅ", PayDisplayText = payEntity.ShainName.KyuseiKana, JkDisplayText = jkEntity.Personal.MaidenKana };
            }
        }

        /// <summary>
        /// Checks whether one image type is present on each side and, when both have one, whether
        /// their hashes agree. The row only says set or unset; it never says which side holds the
        /// other image.
        /// </summary>
        public static IEnumerable<BESyncItem> CompareStaffImage(BEShainInformation payEntity, BEJPStaff jkEntity, ShainImageType shainImageType)
        {
            if (payEntity == null || jkEntity == null) {
                yield break;
            }
            // Face maps to the Face builtin type; every other ShainImageType value is looked up as
            // Map.
            var builtinType = shainImageType == ShainImageType.Face ? (
                Int16)BuiltinTypeFlags.Face : (Int16)BuiltinTypeFlags.Map;
            // A null ShainImage list counts as no pay image, while jkEntity.ImageList is searched
            // directly and must not be null.
            var payValue = payEntity.ShainImage == null ? null : payEntity.ShainImage.Find((image) => { return image.Type == shainImageType; });
            var jkValue = jkEntity.ImageList.Find((image) => { return image.BuiltinType == builtinType; });
            // No image on either side counts as agreement and yields nothing.
            if (payValue == null && jkValue == null) {
                yield break;
            }
            // The pay hash is a byte array turned into text by StringTool.ByteArrayToString and
            // compared with the jk hash text, so both must use the same text form for equal images
            // to match.
            if (payValue == null || jkValue == null ||
                !Object.Equals(StringTool.ByteArrayToString(payValue.ImageHash), jkValue.ImageHash)) {

                var label = BEShainImage.GetTypeDisplayValue(shainImageType);
                Func<Object, String> toText = (image) => { return image == null ? "未設定" : "設定あり"; };
                yield return new BESyncItem() { Name = label, PayDisplayText = toText(payValue), JkDisplayText = toText(jkValue) };
            }
        }

        /// <summary>
        /// Only the entry date is compared for work data; display follows the given koyomi.
        /// </summary>
        public static IEnumerable<BESyncItem> CompareStaffWork(BEShainInformation payEntity, BEJPStaff jkEntity, KoyomiMode koyomi)
        {
            if (payEntity == null || jkEntity == null) {
                yield break;
            }
            if (payEntity.Shain.NyushaDate != jkEntity.Work.EnterDate) {
                var label = "入社日";
                var payValue = GetDisplayText_IntDate(payEntity.Shain.NyushaDate, koyomi);
                var jkValue = GetDisplayText_IntDate(jkEntity.Work.EnterDate, koyomi);
                yield return new BESyncItem() { Name = label, PayDisplayText = payValue, JkDisplayText = jkValue };
            }
        }

        /// <summary>
        /// Compares the employee's contact fields with the last entry of the jk address list.
        /// </summary>
        public static IEnumerable<BESyncItem> CompareStaffAddress(BEShainInformation payEntity, BEJPStaff jkEntity)
        {
            if (payEntity == null || jkEntity == null) {
                yield break;
            }
            // An empty list is replaced by a new BEJPStaffAddress, so every pay value is then
            // compared against that object's defaults, and a filled pay field yields a row.
            var staffAddress = jkEntity.AddressList.LastOrDefault();
            if (staffAddress == null) {
                staffAddress = new BEJPStaffAddress();
            }
            if (payEntity.ShainName.YubinNo != staffAddress.ZipCode) {
                yield return new BESyncItem() { Name = "郵便番号", PayDisplayText = payEntity.ShainName.YubinNo, JkDisplayText = staffAddress.ZipCode };
            }
            if (payEntity.ShainName.Address1 != staffAddress.Address1) {
                yield return new BESyncItem() { Name = "住所１", PayDisplayText = payEntity.ShainName.Address1, JkDisplayText = staffAddress.Address1 };
            }
            if (payEntity.ShainName.Address1Kana != staffAddress.Address1Kana) {
                yield return new BESyncItem() { Name = "住所１ﾌﾘｶﾞﾅ", PayDisplayText = payEntity.ShainName.Address1Kana, JkDisplayText = staffAddress.Address1Kana };
            }
            if (payEntity.ShainName.Address2 != staffAddress.Address2) {
                yield return new BESyncItem() { Name = "住所２", PayDisplayText = payEntity.ShainName.Address2, JkDisplayText = staffAddress.Address2 };
            }
            if (payEntity.ShainName.Address2Kana != staffAddress.Address2Kana) {
                yield return new BESyncItem() { Name = "住所２ﾌﾘｶﾞﾅ", PayDisplayText = payEntity.ShainName.Address2Kana, JkDisplayText = staffAddress.Address2Kana };
            }
            if (payEntity.ShainName.Tel1 != staffAddress.Tel1) {
                yield return new BESyncItem() { Name = "TEL１", PayDisplayText = payEntity.ShainName.Tel1, JkDisplayText = staffAddress.Tel1 };
            }
            if (payEntity.ShainName.Tel2 != staffAddress.Tel2) {
                yield return new BESyncItem() { Name = "TEL２", PayDisplayText = payEntity.ShainName.Tel2, JkDisplayText = staffAddress.Tel2 };
            }
            if (payEntity.ShainName.Fax != staffAddress.Fax) {
                yield return new BESyncItem() { Name = "FAX", PayDisplayText = payEntity.ShainName.Fax, JkDisplayText = staffAddress.Fax };
            }
            // The single pay Mail field is compared only with jk Mail1.
            if (payEntity.ShainName.Mail != staffAddress.Mail1) {
                yield return new BESyncItem() { Name = "メールアドレス", PayDisplayText = payEntity.ShainName.Mail, JkDisplayText = staffAddress.Mail1 };
            }
        }

        /// <summary>
        /// Yields at most one pay-system row, when the employee's KyuyoTaikeiId differs from the jk
        /// pay system in force on a reference date. Only jk pay entries chosen by
        /// FindTaikeiChangeStaffPayList are considered.
        /// </summary>
        public static IEnumerable<BESyncItem> CompareStaffPayTaikei(
            BEShainInformation payEntity, BEJPStaff jkEntity, List<BEShainReserve> payReserveList, BECompareStaffPayInformation compareInfo)
        {
            if (payEntity == null || jkEntity == null) {
                yield break;
            }

            // Only dated pay-system reserves can pull the reference date back; undated ones are
            // ignored here.
            var payTaikeiReserves = payReserveList.FindAll(
                (reserve) => { return reserve.ItemType == ItemType.KyuyoTaikei && !reserve.AnnounceDay.IsEmpty(); });

            // 昇級の発令日より以前の昇給履歴は比較対象にしない。昇級の発令日以降の最近の昇給履歴は比較対象とする。
            var syncStandardDate = IntDate.Today;
            // The reference date is today or the earliest reserve announce day, whichever is
            // earlier; e.g. a reserve dated before today moves the reference date back to that
            // day.
            if (payTaikeiReserves.Count > 0) {
                var payMinDate = payTaikeiReserves.Min((reserve) => { return reserve.AnnounceDay; });
                if (payMinDate < syncStandardDate) {
                    syncStandardDate = payMinDate;
                }
            }
            var taikeiChangePayList = BEJPStaffPay.FindTaikeiChangeStaffPayList(jkEntity.PayList);
            var staffPayStartDateList = taikeiChangePayList.Select((staffPay) => { return staffPay.StartDate; }).ToList();
            // FindContainsDate picks the jk start date to use for the reference date.
            // IntDate.Empty means none could be picked, and then no row is yielded.
            var jkSyncStandardDate = JkAutoIntegrationTool.FindContainsDate(staffPayStartDateList, syncStandardDate);
            if (jkSyncStandardDate == IntDate.Empty) {
                yield break;
            }
            var syncTargetStaffPay = taikeiChangePayList.FirstOrDefault((staffPay) => { return staffPay.StartDate == jkSyncStandardDate; });
            // The jk PayItemNameId is translated to a pay KyuyoTaikei id; -1 is passed when no jk
            // entry has the picked date.
            var syncTargetCorssPayId = compareInfo.FindCrossKyuyoTaikeiId(syncTargetStaffPay == null ? -1 : syncTargetStaffPay.PayItemNameId);
            if (syncTargetCorssPayId != payEntity.Shain.KyuyoTaikeiId) {
                var label = "給与体系";
                BEKyuyoTaikei payKyuyoTaikei = null;
                // TryGetValue leaves payKyuyoTaikei null for an unknown id, which then shows as
                // the unset label instead of throwing.
                compareInfo.KyuyoTaikeiDict.TryGetValue(payEntity.Shain.KyuyoTaikeiId, out payKyuyoTaikei);
                BEPayItemName jkPayItem = null;
                if (syncTargetStaffPay != null) {
                    compareInfo.PayItemNameDict.TryGetValue(syncTargetStaffPay.PayItemNameId, out jkPayItem);
                }
                var payText = payKyuyoTaikei != null ? String.Format("{0} {1}", 
                    payKyuyoTaikei.TaikeiKihon.Code, payKyuyoTaikei.TaikeiKihon.Name) : "未設定";
                // The jk text is empty when no jk entry matched the date, and the unset label when
                // the entry exists but its pay item name is unknown.
                var jkText = syncTargetStaffPay == null ? String.Empty : (
                    jkPayItem != null ? String.Format("{0} {1}", jkPayItem.Code, jkPayItem.Name) : "未設定");
                yield return new BESyncItem() { Name = label, PayDisplayText = payText, JkDisplayText = jkText };
            }
        }

        /// <summary>
        /// Pairs pay amount rows with jk pay rows and yields a BESyncContentStaffPay for every pair
        /// that is one-sided or has differing amounts. checkAll false stops after the first
        /// reported pair.
        /// </summary>
        public static IEnumerable<BESyncContentStaffPay> CompareStaffPayKingaku(
            BEShainInformation payEntity, BEJPStaff jkEntity, BECompareStaffPayInformation compareInfo, Boolean checkAll)
        {
            if (payEntity == null || jkEntity == null) {
                yield break;
            }
            List<Tuple<BEShainKingakuK, BEJPStaffPay>> syncTargetPayList = null;
            // Special case: one pay row with an empty start date and no jk rows. That pay row is
            // paired with a blank jk row whose lists InitializeShikyuKojoList fills, so amounts
            // are compared item by item instead of being reported as an unmatched pair.
            if (payEntity.ShainKingakuK.Count == 1 && payEntity.ShainKingakuK[0].StartDate == IntDate.Empty && jkEntity.PayList.Count == 0) {
                var dummyJkToComp = new BEJPStaffPay();
                dummyJkToComp.InitializeShikyuKojoList();
                syncTargetPayList = new List<Tuple<BEShainKingakuK, BEJPStaffPay>>() { Tuple.Create(payEntity.ShainKingakuK[0], dummyJkToComp) };
            }
            else {
                // Otherwise ToPairSyncTarget_Kingaku produces the pairs, and either element of a
                // pair may be null.
                syncTargetPayList = BEJPStaffPay.ToPairSyncTarget_Kingaku(payEntity, jkEntity).ToList();
            }
            foreach (var payPair in syncTargetPayList) {
                var payTarget = payPair.Item1;
                var jkTarget = payPair.Item2;
                // The core result is lazy; Count() and ToList() each enumerate it, so the core
                // comparison runs again for every pair that is reported.
                var staffPaySyncItems = CompareStaffPay_KingakuCore(payEntity, payTarget, jkTarget, compareInfo);
                // A pair with a null side is reported even though the core yields nothing for it,
                // which gives a content with an empty ItemList.
                if (payTarget == null || jkTarget == null || staffPaySyncItems.Count() != 0) {
                    yield return new BESyncContentStaffPay(payTarget, jkTarget) { ItemList = staffPaySyncItems.ToList() };
                    if (!checkAll) {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Compares the amounts of one pay row with one jk row: every jk shikyu and kojo amount,
        /// the overtime unit prices, and two fixed values. Labels come from the print names of the
        /// employee's pay system.
        /// </summary>
        private static IEnumerable<BESyncItem> CompareStaffPay_KingakuCore(BEShainInformation payEntity, 
            BEShainKingakuK payTarget, BEJPStaffPay jkTarget, BECompareStaffPayInformation compareInfo)
        {
            if (payEntity == null || payTarget == null) {
                yield break;
            }
            if (jkTarget == null) {
                yield break;
            }
            Dictionary<String, BEKoumoku> sourceKoumokuDict = null;
            // The pay system is the employee's KyuyoTaikeiId, or, when that is 0, the TaikeiId of
            // the employee's department. If neither resolves, sourceKoumokuDict stays null and
            // rows are yielded with empty labels.
            var taikeiId = payEntity.Shain.KyuyoTaikeiId;
            if (taikeiId == 0) {
                BEBumon sourceBumon = null;
                if (compareInfo.BumonDict.TryGetValue(payEntity.Shain.BumonId, out sourceBumon)) {
                    taikeiId = sourceBumon.TaikeiId;
                }
            }
            if (taikeiId != 0) {
                BEKyuyoTaikei sourceTaikei = null;
                if (compareInfo.KyuyoTaikeiDict.TryGetValue(taikeiId, out sourceTaikei)) {
                    sourceKoumokuDict = sourceTaikei.TaikeiKoumoku.Koumokus.ToDictionary<BEKoumoku, String>((koumoku) => { return koumoku.Code; });
                }
            }

            // Rows are right aligned (StringAlignment.Far) for numbers; a non-null
            // sourceKoumokuDict must contain payCode or the indexer throws.
            Func<String, String, Decimal, Decimal, BESyncItem> funcCreateItem = (format, payCode, payValue, jkValue) => {

                return new BESyncItem() { Name = sourceKoumokuDict == null ? String.Empty : sourceKoumokuDict[payCode].PrintName,
                    PayDisplayText = payValue.ToString(format), JkDisplayText = jkValue.ToString(format), Alignment = StringAlignment.Far };
            };
            // Int32.MinValue on the jk side is read as zero, so an empty jk amount and a zero pay
            // amount compare equal. E.g. jk Int32.MinValue against pay 0 yields no row, while
            // against pay 500 it yields "500" and "0".
            Func<Decimal, Decimal> convertPayMoneyFunc = (jkMoney) => { 
                return jkMoney == Int32.MinValue ? Decimal.Zero : jkMoney; 
            };

            foreach (var shikyu in jkTarget.ShikyuList) {
                var payValue = payTarget.GetValue(s_ShikyuJkNoPayCodeDict[shikyu.No]);
                var jkValue = convertPayMoneyFunc(shikyu.Money);
                if (jkValue != payValue) {
                    // "#,0" groups thousands without decimals, e.g. 1234567 becomes "1,234,567".
                    yield return funcCreateItem("#,0", s_ShikyuJkNoPayCodeDict[shikyu.No], payValue, jkValue);
                }
            }
            foreach (var kojo in jkTarget.KojoList) {
                var payValue = payTarget.GetValue(s_KojoJkNoPayCodeDict[kojo.No]);
                var jkValue = convertPayMoneyFunc(kojo.Money);
                if (jkValue != payValue) {
                    yield return funcCreateItem("#,0", s_KojoJkNoPayCodeDict[kojo.No], payValue, jkValue);
                }
            }
            // Overtime unit prices are read on the pay side by the index
            // MDKoumoku.GetCheckListZangyoIndex gives for the code, and on the jk side by the code
            // itself. "#,0.#0" shows two decimals, e.g. 1234.5 becomes "1,234.50".
            foreach (var code in JkShikyuKojoDefine.PayZangyoTankaCodeList) {
                var payValue = payTarget.GetZangyoTanka(MDKoumoku.GetCheckListZangyoIndex(code));
                var jkValue = convertPayMoneyFunc(jkTarget.GetZangyoTankaValue(code));
                if (jkValue != payValue) {
                    yield return funcCreateItem("#,0.#0", code, payValue, jkValue);
                }
            }
            // The value is read under code BC011, while the row label is taken from the print name
            // of BA011; BC010 and BA010 below are split the same way.
            var payJikoByokiKekkinValue = payTarget.GetValue("BC011");
            var jkJikoByokiKekkinValue = convertPayMoneyFunc(jkTarget.JikoByokiKekkin);
            if (jkJikoByokiKekkinValue != payJikoByokiKekkinValue) {
                yield return funcCreateItem("#,0.#0", "BA011", payJikoByokiKekkinValue, jkJikoByokiKekkinValue);
            }
            var payChikokuSotaiValue = payTarget.GetValue("BC010");
            var jkChikokuSotaiValue = convertPayMoneyFunc(jkTarget.ChikokuSotai);
            if (jkChikokuSotaiValue != payChikokuSotaiValue) {
                yield return funcCreateItem("#,0.#0", "BA010", payChikokuSotaiValue, jkChikokuSotaiValue);
            }
        }

        /// <summary>
        /// Compares insurance data: join flags converted through ToKanyu, grades derived from
        /// standard remuneration, dates and numbers. shakaiHoken supplies the grade tables, and
        /// koyomi only affects how dates are displayed.
        /// </summary>
        public static IEnumerable<BESyncItem> CompareStaffShaho(BEShainInformation payEntity, BEJPStaff jkEntity, BEShakaiHoken shakaiHoken, KoyomiMode koyomi)
        {
            if (payEntity == null || jkEntity == null) {
                yield break;
            }
            // The jk join value is converted into the pay ShahoKanyu form before comparing, so
            // both display texts come from the same label function.
            var jkKenkoHokenKanyu = JkIntegrationValueCopier_ToPay.ToKanyu(jkEntity.Shaho.KenkoHokenKanyu);
            if (payEntity.ShainShaho.KenkoHokenKanyu != jkKenkoHokenKanyu) {
                yield return new BESyncItem() { Name = "健康保険加入", 
                    PayDisplayText = GetDisplayText_Kanyu(payEntity.ShainShaho.KenkoHokenKanyu),
                    JkDisplayText = GetDisplayText_Kanyu(jkKenkoHokenKanyu) };
            }
            if (payEntity.ShainShaho.KenkoHokenshoNo != jkEntity.Shaho.KenkoHokenshoNo) {
                yield return new BESyncItem() { Name = "健康保険証番号", 
                    PayDisplayText = payEntity.ShainShaho.KenkoHokenshoNo, JkDisplayText = jkEntity.Shaho.KenkoHokenshoNo };
            }

            // The pay grade is derived, not stored: zero standard remuneration gives grade 0, and
            // otherwise the grade comes from the table valid today. If no table row is found, the
            // grade stays null and no grade row is yielded.
            Int16? payKenkoTokyu = null;
            if (payEntity.ShainShaho.KenkoHokenHyojunHoshu == Decimal.Zero) {
                payKenkoTokyu = 0;
            }
            else {
                var tbl = ShahoTool.GetKenkoShahoTbl(shakaiHoken, IntDate.Today, payEntity.ShainShaho.KenkoHokenHyojunHoshu);
                if (tbl != null) {
                    payKenkoTokyu = tbl.Tokyu;
                }
            }
            var jkKenkoTokyu = jkEntity.Shaho.KenkoHokenTokyu == -1 ? (Int16)0 : jkEntity.Shaho.KenkoHokenTokyu;   // 「-1」は「未設定」を意味する定数値
            // jk -1 is compared as 0, so pay grade 0 against jk -1 yields nothing, while pay 0
            // against jk 5 yields "0" and "5". When a row is shown for jk -1, the jk text is
            // empty.
            if (payKenkoTokyu.HasValue && payKenkoTokyu.Value != jkKenkoTokyu) {
                var payValue = payKenkoTokyu.Value.ToString();
                var jkValue = jkEntity.Shaho.KenkoHokenTokyu == -1 ? String.Empty : jkEntity.Shaho.KenkoHokenTokyu.ToString();
                yield return new BESyncItem() { SyncItemFlags = SyncItemFlags.KenkoHokenTokyu, Name = "健康保険等級", PayDisplayText = payValue, JkDisplayText = jkValue };
            }

            // Only jk value 1 maps to Taisho and anything else to NonTaisho. The two sides use
            // different labels for the NonTaisho case.
            var jkKaigoTaisho = jkEntity.Shaho.KaigoHokenTaisho == 1 ? KaigoTaisho.Taisho : KaigoTaisho.NonTaisho;
            if (payEntity.ShainShaho.KaigoHokenTaisho != jkKaigoTaisho) {
                var payValue = payEntity.ShainShaho.KaigoHokenTaisho == KaigoTaisho.Taisho ? "対象" : "対象外";
                var jkValue = jkKaigoTaisho == KaigoTaisho.Taisho ? "対象" : "非対象";
                yield return new BESyncItem() { SyncItemFlags = SyncItemFlags.KaigoHokenTaisho, Name = "介護保険対象区分", PayDisplayText = payValue, JkDisplayText = jkValue };
            }
            if (payEntity.ShainShaho.KenkoHokenShutokubi != jkEntity.Shaho.KenkoHokenShutokubi) {
                var label = "健康保険資格取得日";
                var payValue = GetDisplayText_IntDate(payEntity.ShainShaho.KenkoHokenShutokubi, koyomi);
                var jkValue = GetDisplayText_IntDate(jkEntity.Shaho.KenkoHokenShutokubi, koyomi);
                yield return new BESyncItem() { Name = label, PayDisplayText = payValue, JkDisplayText = jkValue };
            }
            if (payEntity.ShainShaho.KenkoHokenSoshitsubi != jkEntity.Shaho.KenkoHokenSoshitsubi) {
                var label = "健康保険資格喪失日";
                var payValue = GetDisplayText_IntDate(payEntity.ShainShaho.KenkoHokenSoshitsubi, koyomi);
                var jkValue = GetDisplayText_IntDate(jkEntity.Shaho.KenkoHokenSoshitsubi, koyomi);
                yield return new BESyncItem() { Name = label, PayDisplayText = payValue, JkDisplayText = jkValue };
            }

            var jkKonenKanyu = JkIntegrationValueCopier_ToPay.ToKanyu(jkEntity.Shaho.KoseiNenkinKanyu);
            if (payEntity.ShainShaho.KoseiNenkinKanyu != jkKonenKanyu) {
                yield return new BESyncItem() { Name = "厚生年金加入", 
                    PayDisplayText = GetDisplayText_Kanyu(payEntity.ShainShaho.KoseiNenkinKanyu),
                    JkDisplayText = GetDisplayText_Kanyu(jkKonenKanyu) };
            }
            if (payEntity.ShainShaho.KoseiNenkinSeiriNo != jkEntity.Shaho.KoseiNenkinSeiriNo) {
                yield return new BESyncItem() { Name = "厚生年金整理番号", 
                    PayDisplayText = payEntity.ShainShaho.KoseiNenkinSeiriNo, JkDisplayText = jkEntity.Shaho.KoseiNenkinSeiriNo };
            }

            // Same derivation as the health grade, using the pension table and
            // KoseiNenkinHyojunHoshu.
            Int16? payKonenTokyu = null;
            if (payEntity.ShainShaho.KoseiNenkinHyojunHoshu == Decimal.Zero) {
                payKonenTokyu = 0;
            }
            else {
                var tbl = ShahoTool.GetKonenShahoTbl(shakaiHoken, IntDate.Today, payEntity.ShainShaho.KoseiNenkinHyojunHoshu);
                if (tbl != null) {
                    payKonenTokyu = tbl.Tokyu;
                }
            }
            var jkKonenTokyu = jkEntity.Shaho.KoseiNenkinTokyu == -1 ? (Int16)0 : jkEntity.Shaho.KoseiNenkinTokyu;
            if (payKonenTokyu.HasValue && payKonenTokyu.Value != jkKonenTokyu) {
                var payValue = payKonenTokyu.Value.ToString();
                var jkValue = jkEntity.Shaho.KoseiNenkinTokyu == -1 ? String.Empty : jkEntity.Shaho.KoseiNenkinTokyu.ToString();
                yield return new BESyncItem() { SyncItemFlags = SyncItemFlags.KoseiNenkinTokyu, Name = "厚生年金等級", PayDisplayText = payValue, JkDisplayText = jkValue };
            }

            // The pay pension number comes from GetOutputKisoNenkinNo rather than a raw field, so
            // whatever form that method returns is what gets compared.
            var payKisoNenkinNo = payEntity.ShainShaho.GetOutputKisoNenkinNo();
            if (payKisoNenkinNo != jkEntity.Shaho.KisoNenkinNo) {
                yield return new BESyncItem() { Name = "基礎年金番号", PayDisplayText = payKisoNenkinNo, JkDisplayText = jkEntity.Shaho.KisoNenkinNo };
            }

            if (payEntity.ShainShaho.KoseiNenkinShutokubi != jkEntity.Shaho.KoseiNenkinShutokubi) {
                var label = "厚生年金資格取得日";
                var payValue = GetDisplayText_IntDate(payEntity.ShainShaho.KoseiNenkinShutokubi, koyomi);
                var jkValue = GetDisplayText_IntDate(jkEntity.Shaho.KoseiNenkinShutokubi, koyomi);
                yield return new BESyncItem() { Name = label, PayDisplayText = payValue, JkDisplayText = jkValue };
            }
            if (payEntity.ShainShaho.KoseiNenkinSoshitsubi != jkEntity.Shaho.KoseiNenkinSoshitsubi) {
                var label = "厚生年金資格喪失日";
                var payValue = GetDisplayText_IntDate(payEntity.ShainShaho.KoseiNenkinSoshitsubi, koyomi);
                var jkValue = GetDisplayText_IntDate(jkEntity.Shaho.KoseiNenkinSoshitsubi, koyomi);
                yield return new BESyncItem() { Name = label, PayDisplayText = payValue, JkDisplayText = jkValue };
            }

            var jkKikinKanyu = JkIntegrationValueCopier_ToPay.ToKanyu(jkEntity.Shaho.KoseiNenkinKikinKanyu);
            if (payEntity.ShainShaho.KoseiNenkinKikinKanyu != jkKikinKanyu) {
                yield return new BESyncItem() { Name = "厚生年金基金加入", 
                    PayDisplayText = GetDisplayText_Kanyu(payEntity.ShainShaho.KoseiNenkinKikinKanyu), 
                    JkDisplayText = GetDisplayText_Kanyu(jkKikinKanyu) };
            }
            if (payEntity.ShainShaho.KoseiNenkinKikinKanyuinNo != jkEntity.Shaho.KoseiNenkinKikinKanyuinNo) {
                yield return new BESyncItem() { Name = "厚生年金基金加入員番号", 
                    PayDisplayText = payEntity.ShainShaho.KoseiNenkinKikinKanyuinNo, JkDisplayText = jkEntity.Shaho.KoseiNenkinKikinKanyuinNo };
            }
            if (payEntity.ShainShaho.KoseiNenkinKikinShutokubi != jkEntity.Shaho.KoseiNenkinKikinShutokubi) {
                var label = "厚生年金基金資格取得日";
                var payValue = GetDisplayText_IntDate(payEntity.ShainShaho.KoseiNenkinKikinShutokubi, koyomi);
                var jkValue = GetDisplayText_IntDate(jkEntity.Shaho.KoseiNenkinKikinShutokubi, koyomi);
                yield return new BESyncItem() { Name = label, PayDisplayText = payValue, JkDisplayText = jkValue };
            }
            // Employment insurance fields are read from ShainKoyo on the pay side but from Shaho
            // on the jk side.
            if (payEntity.ShainKoyo.KoyoHihokenshaNo != jkEntity.Shaho.KoyoHihokenshaNo) {
                var label = "雇用保険被保険者番号";
                yield return new BESyncItem() { Name = label, 
                    PayDisplayText = payEntity.ShainKoyo.KoyoHihokenshaNo, JkDisplayText = jkEntity.Shaho.KoyoHihokenshaNo };
            }
            if (payEntity.ShainKoyo.KoyoShutokubi != jkEntity.Shaho.KoyoShutokubi) {
                var label = "雇用保険資格取得日";
                var payValue = GetDisplayText_IntDate(payEntity.ShainKoyo.KoyoShutokubi, koyomi);
                var jkValue = GetDisplayText_IntDate(jkEntity.Shaho.KoyoShutokubi, koyomi);
                yield return new BESyncItem() { Name = label, PayDisplayText = payValue, JkDisplayText = jkValue };
            }
        }

        /// <summary>
        /// Compares one pay dependent with one jk family member; choosing which pair belongs
        /// together is left to the caller.
        /// </summary>
        public static IEnumerable<BESyncItem> CompareStaffFamily(BEShainFuyou payEntity, BEJPStaffFamily jkEntity, KoyomiMode koyomi)
        {
            if (payEntity == null || jkEntity == null) {
                yield break;
            }
            // FuyouNo 0 marks the spouse on the pay side, and jk marks it with Spouse 1. The flags
            // also drive the deduction check further down.
            var payIsSpouse = payEntity.FuyouNo == 0;
            var jkIsSpouse = jkEntity.Spouse == 1;
            if (payIsSpouse != jkIsSpouse) {
                var label = "配偶者";
                var payText = payIsSpouse ? "○" : "×";
                var jkText = jkIsSpouse ? "○" : "×";
                yield return new BESyncItem() { Name = label, PayDisplayText = payText, JkDisplayText = jkText };
            }

            // The pay name is one string with the surname in its first 20 characters and the given
            // name in the next 20, and each half is trimmed at the end before comparing. Example:
            // a surname padded with spaces to 20 characters, followed by the given name, yields
            // the two parts without padding.
            var seiStartIndex = 0;
            var seiLength = FuyouSeimeiSeparateLength;
            var meiStartIndex = seiStartIndex + seiLength;
            var meiLength = FuyouSeimeiSeparateLength;
            var payLastName = StringTool.GetStartSubString(payEntity.Name, FuyouSeimeiSeparateLength).TrimEnd();
            var payFirstName = StringTool.GetSubString(payEntity.Name, meiStartIndex, meiLength).TrimEnd();
            if (payLastName != jkEntity.NameLast) {
                yield return new BESyncItem() { Name = "氏名(姓)", PayDisplayText = payLastName, JkDisplayText = jkEntity.NameLast };
            }
            if (payFirstName != jkEntity.NameFirst) {
                yield return new BESyncItem() { Name = "氏名(名)", PayDisplayText = payFirstName, JkDisplayText = jkEntity.NameFirst };
            }
            if (payEntity.Birthday != jkEntity.BirthDate) {
                var payValue = GetDisplayText_IntDate(payEntity.Birthday, koyomi);
                var jkValue = GetDisplayText_IntDate(jkEntity.BirthDate, koyomi);
                yield return new BESyncItem() { Name = "生年月日", PayDisplayText = payValue, JkDisplayText = jkValue };
            }
            if (payEntity.SeiKana != jkEntity.KanaLast) {
                yield return new BESyncItem() { Name = "ﾌﾘｶﾞﾅ（姓）", PayDisplayText = payEntity.SeiKana, JkDisplayText = jkEntity.KanaLast };
            }
            if (payEntity.MeiKana != jkEntity.KanaFirst) {
                yield return new BESyncItem() { Name = "ﾌﾘｶﾞﾅ（名）", PayDisplayText = payEntity.MeiKana, JkDisplayText = jkEntity.KanaFirst };
            }
            if (payEntity.Tsuzukigara != jkEntity.RelationShort) {
                yield return new BESyncItem() { Name = "続柄", PayDisplayText = payEntity.Tsuzukigara, JkDisplayText = jkEntity.RelationShort };
            }

            // The jk gender and deduction codes are converted into the pay enums first, so each
            // row compares enum values and shows both sides with the same label function.
            var jkSeibetsu = JkIntegrationValueCopier_ToPay.GenderToFuyouSeibetsu(jkEntity.Gender);
            if (payEntity.Seibetsu != jkSeibetsu) {
                yield return new BESyncItem() { Name = "性別", 
                    PayDisplayText = GetDisplayText_FuyouSeibetsuType(payEntity.Seibetsu),
                    JkDisplayText = GetDisplayText_FuyouSeibetsuType(jkSeibetsu) };
            }
            if (payEntity.Deathday != jkEntity.DeathDate) {
                var label = "死亡年月日";
                var payValue = GetDisplayText_IntDate(payEntity.Deathday, koyomi);
                var jkValue = GetDisplayText_IntDate(jkEntity.DeathDate, koyomi);
                yield return new BESyncItem() { Name = label, PayDisplayText = payValue, JkDisplayText = jkValue };
            }
            var jkHaigushaFlg = JkIntegrationValueCopier_ToPay.ConsortDeductionToHaigushaFlg(jkEntity.ConsortDeduction);
            if (payEntity.HaigushaFlg != jkHaigushaFlg) {
                var label = "配偶者区分";
                yield return new BESyncItem() { Name = label,
                    PayDisplayText = GetDisplayText_HaigushaFlg(payEntity.HaigushaFlg),
                    JkDisplayText = GetDisplayText_HaigushaFlg(jkHaigushaFlg) };
            }
            var jkFuyouFlg = JkIntegrationValueCopier_ToPay.SupportDeductionToFuyouType(jkEntity.SupportDeduction);
            if (payEntity.FuyouFlg != jkFuyouFlg) {
                var label = "扶養区分";
                yield return new BESyncItem() { Name = label,
                    PayDisplayText = GetDisplayText_FuyouFlg(payEntity.FuyouFlg),
                    JkDisplayText = GetDisplayText_FuyouFlg(jkFuyouFlg) };
            }
            // Each side is judged with its own spouse flag: a spouse counts when its HaigushaFlg
            // is not Taishogai, and any other member counts when its FuyouFlg is not nashi.
            var payIsKoujo = (payIsSpouse && payEntity.HaigushaFlg != HaigushaType.Taishogai) ||
                             (!payIsSpouse && payEntity.FuyouFlg != FuyouType.nashi);
            var jkIsKoujo = (jkIsSpouse && jkHaigushaFlg != HaigushaType.Taishogai) ||
                            (!jkIsSpouse && jkFuyouFlg != FuyouType.nashi);
            // The disability category is only compared when at least one side counts; otherwise
            // differing ShogaiFlg values are ignored.
            if (payIsKoujo || jkIsKoujo) {
                var label = "障害者区分";
                var jkShogaiFlg = JkIntegrationValueCopier_ToPay.HandicapDeductionToShogaiType(jkEntity.HandicapDeduction);
                if (payEntity.ShogaiFlg != jkShogaiFlg) {
                    yield return new BESyncItem() { SyncItemFlags = SyncItemFlags.ShogaiType, 
                        Name = label, PayDisplayText = GetDisplayText_ShogaiFlg(payEntity.ShogaiFlg), 
                        JkDisplayText = GetDisplayText_ShogaiFlg(jkShogaiFlg) };
                }
            }
            if (payEntity.Shokugyo != jkEntity.Job) {
                var label = "職業";
                yield return new BESyncItem() { Name = label, PayDisplayText = payEntity.Shokugyo, JkDisplayText = jkEntity.Job };
            }
            if (payEntity.Bikou != jkEntity.Note) {
                var label = "備考";
                yield return new BESyncItem() { Name = label, PayDisplayText = payEntity.Bikou, JkDisplayText = jkEntity.Note };
            }
        }

        /// <summary>
        /// A new comparer is created for each call because it keeps per-employee state between its
        /// steps.
        /// </summary>
        public static List<BESyncContentReserve> CompareStaffWorkReserve(BEShainInformation payEntity, BEJPStaff jkEntity,
            List<BEShainReserve> payReserveList, KoyomiMode koyomi, BEPayIntegrationSetting setting)
        {
            return (new StaffWorkReserveComparer(koyomi, setting)).Compare(payEntity, jkEntity, payReserveList);
        }

        /// <summary>
        /// Compares work-state reserves for Shurojokyo, KyushokuJiyu and TaishokuDate. It turns the
        /// jk layoff list and work record into pay-shaped reserves and compares them per item type
        /// through CompareReserve. AdjustContentList then merges each Shurojokyo item with its
        /// partner on the same day. m_PayEntity is set in Compare, which CheckSyncOnAddMinDate
        /// relies on.
        /// </summary>
        private class StaffWorkReserveComparer : StaffReserveComparerBase
        {
            ReadOnlyCollection<ItemType> m_ItemTypeCollection;
            KoyomiMode m_KoyomiMode;
            BEShainInformation m_PayEntity;

            protected List<IntDate> AllReturnDateList { get; set; }

            public StaffWorkReserveComparer(KoyomiMode koyomi, BEPayIntegrationSetting setting)
            {
                // The order of this list fixes the order in which item types are compared and
                // their results collected.
                m_ItemTypeCollection = new ReadOnlyCollection<ItemType>(new List<ItemType>() { ItemType.Shurojokyo, ItemType.KyushokuJiyu, ItemType.TaishokuDate});
                Setting = setting;
                m_KoyomiMode = koyomi;
            }

            /// <summary>
            /// Decides whether a jk reserve on AddMinDate already matches the employee's current
            /// pay values. True turns a pay reserve on that day into UselessPay and keeps
            /// IsAddJkReserve from proposing the jk reserve.
            /// </summary>
            protected override bool CheckSyncOnAddMinDate(ItemType itemType, BEShainReserve target)
            {
                if (target == null) {
                    return false;
                }
                switch (itemType) {
                case ItemType.Shurojokyo:
                    return (Int32)m_PayEntity.Shain.Shurojokyo == target.Content;
                case ItemType.KyushokuJiyu:
                    // A reason only counts as in sync while the employee's current state is
                    // Kyushoku.
                    return m_PayEntity.Shain.Shurojokyo == Shurojokyo.Kyushoku && (Int32)m_PayEntity.Shain.KyushokuJiyu == target.Content;
                case ItemType.TaishokuDate:
                    // The retire date is held in Content as a number and cast back to IntDate for
                    // the comparison.
                    return m_PayEntity.Shain.TaishokuDate == (IntDate)target.Content;
                default:
                    throw new TormetoArgumentException("想定外のItemTypeが指定されました。");
                }
            }

            /// <summary>
            /// Builds the text used in comments: a state label with the announce day, or for
            /// TaishokuDate the retire date held in Content.
            /// </summary>
            protected override String ToPayContentText(ItemType itemType, BEShainReserve payReserve)
            {
                if (payReserve == null) {
                    return String.Empty;
                }
                switch (itemType) {
                case ItemType.Shurojokyo:
                    return String.Format("{0}：{1}", GetDisplayText_Shurojokyo((Shurojokyo)payReserve.Content), 
                                                     JkIntegrationCompareTool.GetDisplayText_IntDate(payReserve.AnnounceDay, m_KoyomiMode));
                case ItemType.KyushokuJiyu:
                    KyushokuJiyuKubun kyushokuJiyuKubun = (KyushokuJiyuKubun)payReserve.Content;
                    // RemainEmployed shows the plain Kyushoku label; any other reason is added in
                    // parentheses after it.
                    if (kyushokuJiyuKubun == KyushokuJiyuKubun.RemainEmployed) {
                        return String.Format("{0}：{1}", GetDisplayText_Shurojokyo(Shurojokyo.Kyushoku),
                                                         JkIntegrationCompareTool.GetDisplayText_IntDate(payReserve.AnnounceDay, m_KoyomiMode));
                    }
                    else {
                        return String.Format("{0}({1})：{2}", GetDisplayText_Shurojokyo(Shurojokyo.Kyushoku), 
                                                              GetDisplayText_KyushokuJiyuKubun(kyushokuJiyuKubun),
                                                              JkIntegrationCompareTool.GetDisplayText_IntDate(payReserve.AnnounceDay, m_KoyomiMode));
                    }
                case ItemType.TaishokuDate:
                    return String.Format("退職日：{0}", JkIntegrationCompareTool.GetDisplayText_IntDate((IntDate)payReserve.Content, m_KoyomiMode));
                default:
                    throw new TormetoArgumentException("想定外のItemTypeが指定されました。");
                }
            }

            /// <summary>
            /// The jk reserves built in this comparer have the same shape as pay reserves, so the
            /// pay formatter describes them.
            /// </summary>
            protected override String ToJkContentText(ItemType itemType, BEShainReserve jkReserve)
            {
                return ToPayContentText(itemType, jkReserve);
            }

            /// <summary>
            /// Runs the work comparison: pick the reference dates, build jk reserves, set
            /// AddMinDate, AddMaxDate and the date lists, compare each item type, then merge. The
            /// overridden hooks read these fields during CompareReserve, so the order of the steps
            /// matters.
            /// </summary>
            public List<BESyncContentReserve> Compare(BEShainInformation payEntity, BEJPStaff jkEntity, List<BEShainReserve> payReserveList)
            {
                m_PayEntity = payEntity;
                var payStaffChangeReserveList = payReserveList.FindAll(
                    (reserve) => { return reserve.ItemType == ItemType.Shurojokyo || reserve.ItemType == ItemType.KyushokuJiyu || reserve.ItemType == ItemType.TaishokuDate; });

                // 退職日に関連する予約追加の基準日:基準日以降の予約追加についての情報のみをユーザーに通知する。
                var staffLayoff = jkEntity.LayoffList.FirstOrDefault((layoff) => {
                    // A layoff is current when it started on or before today and either has no
                    // return date or returns after today; e.g. started yesterday, returning
                    // tomorrow.
                    return layoff.StartDate != IntDate.Empty && layoff.StartDate <= IntDate.Today &&
                           (layoff.ReturnDate == IntDate.Empty || (layoff.ReturnDate != IntDate.Empty && IntDate.Today < layoff.ReturnDate));
                });
                // With no current layoff the reference date is today; with one, it is that
                // layoff's start date.
                IntDate retireAddStandardDate = staffLayoff == null ? IntDate.Today : staffLayoff.StartDate;

                // Indexing an ILookup with a missing key yields an empty sequence, so item types
                // without pay reserves need no special case.
                var payReserveLookups = payStaffChangeReserveList.ToLookup((reserve) => { return reserve.ItemType; });

                // 退職関連以外は発令日の最小値に基づき、同期対象を絞り込む。
                // ItemType.Shurojokyo : 
                // 　(Shurojokyo = Shurojokyo.Taishoku)の予約は無視
                // ItemType.KyushokuJiyu : なし
                // ItemType.TaishokuDate : なし
                IntDate payMinDate = FindCompareMinDate(
                    payReserveLookups[ItemType.Shurojokyo].Where((reserve) => { return reserve.Content != (Int32)Shurojokyo.Taishoku; }).ToList(), retireAddStandardDate);

                // 退職関連以外の同期対象を絞り込むのに使用する基準日を、JK雇用履歴と比較する。
                // 基準日以前の比較は行わない。
                var jkStaffLayoffs = CreateStaffWorkJkReserve(payEntity, jkEntity, payMinDate, payStaffChangeReserveList);
                // These are the distinct, non-empty announce days of the built jk reserves. The
                // date picked from them for retireAddStandardDate becomes the first AddMinDate.
                List<IntDate> jkLayoffDates = jkStaffLayoffs.Where((reserve) => { return reserve.AnnounceDay != IntDate.Empty; }).Select((reserve) => { return reserve.AnnounceDay; }).Distinct().ToList();
                var jkSyncStandardDate = JkAutoIntegrationTool.FindContainsDate(jkLayoffDates, retireAddStandardDate);

                var jkStaffWorkReserveLookups = jkStaffLayoffs.ToLookup((reserve) => { return reserve.ItemType; });

                // AddMinDateの選出基準
                // (1)発令日の最小値 (Shurojokyo = Shurojokyo.Taishoku)の予約は発令日の最小値選出において無視
                // (2)退職関連以外の比較・予約追加が行なわれる基準日
                AddMinDate = jkSyncStandardDate;
                // AddMinDate is lowered when a dated pay reserve of any of the three types,
                // retirement ones included, is earlier than jkSyncStandardDate. The new value is
                // the jk day FindContainsDate picks for that earliest pay day.
                var minDateSource = payStaffChangeReserveList.Where((reserve) => { return reserve.AnnounceDay != IntDate.Empty; });
                if (minDateSource.Count() > 0) {
                    IntDate payPreciseMinData = minDateSource.Min((reserve) => { return reserve.AnnounceDay; });
                    if (payPreciseMinData < jkSyncStandardDate) {
                        AddMinDate = JkAutoIntegrationTool.FindContainsDate(jkLayoffDates, payPreciseMinData);
                    }
                }

                // AllStartDateList and AllReturnDateList feed HasEqualDayJkAllData. AddMaxDate is
                // the jk retire date, so IsAddJkReserve rejects jk reserves dated after it, and an
                // empty retire date sets no upper bound.
                AllStartDateList = jkEntity.LayoffList.Where((layoff) => { return layoff.StartDate != IntDate.Empty; }).Select((layoff) => { return layoff.StartDate; }).ToList();
                AllReturnDateList = jkEntity.LayoffList.Where((layoff) => { return layoff.ReturnDate != IntDate.Empty; }).Select((layoff) => { return layoff.ReturnDate; }).ToList();
                AddMaxDate = jkEntity.Work.RetireDate;

                var compareList = new List<BESyncContentReserve>();
                foreach (var itemType in m_ItemTypeCollection) {
                    var payReserve = payReserveLookups[itemType].ToList();
                    var jkReserve = jkStaffWorkReserveLookups[itemType].ToList();
                    compareList.AddRange(CompareReserve(itemType, payReserve, jkReserve));
                }

                // The full pay reserve list is passed, and AdjustContentList filters it to the
                // handled item types itself.
                return AdjustContentList(m_ItemTypeCollection, payReserveList, compareList);
            }

            /// <summary>
            /// Builds the jk side as pay-shaped reserves: retirement, rehire, layoff returns and
            /// starts, and a return to ippan for staff jk shows as employed. The reserves are then
            /// thinned so that one kind of change remains per day.
            /// </summary>
            private static List<BEShainReserve> CreateStaffWorkJkReserve(
                BEShainInformation payEntity, BEJPStaff jkEntity, IntDate paySyncStandardDate, List<BEShainReserve> payReserveList)
            {
                // Only layoffs starting on or after the start date FindContainsDate picks for
                // paySyncStandardDate are converted.
                IntDate jkSyncStandardDate = JkAutoIntegrationTool.FindContainsDate(
                    jkEntity.LayoffList.Where((layoff) => { return layoff.StartDate != IntDate.Empty; }).Select((layoff) => { return layoff.StartDate; }).ToList(), paySyncStandardDate);
                var jkLayoffs = jkEntity.LayoffList.Where((layoff) => {
                    return layoff.StartDate != IntDate.Empty && jkSyncStandardDate <= layoff.StartDate; }).ToList();

                var reserveList = new List<BEShainReserve>();

                // isMiddleState is true when pay already shows Taishoku and jk WorkingState is 30.
                // Layoff reserves are then skipped unless a retirement was added just below.
                Boolean isMiddleState = payEntity.Shain.Shurojokyo == Shurojokyo.Taishoku && jkEntity.Work.WorkingState == 30;
                var payRetireReserves = payReserveList.Where((reserve) => {
                    // Dated pay Shurojokyo reserves with Content 1; they are checked below against
                    // the jk entry date.
                    return reserve.AnnounceDay != IntDate.Empty && reserve.ItemType == ItemType.Shurojokyo && reserve.Content == 1; });
                Boolean isComparedRetireNow = false;
                // A jk retire date that differs from the pay retire date adds the Taishoku state
                // and the TaishokuDate pair on that day.
                if (jkEntity.Work.RetireDate != IntDate.Empty && payEntity.Shain.TaishokuDate != jkEntity.Work.RetireDate) {
                    reserveList.Add(new BEShainReserve() { ShainId = payEntity.Shain.Id,
                        AnnounceDay = jkEntity.Work.RetireDate, ItemType = ItemType.Shurojokyo, Content = (Int32)Shurojokyo.Taishoku });
                    reserveList.Add(new BEShainReserve() { ShainId = payEntity.Shain.Id, 
                        AnnounceDay = jkEntity.Work.RetireDate, ItemType = ItemType.TaishokuDate, Content = (Int32)jkEntity.Work.RetireDate });
                    isComparedRetireNow = true;
                }
                // When pay is retired with a retire date before the jk entry date, a matching pay
                // reserve dated on the entry date is answered with an ippan reserve on the same
                // day, so the comparison reports the difference.
                if (isComparedRetireNow && payEntity.Shain.Shurojokyo == Shurojokyo.Taishoku && jkEntity.Work.EnterDate != IntDate.Empty && 
                    payEntity.Shain.TaishokuDate < jkEntity.Work.EnterDate) {

                    var syncTargetReserve = payRetireReserves.FirstOrDefault((reserve) => { return reserve.AnnounceDay == jkEntity.Work.EnterDate; });
                    if (syncTargetReserve != null) {
                        var toEraseReserve = new BEShainReserve() { ShainId = payEntity.Shain.Id,
                            AnnounceDay = syncTargetReserve.AnnounceDay, ItemType = ItemType.Shurojokyo, Content = (Int32)Shurojokyo.ippan };
                        reserveList.Add(toEraseReserve);
                    }
                }

                if (!isMiddleState || isComparedRetireNow) {
                    foreach (var layoff in jkLayoffs) {
                        // A return is placed on the return date, or on the entry date when that is
                        // later; e.g. a return dated before the entry date is moved to the entry
                        // date.
                        if (layoff.ReturnDate != IntDate.Empty) {
                            IntDate returnDate = IntDate.Today;
                            if (jkEntity.Work.EnterDate <= layoff.ReturnDate) {
                                returnDate = layoff.ReturnDate;
                            }
                            else {
                                returnDate = jkEntity.Work.EnterDate;
                            }
                            reserveList.Add(new BEShainReserve()
                            {
                                ShainId = payEntity.Shain.Id,
                                AnnounceDay = returnDate,
                                ItemType = ItemType.Shurojokyo,
                                Content = (Int32)Shurojokyo.ippan
                            });
                        }
                        // A layoff start adds two reserves on the same day: the Kyushoku state and
                        // the reason converted from LayoffType.
                        if (layoff.StartDate != IntDate.Empty) {
                            reserveList.Add(new BEShainReserve()
                            {
                                ShainId = payEntity.Shain.Id,
                                AnnounceDay = layoff.StartDate,
                                ItemType = ItemType.Shurojokyo,
                                Content = (Int32)Shurojokyo.Kyushoku
                            });
                            reserveList.Add(new BEShainReserve()
                            {
                                ShainId = payEntity.Shain.Id,
                                AnnounceDay = layoff.StartDate,
                                ItemType = ItemType.KyushokuJiyu,
                                Content = (Int32)JkIntegrationValueCopier_ToPay.ToKyushokuJiyuKubun(layoff.LayoffType)
                            });
                        }
                    }
                }
                // For jk Employed or EmployedBeforeWork staff whose pay state is not ippan, an
                // ippan reserve is added on the entry date, or today if that is empty. No reserve
                // is added when one already sits on the date FindContainsDate picks for today.
                if (jkEntity.Work.WorkingState == (Int32)BEJPStaff.WorkingTypeConstant.Employed || jkEntity.Work.WorkingState == (Int32)BEJPStaff.WorkingTypeConstant.EmployedBeforeWork) {
                    if (payEntity.Shain.Shurojokyo != Shurojokyo.ippan) {
                        IntDate targetDate = JkAutoIntegrationTool.FindContainsDate(reserveList.Select((reserve) => { return reserve.AnnounceDay; }).ToList(), IntDate.Today);
                        if (!reserveList.Any((reserve) => { return reserve.AnnounceDay == targetDate; })) {
                            IntDate addReserveDate = jkEntity.Work.EnterDate == IntDate.Empty ? IntDate.Today : jkEntity.Work.EnterDate;
                            var addContent = new BEShainReserve() { ShainId = payEntity.Shain.Id, AnnounceDay = addReserveDate, ItemType = ItemType.Shurojokyo, Content = (Int32)Shurojokyo.ippan };
                            reserveList.Add(addContent);
                        }
                    }
                }

                var adjustedReserveList = new List<BEShainReserve>();
                // Per announce day, retirement reserves win and everything else on that day is
                // dropped. Without a retirement, days on or after the jk retire date are dropped.
                // Otherwise the layoff state and reason are kept together, or else only the first
                // reserve of the day remains; e.g. Kyushoku, KyushokuJiyu and ippan on one day
                // keep the first two.
                foreach (var lookupPair in reserveList.ToLookup((reserve) => { return reserve.AnnounceDay; })) {
                    var taishokuReserveList = lookupPair.Where((reserve) => {
                         return reserve.ItemType == ItemType.Shurojokyo && reserve.Content == (Int32)Shurojokyo.Taishoku || reserve.ItemType == ItemType.TaishokuDate;
                    });
                    if (taishokuReserveList.Any()) {
                        adjustedReserveList.AddRange(taishokuReserveList);
                        continue;
                    }
                    if (jkEntity.Work.RetireDate != IntDate.Empty && jkEntity.Work.RetireDate <= lookupPair.Key) {
                        continue;
                    }
                    var kyushokuReserveList = lookupPair.Where((reserve) => {
                        return reserve.ItemType == ItemType.Shurojokyo && reserve.Content == (Int32)Shurojokyo.Kyushoku || reserve.ItemType == ItemType.KyushokuJiyu;
                    });
                    if (kyushokuReserveList.Any()) {
                        adjustedReserveList.AddRange(kyushokuReserveList);
                        continue;
                    }
                    if (lookupPair.Any()) {
                        adjustedReserveList.Add(lookupPair.First());
                    }
                }

                // If retirement was not added above but a kept reserve is earlier than the jk
                // retire date, the retirement pair is appended so the later retirement still
                // appears.
                if (!jkEntity.Work.RetireDate.IsEmpty() &&
                    !isComparedRetireNow && adjustedReserveList.Any((reserve) => { return reserve.AnnounceDay < jkEntity.Work.RetireDate; })) {

                    adjustedReserveList.Add(new BEShainReserve() { ShainId = payEntity.Shain.Id, AnnounceDay = jkEntity.Work.RetireDate, ItemType = ItemType.Shurojokyo, Content = (Int32)Shurojokyo.Taishoku });
                    adjustedReserveList.Add(new BEShainReserve() { ShainId = payEntity.Shain.Id, AnnounceDay = jkEntity.Work.RetireDate, ItemType = ItemType.TaishokuDate, Content = (Int32)jkEntity.Work.RetireDate });
                    isComparedRetireNow = true;
                }

                return adjustedReserveList;
            }

            /// <summary>
            /// Merges per-type results so that a Shurojokyo item and its KyushokuJiyu or
            /// TaishokuDate partner on the same announce day become one Shurojokyo item carrying
            /// both reserves. A partner item with no Shurojokyo item on its day gets a Shurojokyo
            /// reserve built for it. Items are changed in place and added to resultList.
            /// </summary>
            private List<BESyncContentReserve> AdjustContentList(IEnumerable<ItemType> itemTypes, List<BEShainReserve> payReserveList, List<BESyncContentReserve> comparedContentList)
            {
                var resultList = new List<BESyncContentReserve>();
                var typeHash = new HashSet<ItemType>(itemTypes);
                // Original pay reserves of the handled types, grouped by announce day, used to
                // find partner reserves that must be erased along with a state change.
                var paySourceLookups = payReserveList.FindAll((reserve) => { return typeHash.Contains(reserve.ItemType); }).ToLookup((reserve) => { return reserve.AnnounceDay; });

                foreach (var group in comparedContentList.ToLookup((content) => { return content.AnnounceDay; })) {
                    // Items of one day grouped by type; only the first Shurojokyo item of the day
                    // is used.
                    var mitiyukiGroup = group.ToLookup((content) => { return content.ItemType; });

                    var shuroContent = mitiyukiGroup[ItemType.Shurojokyo].FirstOrDefault();
                    if (shuroContent != null) {
                        BESyncContentReserve kyushokuorTaishokuContent = null;
                        // The partner follows the created state: Kyushoku looks for a KyushokuJiyu
                        // item on the same day, Taishoku and any other value look for a
                        // TaishokuDate item, and ippan has no partner.
                        var createShuroReserve = shuroContent.CreateReserveList.FirstOrDefault();
                        if (createShuroReserve != null) {
                            switch ((Shurojokyo)createShuroReserve.Content) {
                            case Shurojokyo.ippan:
                                break;
                            case Shurojokyo.Kyushoku:
                                kyushokuorTaishokuContent = mitiyukiGroup[ItemType.KyushokuJiyu].FirstOrDefault((reserve) => { return reserve.AnnounceDay == createShuroReserve.AnnounceDay; });
                                break;
                            case Shurojokyo.Taishoku:
                            default:
                                ItemType kyushokuorTaishokuType = createShuroReserve.Content == (Int32)Shurojokyo.Kyushoku ? ItemType.KyushokuJiyu : ItemType.TaishokuDate;
                                kyushokuorTaishokuContent = mitiyukiGroup[kyushokuorTaishokuType].FirstOrDefault((reserve) => { return reserve.AnnounceDay == createShuroReserve.AnnounceDay; });
                                break;
                            }
                        }

                        // The erased state is handled the same way; erasing ippan needs no
                        // partner.
                        var eraseShuroReserve = shuroContent.EraseReserveList.FirstOrDefault();
                        if (eraseShuroReserve != null) {
                            switch ((Shurojokyo)eraseShuroReserve.Content) {
                            case Shurojokyo.ippan:
                                break;
                            case Shurojokyo.Kyushoku:
                            case Shurojokyo.Taishoku:
                            default:
                                BESyncContentReserve eraseKyushokuOrTaishokuContent = null;
                                var eraseItemType = eraseShuroReserve.Content == (Int32)Shurojokyo.Kyushoku ? ItemType.KyushokuJiyu : ItemType.TaishokuDate;
                                eraseKyushokuOrTaishokuContent = mitiyukiGroup[eraseItemType].FirstOrDefault((reserve) => { return reserve.AnnounceDay == eraseShuroReserve.AnnounceDay; });
                                // When there is no partner item to erase, the pay partner reserves
                                // on the item's source day are added to its erase list, except for
                                // an Erase operation that already has such reserves.
                                if (eraseKyushokuOrTaishokuContent == null) {
                                    var sourceRetireReserves = paySourceLookups[shuroContent.SourceAnnounceDay].Where((reserve) => {
                                        return reserve.ItemType == eraseItemType; }).ToList();
                                    if (shuroContent.OperationType == SyncOperationType.Erase && sourceRetireReserves.Any()) {
                                        // continue inside the switch moves on to the next day
                                        // group, so this Shurojokyo item is left out of the result
                                        // entirely.
                                        continue;
                                    }
                                    shuroContent.EraseReserveList.AddRange(sourceRetireReserves);
                                }
                                else if (kyushokuorTaishokuContent == null) {
                                    kyushokuorTaishokuContent = eraseKyushokuOrTaishokuContent;
                                    var addReserveWhenErased = kyushokuorTaishokuContent.CreateReserveList.FirstOrDefault();
                                    if (createShuroReserve == null && addReserveWhenErased != null) {
                                        var syncTarget = new BEShainReserve() { ShainId = addReserveWhenErased.ShainId, ItemType = ItemType.Shurojokyo,
                                            Content = addReserveWhenErased.ItemType == ItemType.KyushokuJiyu ? (Int32)Shurojokyo.Kyushoku : (Int32)Shurojokyo.Taishoku,
                                            AnnounceDay = addReserveWhenErased.AnnounceDay, ApplicationType = addReserveWhenErased.ApplicationType,
                                            ApplicationTime = addReserveWhenErased.ApplicationTime};
                                        kyushokuorTaishokuContent.CreateReserveList.Add(syncTarget);
                                    }
                                }
                                else if (kyushokuorTaishokuContent.ItemType != eraseKyushokuOrTaishokuContent.ItemType ||
                                    kyushokuorTaishokuContent.AnnounceDay != eraseKyushokuOrTaishokuContent.AnnounceDay) {
                                    kyushokuorTaishokuContent.EraseReserveList.AddRange(eraseKyushokuOrTaishokuContent.EraseReserveList);
                                }
                                break;
                            }
                        }

                        if (kyushokuorTaishokuContent != null) {
                            // Case: the Shurojokyo item's State is numerically 0 and the partner's
                            // is not. The partner's application fields move onto the created state
                            // reserve. The Shurojokyo item may become an undated UnknownJk erase
                            // holding the partner's erases, and the partner is relabelled as the
                            // Shurojokyo item that creates the state.
                            if ((Int32)shuroContent.State == 0 && (Int32)kyushokuorTaishokuContent.State != 0) {

                                var createReserve = kyushokuorTaishokuContent.CreateReserveList.FirstOrDefault();
                                if (createShuroReserve != null && createReserve != null) {
                                    createShuroReserve.ApplicationType = createReserve.ApplicationType;
                                    createShuroReserve.ApplicationTime = createReserve.ApplicationTime;
                                }
                                // An undated item is only added when resultList has no undated
                                // item yet.
                                if (!resultList.Any((result) => { return result.AnnounceDay == IntDate.Empty; })) {
                                    shuroContent.State = SyncReserveState.UnknownJk;
                                    shuroContent.AnnounceDay = IntDate.Empty;
                                    shuroContent.OperationType = SyncOperationType.Erase;
                                    shuroContent.Comment = Tool.GetEnumFieldText(SyncReserveState.UnknownJk);
                                    shuroContent.CreateReserveList.Clear();
                                    shuroContent.EraseReserveList.AddRange(kyushokuorTaishokuContent.EraseReserveList);
                                    resultList.Add(shuroContent);
                                }
                                kyushokuorTaishokuContent.ItemType = ItemType.Shurojokyo;
                                kyushokuorTaishokuContent.CreateReserveList.Add(createShuroReserve);
                                kyushokuorTaishokuContent.EraseReserveList.Clear();
                                resultList.Add(kyushokuorTaishokuContent);
                            }
                            else if ((Int32)shuroContent.State != 0 && (Int32)kyushokuorTaishokuContent.State == 0) {
                                var createShurochotyo = kyushokuorTaishokuContent.CreateReserveList.FirstOrDefault();
                                if (createShuroReserve != null && createShurochotyo != null) {
                                    createShurochotyo.ApplicationType = createShuroReserve.ApplicationType;
                                    createShurochotyo.ApplicationTime = createShuroReserve.ApplicationTime;
                                }
                                var shurojokyoErase = kyushokuorTaishokuContent.EraseReserveList.FirstOrDefault((erase) => { return erase.ItemType != ItemType.Shurojokyo; });
                                shuroContent.Comment = this.GetReserveContentComment(kyushokuorTaishokuContent.ItemType, shuroContent.State, shurojokyoErase, createShurochotyo);

                                if (!resultList.Any((result) => { return result.AnnounceDay == IntDate.Empty; })) {
                                    kyushokuorTaishokuContent.State = SyncReserveState.UnknownJk;
                                    kyushokuorTaishokuContent.AnnounceDay = IntDate.Empty;
                                    kyushokuorTaishokuContent.ItemType = ItemType.Shurojokyo;
                                    kyushokuorTaishokuContent.OperationType = SyncOperationType.Erase;
                                    kyushokuorTaishokuContent.Comment = this.GetReserveContentComment(kyushokuorTaishokuContent.ItemType, SyncReserveState.UnknownJk, null, null);
                                    kyushokuorTaishokuContent.CreateReserveList.Clear();

                                    // When the partner erases but the Shurojokyo item does not,
                                    // the pay Shurojokyo reserves of the matching state on the
                                    // source day are added, with KyushokuJiyu giving Kyushoku and
                                    // anything else Taishoku.
                                    if (kyushokuorTaishokuContent.EraseReserveList.Any() && !shuroContent.EraseReserveList.Any()) {
                                        var shurojokyoReserve = kyushokuorTaishokuContent.EraseReserveList.First();
                                        int targetShurojokyo = shurojokyoReserve.ItemType == ItemType.KyushokuJiyu ? (Int32)Shurojokyo.Kyushoku : (Int32)Shurojokyo.Taishoku;
                                        var eraseShurojo = paySourceLookups[shuroContent.SourceAnnounceDay].Where((reserve) => {
                                            return reserve.ItemType == ItemType.Shurojokyo && reserve.Content == targetShurojokyo; }).ToList();
                                        kyushokuorTaishokuContent.EraseReserveList.AddRange(eraseShurojo);
                                    }
                                    else {
                                        kyushokuorTaishokuContent.EraseReserveList.AddRange(shuroContent.EraseReserveList);
                                    }
                                    resultList.Add(kyushokuorTaishokuContent);
                                }
                                shuroContent.CreateReserveList.Add(createShurochotyo);
                                shuroContent.EraseReserveList.Clear();
                                resultList.Add(shuroContent);
                            }
                            else {
                                // Both states 0 or both non-zero: the partner is folded into the
                                // Shurojokyo item, which takes over the partner's comment, state
                                // and operation only when the partner is NotSync.
                                if (kyushokuorTaishokuContent.State == SyncReserveState.NotSync) {
                                    shuroContent.Comment = kyushokuorTaishokuContent.Comment;
                                    shuroContent.State = kyushokuorTaishokuContent.State;
                                    shuroContent.OperationType = kyushokuorTaishokuContent.OperationType;
                                }
                                shuroContent.CreateReserveList.AddRange(kyushokuorTaishokuContent.CreateReserveList);
                                shuroContent.EraseReserveList.AddRange(kyushokuorTaishokuContent.EraseReserveList);
                                resultList.Add(shuroContent);
                            }
                        }
                        else {
                            resultList.Add(shuroContent);
                        }
                    }
                    else {

                        // With no Shurojokyo item on this day, each partner item that creates a
                        // reserve is turned into a Shurojokyo item, and partner items without a
                        // create reserve are left out.
                        var kyushokuTaishokuContents = group.Where((content) => {
                            return content.ItemType != ItemType.Shurojokyo;
                        }).ToList();

                        foreach (var remainContent in kyushokuTaishokuContents) {
                            Shurojokyo targetShurojokyo = remainContent.ItemType == ItemType.KyushokuJiyu ? Shurojokyo.Kyushoku : Shurojokyo.Taishoku;
                            var sourceReserve = paySourceLookups[remainContent.SourceAnnounceDay].FirstOrDefault((reserve) => {
                                return reserve.ItemType == ItemType.Shurojokyo && reserve.Content == (Int32)targetShurojokyo;
                            });
                            var tajikuCreateReserve = remainContent.CreateReserveList.FirstOrDefault();
                            if (tajikuCreateReserve != null) {
                                // With no pay state reserve on the source day, a new one is built.
                                // If one exists, it is erased and a clone is created on the new
                                // day with the new application fields.
                                if (sourceReserve == null) {
                                    sourceReserve = new BEShainReserve() { ShainId = tajikuCreateReserve.ShainId, ItemType = ItemType.Shurojokyo,
                                        Content = (Int32)targetShurojokyo, AnnounceDay = tajikuCreateReserve.AnnounceDay, 
                                        ApplicationType = tajikuCreateReserve.ApplicationType, ApplicationTime = tajikuCreateReserve.ApplicationTime };
                                    remainContent.CreateReserveList.Add(sourceReserve);
                                }
                                else {
                                    remainContent.EraseReserveList.Add(sourceReserve);
                                    var targetList = sourceReserve.Clone();
                                    targetList.AnnounceDay = tajikuCreateReserve.AnnounceDay;
                                    targetList.ApplicationType = tajikuCreateReserve.ApplicationType;
                                    targetList.ApplicationTime = tajikuCreateReserve.ApplicationTime;
                                    remainContent.CreateReserveList.Add(targetList);
                                }
                                remainContent.ItemType = ItemType.Shurojokyo;
                                resultList.Add(remainContent);
                            }
                        }
                    }
                }
                return resultList;
            }

            /// <summary>
            /// Values other than the three listed give empty text.
            /// </summary>
            private static String GetDisplayText_Shurojokyo(Shurojokyo shurojokyo)
            {
                switch (shurojokyo) {
                case Shurojokyo.ippan:
                    return "在職";
                case Shurojokyo.Kyushoku:
                    return "休職";
                case Shurojokyo.Taishoku:
                    return "退職";
                default:
                    return String.Empty;
                }
            }

            private static String GetDisplayText_KyushokuJiyuKubun(KyushokuJiyuKubun kyushokuJiyuKubun)
            {
                switch (kyushokuJiyuKubun) {
                case KyushokuJiyuKubun.RemainEmployed:
                    return "休職";
                case KyushokuJiyuKubun.Kyugyo:
                    return "産前産後休業";
                case KyushokuJiyuKubun.Ryoyo:
                    return "育児休業";
                case KyushokuJiyuKubun.Nyuin:
                    return "介護休業";
                case KyushokuJiyuKubun.Sonota:
                    return "その他";
                default:
                    return String.Empty;
                }
            }

            /// <summary>
            /// Checks whether any jk layoff data shares the day of a leftover pay reserve. An ippan
            /// reserve is looked up among return dates, and every other reserve among layoff start
            /// dates. A hit makes CompareReserve report UselessPay instead of UnknownJk.
            /// </summary>
            protected override bool HasEqualDayJkAllData(BEShainReserve payReserve)
            {
                var isSyussha = payReserve.ItemType == ItemType.Shurojokyo && payReserve.Content == (Int32)Shurojokyo.ippan;
                if (!isSyussha && AllStartDateList.Any((date) => { return date == payReserve.AnnounceDay; }) ||
                    isSyussha && AllReturnDateList.Any((date) => { return date == payReserve.AnnounceDay; })) {

                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Compares department and position reserves with the main-type entries of the jk change
        /// history. One comparer handles the item types in m_ItemTypeList one after another and
        /// resets AddMinDate, m_ContentOnAddMinDate and m_JkContentDict for each type.
        /// </summary>
        private class StaffBelongReserveComparer : StaffReserveComparerBase
        {
            ReadOnlyCollection<ItemType> m_ItemTypeList;
            BECompareStaffBelongInformation m_CompareInfo;
            /// <summary>
            /// The employee's current pay BumonId or YakushokuId for the item type being compared.
            /// </summary>
            Int32 m_ContentOnAddMinDate;
            /// <summary>
            /// Raw jk id per item type and announce day, so jk texts show the jk department or post
            /// rather than the mapped pay id. It is cleared for each type, and two kept changes on
            /// the same day make Add throw ArgumentException.
            /// </summary>
            Dictionary<Tuple<ItemType, IntDate>, Int32> m_JkContentDict = new Dictionary<Tuple<ItemType, IntDate>, Int32>();

            public StaffBelongReserveComparer(List<ItemType> taretItemTypeList, BEPayIntegrationSetting setting, BECompareStaffBelongInformation compareInfo)
            {
                m_ItemTypeList = new ReadOnlyCollection<ItemType>(taretItemTypeList);
                this.Setting = setting;
                m_CompareInfo = compareInfo;
            }

            protected override bool CheckSyncOnAddMinDate(ItemType itemType, BEShainReserve target)
            {
                if (target == null) {
                    return false;
                }
                if (itemType != ItemType.Bumon && itemType != ItemType.Yakushoku) {
                    throw new TormetoArgumentException("想定外のItemTypeが指定されました。");
                }
                // In sync when the mapped jk id equals the employee's current pay id.
                return m_ContentOnAddMinDate == target.Content;
            }

            protected override String ToPayContentText(ItemType itemType, BEShainReserve payReserve)
            {
                if (payReserve == null) {
                    return String.Empty;
                }
                switch (itemType) {
                case ItemType.Bumon:
                    BEBumon payBumon = null;
                    if (!m_CompareInfo.BumonDict.TryGetValue(payReserve.Content, out payBumon)) {
                        return "未設定";
                    }
                    // The code is padded to BumonKeta for column alignment, e.g. "12" with 4
                    // digits becomes "12" followed by two spaces.
                    return String.Format("{0} {1}", payBumon.Code.PadRight(m_CompareInfo.BumonKeta), payBumon.Name);
                case ItemType.Yakushoku:
                    BEYakushoku payYakushoku = null;
                    if (!m_CompareInfo.YakushokuDict.TryGetValue(payReserve.Content, out payYakushoku)) {
                        return "未設定";
                    }
                    return String.Format("{0} {1}", payYakushoku.Code, payYakushoku.Name);
                default:
                    throw new TormetoArgumentException("想定外のItemTypeが指定されました。");
                }
            }

            protected override String ToJkContentText(ItemType itemType, BEShainReserve jkReserve)
            {
                if (jkReserve == null) {
                    return String.Empty;
                }
                switch (itemType) {
                case ItemType.Bumon:
                    // The indexer needs the entry added in CreateStaffChangeJkReserveBumon for
                    // this day; a reserve not built there throws KeyNotFoundException.
                    var jkBumonId = m_JkContentDict[Tuple.Create(itemType, jkReserve.AnnounceDay)];
                    BEJPOrg jkOrg = null;
                    // An id of -1 skips the lookup and shows the unset label.
                    if (jkBumonId != -1) {
                        m_CompareInfo.OrgDict.TryGetValue(jkBumonId, out jkOrg);
                    }
                    if (jkOrg == null) {
                        return "未設定";
                    }
                    return String.Format("{0} {1}", jkOrg.Code.PadRight(m_CompareInfo.OrgKeta), jkOrg.Name);
                case ItemType.Yakushoku:
                    var jkPostId = m_JkContentDict[Tuple.Create(itemType, jkReserve.AnnounceDay)];
                    BEMasterData jkPost = null;
                    if (jkPostId != -1) {
                        m_CompareInfo.PostDict.TryGetValue(jkPostId, out jkPost);
                    }
                    if (jkPost == null) {
                        return "未設定";
                    }
                    return String.Format("{0} {1}", jkPost.Code, jkPost.Name1);
                default:
                    throw new TormetoArgumentException("想定外のItemTypeが指定されました。");
                }
            }

            /// <summary>
            /// For each item type: keep only the changes where the value changes, find AddMinDate,
            /// drop earlier changes, build jk reserves and compare. One result list is yielded per
            /// type that has data on either side, and with checkAll false enumeration stops after
            /// the first non-empty list. Because this is an iterator, the shared fields change as
            /// each type is enumerated.
            /// </summary>
            public IEnumerable<IEnumerable<BESyncContentReserve>> Compare(BEShainInformation payEntity, BEJPStaff jkEntity, List<BEShainReserve> payReserveList, Boolean checkAll)
            {
                // 編集履歴に登録されている所属情報（部門・役職）の変更情報のうち、発令日が設定されている主務の情報をペイロールの予約対象にする。
                var shumuList = jkEntity.ChangeList.FindAll((target) => {
                    return target.AnnounceDate != IntDate.Empty && target.MainType == (Int32)BEStaffChange.MainTypeConstant.Shumu; });
                var payReserveLookups = payReserveList.ToLookup((reserve) => { return reserve.ItemType; });

                // All main-type announce days, across both item types, feed the base
                // HasEqualDayJkAllData.
                AllStartDateList = shumuList.Select((staffChange) => { return staffChange.AnnounceDate; }).ToList();

                foreach (var itemType in m_ItemTypeList) {

                    var targetStaffChangeList = FindTargetStaffChangeList(shumuList, itemType);
                    var payReserve = payReserveLookups[itemType].ToList();
                    // A type with no jk changes and no pay reserves is skipped without yielding a
                    // list.
                    if (targetStaffChangeList.Count == 0 && payReserve.Count == 0) {
                        continue;
                    }

                    // The earliest of the pay announce days and today; FindContainsDate then picks
                    // the jk announce day used as AddMinDate.
                    IntDate payMinDate = FindCompareMinDate(payReserve, IntDate.Today);
                    AddMinDate = JkAutoIntegrationTool.FindContainsDate(
                        targetStaffChangeList.Select((staffChange) => { return staffChange.AnnounceDate; }).ToList(), payMinDate);

                    // 同期対象の変更情報を、基準日以降に絞り込む
                    targetStaffChangeList.RemoveAll((staffChange) => { return staffChange.AnnounceDate < AddMinDate; });

                    var staffChangeOnAddMinDate = targetStaffChangeList.Find((staffChange) => { return staffChange.AnnounceDate == AddMinDate; });
                    if (targetStaffChangeList.Count > 0 && staffChangeOnAddMinDate == null) {

                        // 基準日と一致する変更情報がなければ、最初の変更情報の発令日を基準日とする
                        staffChangeOnAddMinDate = targetStaffChangeList.First();
                        AddMinDate = staffChangeOnAddMinDate.AnnounceDate;
                    }
                    // Read by CheckSyncOnAddMinDate during CompareReserve below.
                    m_ContentOnAddMinDate = GetShainValue(itemType, payEntity);
                    var jkBelongReserveList = CreateStaffChangeJkReserve(payEntity, itemType, targetStaffChangeList);
                    var compareResult = CompareReserve(itemType, payReserve, jkBelongReserveList);

                    var hasResult = compareResult.Any();
                    yield return compareResult;
                    if (hasResult && !checkAll) {
                        yield break;
                    }
                }
            }

            private Int32 GetShainValue(ItemType itemType, BEShainInformation payEntity)
            {
                switch (itemType) {
                case ItemType.Bumon:
                    return payEntity.Shain.BumonId;
                case ItemType.Yakushoku:
                    return payEntity.Shain.YakushokuId;
                default:
                    throw new TormetoArgumentException("想定外のItemTypeが指定されました。");
                }
            }

            /// <summary>
            /// Maps a change entry to a pay id; a null entry passes -1 to the cross lookup.
            /// </summary>
            private Int32 ToReserveContent(ItemType itemType, BEStaffChange targetStaffChange)
            {
                switch (itemType) {
                case ItemType.Bumon:
                    Int32 orgId = targetStaffChange == null ? -1 : targetStaffChange.OrgOldId;
                    return m_CompareInfo.FindCrossBumonId(orgId);
                case ItemType.Yakushoku:
                    Int32 postId = targetStaffChange == null ? -1 : targetStaffChange.PostId;
                    return m_CompareInfo.FindCrossYakushokuId(postId);
                default:
                    throw new TormetoArgumentException("想定外のItemTypeが指定されました。");
                }
            }

            /// <summary>
            /// Keeps an entry only when its value differs from the last kept one; e.g. department
            /// ids 3, 3, 5, 3 keep the first 3, the 5 and the last 3.
            /// </summary>
            private static List<BEStaffChange> FindTargetStaffChangeList(List<BEStaffChange> shumuChangeList, ItemType itemType)
            {
                var result = new List<BEStaffChange>();
                var isChange = GetFuncStaffBelongIsChange(itemType);
                foreach (var staffChange in shumuChangeList) {
                    var previously = result.LastOrDefault();
                    if (isChange(previously, staffChange)) {
                        result.Add(staffChange);
                    }
                }
                return result;
            }

            /// <summary>
            /// Dispatches to the builder for the item type, and each builder also refills
            /// m_JkContentDict.
            /// </summary>
            private List<BEShainReserve> CreateStaffChangeJkReserve(BEShainInformation payEntity, ItemType itemType, List<BEStaffChange> targetStaffChangeList)
            {
                switch (itemType) {
                case ItemType.Bumon:
                    return CreateStaffChangeJkReserveBumon(payEntity, targetStaffChangeList);
                case ItemType.Yakushoku:
                    return CreateStaffChangeJkReserveYakushoku(payEntity, targetStaffChangeList);
                default:
                    throw new TormetoArgumentException("想定外のItemTypeが指定されました。");
                }
            }

            private List<BEShainReserve> CreateStaffChangeJkReserveBumon(BEShainInformation payEntity, List<BEStaffChange> targetStaffChangeList)
            {
                var jkContentReserveList = new List<BEShainReserve>();
                m_JkContentDict.Clear();
                foreach (var staffChange in targetStaffChangeList) {
                    m_JkContentDict.Add(Tuple.Create(ItemType.Bumon, staffChange.AnnounceDate), staffChange.OrgOldId);
                    // The jk org id is translated to a pay department id, which becomes the
                    // reserve Content compared with pay reserves.
                    var sourceBumon = m_CompareInfo.FindCrossBumonId(staffChange.OrgOldId);
                    jkContentReserveList.Add(new BEShainReserve() { 
                        ShainId = payEntity.Shain.Id, AnnounceDay = staffChange.AnnounceDate, ItemType = ItemType.Bumon, Content = sourceBumon });
                }
                return jkContentReserveList;
            }

            private List<BEShainReserve> CreateStaffChangeJkReserveYakushoku(BEShainInformation payEntity, List<BEStaffChange> targetStaffChangeList)
            {
                var jkContentReserveList = new List<BEShainReserve>();
                m_JkContentDict.Clear();
                foreach (var staffChange in targetStaffChangeList) {
                    m_JkContentDict.Add(Tuple.Create(ItemType.Yakushoku, staffChange.AnnounceDate), staffChange.PostId);
                    // The post id is translated to a pay position id the same way.
                    var sourceYakushoku = m_CompareInfo.FindCrossYakushokuId(staffChange.PostId);
                    jkContentReserveList.Add(new BEShainReserve() { ShainId = payEntity.Shain.Id, AnnounceDay = staffChange.AnnounceDate, ItemType = ItemType.Yakushoku, Content = sourceYakushoku });
                }
                return jkContentReserveList;
            }

            /// <summary>
            /// Returns the change test for the item type. Its first parameter is the previously
            /// kept entry, which is null before any entry is kept and then always counts as a
            /// change.
            /// </summary>
            private static Func<BEStaffChange, BEStaffChange, Boolean> GetFuncStaffBelongIsChange(ItemType itemType)
            {
                if (itemType == ItemType.Bumon) {
                    return (later, target) => { return later == null || later.OrgOldId != target.OrgOldId; };
                }
                if (itemType == ItemType.Yakushoku) {
                    return (later, target) => { return later == null || later.PostId != target.PostId; };
                }
                return null;
            }
        }

        /// <summary>
        /// Public entry for department and position reserves; a new comparer is created per call to
        /// hold that call's state.
        /// </summary>
        public static IEnumerable<IEnumerable<BESyncContentReserve>> CompareStaffBelongReserve(List<ItemType> taretItemTypeList,
            BEShainInformation payEntity, BEJPStaff jkEntity, List<BEShainReserve> payReserveList, BECompareStaffBelongInformation compareInfo, BEPayIntegrationSetting setting, Boolean checkAll)
        {
            return (new StaffBelongReserveComparer(taretItemTypeList, setting, compareInfo)).Compare(payEntity, jkEntity, payReserveList, checkAll);
        }

        /// <summary>
        /// Compares pay-system reserves with the jk pay entries that change the pay system, for the
        /// single item type KyuyoTaikei.
        /// </summary>
        private class StaffPayReserveComparer : StaffReserveComparerBase
        {
            BECompareStaffPayInformation m_CompareInfo;
            Int32 m_ContentOnAddMinDate;
            /// <summary>
            /// jk PayItemNameId per start date, so jk texts show the jk pay item rather than the
            /// mapped pay id.
            /// </summary>
            Dictionary<IntDate, Int32> m_JkContentDict = new Dictionary<IntDate, Int32>();

            public StaffPayReserveComparer(BEPayIntegrationSetting setting, BECompareStaffPayInformation compareInfo)
            {
                this.Setting = setting;
                m_CompareInfo = compareInfo;
            }

            protected override bool CheckSyncOnAddMinDate(ItemType itemType, BEShainReserve target)
            {
                if (target == null) {
                    return false;
                }
                if (itemType != ItemType.KyuyoTaikei) {
                    throw new TormetoArgumentException("想定外のItemTypeが指定されました。");
                }
                return m_ContentOnAddMinDate == target.Content;
            }

            protected override String ToPayContentText(ItemType itemType, BEShainReserve payReserve)
            {
                if (payReserve == null) {
                    return String.Empty;
                }
                if (itemType != ItemType.KyuyoTaikei) {
                    throw new TormetoArgumentException("想定外のItemTypeが指定されました。");
                }
                BEKyuyoTaikei payKyuyoTaikei = null;
                // Content 0 shows the unset label, while a non-zero id missing from
                // KyuyoTaikeiDict shows empty text.
                if (payReserve.Content != 0 && !m_CompareInfo.KyuyoTaikeiDict.TryGetValue(payReserve.Content, out payKyuyoTaikei)) {
                    return String.Empty;
                }
                return payKyuyoTaikei == null ? "未設定" : String.Format("{0} {1}", payKyuyoTaikei.TaikeiKihon.Code, payKyuyoTaikei.TaikeiKihon.Name);
            }

            protected override String ToJkContentText(ItemType itemType, BEShainReserve jkReserve)
            {
                // Throws KeyNotFoundException when CreateStaffPayJkReserve did not register the
                // day.
                var jkPayId = m_JkContentDict[jkReserve.AnnounceDay];
                BEPayItemName jkPayItem = null;
                m_CompareInfo.PayItemNameDict.TryGetValue(jkPayId, out jkPayItem);
                return jkPayItem == null ? "未設定" : String.Format("{0} {1}", jkPayItem.Code, jkPayItem.Name);
            }

            /// <summary>
            /// Sorts both lists in place, so the caller's entities come back ordered by start date.
            /// It then picks the jk system change in force, drops earlier ones, sets AddMinDate and
            /// the pay id in force, compares, and yields one list.
            /// </summary>
            public IEnumerable<IEnumerable<BESyncContentReserve>> Compare(BEShainInformation payEntity, BEJPStaff jkEntity, List<BEShainReserve> payReserveList, Boolean checkAll)
            {
                jkEntity.PayList.Sort((a, b) => { return IntDate.Compare(a.StartDate, b.StartDate); });
                payEntity.ShainKingakuK.Sort((a, b) => { return IntDate.Compare(a.StartDate, b.StartDate); });
                var taikeiChangePayList = BEJPStaffPay.FindTaikeiChangeStaffPayList(jkEntity.PayList);
                var payReserveList2 = payReserveList.FindAll((reserve) => { return reserve.ItemType == ItemType.KyuyoTaikei; });

                IntDate payReserveMinDate = FindCompareMinDate(payReserveList2, IntDate.Today);
                IntDate jkSyncStandardDate = JkAutoIntegrationTool.FindContainsDate(
                    taikeiChangePayList.Select((target) => { return target.StartDate; }).ToList(), payReserveMinDate);
                // Earlier jk changes are dropped; the one on jkSyncStandardDate stays.
                taikeiChangePayList.RemoveAll((staffPay) => { return staffPay.StartDate < jkSyncStandardDate; });

                var staffPayOnStandardDate = taikeiChangePayList.Find((staffPay) => { return staffPay.StartDate == jkSyncStandardDate; });
                // With no jk change left, a blank entry with an empty StartDate is added, so
                // AddMinDate becomes IntDate.Empty. CompareReserve ignores that entry's reserve
                // because it has no date.
                if (staffPayOnStandardDate == null) {
                    staffPayOnStandardDate = taikeiChangePayList.FirstOrDefault();
                    if (staffPayOnStandardDate == null) {
                        staffPayOnStandardDate = new BEJPStaffPay() { StartDate = IntDate.Empty };
                        staffPayOnStandardDate.InitializeShikyuKojoList();
                        taikeiChangePayList.Add(staffPayOnStandardDate);
                        taikeiChangePayList.Sort((a, b) => { return IntDate.Compare(a.StartDate, b.StartDate); });
                    }
                }
                AddMinDate = staffPayOnStandardDate.StartDate;
                m_ContentOnAddMinDate = payEntity.Shain.KyuyoTaikeiId;

                // Every jk pay start date, not only system changes, counts for
                // HasEqualDayJkAllData.
                AllStartDateList = jkEntity.PayList.Select((target) => { return target.StartDate; }).ToList();
                var jkBelongReserveList = CreateStaffPayJkReserve(payEntity, taikeiChangePayList, m_CompareInfo);
                var compareResult = CompareReserve(ItemType.KyuyoTaikei, payReserveList2, jkBelongReserveList);

                var hasResult = compareResult.Any();
                yield return compareResult;
                if (hasResult && !checkAll) {
                    yield break;
                }
            }

            private List<BEShainReserve> CreateStaffPayJkReserve(BEShainInformation payEntity, List<BEJPStaffPay> targetStaffPayList, BECompareStaffPayInformation compareInfo)
            {
                var jkContentReserveList = new List<BEShainReserve>();
                m_JkContentDict.Clear();
                foreach (var staffPay in targetStaffPayList) {
                    // Add throws ArgumentException if two entries share a start date.
                    m_JkContentDict.Add(staffPay.StartDate, staffPay.PayItemNameId);
                    var sourceTaikei = compareInfo.FindCrossKyuyoTaikeiId(staffPay.PayItemNameId);
                    jkContentReserveList.Add(new BEShainReserve() { ShainId = payEntity.Shain.Id, AnnounceDay = staffPay.StartDate, ItemType = ItemType.KyuyoTaikei, Content = sourceTaikei });
                }
                return jkContentReserveList;
            }
        }

        /// <summary>
        /// Shared comparison of pay reserves with pay-shaped jk reserves for one item type.
        /// Subclasses set AddMinDate, AddMaxDate, AllStartDateList and Setting before calling
        /// CompareReserve, and they supply the in-sync check and both display texts.
        /// </summary>
        private abstract class StaffReserveComparerBase
        {
            /// <summary>
            /// IsAddJkReserve rejects jk reserves dated before AddMinDate. On AddMinDate itself it
            /// accepts them only when CheckSyncOnAddMinDate says they differ from the current pay
            /// value.
            /// </summary>
            protected IntDate AddMinDate { get; set; }
            /// <summary>
            /// Empty means no upper bound; otherwise IsAddJkReserve rejects later jk reserves.
            /// </summary>
            protected IntDate AddMaxDate { get; set; }
            protected List<IntDate> AllStartDateList { get; set; }
            protected BEPayIntegrationSetting Setting { get; set; }

            /// <summary>
            /// SyncReserveStateの値、発令日、変更前・変更後の値からBESyncContentReserveを作成する。
            /// </summary>
            /// <param name="state">SyncReserveState値</param>
            /// <param name="pay">ペイロールの給与変更情報</param>
            /// <param name="jk">JK統合の給与変更情報</param>
            /// <returns>比較結果。</returns>
            private BESyncContentReserve CreateReserveContent(ItemType itemType, SyncReserveState state, BEShainReserve pay, BEShainReserve jk)
            {
                // The comment is computed first and handed to the new content as Comment.
                var comment = this.GetReserveContentComment(itemType, state, pay, jk);
                return new BESyncContentReserve(state, pay, jk, this.Setting) { Comment = comment };
            }

            /// <summary>
            /// The enum field text of the state is used as a format string: NotSync and UnknownPay
            /// take the jk text, UselessPay takes the pay text, and EmptyDate and UnknownJk take no
            /// argument. Any other state gives an empty comment.
            /// </summary>
            protected String GetReserveContentComment(ItemType itemType, SyncReserveState state, BEShainReserve pay, BEShainReserve jk)
            {
                var result = String.Empty;
                switch (state) {
                case SyncReserveState.EmptyDate:
                    result = Tool.GetEnumFieldText(state);
                    break;
                case SyncReserveState.NotSync:
                case SyncReserveState.UnknownPay:
                    result = String.Format(Tool.GetEnumFieldText(state), this.ToJkContentText(itemType, jk));
                    break;
                case SyncReserveState.UselessPay:
                    result = String.Format(Tool.GetEnumFieldText(state), this.ToPayContentText(itemType, pay));
                    break;
                case SyncReserveState.UnknownJk:
                    result = Tool.GetEnumFieldText(state);
                    break;
                }
                return result;
            }

            /// <summary>
            /// Classifies the reserves in four steps. Same-day pairs become UselessPay or NotSync.
            /// An undated pay reserve may pair with a nearby jk reserve as EmptyDate. Leftover pay
            /// reserves become UselessPay or UnknownJk, and leftover jk reserves that
            /// IsAddJkReserve accepts become UnknownPay. The result is sorted by announce day.
            /// </summary>
            protected List<BESyncContentReserve> CompareReserve(ItemType itemType, List<BEShainReserve> payReserveList, List<BEShainReserve> jkReserveList)
            {
                // Pay reserves must be either all dated or all undated; a mix throws.
                var emptyDatePayReserveCount = payReserveList.Count((payReserve) => { return payReserve.AnnounceDay.IsEmpty(); });
                if (emptyDatePayReserveCount != 0 && emptyDatePayReserveCount != payReserveList.Count) {
                    throw new TormetoArgumentException("発令日が設定済みの予約と、未設定の予約が混在しています。発令日未設定の予約を削除して下さい。");
                }

                var jkReserves = jkReserveList.FindAll((reserve) => { return reserve.AnnounceDay != IntDate.Empty; });
                jkReserves.Sort((a, b) => { return IntDate.Compare(a.AnnounceDay, b.AnnounceDay); });
                // ToDictionary throws ArgumentException when two dated pay reserves share a day.
                var payReserves = payReserveList.Where((reserve) => { return reserve.AnnounceDay != IntDate.Empty; }).ToDictionary((reserve) => { return reserve.AnnounceDay; });

                var completedPayList = new List<BEShainReserve>();
                var completedJkList = new List<BEShainReserve>();
                var resultList = new List<BESyncContentReserve>();

                Action<BEShainReserve, BEShainReserve> setCompleted = (pay, jk) =>
                {
                    if (pay != null) {
                        completedPayList.Add(pay);
                    }
                    if (jk != null) {
                        completedJkList.Add(jk);
                    }
                };

                foreach (var reserve in jkReserves) {
                    BEShainReserve matchReserve = null;
                    // A same-day pair becomes UselessPay when it falls on AddMinDate and jk is
                    // already in sync, NotSync when the contents differ, and nothing when they
                    // agree. Either way both reserves are marked done.
                    if (payReserves.TryGetValue(reserve.AnnounceDay, out matchReserve)) {
                        if (reserve.AnnounceDay == this.AddMinDate && this.CheckSyncOnAddMinDate(itemType, reserve)) {
                            resultList.Add(this.CreateReserveContent(itemType, SyncReserveState.UselessPay, matchReserve, reserve));
                        }
                        else if (!Object.Equals(matchReserve.Content, reserve.Content)) {
                            resultList.Add(this.CreateReserveContent(itemType, SyncReserveState.NotSync, matchReserve, reserve));
                        }
                        setCompleted(matchReserve, reserve);
                    }
                }

                // Only the first undated pay reserve is paired here; any others fall through to
                // the leftover loop.
                var emptyDatePayReserve = payReserveList.Find((reserve) => { return reserve.AnnounceDay.IsEmpty(); });
                if (emptyDatePayReserve != null) {
                    var remainsJkList = new HashSet<IntDate>(jkReserves.Except(completedJkList).Select((jkReserve) => { return jkReserve.AnnounceDay; }));
                    var jkStartDateContainsToday = JkAutoIntegrationTool.FindContainsDate(jkReserves.Select((jkReserve) => { return jkReserve.AnnounceDay; }).ToList(), IntDate.Today);
                    // Pairing starts at the jk reserve FindContainsDate picks for today, or at the
                    // first one when that date is not found.
                    int calculatedStartingIndex = jkReserves.FindIndex((jkReserve) => { return jkReserve.AnnounceDay == jkStartDateContainsToday; });
                    if(calculatedStartingIndex < 0) {
                        calculatedStartingIndex = 0;
                    }
                    // At most two jk reserves are tried; e.g. with four jk reserves and today's
                    // pick at index 2, only indexes 2 and 3 are checked. The first unmatched one
                    // with equal Content that IsAddJkReserve accepts becomes EmptyDate.
                    for (int i = 0 ; calculatedStartingIndex < jkReserves.Count && i < 2; i++, calculatedStartingIndex++) {
                        var jkReserve = jkReserves[calculatedStartingIndex];
                        if (remainsJkList.Contains(jkReserve.AnnounceDay) && emptyDatePayReserve.Content == jkReserve.Content &&
                            this.IsAddJkReserve(itemType, jkReserve)) {
                            resultList.Add(this.CreateReserveContent(itemType, SyncReserveState.EmptyDate, emptyDatePayReserve, jkReserve));
                            setCompleted(emptyDatePayReserve, jkReserve);
                            break;
                        }
                    }
                }

                // A pay reserve with no jk partner becomes UselessPay when HasEqualDayJkAllData
                // finds jk data on its day, and UnknownJk otherwise.
                foreach (var unknown in payReserveList.Except(completedPayList)) {
                    if (this.HasEqualDayJkAllData(unknown)) {
                        resultList.Add(this.CreateReserveContent(itemType, SyncReserveState.UselessPay, unknown, null));
                    }
                    else {
                        resultList.Add(this.CreateReserveContent(itemType, SyncReserveState.UnknownJk, unknown, null));
                    }
                }

                // A leftover jk reserve becomes UnknownPay only when IsAddJkReserve accepts its
                // day.
                foreach (var jkReserve in jkReserves.Except(completedJkList)) {
                    if (this.IsAddJkReserve(itemType, jkReserve)) {
                        resultList.Add(this.CreateReserveContent(itemType, SyncReserveState.UnknownPay, null, jkReserve));
                    }
                }

                // List.Sort is not stable, so items on the same day can come out in any order.
                resultList.Sort((a, b) => { return IntDate.Compare(a.AnnounceDay, b.AnnounceDay); });
                return resultList;
            }

            /// <summary>
            /// Accepts a jk reserve when its day is not after AddMaxDate (or AddMaxDate is empty)
            /// and it is either after AddMinDate, or on AddMinDate while still differing from the
            /// current pay value. Example: with AddMinDate on day D, a reserve on D is accepted
            /// only if CheckSyncOnAddMinDate returns false.
            /// </summary>
            private Boolean IsAddJkReserve(ItemType itemType, BEShainReserve jkReserve)
            {
                if (this.AddMaxDate != IntDate.Empty && this.AddMaxDate < jkReserve.AnnounceDay) {
                    return false;
                }
                if (this.AddMinDate < jkReserve.AnnounceDay) {
                    return true;
                }
                else if (jkReserve.AnnounceDay == this.AddMinDate && !this.CheckSyncOnAddMinDate(itemType, jkReserve)) {
                    return true;
                }
                return false;
            }


            /// <summary>
            /// Returns the earliest of the pay announce days, jkTargetStartDate and today, ignoring
            /// empty dates. Today is always included, so Min never sees an empty list and the
            /// result is never later than today.
            /// </summary>
            protected static IntDate FindCompareMinDate(List<BEShainReserve> payReserveList, IntDate jkTargetStartDate)
            {
                var targetSource = new List<IntDate>(payReserveList.Select((reserve) => { return reserve.AnnounceDay; })) { jkTargetStartDate, IntDate.Today };
                targetSource.RemoveAll((date) => { return date == IntDate.Empty; });
                return targetSource.Min();
            }

            /// <summary>
            /// 指定した BEShainReserve と何かの項目でも日付が一致するJK情報が存在するかを評価する
            /// </summary>
            /// <param name="payReserve">基準になる BEShainReserve </param>
            /// <returns>基準になる BEShainReserve の日付と一致するJK情報があれば true 、なければ false 。</returns>
            protected virtual Boolean HasEqualDayJkAllData(BEShainReserve payReserve)
            {
                // AllStartDateList must be set by the subclass before CompareReserve runs, and
                // this base check looks only at start dates.
                return AllStartDateList.Any((date) => { return date == payReserve.AnnounceDay; });
            }

            protected abstract Boolean CheckSyncOnAddMinDate(ItemType itemType, BEShainReserve target);

            protected abstract String ToPayContentText(ItemType itemType, BEShainReserve payReserve);

            protected abstract String ToJkContentText(ItemType itemType, BEShainReserve jkReserve);
        }

        /// <summary>
        /// Public entry for pay-system reserves; a new comparer per call keeps AddMinDate and the
        /// per-date map from leaking between employees.
        /// </summary>
        public static IEnumerable<IEnumerable<BESyncContentReserve>> CompareStaffPayReserve(BEShainInformation payEntity, BEJPStaff jkEntity,
            List<BEShainReserve> payReserveList, BECompareStaffPayInformation compareInfo, BEPayIntegrationSetting setting, Boolean checkAll)
        {
            return (new StaffPayReserveComparer(setting, compareInfo)).Compare(payEntity, jkEntity, payReserveList, checkAll);
        }

        /// <summary>
        /// Empty dates give empty text; other dates are formatted for the koyomi with display style
        /// 7.
        /// </summary>
        private static String GetDisplayText_IntDate(IntDate targetDate, KoyomiMode koyomi)
        {
            if (targetDate == IntDate.Empty) {
                return String.Empty;
            }
            return targetDate.ToDisplayString(koyomi, (IntDateDisplayStyle)7);
        }

        /// <summary>
        /// Values other than Mikanyu and Kanyu give empty text.
        /// </summary>
        private static String GetDisplayText_Kanyu(ShahoKanyu kanyu)
        {
            switch (kanyu) {
            case ShahoKanyu.Mikanyu:
                return "未加入";
            case ShahoKanyu.Kanyu:
                return "加入";
            default:
                return String.Empty;
            }
        }

        /// <summary>
        /// Unknown has its own label; values outside the enum give empty text.
        /// </summary>
        private static String GetDisplayText_FuyouSeibetsuType(FuyouSeibetsuType fuyouSeibetsuType)
        {
            switch (fuyouSeibetsuType) {
            case FuyouSeibetsuType.Male:
                return "男";
            case FuyouSeibetsuType.Female:
                return "女";
            case FuyouSeibetsuType.Unknown:
                return "未設定";
            default:
                return String.Empty;
            }
        }

        private static String GetDisplayText_HaigushaFlg(HaigushaType haigushaFlg)
        {
            switch (haigushaFlg) {
            case HaigushaType.Shitsugyo:
                return "一般配偶者";
            case HaigushaType.Futan:
                return "老人配偶者";
            case HaigushaType.Taishogai:
                return "対象外";
            default:
                return String.Empty;
            }
        }

        /// <summary>
        /// Each listed FuyouType gets its own label, and unlisted values give empty text.
        /// </summary>
        private static String GetDisplayText_FuyouFlg(FuyouType fuyouFlg)
        {
            switch (fuyouFlg) {
            case FuyouType.nashi:
                return "対象外";
            case FuyouType.ippan:
                return "一般扶養親族";
            case FuyouType.tokutei:
                return "特定扶養親族";
            case FuyouType.dokyo:
                return "老人扶養親族（同居）";
            case FuyouType.sonota:
                return "老人扶養親族（その他）";
            case FuyouType.nensho:
                return "16歳未満";
            case FuyouType.dokusha:
                return "他の所得者が控除";
            case FuyouType.dokushotsu:
                return "従たる給与から控除";
            default:
                return String.Empty;
            }
        }

        private static String GetDisplayText_ShogaiFlg(ShogaiType shogaiFlg)
        {
            switch (shogaiFlg) {
            case ShogaiType.nashi:
                return "対象外";
            case ShogaiType.futsu:
                return "一般障害者";
            case ShogaiType.tokubetsu:
                return "特別障害者";
            case ShogaiType.dokyo:
                return "同居特別障害者";
            default:
                return String.Empty;
            }
        }
    }
}
