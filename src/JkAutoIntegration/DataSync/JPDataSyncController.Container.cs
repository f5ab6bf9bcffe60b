/*
 * Rebuilds which staff and master records are still unsynchronized after a sync run, then merges
 * that state into the shared m_SyncInfoContainer. CreateExecutedUnsyncContainer splits the
 * successful contents into key lists by master type. For staff it rebuilds the entities from the
 * pair-side sync records: pay-side records come from m_PayJPMasterSyncDict and UAC-side records
 * from the m_JkIntegrationController cache, passed through CreateUnsyncContainer.
 * UpdateDataSyncContainer then takes that result and, for each master list in m_SyncInfoContainer,
 * swaps the entries named by the key lists for the rebuilt ones. The nested types give a comparer
 * on master type and id, and a staff worker state that sorts its entities into create, modify,
 * code-change and erase lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools.JkAutoIntegration.Controller;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 日伯データ同期を引き受けるクラスです。
    /// </summary>
    public partial class JPDataSyncController
    {
        /// <summary>
        /// 実行した結果、未同期となった日伯統合情報データが格納されているコンテナクラスを作成します。
        /// </summary>
        /// <param name="beforeExecuteInfo">実行前のユーザ操作情報</param>
        /// <param name="allSuccessfulContentList">すべての正常完了済みユーザ操作情報</param>
        /// <returns>未同期コンテナクラス</returns>
        private ExecutedResult CreateExecutedUnsyncContainer(ExecuteInfo beforeExecuteInfo, List<BESyncContent> allSuccessfulContentList)
        {
            var result = new ExecutedResult();

            // 区分で並び替え
            var pairGrouping = allSuccessfulContentList.ToLookup(keySelector: target => target.MasterType, elementSelector: target => new JPKeys(target));
            // ToLookup gives an empty sequence for a type with no successful content, so each key
            // list is empty, never null.
            result.CompKeyList = pairGrouping[JPIntegrationMasterType.Comp].ToList();
            result.PostKeyList = pairGrouping[JPIntegrationMasterType.Post].ToList();
            result.PayItemNameKeyList = pairGrouping[JPIntegrationMasterType.PayItemName].ToList();
            result.OrgKeyList = pairGrouping[JPIntegrationMasterType.Org].ToList();
            // Every group whose type counts as staff-related is merged, and Distinct folds
            // repeats: one staff with both Staff and StaffBelong contents yields one key, judged
            // by JPKeys equality.
            result.StaffKeyList = pairGrouping.Where(group => BEShainInformation.StaffJPIntegrationMasterTypes.Contains(group.Key)).SelectMany(pairKeys => pairKeys.ToList()).Distinct().ToList();
            var afterUnsyncInfo = new SyncInfoContainer();
            // Any staff-related success records both Staff and StaffReserve, whatever type was
            // executed. Only the staff that ran, taken from the pre-execution target container,
            // are rebuilt.
            if (result.StaffKeyList.Count > 0)
            {
                result.DataSyncMasterTypeList.Add(DataSyncMasterType.Staff);
                result.DataSyncMasterTypeList.Add(DataSyncMasterType.StaffReserve);
                afterUnsyncInfo.ShainInfoEntityList = this.RecreateUnsyncStaffEntities(result.StaffKeyList, beforeExecuteInfo.TargetContainer.ShainInfoEntityList);
            }
            else
            {
                // With no staff success, only the executed type is recorded.
                result.DataSyncMasterTypeList.Add(beforeExecuteInfo.DataSyncMasterType);
                // A Post or Org change can leave staff affiliation unsynchronized, so staff are
                // rebuilt for StaffBelong only.
                if (result.PostKeyList.Count > 0 || result.OrgKeyList.Count > 0)
                {
                    // The staff list comes from the whole current m_SyncInfoContainer, not from
                    // the pre-execution target container. Any staff may be affected.
                    afterUnsyncInfo.ShainInfoEntityList = RecreateUnsyncStaffBelong(m_SyncInfoContainer.ShainInfoEntityList);
                    if (afterUnsyncInfo.ShainInfoEntityList.Count > 0)
                    {
                        // The empty staff key list is replaced with the keys of every rebuilt
                        // staff, so UpdateStaff later swaps exactly these entries. A side with no
                        // entity gives a null part in the key.
                        result.StaffKeyList = afterUnsyncInfo.ShainInfoEntityList.Select(target => new JPKeys(target.PayEntity?.Shain.Id, target.JkEntity?.Id)).ToList();

                        //変更した社員情報を社員(反映抑止)で再設定する必要があることをここで記録しておく（あとでResetMasterSyncInfoを呼ぶとき使う）
                        result.DataSyncMasterTypeList.Add(DataSyncMasterType.StaffReserve);
                    }
                }
            }
            // Only ShainInfoEntityList is filled here. The other entity lists of afterUnsyncInfo
            // are left as the container sets them.
            result.AfterUnsyncInfo = afterUnsyncInfo;

            return result;
        }

        /// <summary>
        /// 未同期状態を再作成した社員情報を生成し、返します。
        /// </summary>
        /// <param name="staffKeyList">日伯統合キーリスト</param>
        /// <param name="beforeEntityList">未同期社員情報リスト</param>
        /// <param name="staffMasterTypeList">社員MasterType Null:全社員関連区分が対象 </param>
        /// <returns>未同期状態を再作成した社員情報リスト</returns>
        private List<BESyncInfo<BEShainInformation, BEJPStaff>> RecreateUnsyncStaffEntities(List<JPKeys> staffKeyList, List<BESyncInfo<BEShainInformation, BEJPStaff>> beforeEntityList, List<JPIntegrationMasterType> staffMasterTypeList = null)
        {
            // 要求KEYに該当するBEを抽出
            var checkTargets = beforeEntityList.Where(target => staffKeyList.Contains(new JPKeys(target.PayEntity?.Id, target.JkEntity?.Id)));

            // 抽出したBEを元に今どういった状態が分かる
            var beJPMasterSyncOnPayList = new List<BEJPMasterSync>();
            // Pay-side and UAC-side sync records are collected separately over all matched staff.
            // After the loop they are passed together to CreateUnsyncContainer, and only its staff
            // list is returned.
            var beJPMasterSyncOnJpList = new List<BEJPMasterSync>();
            // checkTargets is a lazy query keyed by PayEntity.Id and JkEntity.Id, and this loop is
            // its only enumeration.
            foreach (var checkTarget in checkTargets)
            {
                // The master types that still have unsynchronized content for this staff.
                var keys = checkTarget.UnsyncContentDict.Keys.ToList();
                // A null type list keeps every staff type. RecreateUnsyncStaffBelong passes only
                // StaffBelong, so only that type is rebuilt.
                if (staffMasterTypeList != null)
                {
                    keys = keys.Intersect(staffMasterTypeList).ToList();
                }

                // 給与側MasterIdを検索  もしかしたら存在しない可能性もある
                var payId = this.FindPayShainId(checkTarget);
                // A staff with no pay-side pairing adds no pay records.
                if (payId != null)
                {
                    // The dictionary indexer throws KeyNotFoundException unless a record exists
                    // for each (type, pay id) pair. Every kept type must therefore be present for
                    // this pay id.
                    beJPMasterSyncOnPayList.AddRange(keys.ConvertAll(target => m_PayJPMasterSyncDict[Tuple.Create(target, payId.Value)]));
                }

                // UAC社員IDを検索  もしかしたら存在しない可能性もある
                var jkId = this.FindJkStaffId(checkTarget);
                if (jkId != null)
                {
                    // The cache is asked for the kept types of this single UAC id, and every
                    // record it returns is added.
                    beJPMasterSyncOnJpList.AddRange(m_JkIntegrationController.FindJPMasterSyncCache(keys, new List<int>() { jkId.Value }).ToList());
                }
            }
            // 現在の状態から未同期状態を作成し返す
            return this.CreateUnsyncContainer(beJPMasterSyncOnPayList, beJPMasterSyncOnJpList).ShainInfoEntityList;
        }

        /// <summary>
        /// 未同期状態を再作成した社員情報を生成し、返します。
        /// </summary>
        /// <param name="staffSyncEntityList">(実行前の)未同期社員情報リスト</param>
        /// <returns>未同期状態を再作成した社員情報リスト</returns>
        private List<BESyncInfo<BEShainInformation, BEJPStaff>> RecreateUnsyncStaffBelong(List<BESyncInfo<BEShainInformation, BEJPStaff>> staffSyncEntityList)
        {
            // キー・社員情報のDictionaryを作成
            var staffDict = staffSyncEntityList.ToDictionary(target => new JPKeys(target.PayEntity?.Shain.Id, target.JkEntity?.Id));

            //変更した社員情報を(実行前)所属任期以外の情報を生成する
            return RecreateUnsyncStaffEntities(staffDict.Keys.ToList(), staffSyncEntityList, new List<JPIntegrationMasterType> { JPIntegrationMasterType.StaffBelong })
                //所属任期以外の項目が同期済みになった社員リストを作成する
                .ConvertAll(target =>
                {
                    // Each rebuilt staff is matched to its pre-execution entry by the same key and
                    // cloned. Only StaffBelong is then overwritten, so the other types keep their
                    // earlier unsynchronized state. staffDict comes from ToDictionary, so
                    // duplicate keys in the input throw, and a rebuilt key missing from it throws
                    // too.
                    var sourceState = (BESyncInfo<BEShainInformation, BEJPStaff>)(staffDict[new JPKeys(target.PayEntity?.Shain.Id, target.JkEntity?.Id)].Clone()); //ForBelong方式で作成した社員情報をForStaffのものに上書きして返す

                    // The reserve contents are cleared and refilled rather than merged. Both
                    // entities must already hold a StaffBelong entry, or the indexer throws.
                    sourceState.UnsyncContentDict[JPIntegrationMasterType.StaffBelong].ReserveContentList.Clear();
                    sourceState.UnsyncContentDict[JPIntegrationMasterType.StaffBelong].ReserveContentList.AddRange(target.UnsyncContentDict[JPIntegrationMasterType.StaffBelong].ReserveContentList);
                    return sourceState;
                });
        }

        /// <summary>
        /// マスタ情報エンティティから給与の社員番号を探し返します。
        /// </summary>
        /// <param name="entity">検索対象の社員</param>
        /// <returns>給与社員番号</returns>
        private int? FindPayShainId(BESyncInfo<BEShainInformation, BEJPStaff> entity)
        {
            // A staff known only on the UAC side gets its pay id from PairMasterId of its Staff
            // record in the UAC cache. There is no such record, null.
            if (entity.JPExistState == JPExistState.JkOnlyExist)
            {
                var target = m_JkIntegrationController.FindJPMasterSyncCache(new List<JPIntegrationMasterType>() { JPIntegrationMasterType.Staff }, new List<int>() { entity.JkEntity.Id });
                if (target.Count == 0)
                {
                    return null;
                }

                // When the cache returns several records, only the first is used.
                return target[0].PairMasterId;
            }
            else
            {
                BEJPMasterSync findJPMasterSync;
                // A pay-only staff with no pay-side Staff record gives null. Every other state
                // returns the pay entity's own id with no lookup, so PayEntity must be non-null
                // there.
                if (entity.JPExistState == JPExistState.PayOnlyExist && m_PayJPMasterSyncDict.TryGetValue(Tuple.Create(JPIntegrationMasterType.Staff, entity.PayEntity.Shain.Id), out findJPMasterSync) == false)
                {
                    // 存在しない社員に関する操作の場合
                    return null;
                }

                // ここで社員を登録したことはUACに社員が存在しなかったことなので、給与・日本それぞれの社員番号振り当てが違ったとしても、
                // 管理情報上は何も登録されていないので、整合性が取れるように給与の社員番号を設定する。
                return entity.PayEntity.Shain.Id;
            }
        }

        /// <summary>
        /// マスタ情報エンティティからUACの社員番号を探し返します。
        /// </summary>
        /// <param name="entity">検索対象の社員</param>
        /// <returns>UAC社員番号</returns>
        private int? FindJkStaffId(BESyncInfo<BEShainInformation, BEJPStaff> entity)
        {
            // Mirrors FindPayShainId. A pay-only staff takes its UAC id from the paired record in
            // m_PayJPMasterSyncDict.
            if (entity.JPExistState == JPExistState.PayOnlyExist)
            {
                BEJPMasterSync findJPMasterSync;
                if (m_PayJPMasterSyncDict.TryGetValue(Tuple.Create(JPIntegrationMasterType.Staff, entity.PayEntity.Shain.Id), out findJPMasterSync) == false)
                {
                    // 存在しない社員に関する操作の場合
                    return null;
                }

                // The record's PairMasterId is the UAC-side id of this pay staff.
                return findJPMasterSync.PairMasterId;
            }
            else if (entity.JPExistState == JPExistState.JkOnlyExist)
            {
                // UAC側で登録した社員が対象かのチェック
                var target = m_JkIntegrationController.FindJPMasterSyncCache(new List<JPIntegrationMasterType>() { JPIntegrationMasterType.Staff }, new List<int>() { entity.JkEntity.Id });
                // A UAC-only staff with no Staff record in the cache gives null. With a record, it
                // falls through to return its own id.
                if (target.Count == 0)
                {
                    return null;
                }
            }

            // Reached for a paired staff or a UAC-only staff with a cache record. JkEntity must be
            // non-null here.
            return entity.JkEntity.Id;
        }

        /// <summary>
        /// 結果のコンテナクラスを元にデータ同期を更新します。
        /// </summary>
        /// <param name="executedResult">結果</param>
        private void UpdateDataSyncContainer(ExecutedResult executedResult)
        {
            // データ同期の場合は何もしない
            if (executedResult == null)
            {
                return;
            }

            var resultList = executedResult.AfterUnsyncInfo;
            if (resultList == null)
            {
                // A result with no rebuilt state also leaves the container untouched.
                return;
            }

            // Each call touches its own list in m_SyncInfoContainer, so their order does not
            // matter. A type whose key list is empty has nothing removed, but its afterList
            // entries are still appended.
            this.UpdateComp(executedResult.CompKeyList, resultList.KaishaEntityList);
            this.UpdatePost(executedResult.PostKeyList, resultList.YakushokuEntityList);
            this.UpdatePayItemName(executedResult.PayItemNameKeyList, resultList.KyuyoTaikeiEntityList);
            this.UpdateOrg(executedResult.OrgKeyList, resultList.BumonEntityList);
            this.UpdateStaff(executedResult.StaffKeyList, resultList.ShainInfoEntityList);
        }

        /// <summary>
        /// 会社に渡した情報を元に更新した会社の日伯情報をデータ同期コンテナを更新します。
        /// </summary>
        /// <param name="targetKeyList">会社に渡した日伯キー</param>
        /// <param name="afterList">会社の日伯情報</param>
        private void UpdateComp(List<JPKeys> targetKeyList, List<BESyncInfo<BEKaisha, BEJPComp>> afterList)
        {
            // The new list is built before Clear, since clearing first would lose the entries
            // being kept. Clear plus AddRange keeps the same list instance, so any other holder of
            // it sees the change.
            var newList = CreateUpdatedEntities(m_SyncInfoContainer.KaishaEntityList, targetKeyList, afterList);
            m_SyncInfoContainer.KaishaEntityList.Clear();
            m_SyncInfoContainer.KaishaEntityList.AddRange(newList);
        }

        /// <summary>
        /// 役職に渡した情報を元に更新した役職の日伯情報をデータ同期コンテナを更新します。
        /// </summary>
        /// <param name="targetKeyList">役職に渡した日伯キー</param>
        /// <param name="afterList">役職の日伯情報</param>
        private void UpdatePost(List<JPKeys> targetKeyList, List<BESyncInfo<BEYakushoku, BEMasterData>> afterList)
        {
            // Same replace-in-place pattern as UpdateComp, for the post list.
            var newList = CreateUpdatedEntities(m_SyncInfoContainer.YakushokuEntityList, targetKeyList, afterList);
            m_SyncInfoContainer.YakushokuEntityList.Clear();
            m_SyncInfoContainer.YakushokuEntityList.AddRange(newList);
        }

        /// <summary>
        /// 給与体系に渡した情報を元に更新した給与体系の日伯情報をデータ同期コンテナを更新します。
        /// </summary>
        /// <param name="targetKeyList">給与体系に渡した日伯キー</param>
        /// <param name="afterList">給与体系の日伯情報</param>
        private void UpdatePayItemName(List<JPKeys> targetKeyList, List<BESyncInfo<BEKyuyoTaikei, BEPayItemName>> afterList)
        {
            // Same replace-in-place pattern, for the pay system list.
            var newList = CreateUpdatedEntities(m_SyncInfoContainer.KyuyoTaikeiEntityList, targetKeyList, afterList);
            m_SyncInfoContainer.KyuyoTaikeiEntityList.Clear();
            m_SyncInfoContainer.KyuyoTaikeiEntityList.AddRange(newList);
        }

        /// <summary>
        /// 部門に渡した情報を元に更新した組織の日伯情報をデータ同期コンテナを更新します。
        /// </summary>
        /// <param name="targetKeyList">部門に渡した日伯キー</param>
        /// <param name="afterList">部門(組織)の日伯情報</param>
        private void UpdateOrg(List<JPKeys> targetKeyList, List<BESyncInfo<BEBumon, BEJPOrg>> afterList)
        {
            // Same replace-in-place pattern, for the department list.
            var newList = CreateUpdatedEntities(m_SyncInfoContainer.BumonEntityList, targetKeyList, afterList);
            m_SyncInfoContainer.BumonEntityList.Clear();
            m_SyncInfoContainer.BumonEntityList.AddRange(newList);
        }

        /// <summary>
        /// 社員(会社情報)に渡した情報を元に更新した社員の日伯情報をデータ同期コンテナを更新します。
        /// </summary>
        /// <param name="targetKeyList">社員(会社情報)に渡した日伯キー</param>
        /// <param name="afterList">社員の日伯情報</param>
        private void UpdateStaff(List<JPKeys> targetKeyList, List<BESyncInfo<BEShainInformation, BEJPStaff>> afterList)
        {
            // Same replace-in-place pattern, for the staff list. The keys here come from
            // PayEntity.Id, so they must match the keys the caller built.
            var newList = CreateUpdatedEntities(m_SyncInfoContainer.ShainInfoEntityList, targetKeyList, afterList);
            m_SyncInfoContainer.ShainInfoEntityList.Clear();
            m_SyncInfoContainer.ShainInfoEntityList.AddRange(newList);
        }

        /// <summary>
        /// 更新前のエンティティリストと更新対象のキーリストから、
        /// それぞれ更新された状態のエンティティリストを作成します。
        /// </summary>
        /// <typeparam name="TPay">給与エンティティの型</typeparam>
        /// <typeparam name="TJk">UACエンティティの型</typeparam>
        /// <param name="sourceList">エンティティリスト</param>
        /// <param name="targetKeyList">キーリスト</param>
        /// <param name="afterList">「給与エンティティ＋UACエンティティ」のリスト</param>
        /// <returns>更新後のエンティティリスト</returns>
        private static List<BESyncInfo<TPay, TJk>> CreateUpdatedEntities<TPay, TJk>(List<BESyncInfo<TPay, TJk>> sourceList, List<JPKeys> targetKeyList, List<BESyncInfo<TPay, TJk>> afterList)
            where TPay : class, IMasterIntId
            where TJk : class, IMasterIntId
        {
            // Entries whose key is in targetKeyList are dropped. The rebuilt entries are then
            // appended at the end, not put back in place. Example: source [A, B, C], keys matching
            // B, afterList [B2] gives [A, C, B2]. Except also removes duplicate entries from the
            // source, under default equality.
            var updateTargetEntities = sourceList.Where(target => targetKeyList.Contains(new JPKeys(target.PayEntity?.Id, target.JkEntity?.Id)));
            return sourceList.Except(updateTargetEntities).Concat(afterList).ToList();
        }

        /// <summary>
        /// 給与側の社員対象のMaster情報のリストを返します。
        /// </summary>
        /// <param name="payMasterSyncList">給与側Master情報リスト</param>
        /// <returns>給与側の社員対象Master情報リスト</returns>
        private static List<BEJPMasterSync> FindRelatedToStaffPayMasterSync(IEnumerable<BEJPMasterSync> payMasterSyncList)
        {
            // Keeps only Org, Post and PayItemName records and drops every other type.
            return payMasterSyncList.Where(target => target.MasterType == JPIntegrationMasterType.Org
                                                  || target.MasterType == JPIntegrationMasterType.Post
                                                  || target.MasterType == JPIntegrationMasterType.PayItemName).ToList();
        }

        /// <summary>
        /// 変更区分を判定します
        /// </summary>
        /// <param name="contentList">同期内容リスト</param>
        /// <returns>変更区分</returns>
        private static DifferenceFlags GetModifyDifferenceFlags(IEnumerable<BESyncContent> contentList)
        {
            // Flags are ORed across all contents. Example: {Code} gives only Code, {Code plus
            // another flag} gives Code and AnotherCode, and {another flag} gives only AnotherCode.
            DifferenceFlags resultFlags = DifferenceFlags.Unknown;
            foreach (var content in contentList)
            {
                if (content.SyncItemFlags.HasFlag(SyncItemFlags.Code))
                {
                    resultFlags = resultFlags | DifferenceFlags.Code;
                }

                // Any content whose flags are not exactly Code sets AnotherCode, including one
                // with no flags set at all.
                if (content.SyncItemFlags != SyncItemFlags.Code)
                {
                    resultFlags = resultFlags | DifferenceFlags.AnotherCode;
                }
            }
            return resultFlags;
        }

        /// <summary>
        /// データ同期情報比較クラス
        /// </summary>
        private class JPMasterSyncEqualityComparer : IEqualityComparer<BEJPMasterSync>
        {
            #region Implementation of IEqualityComparer<BEJPMasterSync>

            /// <summary>
            /// Two records are equal when both are null, or when MasterType and MasterId match.
            /// PairMasterId and all other fields are ignored.
            /// </summary>
            public bool Equals(BEJPMasterSync x, BEJPMasterSync y)
            {
                if (x == null && y == null)
                {
                    return true;
                }

                if (x == null && y != null)
                {
                    return false;
                }

                if (x != null && y == null)
                {
                    return false;
                }

                if (x.MasterType != y.MasterType)
                {
                    return false;
                }

                if (x.MasterId != y.MasterId)
                {
                    return false;
                }

                return true;
            }

            public int GetHashCode(BEJPMasterSync obj)
            {
                // The hash uses the same two fields as Equals, so equal records hash alike.
                return obj.MasterType.GetHashCode() ^ obj.MasterId.GetHashCode();
            }

            #endregion
        }

        /// <summary>
        /// 読み込んだ対象の同期状態を記録するクラス
        /// </summary>
        private class LoadedTargetMasterSyncInfo
        {
            /// <summary>
            /// 最新の同期状態を取得・設定します。
            /// </summary>
            public List<BEJPMasterSync> LatestAllList { get; set; } = new List<BEJPMasterSync>();

            /// <summary>
            /// 削除された同期状態を取得・設定します。
            /// </summary>
            public List<BEJPMasterSync> OldDeletedList { get; set; } = new List<BEJPMasterSync>();

            /// <summary>
            /// ペアIDのみ変更された同期状態を取得・設定します。
            /// </summary>
            public List<BEJPMasterSync> OldPairMasterIdChangedList { get; set; } = new List<BEJPMasterSync>();

            /// <summary>
            /// それ以外に変更された同期状態を取得・設定します。
            /// </summary>
            public List<BEJPMasterSync> OldOtherList { get; set; } = new List<BEJPMasterSync>();
        }

        /// <summary>
        /// Narrows the worker state to staff entities and sorts them into four target lists by
        /// operation.
        /// </summary>
        private class StaffWorkerState : WorkerState<BEShainInformation, BEJPStaff>
        {
            /// <summary>
            /// エンティティ情報リストを取得・設定します。
            /// </summary>
            public new List<BESyncInfo<BEShainInformation, BEJPStaff>> TargetEntities
            {
                get { return base.TargetEntities; }
                // The new property hides the base one. Setting it through this type resets the
                // four lists to null, so PrepareTargetEntities must run again before they are
                // read. A set through the base type would not reset them.
                set
                {
                    base.TargetEntities = value;
                    this.CreateTargetList = null;
                    this.ModifyTargetList = null;
                    this.ChangeCodeTargetList = null;
                    this.EraseTargetList = null;
                }
            }

            /// <summary>
            /// 新規作成対象のエンティティ情報リストを取得・設定します。
            /// </summary>
            public List<BESyncInfo<BEShainInformation, BEJPStaff>> CreateTargetList { get; private set; }

            /// <summary>
            /// 変更対象のエンティティ情報リストを取得・設定します。
            /// </summary>
            public List<BESyncInfo<BEShainInformation, BEJPStaff>> ModifyTargetList { get; private set; }

            /// <summary>
            /// コード変更対象のエンティティ情報リストを取得・設定します。
            /// </summary>
            public List<BESyncInfo<BEShainInformation, BEJPStaff>> ChangeCodeTargetList { get; private set; }

            /// <summary>
            /// 削除対象のエンティティ情報リストを取得・設定します。
            /// </summary>
            public List<BESyncInfo<BEShainInformation, BEJPStaff>> EraseTargetList { get; private set; }

            /// <summary>
            /// エンティティを振り分けます。
            /// </summary>
            public void PrepareTargetEntities()
            {
                // The lists are built locally and published together at the end. A thrown
                // exception therefore leaves the earlier lists untouched.
                var createTargetList = new List<BESyncInfo<BEShainInformation, BEJPStaff>>();
                var modifyTargetList = new List<BESyncInfo<BEShainInformation, BEJPStaff>>();
                var changeCodeTargetList = new List<BESyncInfo<BEShainInformation, BEJPStaff>>();
                var eraseTargetList = new List<BESyncInfo<BEShainInformation, BEJPStaff>>();
                this.TargetEntities.ForEach(entity =>
                {
                    BESyncContent jpStaffContent;
                    // A Create or Erase on the Staff content puts the entity in that list alone
                    // and skips the flag checks. None and Modify fall through. Any other operation
                    // throws.
                    if (entity.UnsyncContentDict.TryGetValue(JPIntegrationMasterType.Staff, out jpStaffContent))
                    {
                        switch (jpStaffContent.OperationType)
                        {
                            case SyncOperationType.None:
                                break;
                            case SyncOperationType.Modify:
                                //変更はユーザ操作によって連動して変更されえるため、以下の判定を行う
                                break;
                            case SyncOperationType.Create:
                                createTargetList.Add(entity);
                                return;
                            case SyncOperationType.Erase:
                                eraseTargetList.Add(entity);
                                return;
                            default:
                                throw new TormetoArgumentException(string.Format("{0}に対して{1}操作は実行できません。", jpStaffContent.MasterType, jpStaffContent.OperationType));
                        }
                    }

                    // Flags are computed over every unsynchronized type, not just Staff. An entity
                    // can land in both the code-change and modify lists, and entities with no
                    // Staff content are also checked.
                    var resultFlags = GetModifyDifferenceFlags(entity.UnsyncContentDict.Values);
                    if (resultFlags.HasFlag(DifferenceFlags.Code))
                    {
                        changeCodeTargetList.Add(entity);
                    }

                    if (resultFlags.HasFlag(DifferenceFlags.AnotherCode))
                    {
                        modifyTargetList.Add(entity);
                    }
                });
                this.CreateTargetList = createTargetList;
                this.ModifyTargetList = modifyTargetList;
                this.ChangeCodeTargetList = changeCodeTargetList;
                this.EraseTargetList = eraseTargetList;
            }

            /// <summary>
            /// マスタ情報を更新します。
            /// </summary>
            /// <param name="resultList">エンティティリスト</param>
            /// <param name="jkUpdateTargetList">UAC側の処理情報</param>
            public void UpdateMaster(List<BESyncInfo<BEShainInformation, BEJPStaff>> resultList, List<JPIntegrationMasterType> jkUpdateTargetList)
            {
                // The dictionary is built with ToDictionary, so two targets with the same key
                // throw.
                var targetDict = this.TargetEntities.ToDictionary(target => new JPKeys(target.PayEntity?.Shain.Id, target.JkEntity?.Id));
                resultList.ForEach(resultTarget =>
                {
                    BESyncInfo<BEShainInformation, BEJPStaff> target;
                    // Results with no matching target are skipped. For a matched result, pay data
                    // is copied into the existing target and UAC data for the listed types is
                    // copied too, so both entities of a matched result must be non-null.
                    if (!targetDict.TryGetValue(new JPKeys(resultTarget.PayEntity?.Shain.Id, resultTarget.JkEntity?.Id), out target))
                    {
                        return;
                    }

                    // 給与エンティティ
                    resultTarget.PayEntity.CopyToWithoutMasterEntity(target.PayEntity);

                    // UACエンティティ
                    resultTarget.JkEntity.CopyTo(jkUpdateTargetList, target.JkEntity);
                });
            }
        }

        /// <summary>
        /// テーブル毎の処理停止フラグを保持します。
        /// </summary>
        private abstract partial class WorkerState
        {
            /// <summary>
            /// キャンセルフラグを取得・設定します。
            /// </summary>
            public bool IsCancel { get; set; }

            /// <summary>
            /// エンティティ名を取得・設定します。
            /// </summary>
            public string EntityName { get; set; }
        }
    }
}
