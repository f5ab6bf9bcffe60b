/*
 * Copies values from JK-side entities (company, position, organisation list, staff record) into
 * the matching payroll entities. CopyToBumon first turns the flat organisation list into a tree
 * level by level. It then rebuilds the department tree recursively, reusing existing departments
 * matched by old organisation ID. Finally it grafts back the departments marked out of
 * integration. CopyToStaff runs one section copier per requested master type and records that
 * section's sync ID. The two static dictionaries map JK item numbers to payroll codes, and
 * CopyToStaffPayKingakuK reads them when writing amounts.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.BusinessEntity.Shain;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 次期DBエンティティの値を次期給与のエンティティにコピーする機能を提供します。
    /// </summary>
    public static class JkIntegrationValueCopier_ToPay
    {
        #region フィールド

        /// <summary>
        /// 次期支給No → 給与支給コードDictionary
        /// </summary>
        private static readonly ReadOnlyDictionary<short, string> s_ShikyuJkNoPayCodeDict =
            new ReadOnlyDictionary<short, string>(JkAutoIntegrationTool.CreateShikyuCodeJkNoDict());

        /// <summary>
        /// 次期控除No → 給与控除コードDictionary
        /// </summary>
        private static readonly ReadOnlyDictionary<short, string> s_KojoJkNoPayCodeDict =
            new ReadOnlyDictionary<short, string>(JkAutoIntegrationTool.CreateKojoCodeJkNoDict());

        #endregion

        #region インナークラス

        /// <summary>
        /// Tree node pairing one organisation with its child nodes. ToJPOrgWithChildren builds
        /// these from the flat list, and CopyToBumonCore walks them depth-first.
        /// </summary>
        private class BEJPOrgWithChildren
        {
            public BEJPOrg Own { get; }

            /// <summary>
            /// Initialised at construction, so callers can add children or read Count without a
            /// null check.
            /// </summary>
            public List<BEJPOrgWithChildren> Children { get; } = new List<BEJPOrgWithChildren>();

            public BEJPOrgWithChildren(BEJPOrg org)
            {
                this.Own = org;
            }
        }

        #endregion


        #region CopyToKaisha

        /// <summary>
        /// 次期のJPEntityを給与のBEKaishaにコピーします。
        /// </summary>
        /// <param name="payEntity">給与システムのBEKaishaEntity。</param>
        /// <param name="jkEntity">次期DBのJPEntity。</param>
        public static void CopyToKaisha(BEKaisha payEntity, BEJPComp jkEntity)
        {
            // Plain field-by-field copy; every listed payroll field is overwritten, including with
            // empty or null values.
            payEntity.Code = jkEntity.Code;
            payEntity.Name = jkEntity.Name;
            payEntity.Kana = jkEntity.Kana;
            // Direct numeric cast: a JK value with no matching KoyomiMode member passes through as
            // an unnamed enum value instead of failing.
            payEntity.Koyomi = (KoyomiMode)jkEntity.Koyomi;
            payEntity.ZipCode = jkEntity.ZipCode;
            payEntity.Address1 = jkEntity.Address1;
            payEntity.Address2 = jkEntity.Address2;
            payEntity.Address1Kana = jkEntity.Address1Kana;
            payEntity.Address2Kana = jkEntity.Address2Kana;
            payEntity.Tel = jkEntity.Tel;
            payEntity.Fax = jkEntity.Fax;
            payEntity.EmployerSei = jkEntity.PresidentLastName;
            payEntity.EmployerMei = jkEntity.PresidentFirstName;
            payEntity.EmployerSeiKana = jkEntity.PresidentLastKana;
            payEntity.EmployerMeiKana = jkEntity.PresidentFirstKana;
            payEntity.BumonCodeKeta = jkEntity.OrgCodeLength;
            payEntity.ShainCodeKeta = jkEntity.StaffCodeLength;
            // Guid.Parse throws if the sync ID is null or not a GUID string, and the fields above
            // have already been assigned by then.
            payEntity.JPMasterSyncId = Guid.Parse(jkEntity.JPMasterSyncId);
        }

        #endregion

        #region CopyToYakushoku

        /// <summary>
        /// 次期のJPEntityを給与のBEYakushokuにコピーします。
        /// </summary>
        /// <param name="payEntity">給与システムのBEYakushokuEntity。</param>
        /// <param name="jkEntity">次期DBのJPEntity。</param>
        public static void CopyToYakushoku(BEYakushoku payEntity, BEMasterData jkEntity)
        {
            payEntity.Code = jkEntity.Code;
            // Only Name1 is carried over; the position has no other name field here.
            payEntity.Name = jkEntity.Name1;
            payEntity.JPMasterSyncId = Guid.Parse(jkEntity.JPMasterSyncId);
        }
        #endregion

        #region CopyToBumon

        /// <summary>
        /// 次期のJPEntityを給与のBEBumonにコピーします。
        /// </summary>
        /// <param name="bumonList">給与部門リスト。</param>
        /// <param name="orgList">次期組織リスト。</param>
        /// <param name="payMasterSyncList">給与取込データリスト。</param>
        /// <returns>変更された給与部門リスト(主キーはセットされません)。</returns>
        public static List<BEBumon> CopyToBumon(List<BEBumon> bumonList, List<BEJPOrg> orgList,
            List<BEJPMasterSync> payMasterSyncList)
        {
            //----- 次期給与体系ID → 給与体系IDDictionary
            var taikeiDict = payMasterSyncList.Where(masterSync =>
                 masterSync.MasterType == JPIntegrationMasterType.PayItemName
                 && masterSync.JPPairMasterIdState == JPPairMasterIdState.Pair)
                 .ToDictionary(masterSync => masterSync.PairMasterId, masterSync => masterSync.MasterId);

            // Maps organisation old IDs to existing payroll departments; CopyToBumonCore looks up
            // each org's OldId here to decide between updating a department and creating a new
            // one.
            var bumonDict = JkAutoIntegrationTool.ToDictionaryOrgIdBumon(bumonList, orgList);

            //----- 行削除されたmasterIdに紐づくペアとなっていない組織コードの次期組織ID
            var outOfIntegrationIds = payMasterSyncList.Where(masterSync =>
                 masterSync.MasterType == JPIntegrationMasterType.Org
                 && masterSync.JPPairMasterIdState == JPPairMasterIdState.OutOfIntegration)
                 .Select(masterType => masterType.MasterId);

            //----- 次期OrgWithChildrenに変換
            var orgWithChildren = JkIntegrationValueCopier_ToPay.ToJPOrgWithChildren(orgList);

            //----- コピー済み部門コレクション
            List<BEBumon> destBumonList =
                BEBumon.GetParallel(bumonList).Distinct().Where(bumon => outOfIntegrationIds.Contains(bumon.Id))
                .Select(bumon =>
                 {
                     // The kept department is cloned so the caller's bumonList is not changed. Its
                     // Children are emptied so that only the node itself is grafted back into the
                     // rebuilt tree.
                     var copied = bumon.Clone();
                     copied.Children.Clear();
                     return copied;
                 })
                .ToList();

            // A null parent makes level-1 organisations roots with ParentId 1. Only roots are in
            // the returned list; deeper levels hang off their parents' Children.
            var result = JkIntegrationValueCopier_ToPay.CopyToBumonCore(orgWithChildren, null, bumonDict,
                outOfIntegrationIds, taikeiDict);

            // Adds a department only when no entry with the same Id is already in the target list,
            // so a department is never grafted twice under one parent.
            Action<List<BEBumon>, BEBumon> addBumon = (list, bumon) =>
              {
                  if (!list.Any(copied => copied.Id == bumon.Id))
                  {
                      list.Add(bumon);
                  }
              };

            //----- 統合対象外の部門をツリーに差込む
            foreach (var destBumon in destBumonList)
            {
                // ParentId 1 is the root marker that CopyToBumonCore also assigns to level-1
                // organisations, so such departments go straight into the root list.
                if (destBumon.ParentId == 1)
                {
                    addBumon(result, destBumon);
                }
                else
                {
                    // Searches the whole rebuilt tree depth-first. If the parent is not found, the
                    // department is left out of the result. A kept department whose parent is also
                    // kept is only found if the parent came earlier in destBumonList.
                    var parentBumon = JkIntegrationValueCopier_ToPay.FindBumonParent(result, destBumon.ParentId);
                    if (parentBumon != null)
                    {
                        addBumon(parentBumon.Children, destBumon);
                    }
                }
            }

            // Primary keys of newly created departments are not set here, as the summary notes;
            // the caller must persist the tree.
            return result;
        }

        /// <summary>
        /// 次期組織階層を給与部門に変換します。
        /// </summary>
        /// <param name="orgWithList">次期組織階層。</param>
        /// <param name="parent">給与部門における親。</param>
        /// <param name="bumonDict">次期組織コードに紐づく給与部門ID Dictionary。</param>
        /// <param name="outOfIntegrationIds">行削除されたmasterIdに紐づくペアとなっていない組織コードの次期組織ID</param>
        /// <param name="taikeiDict">次期給与体系ID -> 給与体系IDDictionary。</param>
        /// <returns>変更された給与部門リスト(主キーはセットされません)。</returns>
        private static List<BEBumon> CopyToBumonCore(List<BEJPOrgWithChildren> orgWithList, BEBumon parent,
            Dictionary<int, BEBumon> bumonDict, IEnumerable<int> outOfIntegrationIds, Dictionary<int, int> taikeiDict)
        {
            // Each call returns only the departments it placed at root level. Nested calls add to
            // their parent's Children instead, so their returned lists are empty and can be
            // ignored.
            List<BEBumon> bumonList = new List<BEBumon>();
            if (orgWithList == null || orgWithList.Count <= 0)
            {
                return bumonList;
            }

            foreach (var orgWith in orgWithList)
            {
                BEBumon targetBumon = null;
                // An existing department is cloned before editing so the source list stays
                // untouched. Its children are cleared because the subtree is rebuilt from the JK
                // hierarchy below.
                if (bumonDict.TryGetValue(orgWith.Own.OldId, out targetBumon))
                {
                    targetBumon = targetBumon.Clone();
                    targetBumon.Children.Clear();

                    // Skipping here also skips the organisation's whole subtree, because the
                    // recursion further down is never reached. The department itself is grafted
                    // back later by CopyToBumon.
                    if (outOfIntegrationIds.Contains(targetBumon.Id))
                    {
                        continue;
                    }
                }
                if (targetBumon == null)
                {
                    targetBumon = new BEBumon();
                }
                targetBumon.Code = orgWith.Own.Code;
                targetBumon.Name = orgWith.Own.Name;
                targetBumon.Kana = orgWith.Own.Kana;
                targetBumon.Level = orgWith.Own.Level;
                // A fresh GUID is issued on every copy, even for an existing department, so the
                // sync ID never survives a run.
                targetBumon.JPMasterSyncId = Guid.NewGuid();
                // The indexer throws KeyNotFoundException when the organisation's PayItemNameId
                // has no paired payroll entry, so every integrated organisation must reference a
                // paired taikei.
                targetBumon.TaikeiId = taikeiDict[orgWith.Own.PayItemNameId];

                if (parent == null)
                {
                    targetBumon.ParentId = 1;
                    bumonList.Add(targetBumon);
                }
                else
                {
                    // Children point at the parent's Id. For a parent created in this run, that is
                    // whatever Id the new instance carries until it is saved.
                    targetBumon.ParentId = parent.Id;
                    // Only departments with a positive Id are deduplicated, so several new
                    // departments without stored keys can sit side by side under one parent.
                    if (targetBumon.Id > 0)
                    {
                        parent.Children.RemoveAll(bumon => bumon.Id == targetBumon.Id);
                    }
                    parent.Children.Add(targetBumon);
                }

                // Recurses depth-first with this department as parent; the recursive result list
                // is unused because nested nodes attach through parent.Children.
                if (orgWith.Children.Count > 0)
                {
                    JkIntegrationValueCopier_ToPay.CopyToBumonCore(orgWith.Children, targetBumon, bumonDict, outOfIntegrationIds, taikeiDict);
                }
            }
            return bumonList;
        }

        /// <summary>
        /// 次期組織リストを次期組織階層に変換します。
        /// </summary>
        /// <param name="orgList">次期組織リスト。</param>
        /// <returns>次期組織階層。</returns>
        private static List<BEJPOrgWithChildren> ToJPOrgWithChildren(List<BEJPOrg> orgList)
        {
            var result = new List<BEJPOrgWithChildren>();

            // Levels run upward from 1 to 10, so every parent is already in the tree when its
            // children are attached. Organisations with a Level outside 1–10 are ignored.
            for (var level = (short)1; level <= (short)10; ++level)
            {
                var orgLevelList = orgList.FindAll(org => org.Level == level);
                if (level == 1)
                {
                    result.AddRange(orgLevelList.ConvertAll(org => new BEJPOrgWithChildren(org)));
                }
                else
                {
                    // Each org is attached under the node whose OldId equals its ParentOldId. For
                    // example, level 2 org B with ParentOldId 10 goes under level 1 org A with
                    // OldId 10. If no such node exists, FindJPOrgWithChildren returns null and the
                    // Children access throws.
                    orgLevelList.ForEach(org => JkIntegrationValueCopier_ToPay.FindJPOrgWithChildren(result, org.ParentOldId).Children.Add(new BEJPOrgWithChildren(org)));
                }
            }
            return result;
        }

        /// <summary>
        /// 組織階層から oldId に紐づく組織情報を取得します。
        /// </summary>
        /// <param name="orgwithList">組織階層。</param>
        /// <param name="oldId">取得元となる oldId。</param>
        /// <returns>組織情報。対象組織がない場合は null を返します。</returns>
        private static BEJPOrgWithChildren FindJPOrgWithChildren(List<BEJPOrgWithChildren> orgwithList, int oldId)
        {
            // Checks the current level before descending, so a match nearer the roots wins over a
            // deeper one. Null is returned when nothing in the subtree matches.
            BEJPOrgWithChildren result = orgwithList.Find(org => org.Own.OldId == oldId);
            if (result != null)
            {
                return result;
            }

            foreach (var org in orgwithList)
            {
                // Depth-first: each child subtree is searched fully before the next sibling, and
                // the first hit ends the loop.
                result = JkIntegrationValueCopier_ToPay.FindJPOrgWithChildren(org.Children, oldId);
                if (result != null)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 部門リストから指定された parentId に合致する部門情報を取得します。
        /// </summary>
        /// <param name="bumonList">部門リスト。</param>
        /// <param name="parentId">部門Id。</param>
        /// <returns>見つかった部門情報。</returns>
        private static BEBumon FindBumonParent(List<BEBumon> bumonList, int parentId)
        {
            // Same search order as FindJPOrgWithChildren, but over departments by Id. It returns
            // null when no department in the tree has that Id.
            BEBumon result = bumonList.Find(bumon => bumon.Id == parentId);
            if (result != null)
            {
                return result;
            }

            foreach (var bumon in bumonList)
            {
                result = JkIntegrationValueCopier_ToPay.FindBumonParent(bumon.Children, parentId);
                if (result != null)
                {
                    break;
                }
            }
            return result;
        }
        #endregion

        #region CopyToStaff
        /// <summary>
        /// 次期のJPEntityを給与の個人情報関連のエンティティにコピーします。
        /// </summary>
        /// <param name="masterTypeList">これから統合しようとしている社員情報区分リスト。</param>
        /// <param name="payEntity">給与システムのShainInformationEntity。</param>
        /// <param name="jkEntity">次期DBのJPEntity。</param>
        public static void CopyToStaff(List<JPIntegrationMasterType> masterTypeList, BEShainInformation payEntity,
            BEJPStaff jkEntity, BEKaisha kaisya)
        {
            // Duplicates are removed so each section is copied, and its sync ID written, only once
            // per call.
            var copyMasterTypeList = masterTypeList.Distinct().ToList();
            // With no company given, the spouse-related setting defaults to enabled; otherwise it
            // is read for the company's Nendo and passed on to the family copy.
            var isGensenKojoTaishoHaigushaEnabled = kaisya == null ||
                MDHanyoKoumoku.Fuyou.GensenKojoTaishoHaigushaEnabled(kaisya.Nendo);
            // Every case follows the same pattern: copy the section, then store that section's
            // parsed sync ID under the master type. A bad ID string throws after the section's
            // values are already copied.
            copyMasterTypeList.ForEach(masterType =>
            {
                switch (masterType)
                {
                    case JPIntegrationMasterType.Staff:
                        JkIntegrationValueCopier_ToPay.CopyToStaffBasic(payEntity, jkEntity);
                        payEntity.ShainSyncIdDictionary[masterType] = Guid.Parse(jkEntity.JPMasterSyncId.JPMasterSyncId_Basic);
                        break;
                    case JPIntegrationMasterType.FaceImage:
                        JkIntegrationValueCopier_ToPay.CopyToStaffImage(payEntity, jkEntity, ShainImageType.Face);
                        payEntity.ShainSyncIdDictionary[masterType] = Guid.Parse(jkEntity.JPMasterSyncId.JPMasterSyncId_FaceImage);
                        break;
                    case JPIntegrationMasterType.StaffWork:
                        // The work section contributes only the entry date.
                        payEntity.Shain.NyushaDate = jkEntity.Work.EnterDate;
                        payEntity.ShainSyncIdDictionary[masterType] = Guid.Parse(jkEntity.JPMasterSyncId.JPMasterSyncId_Work);
                        break;
                    case JPIntegrationMasterType.StaffBelong:
                        // The belong section copies no values; only its sync ID is recorded.
                        payEntity.ShainSyncIdDictionary[masterType] = Guid.Parse(jkEntity.JPMasterSyncId.JPMasterSyncId_Belong);
                        break;
                    case JPIntegrationMasterType.StaffAddress:
                        JkIntegrationValueCopier_ToPay.CopyToStaffAddress(payEntity, jkEntity);
                        payEntity.ShainSyncIdDictionary[masterType] = Guid.Parse(jkEntity.JPMasterSyncId.JPMasterSyncId_Address);
                        break;
                    case JPIntegrationMasterType.MapImage:
                        JkIntegrationValueCopier_ToPay.CopyToStaffImage(payEntity, jkEntity, ShainImageType.Map);
                        payEntity.ShainSyncIdDictionary[masterType] = Guid.Parse(jkEntity.JPMasterSyncId.JPMasterSyncId_MapImage);
                        break;
                    case JPIntegrationMasterType.StaffPay:
                        JkIntegrationValueCopier_ToPay.CopyToStaffPayKingakuK(payEntity, jkEntity);
                        payEntity.ShainSyncIdDictionary[masterType] = Guid.Parse(jkEntity.JPMasterSyncId.JPMasterSyncId_Pay);
                        break;
                    case JPIntegrationMasterType.StaffShaho:
                        JkIntegrationValueCopier_ToPay.CopyToStaffShaho(payEntity, jkEntity);
                        payEntity.ShainSyncIdDictionary[masterType] = Guid.Parse(jkEntity.JPMasterSyncId.JPMasterSyncId_Shaho);
                        break;
                    case JPIntegrationMasterType.StaffFamily:
                        JkIntegrationValueCopier_ToPay.CopyToStaffFamily(payEntity, jkEntity, isGensenKojoTaishoHaigushaEnabled);
                        payEntity.ShainSyncIdDictionary[masterType] = Guid.Parse(jkEntity.JPMasterSyncId.JPMasterSyncId_Family);
                        break;
                    // Master types not listed here are ignored without error.
                    default: break;
                }
            });
        }

        private static void CopyToStaffBasic(BEShainInformation payEntity, BEJPStaff jkEntity)
        {
            payEntity.Shain.Code = jkEntity.Code;
            payEntity.Shain.Sei = jkEntity.Personal.LastName;
            payEntity.Shain.Mei = jkEntity.Personal.FirstName;
            payEntity.Shain.SeiKana = jkEntity.Personal.LastKana;
            payEntity.Shain.MeiKana = jkEntity.Personal.FirstKana;
            payEntity.Shain.Birthday = jkEntity.Personal.BirthDate;
            // Only 1 becomes Man; every other value, including 0 or unknown codes, becomes Woman.
            payEntity.Shain.Seibetsu = jkEntity.Personal.Gender == (short)1 ? Seibetsu.Man : Seibetsu.Woman;
            payEntity.ShainName.Kyusei = jkEntity.Personal.MaidenName;
            payEntity.ShainName.KyuseiKana = jkEntity.Personal.MaidenKana;
        }

        private static void CopyToStaffImage(BEShainInformation payEntity, BEJPStaff jkEntity, ShainImageType shainImageType)
        {
            // With no image list at all, payroll images are left as they are. This differs from an
            // image missing from the list, which deletes the payroll copy below.
            if (jkEntity.ImageList == null)
            {
                return;
            }

            if (payEntity.ShainImage == null)
            {
                payEntity.ShainImage = new List<BEShainImage>();
            }

            // Face looks up built-in type 1 on the JK side; every other image type looks up 2.
            var builtinType = shainImageType == ShainImageType.Face ? (short)1 : (short)2;

            var jkEntityImage = jkEntity.ImageList.Find(image => image.BuiltinType == builtinType);
            var payEntityShainImage = payEntity.ShainImage.Find(image => image.Type == shainImageType);

            // When the JK side has no image of this type, the first payroll image of the same type
            // is removed.
            if (jkEntityImage == null)
            {
                if (payEntityShainImage != null)
                {
                    payEntity.ShainImage.Remove(payEntityShainImage);
                }
            }
            else
            {
                // JK images and hashes are stored as strings and converted to byte arrays; a null
                // hash stays null.
                byte[] image = TORMETO.BaseFramework.StringTool.StringToByteArray(jkEntityImage.Image);
                byte[] imageHash = jkEntityImage.ImageHash == null ? null : TORMETO.BaseFramework.StringTool.StringToByteArray(jkEntityImage.ImageHash);
                if (payEntityShainImage == null)
                {
                    // New images get the staff member's Id and the requested type; an existing
                    // image keeps its identity and only has bytes and hash replaced.
                    payEntityShainImage = new BEShainImage
                    {
                        ShainId = payEntity.Id,
                        Image = image,
                        ImageHash = imageHash,
                        Type = shainImageType,
                    };
                    payEntity.ShainImage.Add(payEntityShainImage);
                }
                else
                {
                    payEntityShainImage.Image = image;
                    payEntityShainImage.ImageHash = imageHash;
                }
            }
        }

        private static void CopyToStaffAddress(BEShainInformation payEntity, BEJPStaff jkEntity)
        {
            // 有効開始日が最新の住所情報を取得
            BEJPStaffAddress staffAddress = null;
            // Picks the address with the latest MoveDate. The comparison is strict, so on a tie
            // the earliest entry in the list wins.
            jkEntity.AddressList.ForEach(target =>
            {
                if (staffAddress == null || staffAddress.MoveDate < target.MoveDate)
                {
                    staffAddress = target;
                }
            });
            // With no addresses, a blank instance is used, so all payroll address fields are
            // overwritten with a new instance's defaults rather than kept.
            if (staffAddress == null)
            {
                staffAddress = new BEJPStaffAddress();
            }

            payEntity.ShainName.YubinNo = staffAddress.ZipCode;
            payEntity.ShainName.Address1 = staffAddress.Address1;
            payEntity.ShainName.Address1Kana = staffAddress.Address1Kana;
            payEntity.ShainName.Address2 = staffAddress.Address2;
            payEntity.ShainName.Address2Kana = staffAddress.Address2Kana;
            payEntity.ShainName.Tel1 = staffAddress.Tel1;
            payEntity.ShainName.Tel2 = staffAddress.Tel2;
            payEntity.ShainName.Fax = staffAddress.Fax;
            // Only Mail1 is copied.
            payEntity.ShainName.Mail = staffAddress.Mail1;
        }

        /// <summary>
        /// 次期の金額項目を給与に合わせて変換します。
        /// </summary>
        /// <param name="jkMoney">給与項目値。</param>
        /// <returns>変換した値。</returns>
        private static decimal ConvertPayMoney(decimal jkMoney)
        {
            // The int.MinValue amount maps to 0 and any other amount passes through. For example,
            // -2147483648 becomes 0 and 1500 stays 1500.
            return jkMoney == new decimal(int.MinValue) ? 0 : jkMoney;
        }

        private static void CopyToStaffPayKingakuK(BEShainInformation payEntity, BEJPStaff sourceJkEntity)
        {
            //---------- コピー対象の金額履歴を開始日をキーにしたDictionaryに保存する
            var shainKingakuKsourceBeforePayEntityList =
                payEntity.ShainKingakuK.ToDictionary(target => target.StartDate);

            // 既存の最小開始日が未来日付の場合は本日日付とする
            var oldMinStartDate = shainKingakuKsourceBeforePayEntityList.Keys.Min();
            // Before this, ShainKingakuK is keyed by StartDate, which throws on duplicate start
            // dates, and Min throws on an empty history. A future minimum is then pulled back to
            // today.
            if (oldMinStartDate > IntDate.Today)
            {
                oldMinStartDate = IntDate.Today;
            }

            var jkPayMinStartDate = sourceJkEntity.PayList.Select(target => target.StartDate).ToList();
            // The returned date is the cutoff: JK pay rows starting before it are skipped in the
            // loop below.
            var copyTargerStaffKingakuKDate = JkAutoIntegrationTool.FindContainsDate(jkPayMinStartDate, oldMinStartDate);

            var copiedList = new List<BEShainKingakuK>();

            var staffPayList = sourceJkEntity.PayList;
            // When the JK side has no pay rows, a default row is added to the JK entity's own
            // PayList, so the caller's entity is changed too. The cutoff was already computed from
            // the empty list.
            if (staffPayList.Count == 0)
            {
                var staffPay = new BEJPStaffPay();
                staffPay.InitializeShikyuKojoList();
                staffPayList.Add(staffPay);
            }

            foreach (var staffPay in staffPayList)
            {
                // Rows before the cutoff are not copied, and the payroll rows for those dates
                // disappear because the history is replaced at the end.
                if (staffPay.StartDate < copyTargerStaffKingakuKDate)
                {
                    continue;
                }

                BEShainKingakuK copyToStaffKingakuK;
                // An existing payroll row with the same start date is updated in place, so codes
                // not written below keep their old values; otherwise a new row is started.
                if (!shainKingakuKsourceBeforePayEntityList.TryGetValue(staffPay.StartDate, out copyToStaffKingakuK))
                {
                    copyToStaffKingakuK = new BEShainKingakuK { ShainId = payEntity.Id, StartDate = staffPay.StartDate };
                }

                foreach (var shikyu in staffPay.ShikyuList)
                {
                    // Dictionary indexers throw KeyNotFoundException for a JK number missing from
                    // the static maps.
                    copyToStaffKingakuK.SetValue(s_ShikyuJkNoPayCodeDict[shikyu.No], ConvertPayMoney(shikyu.Money));
                }
                foreach (var kojo in staffPay.KojoList)
                {
                    copyToStaffKingakuK.SetValue(s_KojoJkNoPayCodeDict[kojo.No], ConvertPayMoney(kojo.Money));
                }
                foreach (var zangyoTanka in JkShikyuKojoDefine.PayZangyoTankaCodeList)
                {
                    // Overtime unit prices are written by the checklist index of each code, not by
                    // code.
                    copyToStaffKingakuK.SetZangyoTanka(MDKoumoku.GetCheckListZangyoIndex(zangyoTanka), ConvertPayMoney(staffPay.GetZangyoTankaValue(zangyoTanka)));
                }
                // ChikokuSotai and JikoByokiKekkin are written under two fixed payroll codes.
                copyToStaffKingakuK.SetValue("BC010", ConvertPayMoney(staffPay.ChikokuSotai));
                copyToStaffKingakuK.SetValue("BC011", ConvertPayMoney(staffPay.JikoByokiKekkin));

                // Rows are collected rather than added directly, so the old history stays readable
                // for lookups until the loop ends.
                copiedList.Add(copyToStaffKingakuK);
            }

            // コピー対象外の開始日の社員補給を削除する
            if (payEntity.ShainHokyu != null)
            {
                // Keeps ShainHokyu in step with the new history: any supplementary row whose start
                // date matches no copied row is dropped.
                payEntity.ShainHokyu.RemoveAll(hokyu => !copiedList.Any(kingakuK => kingakuK.StartDate == hokyu.StartDate));
            }

            // 最後にクリアして追加する
            payEntity.ShainKingakuK.Clear();
            // Reused rows are the same objects as before, so clearing first and then adding
            // copiedList keeps them and discards only uncopied dates.
            payEntity.ShainKingakuK.AddRange(copiedList);
        }

        /// <summary>
        /// 社員給与給与体系を次期側が相互参照でない給与体系にコピーします。
        /// </summary>
        /// <param name="payEntity">給与DB側エンティティ。</param>
        /// <param name="jkEntity">次期DB側エンティティ。</param>
        /// <param name="copyInfo">コピー情報。</param>
        public static void CopyToStaffPayKyuyoTaikeiForSync(BEShainInformation payEntity,
            BEJPStaff jkEntity, BECopyToStaffInformation copyInfo)
        {
            // Only the pay row whose start date is IntDate.Empty decides the taikei.
            var targetStaffPay = jkEntity.PayList.FirstOrDefault(staffPay => staffPay.StartDate == IntDate.Empty);

            if (targetStaffPay == null)
            {
                // 開始日が0埋めの社員給与がないので給与体系の項目はそのままで良い
                return;
            }

            //----- 給与体系が設定されている場合は相互参照している給与側の給与体系IDを取得する
            int payId = 0;
            // When PayItemNameId is -1 the lookup is skipped and KyuyoTaikeiId is set to 0.
            if (targetStaffPay.PayItemNameId != -1)
            {
                // Reverse lookup by value. For example, with {5→12} and PayItemNameId 12, payId
                // becomes 5. A missing value yields a default pair with Key 0, which is treated as
                // not found.
                var targetPair = copyInfo.CrossPayItemNameDict.FirstOrDefault(pair => pair.Value == targetStaffPay.PayItemNameId);
                if (targetPair.Key != 0)
                {
                    payId = targetPair.Key;
                }
                else
                {
                    throw new TORMETO.BaseFramework.TormetoArgumentException(
                        "給与体系が相互参照になっているかは事前に制約チェックを行ってください。");
                }
            }

            payEntity.Shain.KyuyoTaikeiId = payId;
            // The sync ID is written only when a row with an empty start date exists; the early
            // return above leaves it unchanged.
            payEntity.ShainSyncIdDictionary[JPIntegrationMasterType.StaffPay] = Guid.Parse(jkEntity.JPMasterSyncId.JPMasterSyncId_Pay);
        }

        private static void CopyToStaffShaho(BEShainInformation payEntity, BEJPStaff jkEntity)
        {
            // Each Kanyu code goes through ToKanyu, so anything other than 1 becomes Tekiyogai.
            payEntity.ShainShaho.KenkoHokenKanyu = ToKanyu(jkEntity.Shaho.KenkoHokenKanyu);
            payEntity.ShainShaho.KenkoHokenshoNo = jkEntity.Shaho.KenkoHokenshoNo;
            payEntity.ShainShaho.KenkoHokenShutokubi = jkEntity.Shaho.KenkoHokenShutokubi;
            payEntity.ShainShaho.KenkoHokenSoshitsubi = jkEntity.Shaho.KenkoHokenSoshitsubi;
            payEntity.ShainShaho.KoseiNenkinKanyu = ToKanyu(jkEntity.Shaho.KoseiNenkinKanyu);
            payEntity.ShainShaho.KoseiNenkinSeiriNo = jkEntity.Shaho.KoseiNenkinSeiriNo;
            // Hyphens are stripped from the number; a null value throws here, after the fields
            // above are already set.
            payEntity.ShainShaho.KisoNenkinNo = jkEntity.Shaho.KisoNenkinNo.Replace("-", string.Empty);
            payEntity.ShainShaho.KoseiNenkinShutokubi = jkEntity.Shaho.KoseiNenkinShutokubi;
            payEntity.ShainShaho.KoseiNenkinSoshitsubi = jkEntity.Shaho.KoseiNenkinSoshitsubi;
            payEntity.ShainShaho.KoseiNenkinKikinKanyu = ToKanyu(jkEntity.Shaho.KoseiNenkinKikinKanyu);
            payEntity.ShainShaho.KoseiNenkinKikinKanyuinNo = jkEntity.Shaho.KoseiNenkinKikinKanyuinNo;
            payEntity.ShainShaho.KoseiNenkinKikinShutokubi = jkEntity.Shaho.KoseiNenkinKikinShutokubi;
            payEntity.ShainKoyo.KoyoHihokenshaNo = jkEntity.Shaho.KoyoHihokenshaNo;
            payEntity.ShainKoyo.KoyoShutokubi = jkEntity.Shaho.KoyoShutokubi;
        }

        /// <summary>
        /// 次期で保存される退職事由区分を給与の退職事由区分に変換します。
        /// </summary>
        /// <param name="layoffType">退職事由区分。</param>
        /// <returns>変換した退職事由区分。</returns>
        public static KyushokuJiyuKubun ToKyushokuJiyuKubun(short layoffType)
        {
            // Codes 1–4 map to specific reasons; any other value, including 0, maps to Nashi.
            switch (layoffType)
            {
                case 1:
                    return KyushokuJiyuKubun.Hiihosha;
                case 2:
                    return KyushokuJiyuKubun.Teinen;
                case 3:
                    return KyushokuJiyuKubun.Jiiki;
                case 4:
                    return KyushokuJiyuKubun.Meiwakuyouin;
                default:
                    return KyushokuJiyuKubun.Nashi;
            }
        }

        /// <summary>
        /// 次期で保存される加入区分を給与の加入区分に変換します。
        /// </summary>
        /// <param name="jkKanyu">加入区分。</param>
        /// <returns>変換した加入区分。</returns>
        public static ShahoKanyu ToKanyu(short jkKanyu)
        {
            // Only 1 means joined; every other value maps to Tekiyogai.
            return jkKanyu == 1 ? ShahoKanyu.Kanyu : ShahoKanyu.Tekiyogai;
        }

        /// <summary>
        /// 次期の家族情報を給与の扶養情報にコピーします。
        /// </summary>
        /// <param name="payEntity">給与のエンティティ。</param>
        /// <param name="jkEntity">次期のエンティティ。</param>
        /// <param name="isGensenKojoTaishoHaigushaEnabled">源泉控除対象配偶者の設定可否。</param>
        private static void CopyToStaffFamily(BEShainInformation payEntity, BEJPStaff jkEntity, bool isGensenKojoTaishoHaigushaEnabled)
        {
            var ListCopiedFuyou = new List<BEShainFuyou>();
            // Existing dependants are keyed by the stored Name split at position 20 and trimmed,
            // plus Birthday, matching the layout written below. Two dependants with the same key
            // make ToDictionary throw.
            var dicSourceExistedFuyou = payEntity.ShainFuyou.ToDictionary(fuyou => Tuple.Create(fuyou.Name.GetStartSubString(20).TrimEnd(), fuyou.Name.GetSubString(20, 20).TrimEnd(), fuyou.Birthday));

            // Non-spouse dependants are numbered from 1 in JK list order; skipped family members
            // do not use up a number.
            var nextNo = (short)1;
            foreach (var family in jkEntity.FamilyList)
            {
                // Family members flagged not to integrate are skipped, and any matching payroll
                // dependant is dropped because the list is replaced at the end.
                if (family.PayNotIntegrationFlag == 1)
                {
                    continue;
                }

                // 初期扶養作成
                BEShainFuyou srcFuyou = null;
                BEShainFuyou dstFuyou;
                // A matched dependant is cloned so values kept by CopyFuyouKeepValue come from the
                // untouched original.
                if (dicSourceExistedFuyou.TryGetValue(Tuple.Create(family.NameLast, family.NameFirst, family.BirthDate), out srcFuyou))
                {
                    dstFuyou = srcFuyou.Clone();
                }
                else
                {
                    dstFuyou = new BEShainFuyou
                    {
                        Birthday = family.BirthDate,
                        ShainId = payEntity.Id,
                    };
                }

                // The object is listed before its fields are set; later assignments still show up
                // because the list holds the reference.
                ListCopiedFuyou.Add(dstFuyou);

                // 配偶者は0番
                dstFuyou.FuyouNo = family.Spouse == 1 ? (short)0 : nextNo++;
                // The last name is padded to 20 characters before the first name is appended. This
                // is the layout the lookup key above splits back apart.
                dstFuyou.Name = StringTool.PadRight(family.NameLast, 20, ' ') + family.NameFirst;
                dstFuyou.SeiKana = family.KanaLast;
                dstFuyou.MeiKana = family.KanaFirst;
                dstFuyou.Tsuzukigara = family.RelationShort;
                dstFuyou.Seibetsu = GenderToFuyouSeibetsu(family.Gender);
                dstFuyou.Birthday = family.BirthDate;
                dstFuyou.Deathday = family.DeathDate;
                dstFuyou.HaigushaFlg = ConsortDeductionToHaigushaFlg(family.ConsortDeduction);
                dstFuyou.FuyouFlg = SupportDeductionToFuyouType(family.SupportDeduction);
                // The handicap code is kept only for a deduction target: a spouse whose
                // HaigushaFlg is not Taishogai, or another member whose FuyouFlg is not nashi.
                // Otherwise it becomes 0, which maps to ShogaiType.nashi.
                var wkHandicap = family.Spouse == 1
                    ? dstFuyou.HaigushaFlg == HaigushaType.Taishogai ? (short)0 : family.HandicapDeduction
                    : dstFuyou.FuyouFlg == FuyouType.nashi ? (short)0 : family.HandicapDeduction;
                dstFuyou.ShogaiFlg = HandicapDeductionToShogaiType(wkHandicap);
                dstFuyou.Shokugyo = family.Job;
                dstFuyou.Bikou = family.Note;

                // Must run after the JK values are set, because what it carries over depends on
                // the new FuyouNo, FuyouFlg and HaigushaFlg.
                JkIntegrationValueCopier_ToPay.CopyFuyouKeepValue(srcFuyou, dstFuyou, isGensenKojoTaishoHaigushaEnabled);   // 給与側維持情報をセットする
            }

            // 最後にクリアして追加する
            payEntity.ShainFuyou.Clear();
            payEntity.ShainFuyou.AddRange(ListCopiedFuyou);
        }

        private static void CopyFuyouKeepValue(BEShainFuyou source, BEShainFuyou fuyou, bool isGensenKojoTaishoHaigushaEnabled)
        {
            // New dependants have no source, so their payroll-only fields keep the new instance's
            // defaults and are not cleared.
            if (source == null)
            {
                return;
            }

            //----- 給与側入力要素Blankクリア
            fuyou.Address1 = string.Empty;
            fuyou.Address2 = string.Empty;
            fuyou.Jiyu = string.Empty;
            // Amount fields are reset to -1 rather than 0, and text fields to empty.
            fuyou.ShotokuMitsumori = decimal.MinusOne;
            fuyou.HokaName = string.Empty;
            fuyou.HokaTsuzukigara = string.Empty;
            fuyou.HokaAddress = string.Empty;
            fuyou.Nonresident = false;
            fuyou.Seikei = decimal.MinusOne;
            fuyou.ShotokuChoseiKojoFlg = false;

            // 配偶者と扶養親族が入れ替わった場合は引き継がない
            var bEqualsNo = source.FuyouNo == 0;
            var aEqualsNo = fuyou.FuyouNo == 0;
            // When one side is the spouse (FuyouNo 0) and the other is not, everything stays
            // cleared.
            if (bEqualsNo != aEqualsNo)
            {
                return;
            }

            switch (fuyou.FuyouFlg)
            {
                // For a non-target: a spouse keeps a subset depending on the spouse setting and
                // HaigushaFlg; a non-spouse keeps nothing.
                case FuyouType.nashi:
                    if (fuyou.FuyouNo == 0)
                    {
                        if (isGensenKojoTaishoHaigushaEnabled)
                        {
                            fuyou.Address1 = source.Address1;
                            fuyou.ShotokuMitsumori = source.ShotokuMitsumori;
                            fuyou.Jiyu = source.Jiyu;
                            fuyou.Nonresident = source.Nonresident;
                        }
                        else if (fuyou.HaigushaFlg == HaigushaType.Shitsugyo || fuyou.HaigushaFlg == HaigushaType.Futan)
                        {
                            fuyou.Address1 = source.Address1;
                            fuyou.ShotokuMitsumori = source.ShotokuMitsumori;
                            // The reason text survives only when HaigushaFlg is unchanged from the
                            // stored dependant.
                            fuyou.Jiyu = fuyou.HaigushaFlg == source.HaigushaFlg ? source.Jiyu : string.Empty;
                            fuyou.Seikei = source.Seikei;
                            fuyou.Nonresident = source.Nonresident;
                        }
                        else
                        {
                            fuyou.Nonresident = source.Nonresident;
                        }
                    }
                    return;

                case FuyouType.ippan:
                case FuyouType.tokutei:
                case FuyouType.dokyo:
                case FuyouType.sonota:
                case FuyouType.nensho:
                    fuyou.Address1 = source.Address1;
                    fuyou.ShotokuMitsumori = source.ShotokuMitsumori;
                    // The reason text survives only when FuyouFlg is unchanged; Seikei is carried
                    // for every listed type except nensho.
                    fuyou.Jiyu = fuyou.FuyouFlg == source.FuyouFlg ? source.Jiyu : string.Empty;
                    fuyou.Nonresident = source.Nonresident;
                    if (fuyou.FuyouFlg != FuyouType.nensho)
                    {
                        fuyou.Seikei = source.Seikei;
                    }
                    return;

                // Address1 and HokaTsuzukigara are always carried. Other fields carry only when
                // the type is unchanged; ShotokuChoseiKojoFlg also carries over from dokushotsu.
                case FuyouType.dokusha:
                    fuyou.Address1 = source.Address1;
                    if (fuyou.FuyouFlg == source.FuyouFlg)
                    {
                        fuyou.Jiyu = source.Jiyu;
                        fuyou.HokaName = source.HokaName;
                        fuyou.HokaAddress = source.HokaAddress;
                        fuyou.ShotokuChoseiKojoFlg = source.ShotokuChoseiKojoFlg;
                    }
                    else if (source.FuyouFlg == FuyouType.dokushotsu)
                    {
                        fuyou.ShotokuChoseiKojoFlg = source.ShotokuChoseiKojoFlg;
                    }
                    fuyou.HokaTsuzukigara = source.HokaTsuzukigara;
                    return;

                // Mirrors dokusha but keeps no Address1 or HokaTsuzukigara. ShotokuChoseiKojoFlg
                // also carries over from dokusha. Any FuyouFlg value not listed leaves everything
                // cleared.
                case FuyouType.dokushotsu:
                    if (fuyou.FuyouFlg == source.FuyouFlg)
                    {
                        fuyou.HokaName = source.HokaName;
                        fuyou.HokaAddress = source.HokaAddress;
                        fuyou.ShotokuChoseiKojoFlg = source.ShotokuChoseiKojoFlg;
                    }
                    else if (source.FuyouFlg == FuyouType.dokusha)
                    {
                        fuyou.ShotokuChoseiKojoFlg = source.ShotokuChoseiKojoFlg;
                    }
                    return;
            }
        }

        /// <summary>
        /// 次期の性別を給与の扶養性別に変換します。
        /// </summary>
        /// <param name="genderType">次期の性別。</param>
        /// <returns>変換した給与の扶養性別。</returns>
        public static FuyouSeibetsuType GenderToFuyouSeibetsu(short genderType)
        {
            // 1 and 2 are mapped; every other value becomes Unknown.
            switch (genderType)
            {
                case 1:
                    return FuyouSeibetsuType.Male;
                case 2:
                    return FuyouSeibetsuType.Female;
            }
            return FuyouSeibetsuType.Unknown;
        }

        /// <summary>
        /// 次期の障害区分を給与の障害区分に変換します。
        /// </summary>
        /// <param name="handicapDeductionType">次期の障害区分。</param>
        /// <returns>変換した給与の障害区分。</returns>
        public static ShogaiType HandicapDeductionToShogaiType(short handicapDeductionType)
        {
            // 1–3 are mapped; every other value becomes nashi.
            switch (handicapDeductionType)
            {
                case 1:
                    return ShogaiType.futsu;
                case 2:
                    return ShogaiType.tokubetsu;
                case 3:
                    return ShogaiType.dokyo;
            }
            return ShogaiType.nashi;
        }

        /// <summary>
        /// 次期の扶養区分を給与の扶養区分に変換します。
        /// </summary>
        /// <param name="supportDeductionType">次期の扶養区分。</param>
        /// <returns>変換した給与の扶養区分。</returns>
        public static FuyouType SupportDeductionToFuyouType(short supportDeductionType)
        {
            // 1–7 are mapped one-to-one; any other value becomes nashi.
            switch (supportDeductionType)
            {
                case 1:
                    return FuyouType.ippan;
                case 2:
                    return FuyouType.tokutei;
                case 3:
                    return FuyouType.dokyo;
                case 4:
                    return FuyouType.sonota;
                case 5:
                    return FuyouType.nensho;
                case 6:
                    return FuyouType.dokusha;
                case 7:
                    return FuyouType.dokushotsu;
                default:
                    return FuyouType.nashi;
            }
        }

        /// <summary>
        /// 次期の配偶者区分を給与の配偶者フラグに変換します。
        /// </summary>
        /// <param name="consortDeductionType">次期の配偶者区分。</param>
        /// <returns>変換した給与の配偶者フラグ。</returns>
        public static HaigushaType ConsortDeductionToHaigushaFlg(short consortDeductionType)
        {
            // 1 and 2 are mapped; every other value becomes Taishogai.
            switch (consortDeductionType)
            {
                case 1:
                    return HaigushaType.Shitsugyo;
                case 2:
                    return HaigushaType.Futan;
            }
            return HaigushaType.Taishogai;
        }

        #endregion

        /// <summary>
        /// 次期の自動適用時刻区分を給与の自動適用時刻区分に変換します。
        /// </summary>
        /// <param name="jkAutoApplicationTimeType">次期の自動適用時刻区分。</param>
        /// <returns>変換した給与の自動適用時刻区分。</returns>
        public static AutoApplicationTimeType ConvertToAutoApplicationTimeType(short jkAutoApplicationTimeType)
        {
            // Unlike the other converters, an unknown value throws instead of falling back to a
            // default.
            switch (jkAutoApplicationTimeType)
            {
                case 1: return AutoApplicationTimeType.AnnounceDay;
                case 2: return AutoApplicationTimeType.AnnounceDayPlus1;
                case 3: return AutoApplicationTimeType.SpecifiedDate;
                case 4: return AutoApplicationTimeType.PayPeriodStartDay;
                default:
                    throw new TormetoArgumentException("想定していないAutoApplicationTimeTypeの値が指定されました。");
            }
        }
    }
}
