/*
 * Repairs the Pay-side and Jk-side integration master sync records and the staff reference data
 * that the comparison result shows out of step, and builds the deferred Jk master queries the
 * repair needs. RepairMasterSync strips staff data from both comparison sides and repairs staff
 * connections. It merges the resulting phantom sync records into each side's list, optionally
 * locks the entities, then loads them, stops if another user changed a pair master id, and
 * otherwise shows the sync dialog. Each GetJkMasterFunction_ method turns a master-type-to-id map
 * into a deferred controller call, or null when the map calls for none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Controls;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools.JkAutoIntegration.Controller;
using TORMETO.Pay.ClTools.JkAutoIntegration.StaffConnection;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    public partial class JPDataSyncController
    {
        private List<BEExclusiveRecord> m_LockEntities = new List<BEExclusiveRecord>();
        private readonly List<BEShainInformation> m_ShainInfoList = new List<BEShainInformation>();
        private readonly BEMasterInformation m_MasterInfo = new BEMasterInformation();
        private Dictionary<int, List<BEShainReserve>> m_ShainReserveDict = new Dictionary<int, List<BEShainReserve>>();

        /// <summary>
        /// Keyed by the pair of master type and integer id, so the same id under two master types
        /// stays as two separate entries.
        /// </summary>
        private readonly Dictionary<Tuple<JPIntegrationMasterType, int>, BEJPMasterSync> m_PayJPMasterSyncDict
            = new Dictionary<Tuple<JPIntegrationMasterType, int>, BEJPMasterSync>();

        private List<BESyncContent> m_SuccessEntityContentList = new List<BESyncContent>();

        /// <summary>
        /// One exclusive process per master type on the Pay side; the next field holds the Jk
        /// side's, kept apart so each side can be handled on its own.
        /// </summary>
        private Dictionary<JPIntegrationMasterType, BEExclusiveProcess> m_LockedPayProcessDict = new Dictionary<JPIntegrationMasterType, BEExclusiveProcess>();
        private Dictionary<JPIntegrationMasterType, BEExclusiveProcess> m_LockedJkProcessDict = new Dictionary<JPIntegrationMasterType, BEExclusiveProcess>();

        public JPDataSyncController(JkIntegrationControllerBase controller, ClientProcessInfo clientInfo)
        {
            // Both arguments are checked up front because the master queries below go through
            // m_JkIntegrationController and the error boxes take m_ClientInfo.Caption.
            if (controller == null) { throw new ArgumentNullException("controller"); }
            if (clientInfo == null) { throw new ArgumentNullException("clientInfo"); }

            m_JkIntegrationController = controller;
            m_ClientInfo = clientInfo;
        }

        /// <summary>
        /// 人事側とPaX側の連動データマスタと社員データ参考情報の状態を解消します。
        /// </summary>
        /// <param name="owner">子画面用の親ウィンドウ。</param>
        /// <param name="compareSyncResult">PaXの連動データマスタ情報と人事の連動データマスタ情報やPaXの社員データ画面で参考表示をしている
        /// 現在の連動データの比較結果。</param>
        /// <param name="isLockEntities">紐づける社員データを排他する場合には <c>true</c>、排他しない場合には <c>false</c>。</param>
        /// <returns>更新する対象の情報。</returns>
        public List<JPDataSyncUpdateInformation> RepairMasterSync(IWin32Window owner, CompareSyncResult compareSyncResult,
            bool isLockEntities)
        {
            // Only compareSyncResult is checked; owner is passed on unchecked to the dialogs and
            // permission checks.
            if (compareSyncResult == null) { throw new ArgumentNullException("compareSyncResult"); }

            var compareDataPay = compareSyncResult.PayData;
            var payNormalShainIdList = GetConnectingShainIdListInLoading(compareDataPay);
            // This return sits outside the try block, so when staff are being connected and
            // permission is refused, the method returns an empty list and none of the unlock or
            // log steps in the finally block run.
            if (payNormalShainIdList.Count > 0 && !HasPermission(owner))
            {
                return new List<JPDataSyncUpdateInformation>();
            }

            RemovePayShainDataById(compareDataPay, new HashSet<int>(payNormalShainIdList));

            var jkCompareData = compareSyncResult.JkData;
            RemoveJkShainDataOnlyJk(jkCompareData);

            StaffConnectionState staffConnectionState;
            List<BEJPMasterSync> phantomJkMasterSyncList;
            List<BEJPMasterSync> phantomPayMasterSyncList;
            // detailUpdatedInfo gathers every update result from here on, and each later return
            // hands it back.
            var detailUpdatedInfo = RepairShainConnect(owner, payNormalShainIdList, true, out phantomJkMasterSyncList,
                out phantomPayMasterSyncList, out staffConnectionState);
            RemoveSameSyncId(phantomJkMasterSyncList, phantomPayMasterSyncList);

            var idComparer = new JPMasterSyncEqualityComparer();

            // Union keeps the first sequence's element when the comparer matches two, so a phantom
            // record replaces the compared record with the same id. Phantom Jk records go into the
            // Pay list and phantom Pay records into the Jk list.
            var payJPMasterSyncList = phantomJkMasterSyncList.Union(compareDataPay.AllMasterSyncList, idComparer).ToList();
            var jkJPMasterSyncList = phantomPayMasterSyncList.Union(jkCompareData.AllMasterSyncList, idComparer).ToList();

            var isOpLogStarted = false;
            try
            {
                // Both id dictionaries are built over the master types of both sides. For example,
                // Pay holding Post and Jk holding Post and Org gives [Post, Org] for each.
                var allList = payJPMasterSyncList.Select(target => target.MasterType).Union(
                    jkJPMasterSyncList.Select(target => target.MasterType)).ToList();
                var payMasterIdDict = CreateMasterIdDict(allList, payJPMasterSyncList);
                var jkMasterIdDict = CreateMasterIdDict(allList, jkJPMasterSyncList);

                // owerForm is null when owner is not a Form, and it is passed on in that state.
                var owerForm = owner as Form;
                if (isLockEntities)
                {
                    // On failure the list gathered so far is returned unjoined, and the finally
                    // block still calls UnlockAsync because isLockEntities is true.
                    var lockResult = LockEntities(owerForm, payMasterIdDict, jkMasterIdDict);
                    if (lockResult.Status != BusinessStatus.Success)
                    {
                        JkAutoIntegrationTool.ShowBusinessErrorBox(owner, lockResult, m_ClientInfo.Caption);
                        return detailUpdatedInfo;
                    }
                }

                var loadResult = LoadEntities(owerForm, payMasterIdDict, jkMasterIdDict);
                if (loadResult.Status != BusinessStatus.Success)
                {
                    JkAutoIntegrationTool.ShowBusinessErrorBox(owner, loadResult, m_ClientInfo.Caption);
                    return detailUpdatedInfo;
                }

                // Pay records found deleted are reported as Erase before the pair-id check, so
                // they are returned even when the method stops there.
                var loadedPayMasterSyncInfo = CreateLoadedPayMasterSyncInfo(payJPMasterSyncList);

                detailUpdatedInfo.AddRange(ConvertToUpdateInfo(loadedPayMasterSyncInfo.OldDeletedList, RequestUpdateState.Erase));
                // A pair master id changed by another user ends the repair before the dialog, and
                // the affected Pay records are marked for a reload of their sync master.
                if (loadedPayMasterSyncInfo.OldPairMasterIdChangedList.Count > 0)
                {
                    detailUpdatedInfo.AddRange(ConvertToUpdateInfo(loadedPayMasterSyncInfo.OldPairMasterIdChangedList,
                        RequestUpdateState.LoadJPSyncMaster));
                    TormetoMessageBox.ShowExclamation(owner, Message.PairMasterIdChangedByOtherUser, m_ClientInfo.Caption);
                    return JPDataSyncUpdateInformation.Join(detailUpdatedInfo);
                }

                var loadedJkMasterSyncInfo = CreateLoadedJkMasterSyncInfo(jkJPMasterSyncList);
                // The Jk side stops the same way but adds no entries of its own.
                if (loadedJkMasterSyncInfo.OldPairMasterIdChangedList.Count > 0)
                {
                    TormetoMessageBox.ShowExclamation(owner, Message.PairMasterIdChangedByOtherUser, m_ClientInfo.Caption);
                    return JPDataSyncUpdateInformation.Join(detailUpdatedInfo);
                }

                SyncInfoContainer syncInfoContainer;
                List<JPDataSyncUpdateInformation> unsyncDetailUpdatedInfo;
                // The unsync entries are added whatever isTransitional returns; isTransitional
                // alone decides whether the dialog is shown.
                var isTransitional = PrepareToShowJPDataSyncDialog(owner, staffConnectionState, loadedPayMasterSyncInfo.LatestAllList,
                    loadedJkMasterSyncInfo.LatestAllList, out syncInfoContainer, out unsyncDetailUpdatedInfo);
                detailUpdatedInfo.AddRange(unsyncDetailUpdatedInfo);
                if (syncInfoContainer != null)
                {
                    detailUpdatedInfo.AddRange(ConvertToUpdateInfo(
                        // 正常なものはキャンセル扱い
                        payJPMasterSyncList.Except(
                            syncInfoContainer.SelectManyUnsyncContent().Where(target => target.PayMasterSync != null)
                                .Select(target => target.PayMasterSync), idComparer), RequestUpdateState.LoadEntity));

                }
                if (!isTransitional)
                {
                    return JPDataSyncUpdateInformation.Join(detailUpdatedInfo);
                }

                // Permission is checked a second time here, just before the dialog and the
                // operation log.
                if (!HasPermission(owner))
                {
                    return JPDataSyncUpdateInformation.Join(detailUpdatedInfo);
                }

                // The flag is set only after WriteStartOpLog returns, so WriteEndOpLog runs only
                // for a log that was started.
                WriteStartOpLog();
                isOpLogStarted = true;

                detailUpdatedInfo.AddRange(ShowJPDataSyncDialog(owner, syncInfoContainer));

                return JPDataSyncUpdateInformation.Join(detailUpdatedInfo);
            }
            finally
            {
                // For every exit from the try block this releases the entity locks, then closes
                // the operation log, then releases the program lock.
                if (isLockEntities)
                {
                    UnlockAsync();
                }

                if (isOpLogStarted)
                {
                    WriteEndOpLog();
                }

                UnlockProgramAsync(null);
            }
        }

        private Func<BusinessResult> GetJkMasterFunction_JkJPMasterSync(
            Dictionary<JPIntegrationMasterType, List<int>> idListDict)
        {
            // idListDict.Keys is read when the function is invoked, not when it is built, so keys
            // added to the dictionary in between are included.
            return () => m_JkIntegrationController.FindJPMasterSync(idListDict.Keys.ToList());
        }

        private Func<BusinessResult> GetJkMasterFunction_Comp()
        {
            return () => m_JkIntegrationController.GetComp(false);
        }

        private Func<BusinessResult> GetJkMasterFunction_Post(Dictionary<JPIntegrationMasterType, List<int>> idListDict)
        {
            // A Post key asks for all posts. Without it, the ids under Comp are passed on as
            // postIdList, and with neither key no call is made.
            if (idListDict.ContainsKey(JPIntegrationMasterType.Post))
            {
                return () => m_JkIntegrationController.FindPost();
            }

            List<int> postIdList;
            return idListDict.TryGetValue(JPIntegrationMasterType.Comp, out postIdList)
                ? () => m_JkIntegrationController.FindPost(postIdList)
                : (Func<BusinessResult>)null;
        }

        private Func<BusinessResult> GetJkMasterFunction_PayItemName(Dictionary<JPIntegrationMasterType, List<int>> idListDict)
        {
            // Org or StaffPayTaikei asks for all pay item names. Otherwise a non-empty PayItemName
            // list asks for just those ids, and an empty or missing one gives null.
            if (idListDict.ContainsKey(JPIntegrationMasterType.Org) || idListDict.ContainsKey(JPIntegrationMasterType.StaffPayTaikei))
            {
                return () => m_JkIntegrationController.FindPayItemName();
            }

            List<int> payItemNameIdList;
            return idListDict.TryGetValue(JPIntegrationMasterType.PayItemName, out payItemNameIdList)
                   && payItemNameIdList.Count > 0
                ? () => m_JkIntegrationController.FindPayItemName(payItemNameIdList)
                : (Func<BusinessResult>)null;
        }

        private Func<BusinessResult> GetJkMasterFunction_Org(Dictionary<JPIntegrationMasterType, List<int>> idListDict)
        {
            // The org query depends only on the PayItemName and Post keys, and it always fetches
            // all orgs.
            return idListDict.ContainsKey(JPIntegrationMasterType.PayItemName) || idListDict.ContainsKey(JPIntegrationMasterType.Post)
                ? () => m_JkIntegrationController.FindAllOrg()
                : (Func<BusinessResult>)null;
        }

        private Func<BusinessResult> GetJkMasterFunction_Staff(Dictionary<JPIntegrationMasterType, List<int>> idListDict)
        {
            // Only master types that IsStaffMasterType accepts contribute ids.
            var staffMasterTypeList = idListDict.Keys.Where(masterType => JkAutoIntegrationTool.IsStaffMasterType(masterType)).ToList();
            if (staffMasterTypeList.Count < 1)
            {
                return null;
            }

            // Ids are merged across staff master types, so two types holding [1, 2] and [2, 3]
            // give one request for 1, 2 and 3. Null is returned when the merged set is empty.
            var staffIdList = new HashSet<int>(staffMasterTypeList.SelectMany(masterType => idListDict[masterType]));
            if (staffIdList.Count < 1)
            {
                return null;
            }

            // ActiveMasterTypeList is read when the function runs, not when it is built.
            return () => m_JkIntegrationController.FindStaff(staffIdList.Distinct().ToList(),
                m_JkIntegrationController.ActiveMasterTypeList);
        }

        private Func<BusinessResult> GetJkMasterFunction_StaffImageHash(Dictionary<JPIntegrationMasterType, List<int>> idListDict)
        {
            var staffImageMasterTypeList = idListDict.Keys.Where(masterType => JkAutoIntegrationTool.IsStaffMasterType(masterType)).ToList();
            if (staffImageMasterTypeList.Count < 1)
            {
                return null;
            }

            var staffIdList = new HashSet<int>(staffImageMasterTypeList.SelectMany(masterType => idListDict[masterType]));
            if (staffIdList.Count < 1)
            {
                return null;
            }

            // Unlike the staff query, this passes the staff master types themselves along with the
            // merged ids.
            return () => m_JkIntegrationController.FindStaffImageHash(staffImageMasterTypeList, staffIdList.Distinct().ToList());
        }

        private Func<BusinessResult> GetJkMasterFunction_RelatedMasters(Dictionary<JPIntegrationMasterType, List<int>> idListDict)
        {
            // This never returns null, so related masters are requested for any map, even an empty
            // one.
            return () => m_JkIntegrationController.FindRelatedMasters(idListDict.Keys.ToList());
        }

        private Func<BusinessResult> GetJkMasterFunction_MasterDatas(Dictionary<JPIntegrationMasterType, List<int>> idListDict)
        {
            // StaffFamily is the only key that triggers this, and it fetches the Job and Relation
            // master data.
            return idListDict.Keys.Any(masterType => masterType == JPIntegrationMasterType.StaffFamily)
                ? () => m_JkIntegrationController.FindMasterData(new List<MasterKindDefinitionNumber>
                    {
                        MasterKindDefinitionNumber.Job, MasterKindDefinitionNumber.Relation
                    })
                : (Func<BusinessResult>)null;
        }

        private BusinessEntityResult<List<BEJPStaffImage>> FindStaffImage(
            List<JPIntegrationMasterType> masterTypeList, int jkEntityId)
        {
            // Each master type maps to a one-element list holding jkEntityId; a repeated type in
            // masterTypeList makes ToDictionary throw.
            var param = masterTypeList.ToDictionary(target => target,
                target => new List<int>
                {
                    jkEntityId
                });

            return m_JkIntegrationController.FindStaffImage(param);
        }

        private void SetStaffImageByteData(BEJPStaff staff, List<BEJPStaffImage> staffImageList)
        {
            // The lookup holds the staff's current images by BuiltinType; two current images with
            // the same BuiltinType make ToDictionary throw.
            var dict = staff.ImageList.ToDictionary(target => target.BuiltinType);
            staffImageList.ForEach(image =>
            {
                BEJPStaffImage payImage;
                // A fetched image with no matching type is added as the same object. The lookup is
                // not updated, so a second fetched image of that type is added as well.
                if (!dict.TryGetValue(image.BuiltinType, out payImage))
                {
                    staff.ImageList.Add(image);
                    return;
                }
                payImage.Image = image.Image;

                // A null or empty fetched hash leaves the existing hash in place, because
                // null?.Length compared with 0 is false, while the image bytes are always copied.
                if (image.ImageHash?.Length > 0)
                {
                    payImage.ImageHash = image.ImageHash;
                }
            });
        }
    }
}
