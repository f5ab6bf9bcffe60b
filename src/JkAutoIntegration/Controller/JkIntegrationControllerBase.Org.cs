/*
 * Keeps a local DataCache of Jk org and PayItemName data in step with remote proxies. Each
 * operation calls a proxy created by IntegrationHost, and only when the status is Success does it
 * write the returned data or lock entities into the cache. Each such write sits inside that cache
 * section's LockScope. Org work follows a lock-then-edit order: LockAllOrg stores the history
 * target, lock entity and org list, and BatchUpdateOrg, CheckReferredOrg and CopyToOrg later read
 * OrgHistory.Target.Id from it. PayItemName locks pile up in LockEntityList until an
 * UnlockPayItemName overload releases them, and create, modify and erase paths also update the
 * local master sync records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClTools.JkAutoIntegration.Interface;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.Controller
{
    public abstract partial class JkIntegrationControllerBase : IDisposable
    {
        #region 所属

        /// <summary>
        /// 所属データをロック
        /// </summary>
        public BusinessResult LockAllOrg()
        {
            // Passes isCheckExist: true, unlike LockAllOrgWithoutEntity; on a failed status the
            // proxy result is returned as is and no cache section is touched.
            OrgProxy orgProxy = IntegrationHost.CreateOrgProxy();
            var result = orgProxy.LockAll(isCheckExist: true);
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            // 成功した場合はキャッシュを更新
            this.DataCache.OrgHistory.LockScope(() =>
            {
                // Only the first history entry becomes the target whose Id later methods send to
                // the proxy, so an empty OrgHistoryList would throw here. The lock entity stored
                // next is what UnlockOrg checks and releases.
                this.DataCache.OrgHistory.Target = result.Target.OrgHistoryList[0];
                this.DataCache.OrgHistory.LockEntity = result.Target.BELock;
            });
            this.DataCache.Org.LockScope(() =>
            {
                // The cached org list is replaced wholesale rather than merged, so it matches
                // exactly what the lock call returned.
                this.DataCache.Org.TargetList.Clear();
                this.DataCache.Org.TargetList.AddRange(result.Target.JPOrgList);
            });

            // 人給連動マスター情報同期
            BusinessResult refreshJPMasterSyncResult = RefreshJPMasterSync(JPIntegrationMasterType.Org);
            // The cache is written before this refresh so that UnlockOrg can find the stored lock
            // entity. On a refresh failure the lock is released, and the refresh failure is
            // returned rather than the unlock result.
            if (refreshJPMasterSyncResult.Status != BusinessStatus.Success)
            {
                UnlockOrg();
                return refreshJPMasterSyncResult;
            }

            return result;
        }

        /// <summary>
        /// 所属データをロック
        /// エンティティを作成せずに、所属履歴を作成して所属の管理用IDを取得する
        /// </summary>
        public BusinessResult LockAllOrgWithoutEntity()
        {
            OrgProxy orgProxy = IntegrationHost.CreateOrgProxy();
            // With isCheckExist: false only the lock entity is cached. OrgHistory.Target, the org
            // list and master sync are left untouched, so methods that read OrgHistory.Target.Id
            // still rely on an earlier LockAllOrg.
            var result = orgProxy.LockAll(isCheckExist: false);
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            // 成功した場合はキャッシュを更新
            this.DataCache.OrgHistory.LockScope(() =>
            {
                this.DataCache.OrgHistory.LockEntity = result.Target.BELock;
            });

            return result;
        }

        /// <summary>
        /// 所属データのロック解除
        /// ロックに成功している場合のみ実行される
        /// </summary>
        public BusinessResult UnlockOrg()
        {
            // A null lock entity means no org lock is held, so a new BusinessResult is returned
            // without calling the proxy.
            if (this.DataCache.OrgHistory.LockEntity == null)
            {
                return new BusinessResult();
            }

            BusinessResult result = IntegrationHost.CreateOrgProxy().Unlock(this.DataCache.OrgHistory.LockEntity);
            // On failure the lock entity stays in the cache, so a later call can try the release
            // again.
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            this.DataCache.OrgHistory.LockScope(() =>
            {
                this.DataCache.OrgHistory.LockEntity = null;
            });

            return result;
        }

        /// <summary>
        /// Jkの所属データを一括更新
        /// </summary>
        public BusinessEntityResult<List<BEJPOrg>> BatchUpdateOrg(List<BEBumon> updateBumonList, List<BEJPMasterSync> payMasterSyncList)
        {
            // Converts the bumon list against the cached org list and the history target Id, then
            // passes the result to the other overload. LockAllOrg must have set OrgHistory.Target
            // first.
            List<BEJPOrg> updateJPOrgList = JkIntegrationValueCopier_ToJk.CopyToJPOrg(updateBumonList, this.DataCache.Org.TargetList, payMasterSyncList, this.DataCache.OrgHistory.Target.Id);
            return BatchUpdateOrg(updateJPOrgList);
        }

        /// <summary>
        /// Jkの所属データを一括更新
        /// </summary>
        public BusinessEntityResult<List<BEJPOrg>> BatchUpdateOrg(List<BEJPOrg> jpOrgList)
        {
            // 新規作成の場合人給連動ID発行
            jpOrgList.ForEach(target =>
            {
                // A positive TempId marks a row to be created; only those rows get a fresh GUID
                // string as JPMasterSyncId, and existing rows keep theirs. These same objects are
                // read again below when SyncId is set.
                if (target.TempId > 0)
                {
                    target.JPMasterSyncId = Guid.NewGuid().ToString();
                }
            });

            OrgProxy orgProxy = IntegrationHost.CreateOrgProxy();
            // The batch is sent for the cached history target; on success the returned list
            // replaces the whole cached org list.
            var result = orgProxy.BatchUpdate(jpOrgList, this.DataCache.OrgHistory.Target.Id);
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            // 成功した場合はキャッシュを更新
            this.DataCache.Org.LockScope(() =>
            {
                this.DataCache.Org.TargetList.Clear();
                this.DataCache.Org.TargetList.AddRange(result.Target);
            });

            // Inside one LockScope the org master sync records are rebuilt from result.Target.
            // Both lookup maps are built before RemoveAll drops every Org record, so the old
            // records stay reachable. OldId values above zero in jpOrgList, and MasterId values
            // among Org records, must each be unique, since ToDictionary throws on a duplicate
            // key. Org records whose MasterId matches no returned item's OldId are not added back.
            this.DataCache.JPMasterSync.LockScope(() =>
            {
                // 更新した所属のOldId
                Dictionary<int, BEJPOrg> oldIdMap = jpOrgList.Where(org => org.OldId > 0).ToDictionary(org => org.OldId);

                // 既存の所属MasterSyncを取得
                Dictionary<int, BEJPMasterSync> jkOrgMasterSyncMap = DataCache.JPMasterSync.TargetList
                    .Where(target => target.MasterType == JPIntegrationMasterType.Org)
                    .ToDictionary(target => target.MasterId);

                // 所属マスター連動情報を削除
                this.DataCache.JPMasterSync.TargetList.RemoveAll(target => target.MasterType == JPIntegrationMasterType.Org);

                // 更新した所属に合わせてMasterSyncを更新
                foreach (var item in result.Target)
                {
                    // Example: with an existing record for MasterId 5 and a returned item with
                    // OldId 5, that record is reused. A returned item with OldId 9 and no record
                    // gets a new one with MasterId 9, and no SyncId is set for it here.
                    BEJPMasterSync jpMasterSync;
                    if (!jkOrgMasterSyncMap.TryGetValue(item.OldId, out jpMasterSync))
                    {
                        // 既存の同期情報が取得できなかった場合はOldIDから新規作成する
                        jpMasterSync = new BEJPMasterSync()
                        {
                            MasterType = JPIntegrationMasterType.Org,
                            MasterId = item.OldId,
                        };
                    }
                    else
                    {
                        // 既存のレコードを更新

                        // Jkが発行した連動IDを更新
                        BEJPOrg jpOrg;
                        // A reused record's SyncId changes only when a sent row had the same
                        // OldId; that row's JPMasterSyncId string is converted with ConvertToGuid.
                        if (oldIdMap.TryGetValue(item.OldId, out jpOrg))
                        {
                            jpMasterSync.SyncId = ConvertToGuid(jpOrg.JPMasterSyncId);
                        }
                    }

                    // Each returned item adds exactly one record, reused or new.
                    DataCache.JPMasterSync.TargetList.Add(jpMasterSync);
                }
            });

            return result;
        }

        /// <summary>
        /// 所属が参照されているか確認する
        /// </summary>
        public BusinessEntityResult<BEReferredInfo> CheckReferredOrg(List<int> pairMasterIdList)
        {
            // Ids are checked one at a time against the cached history target. The loop stops at
            // the first Error status or the first result whose Target reports ExistReferred.
            OrgProxy orgProxy = IntegrationHost.CreateOrgProxy();
            foreach (int pairMasterId in pairMasterIdList)
            {
                var checkResult = orgProxy.CheckReferred(pairMasterId, this.DataCache.OrgHistory.Target.Id);

                // エラーの場合は処理中断
                if (checkResult.Status == BusinessStatus.Error)
                {
                    // Only Error stops the loop here; any other non-Success status goes on to the
                    // referred check.
                    return checkResult;
                }
                // 参照されている場合は中断
                if (checkResult.Target != null && checkResult.Target.ExistReferred)
                {
                    return checkResult;
                }
            }

            // Reached when no Id is referred, including an empty list. The result carries a fresh
            // BEReferredInfo with ReferredEntityType "Section" and its other members at their
            // defaults.
            return new BusinessEntityResult<BEReferredInfo>()
            {
                Target = new BEReferredInfo() { ReferredEntityType = "Section" }
            };
        }

        /// <summary>
        /// 所属のMasterIDのディクショナリを取得する
        /// </summary>
        public Dictionary<int, int> GetMasterIdDictionaryOrg(List<BEBumon> sourceBumonList)
        {
            // Links each source bumon to a cached Jk org through the shared tool.
            var orgDict = JkAutoIntegrationTool.ToDictionaryBumonIdJPOrg(sourceBumonList, this.DataCache.Org.TargetList);

            BEJPOrg org = null;
            // Maps each bumon Id to its org's OldId, or to 0 when no org was found or the org is
            // null. Example: bumon 3 linked to an org with OldId 12 gives 3→12, and an unlinked
            // bumon 4 gives 4→0. Duplicate bumon Ids would make ToDictionary throw. Each
            // TryGetValue call resets the shared org variable.
            var dict = sourceBumonList.ToDictionary(
                bumon => bumon.Id,
                bumon => orgDict.TryGetValue(bumon.Id, out org) && org != null ? org.OldId : 0);

            return dict;
        }

        /// <summary>
        /// 所属の同期情報作成クラスを初期化する
        /// </summary>
        public OrgSyncInfoCreator CreateSyncInfoCreatorOrg(List<BEJPMasterSync> payMasterSyncList, BEMasterInformation masterInfo)
        {
            // Hands the creator the caller's sync list, the cached JPMasterSync list, the master
            // info and the cache itself.
            return new OrgSyncInfoCreator(payMasterSyncList, DataCache.JPMasterSync.TargetList, masterInfo, this.DataCache);
        }

        /// <summary>
        /// 所属の整合性チェックを行う
        /// </summary>
        public BusinessResult CheckConstraintsOrg(List<BEBumon> updateBumonList, List<BEJPMasterSync> payMasterSyncList)
        {
            // 体系名称MasterSyncのディクショナリ
            // 所属はクロス項目を参照しているため追加情報として体系名称の連動マスター情報を生成
            Dictionary<int, int> crossDict = JkAutoIntegrationTool.ToDictionaryCrossId(
                payMasterSyncList
                    .Where(payMasterSync => payMasterSync.MasterType == JPIntegrationMasterType.PayItemName),
                DataCache.JPMasterSync.TargetList
                    .Where(masterSync => masterSync.MasterType == JPIntegrationMasterType.PayItemName));

            // Every distinct TaikeiId among the entries BEBumon.GetParallel returns for
            // updateBumonList must be a key of crossDict, which is built from the PayItemName sync
            // records on both sides. Example: TaikeiIds {1, 2} with keys {1} fails on 2. That
            // returns an error result with an empty ErrorCode and a message naming JkAppName.
            if (new HashSet<int>(BEBumon.GetParallel(updateBumonList).Select(bumon => bumon.TaikeiId))
                .Any(payId => crossDict.ContainsKey(payId) == false))
            {
                return new BusinessResult()
                {
                    ErrorCode = System.String.Empty,
                    ErrorMessage = string.Format("{0}自動連動が有効ですが、参照している{1}が{2}に存在しないため、登録できません。",
                                                "人事", "給与体系", JkAutoIntegrationDefine.JkAppName)
                };
            }

            return new BusinessResult();
        }

        /// <summary>
        /// 所属の整合性チェックを行う
        /// 給与体系で使用
        /// </summary>
        public BusinessResult CheckConstraintsBumon(List<BEJPMasterSync> payMasterSyncList)
        {
            // Starts out as the result that is returned when the check passes.
            var result = new BusinessResult();

            // 体系名称MasterSyncのディクショナリ
            // 所属はクロス項目を参照しているため追加情報として体系名称の連動マスター情報を生成
            Dictionary<int, int> crossDict = JkAutoIntegrationTool.ToDictionaryCrossId(
                payMasterSyncList
                    .Where(payMasterSync => payMasterSync.MasterType == JPIntegrationMasterType.PayItemName),
                DataCache.JPMasterSync.TargetList
                    .Where(masterSync => masterSync.MasterType == JPIntegrationMasterType.PayItemName));

            // Checks the reverse direction of CheckConstraintsOrg: every distinct PayItemNameId in
            // the cached orgs must appear among crossDict's values, and an empty org cache always
            // passes. Example: cached ids {7, 8} with values {7} fails on 8, and the error is set
            // on result through SetErrorInfo.
            if (new HashSet<int>(DataCache.Org.TargetList.Select(org => org.PayItemNameId))
                .Any(jkId => crossDict.ContainsValue(jkId) == false))
            {
                result.SetErrorInfo(string.Empty,
                                    string.Format("{0}自動連動が有効ですが、参照している{1}が{2}に存在しないため、登録できません。",
                                                "人事", "給与体系", JkAutoIntegrationDefine.JkAppName));

                return result;
            }

            return result;
        }

        #region  所属のデータ変換

        /// <summary>
        /// Jk所属を給与側に変換
        /// </summary>
        public List<BEBumon> CopyToBumon(List<BEBumon> sourceBumonList, List<BEJPMasterSync> payMasterSyncList)
        {
            // Converts using the cached org list and the given sync list, with no proxy call and
            // no cache change.
            List<BEBumon> bumonList = JkIntegrationValueCopier_ToPay.CopyToBumon(sourceBumonList, DataCache.Org.TargetList, payMasterSyncList);
            return bumonList;
        }

        /// <summary>
        /// 給与所属ををJkに変換
        /// </summary>
        public List<BEJPOrg> CopyToOrg(List<BEBumon> sourceBumonList, List<BEJPMasterSync> payMasterSyncList)
        {
            // Matches by code through CopyToJPOrgByCode and stamps OrgHistory.Target.Id, so
            // LockAllOrg must have run first.
            List<BEJPOrg> orgList = JkIntegrationValueCopier_ToJk.CopyToJPOrgByCode(sourceBumonList, DataCache.Org.TargetList, payMasterSyncList, this.DataCache.OrgHistory.Target.Id);

            return orgList;
        }

        #endregion

        #endregion

        #region 体系名称

        /// <summary>
        /// 人給の体系名称を全件取得
        /// </summary>
        public BusinessResult FindPayItemName()
        {
            PayItemNameProxy payItemNameProxy = IntegrationHost.CreatePayItemNameProxy();
            // Fetches all PayItemName rows; on success the cached list is replaced wholesale.
            var result = payItemNameProxy.Find();
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            // 成功した場合はキャッシュを更新
            this.DataCache.PayItemName.LockScope(() =>
            {
                this.DataCache.PayItemName.TargetList.Clear();
                this.DataCache.PayItemName.TargetList.AddRange(result.Target);
            });

            return result;
        }

        /// <summary>
        /// 人給の体系名称をIDリストで取得
        /// </summary>
        public BusinessResult FindPayItemName(List<int> payItemNameIdList)
        {
            PayItemNameProxy payItemNameProxy = IntegrationHost.CreatePayItemNameProxy();
            // Fetches only the listed Ids; on failure the cache is left as it was.
            var result = payItemNameProxy.FindByCondition(payItemNameIdList);
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            // 取得したものを一旦削除して、取得したものを追加する
            HashSet<int> idHash = new HashSet<int>(result.Target.Select(target => target.Id));
            // Replaces only the fetched Ids and keeps the rest. Example: a cache of {1, 2, 3} and
            // a result of {2, 4} leave {1, 3, 2, 4}.
            this.DataCache.PayItemName.LockScope(() =>
            {
                this.DataCache.PayItemName.TargetList.RemoveAll(
                    target => idHash.Contains(target.Id));
                this.DataCache.PayItemName.TargetList.AddRange(result.Target);
            });

            return result;
        }

        /// <summary>
        /// 人給の体系名称のデータをロック
        /// </summary>
        public BusinessResult LockPayItemName(int pairMasterId)
        {
            // Wraps the single Id in a list so that locking, the cache update and the sync refresh
            // share one path.
            return BatchLockPayItemName(new List<int>() { pairMasterId });
        }

        /// <summary>
        /// 人給の体系名称のデータをロック
        /// </summary>
        public BusinessResult BatchLockPayItemName(List<int> pairMasterIdList)
        {
            // The proxy receives stub entities that carry only Id.
            List<BEPayItemName> loclTargetList = new List<BEPayItemName>();
            foreach(int pairMasterId in pairMasterIdList)
            {
                loclTargetList.Add(new BEPayItemName(){ Id = pairMasterId });
            }
            
            PayItemNameProxy payItemNameProxy = IntegrationHost.CreatePayItemNameProxy();
            var result = payItemNameProxy.BatchLock(loclTargetList, isCheckExist: true);
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            // 成功した場合はキャッシュを更新
            HashSet<int> lockIdHash = new HashSet<int>(result.Target.PayItemNameList.Select(target => target.Id));
            this.DataCache.PayItemName.LockScope(() =>
            {
                // Lock entities are appended, not replaced, so locks from earlier calls stay until
                // an unlock. Locked rows then replace the cached rows that have the same Id.
                this.DataCache.PayItemName.LockEntityList.AddRange(result.Target.BELockList);

                this.DataCache.PayItemName.TargetList.RemoveAll(
                    target => lockIdHash.Contains(target.Id));
                this.DataCache.PayItemName.TargetList.AddRange(result.Target.PayItemNameList);
            });

            // 人給連動マスター情報同期
            BusinessResult refreshJPMasterSyncResult = RefreshJPMasterSync(JPIntegrationMasterType.PayItemName);
            // On a refresh failure, UnlockPayItemName() releases every lock entity in the cache,
            // including ones from earlier calls, and the refresh failure is returned.
            if (refreshJPMasterSyncResult.Status != BusinessStatus.Success)
            {
                UnlockPayItemName();
                return refreshJPMasterSyncResult;
            }


            return result;
        }

        /// <summary>
        /// 人給の体系名称のデータをロック
        /// エンティティを作成せずにロックを行う
        /// </summary>
        public BusinessResult BatchLockPayItemNameWithoutEntity(List<int> pairMasterIdList)
        {
            List<BEPayItemName> loclTargetList = new List<BEPayItemName>();
            foreach (int pairMasterId in pairMasterIdList)
            {
                loclTargetList.Add(new BEPayItemName() { Id = pairMasterId });
            }

            PayItemNameProxy payItemNameProxy = IntegrationHost.CreatePayItemNameProxy();
            // With isCheckExist: false only the lock entities are cached; the PayItemName list and
            // master sync info are left as they were.
            var result = payItemNameProxy.BatchLock(loclTargetList, isCheckExist: false);
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            // 成功した場合はキャッシュを更新
            this.DataCache.PayItemName.LockScope(() =>
            {
                this.DataCache.PayItemName.LockEntityList.AddRange(result.Target.BELockList);
            });

            return result;
        }

        /// <summary>
        /// 人給の体系名称のデータロック解除
        /// ロックに成功している場合のみ実行される
        /// </summary>
        public BusinessResult UnlockPayItemName()
        {
            // An empty lock list means nothing is locked, so a new BusinessResult is returned
            // without calling the proxy.
            if (this.DataCache.PayItemName.LockEntityList.Count == 0)
            {
                return new BusinessResult();
            }

            BusinessResult result = IntegrationHost.CreatePayItemNameProxy().Unlock(this.DataCache.PayItemName.LockEntityList);
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            // The list is cleared only after the remote release succeeds; on failure it stays so a
            // later call can retry.
            this.DataCache.PayItemName.LockScope(() =>
            {
                this.DataCache.PayItemName.LockEntityList.Clear();
            });

            return result;
        }

        /// <summary>
        /// 人給の体系名称のデータロック解除
        /// 引数のJkIdが一致するロックデータののみ解除する
        /// </summary>
        public BusinessResult UnlockPayItemName(List<int> jkIdList)
        {
            // A null or empty Id list falls back to releasing every held lock.
            if (jkIdList == null || jkIdList.Count == 0)
            {
                // Jk側が未削除 → 人給のみで削除されたケースのため、ロックされているもの全部を解除する
                return UnlockPayItemName();
            }

            // ロックされているもののうち、削除されているものだけを対象とする
            HashSet<int> hsJkId = new HashSet<int>(jkIdList);
            // Only locks whose TargetId is listed are released. Example: locks on TargetId 10 and
            // 11 with jkIdList {11, 20} release 11 alone and keep 10 cached.
            List<BELock> lockList =
                DataCache.PayItemName.LockEntityList.Where(lockEntity => hsJkId.Contains(lockEntity.TargetId)).ToList();
            // No matching lock means there is nothing to release, so a new BusinessResult is
            // returned without a proxy call.
            if (lockList.Count == 0)
            {
                // Jk側が削除済み、人事側でアーカイブデータ等で削除されているケースなので、ロック自体はされていない。
                return new BusinessResult();
            }

            BusinessResult result = IntegrationHost.CreatePayItemNameProxy().Unlock(lockList);
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            this.DataCache.PayItemName.LockScope(() =>
            {
                this.DataCache.PayItemName.LockEntityList.RemoveAll(
                    lockEntity => hsJkId.Contains(lockEntity.TargetId));
            });

            return result;
        }

        /// <summary>
        /// 人給に対して体系名称を新規追加
        /// </summary>
        public BusinessEntityResult<BEPayItemName> CreatePayItemName(BETaikeiKihon taikeiKihon)
        {
            // Jkエンティティを新規作成する
            BETaikeiKoumoku taikeiKomoku = new BETaikeiKoumoku();
            // No item entity is supplied on this path, so a fresh one set up by InitEntity feeds
            // the copier.
            BETaikeiKoumoku.InitEntity(taikeiKomoku);

            BEPayItemName jpPayItemName = new BEPayItemName();
            jpPayItemName.InitializeShikyuKojoList();

            JkIntegrationValueCopier_ToJk.CopyToPayItemName(taikeiKihon, taikeiKomoku, jpPayItemName);

            // 人給の同期情報を更新
            jpPayItemName.JPMasterSyncId = Guid.NewGuid().ToString();

            // The local entity has just been given a fresh GUID string as its sync id before it is
            // sent to Create.
            PayItemNameProxy payItemNameProxy = IntegrationHost.CreatePayItemNameProxy();
            var result = payItemNameProxy.Create(jpPayItemName);
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            // 成功した場合はキャッシュを更新
            this.DataCache.PayItemName.LockScope(() =>
            {
                // The entity returned by the proxy is added to the cache, not the local object.
                this.DataCache.PayItemName.TargetList.Add(result.Target);
            });

            // ローカルのマスタ同期情報を更新
            jpPayItemName.Id = result.Target.Id;
            // The local object takes the Id the proxy assigned before it is recorded, so the new
            // sync record points at the created row; this assignment must come before the insert.
            InsertLocalJPMasterSync(JPIntegrationMasterType.PayItemName, jpPayItemName);

            return result;
        }

        /// <summary>
        /// 人給に対して給与体系を新規追加
        /// </summary>
        public BusinessEntityResult<BEPayItemName> CreatePayItemName(BEKyuyoTaikei kyuyoTaikei)
        {
            // Jkエンティティを新規作成する
            BEPayItemName jpPayItemName = new BEPayItemName();
            jpPayItemName.InitializeShikyuKojoList();

            // Follows the same flow as the other overload, but the item values come from the given
            // kyuyoTaikei's own TaikeiKoumoku.
            JkIntegrationValueCopier_ToJk.CopyToPayItemName(kyuyoTaikei.TaikeiKihon, kyuyoTaikei.TaikeiKoumoku, jpPayItemName);

            // 人給の同期情報を更新
            jpPayItemName.JPMasterSyncId = Guid.NewGuid().ToString();

            PayItemNameProxy payItemNameProxy = IntegrationHost.CreatePayItemNameProxy();
            var result = payItemNameProxy.Create(jpPayItemName);
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            // 成功した場合はキャッシュを更新
            this.DataCache.PayItemName.LockScope(() =>
            {
                this.DataCache.PayItemName.TargetList.Add(result.Target);
            });

            // ローカルのマスタ同期情報を更新
            jpPayItemName.Id = result.Target.Id;
            // As in the other overload, the Id is taken from the result before the sync record is
            // inserted.
            InsertLocalJPMasterSync(JPIntegrationMasterType.PayItemName, jpPayItemName);

            return result;
        }

        /// <summary>
        /// 人給の体系名称を更新
        /// </summary>
        public BusinessResult ModifyPayItemName(BETaikeiKihon taikeiKihon, int pairMasterId)
        {
            // 体系項目はnullを渡す
            return ModifyPayItemName(taikeiKihon, null, pairMasterId);
        }

        /// <summary>
        /// 人給の体系名称を更新
        /// </summary>
        public BusinessResult ModifyPayItemName(BETaikeiKihon taikeiKihon, BETaikeiKoumoku taikeiKomoku, int pairMasterId)
        {
            // 値をコピーする前に、インスタンスを複製
            BEPayItemName targetEntity = this.DataCache.PayItemName.FindEntity(pairMasterId);
            // FindEntity found nothing for pairMasterId, so CreateNotExistResult is returned with
            // no proxy call.
            if (targetEntity == null)
            {
                // アーカイブ退職の場合は処理を中断
                return CreateNotExistResult();
            }

            // Values are written into the object Clone returns rather than into the cached
            // instance. The cached entry is replaced only after Modify succeeds, so a failed
            // Modify leaves the cache as it was.
            BEPayItemName cloneEntity = (BEPayItemName)targetEntity.Clone();

            // 値をコピー
            JkIntegrationValueCopier_ToJk.CopyToPayItemName(taikeiKihon, taikeiKomoku, cloneEntity);

            // IDなどの情報はセットされているはず
            PayItemNameProxy payItemNameProxy = IntegrationHost.CreatePayItemNameProxy();
            // The clone keeps the cached entity's Id and other fields apart from those the copier
            // set, so Modify targets the same row.
            var result = payItemNameProxy.Modify(cloneEntity);
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            // 成功した場合はキャッシュを更新
            this.DataCache.PayItemName.LockScope(() =>
            {
                // The entry with the returned Id is swapped for result.Target, while the sync
                // record below is updated from the clone that was sent.
                this.DataCache.PayItemName.TargetList.RemoveAll(
                    target => target.Id == result.Target.Id);
                this.DataCache.PayItemName.TargetList.Add(result.Target);
            });

            // ローカルのマスタ同期情報を更新
            UpdateLocalJPMasterSync(JPIntegrationMasterType.PayItemName, cloneEntity);

            return result;
        }

        /// <summary>
        /// 人給の体系名称を一括更新
        /// </summary>
        public BusinessResult BatchModifyPayItemName(List<BEKyuyoTaikei> kyuyoTaikeiList, List<BEJPMasterSync> masterSyncList)
        {
            // 連動マスター情報
            Dictionary<int, BEJPMasterSync> masterSyncDict = masterSyncList
               .Where(masterSync => masterSync.MasterType == JPIntegrationMasterType.PayItemName)
               .ToDictionary(masterSync => masterSync.MasterId);
            // 人給体系名称ID別の体系名称
            Dictionary<int, BEPayItemName> payItemNameDict = this.DataCache.PayItemName.TargetList.ToDictionary(payItemName => payItemName.Id);

            // modifyIdHash collects the cached Ids to drop once the batch succeeds; upateList
            // holds the clones to send.
            HashSet<int> modifyIdHash = new HashSet<int>();
            List<BEPayItemName> upateList = new List<BEPayItemName>();
            foreach (BEKyuyoTaikei kyuyoTaikei in kyuyoTaikeiList)
            {
                BEJPMasterSync masterSync = null;
                BEPayItemName payItemName = null;
                // Each kyuyoTaikei is traced from TaikeiKihon.Id to a PayItemName sync record by
                // MasterId, then through its PairMasterId to a cached PayItemName. Because ||
                // short-circuits, masterSync is set whenever the second lookup runs. Any missing
                // link returns CreateNotExistResult before a proxy call, so nothing is sent.
                // Example: Id 4 with a record pairing to 20 passes when 20 is cached.
                if (!masterSyncDict.TryGetValue(kyuyoTaikei.TaikeiKihon.Id, out masterSync)
                    || !payItemNameDict.TryGetValue(masterSync.PairMasterId, out payItemName))
                {
                    // アーカイブ退職の場合は処理を中断
                    return CreateNotExistResult();
                }

                // 値をコピー前に、インスタンスを複製
                BEPayItemName cloneEntity = (BEPayItemName)payItemName.Clone();

                // 値をコピー
                JkIntegrationValueCopier_ToJk.CopyToPayItemName(kyuyoTaikei.TaikeiKihon, kyuyoTaikei.TaikeiKoumoku, cloneEntity);
                modifyIdHash.Add(payItemName.Id);
                upateList.Add(cloneEntity);
            }

            PayItemNameProxy payItemNameProxy = IntegrationHost.CreatePayItemNameProxy();
            // All clones go out in one BatchModify; on failure neither the cache nor the sync
            // records change.
            var updateResult = payItemNameProxy.BatchModify(upateList);
            if (updateResult.Status != BusinessStatus.Success)
            {
                return updateResult;
            }

            // 成功した場合はキャッシュを更新
            this.DataCache.PayItemName.LockScope(() =>
            {
                this.DataCache.PayItemName.TargetList.RemoveAll(
                    target => modifyIdHash.Contains(target.Id));
                // Every modified Id is removed and the returned list is added in its place.
                this.DataCache.PayItemName.TargetList.AddRange(updateResult.Target);
            });

            // ローカルのマスタ同期情報を更新
            upateList.ForEach(target => UpdateLocalJPMasterSync(JPIntegrationMasterType.PayItemName, target));

            return updateResult;
        }

        /// <summary>
        /// 人給の体系名称を削除
        /// </summary>
        public BusinessResult ErasePayItemName(int pairMasterId)
        {
            BEPayItemName jkEntity = this.DataCache.PayItemName.FindEntity(pairMasterId);
            // A null lookup is treated as already gone, so a new BusinessResult is returned
            // without calling Erase.
            if (jkEntity == null)
            {
                // アーカイブ退職、クロス等で削除された場合はここにくる
                return new BusinessResult();
            }

            // The cached entity itself is sent to Erase.
            BusinessResult result = IntegrationHost.CreatePayItemNameProxy().Erase(jkEntity);
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            // 成功した場合はキャッシュを更新
            this.DataCache.PayItemName.LockScope(() =>
            {
                // After a successful erase, the cached row and then its local sync record are
                // removed by the erased Id.
                this.DataCache.PayItemName.TargetList.RemoveAll(
                    target => target.Id == jkEntity.Id);
            });

            // ローカルのマスタ同期情報を更新
            DeleteLocalJPMasterSync(JPIntegrationMasterType.PayItemName, jkEntity.Id);

            return result;
        }

        #endregion
    }
}
