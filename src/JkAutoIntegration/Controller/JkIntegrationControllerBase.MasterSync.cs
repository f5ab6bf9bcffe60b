/*
 * Keeps the client cache of master sync records (DataCache.JPMasterSync) in step with the sync
 * service reached through proxies from IntegrationHost. When a service call succeeds, the matching
 * cache entries are replaced inside LockScope. When it fails, the result is returned and the cache
 * is left as it was. The local Insert, Update and Delete methods change the cache without any
 * service call. The comparison methods pair pay-side records with JK-side records, either fetched
 * or cached, into a CompareSyncResult. For staff master types they add the ids of employees under
 * department security. The org methods fill and expose the organisation caches.
 * CreateSyncInfoCreatorComp and the payList overload of CompareMasterSync read the cache directly,
 * so an earlier Refresh, Find or batch call must have filled it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClCommon;
using TORMETO.Pay.ClTools.JkAutoIntegration.Interface;
using TORMETO.Pay.Tools;
using System.Linq;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.Controller
{
    /// <summary>
    /// 人給連動の基底コントローラです。
    /// </summary>
    public abstract partial class JkIntegrationControllerBase : IDisposable
    {
        /// <summary>
        /// 給与情報同期情報作成コンポーネントを生成します。
        /// </summary>
        /// <param name="payMasterSync">給与情報同期情報。</param>
        /// <param name="payEntity">給与会社情報。</param>
        /// <returns>生成した給与情報同期情報作成コンポーネント。</returns>
        public CompSyncInfoCreator CreateSyncInfoCreatorComp(BEJPMasterSync payMasterSync, BEKaisha payEntity)
        {
            // Only cached entries of the Comp master type form the second list, read straight from
            // TargetList. The given record is wrapped in a one-element list, and the cached
            // company entity is passed as it stands, so both the Comp sync entries and the company
            // info should already be loaded.
            System.Collections.Generic.List<BEJPMasterSync> soRegulations = this.DataCache.JPMasterSync.TargetList.FindAll(masterSync => masterSync.MasterType == JPIntegrationMasterType.Comp);
            return new CompSyncInfoCreator(new System.Collections.Generic.List<BEJPMasterSync> { payMasterSync }, soRegulations, payEntity,
                this.DataCache.Comp.Target);
        }

        /// <summary>
        /// マイナンバー業務AP.でのマイナンバー管理DB名を取得します。
        /// </summary>
        /// <returns>マイナンバー管理DB名。</returns>
        /// <exception cref="System.InvalidOperationException">人給の会社基本情報が読み込まれていない。</exception>
        public string GetMyNumberDBName()
        {
            // A null Target means the company basic info has not been loaded into the cache, and
            // the method throws InvalidOperationException rather than returning null.
            if (this.DataCache.Comp.Target == null)
            {
                throw new System.InvalidOperationException($"{JkAutoIntegrationDefine.JkAppName}の会社基本情報が読み込まれていません。");
            }
            return this.DataCache.Comp.Target.MyNumberDBName;
        }

        /// <summary>
        /// 人給マスター同期情報を更新します。
        /// </summary>
        /// <param name="masterType">マスター種類。</param>
        /// <returns>人給マスター同期情報の取得に成功：BusinessSucceeded.Yes、失敗：その他。</returns>
        private BusinessResult RefreshJPMasterSync(JPIntegrationMasterType masterType)
        {
            // Fetches every sync record of one master type. On success the cached entries of that
            // type are swapped for the fetched ones. For example, if 3 entries of a type are
            // cached and the server returns 2, the cache ends with those 2. On any other status
            // the cache is untouched and the failing result is still returned.
            JPMasterSyncProxy proxy = IntegrationHost.CreateJPMasterSyncProxy();
            BusinessEntityResult<System.Collections.Generic.List<BEIntegrationMasterSync>> result =
                proxy.FindByCondition(new System.Collections.Generic.List<JPIntegrationMasterType> { masterType });

            if (result.Status == BusinessStatus.Success)
            {
                // Removal and addition run in the same LockScope call, so the type's old entries
                // are dropped and the new ones added as one step under the cache lock.
                this.DataCache.JPMasterSync.LockScope(() =>
                {
                    // 指定されたマスター種類の人給マスター同期情報をクリアし、取得したマスター同期情報を加えます。
                    this.DataCache.JPMasterSync.TargetList.RemoveAll(masterSync => masterSync.MasterType == masterType);
                    // Each record goes through ConvertToPayEntity, which parses its string SyncId
                    // into a Guid. A malformed id throws inside the lock, before AddRange runs.
                    this.DataCache.JPMasterSync.TargetList.AddRange(result.Target.ConvertAll(target => ConvertToPayEntity(target)));
                });
            }

            return result;
        }

        /// <summary>
        /// 人給マスター同期情報を更新します。
        /// </summary>
        /// <param name="masterType">マスター種類。</param>
        /// <param name="masterId">マスターID。</param>
        /// <returns>人給マスター同期情報の取得に成功：BusinessSucceeded.Yes、失敗：その他。</returns>
        private BusinessResult RefreshJPMasterSync(JPIntegrationMasterType masterType, int masterId)
        {
            // Fetches one record by type and id. Only that pair is replaced in the cache, so the
            // other entries of the same type keep their cached values.
            JPMasterSyncProxy proxy = IntegrationHost.CreateJPMasterSyncProxy();
            BusinessEntityResult<BEIntegrationMasterSync> result =
                proxy.Get(masterType, masterId);

            if (result.Status == BusinessStatus.Success)
            {
                this.DataCache.JPMasterSync.LockScope(() =>
                {
                    // 指定された情報を削除し、人給マスター同期情報を加えます。
                    this.DataCache.JPMasterSync.TargetList.RemoveAll(masterSync => masterSync.MasterType == masterType && masterSync.MasterId == masterId);
                    // If the pair had no cached entry before, this simply adds it, so the
                    // single-record refresh also serves to pull in a record not yet cached.
                    this.DataCache.JPMasterSync.TargetList.Add(ConvertToPayEntity(result.Target));
                });
            }

            return result;
        }

        /// <summary>
        /// 人給マスター同期情報を更新します。
        /// </summary>
        /// <param name="masterTypeList">マスター種類一覧。</param>
        /// <param name="masterIdList">データの一意キー一覧。</param>
        /// <returns>人給マスター同期情報の取得に成功：BusinessSucceeded.Yes、失敗：その他。</returns>
        public BusinessResult RefreshJPMasterSync(System.Collections.Generic.List<JPIntegrationMasterType> masterTypeList, System.Collections.Generic.List<int> masterIdList)
        {
            // Both lists go to FindByCondition together, and the cache is then patched only for
            // the records the server actually returns.
            JPMasterSyncProxy proxy = IntegrationHost.CreateJPMasterSyncProxy();
            BusinessEntityResult<System.Collections.Generic.List<BEIntegrationMasterSync>> result =
                proxy.FindByCondition(masterTypeList, masterIdList);

            if (result.Status == BusinessStatus.Success)
            {
                this.DataCache.JPMasterSync.LockScope(() =>
                {
                    var newTargetList = result.Target.ConvertAll(target => ConvertToPayEntity(target));

                    // 指定された情報を削除し、人給マスター同期情報を加えます。
                    this.DataCache.JPMasterSync.TargetList.RemoveAll(masterSync => newTargetList.Exists(target => (target.MasterId == masterSync.MasterId) && target.MasterType == masterSync.MasterType));
                    this.DataCache.JPMasterSync.TargetList.AddRange(newTargetList);
                });
            }

            return result;
        }

        /// <summary>
        /// ローカル上に人給マスター同期情報を追加します。
        /// </summary>
        /// <param name="masterType">マスター種類。</param>
        /// <param name="iAutoIntegrationEntity">人給自動連動対象業務マスターエンティティのインターフェイス。</param>
        protected void InsertLocalJPMasterSync(JPIntegrationMasterType masterType, IAutoIntegrationEntity iAutoIntegrationEntity)
        {
            // An Id below 1 means the entity has no stored id yet, so only entities with an Id of
            // 1 or more get a cache entry.
            if (iAutoIntegrationEntity.Id < 1)
            {
                return;     // 新規データは情報の登録を行いません。
            }

            this.DataCache.JPMasterSync.LockScope(() =>
            {
                // Add does not look for an existing entry with the same type and id. The string
                // JPMasterSyncId goes through ConvertToGuid, so null or empty gives Guid.Empty and
                // a malformed value throws before the add. PairMasterId and UpdateTime keep their
                // defaults.
                this.DataCache.JPMasterSync.TargetList.Add(new BEJPMasterSync
                {
                    MasterType = masterType,
                    MasterId = iAutoIntegrationEntity.Id,
                    SyncId = ConvertToGuid(iAutoIntegrationEntity.JPMasterSyncId),
                });
            });
        }

        /// <summary>
        /// ローカル上に存在する人給マスター同期情報を更新します。
        /// </summary>
        /// <param name="masterType">マスター種類。</param>
        /// <param name="iAutoIntegrationEntity">人給自動連動対象業務マスターエンティティのインターフェイス。</param>
        protected void UpdateLocalJPMasterSync(JPIntegrationMasterType masterType, IAutoIntegrationEntity iAutoIntegrationEntity)
        {
            // The lookup and the change run in one LockScope. The cached object is changed in
            // place, so any code holding that same object sees the new SyncId. Other fields such
            // as UpdateTime and PairMasterId are not touched.
            this.DataCache.JPMasterSync.LockScope(() =>
            {
                var oldSync = this.DataCache.JPMasterSync.GetEntity(masterType, iAutoIntegrationEntity.Id);
                // When no entry exists for the type and id, the TormetoException is thrown from
                // inside the LockScope delegate and nothing in the cache is changed.
                if (oldSync == null)
                {
                    throw new TormetoException($"必要な人給マスター同期が{JkAutoIntegrationDefine.JkAppName}で存在しません。");
                }

                // 最新の同期情報IDを取得し直します。
                oldSync.SyncId = ConvertToGuid(iAutoIntegrationEntity.JPMasterSyncId);
            });
        }

        /// <summary>
        /// ローカル上から人給マスター同期情報を削除します。
        /// </summary>
        /// <param name="masterType">マスター種類。</param>
        /// <param name="masterId">マスターID。</param>
        protected void DeleteLocalJPMasterSync(JPIntegrationMasterType masterType, int masterId)
        {
            this.DataCache.JPMasterSync.LockScope(() =>
            {
                // Removes every cached entry with this type and id. When none match, the call
                // changes nothing.
                this.DataCache.JPMasterSync.TargetList.RemoveAll(masterSync => masterSync.MasterType == masterType && masterSync.MasterId == masterId);
            });
        }

        /// <summary>
        /// 人給マスター同期情報を給与側のエンティティへと変換します。
        /// </summary>
        /// <param name="integrationEntity">人給マスター同期情報。</param>
        /// <returns>変換した人給マスター同期情報。</returns>
        private static BEJPMasterSync ConvertToPayEntity(BEIntegrationMasterSync integrationEntity)
        {
            // Maps one service record onto the pay-side entity. MasterType is cast to
            // JPIntegrationMasterType. SyncId goes through ConvertToGuid, where null or empty
            // becomes Guid.Empty and a malformed string throws FormatException from Guid.Parse.
            BEJPMasterSync payEntity = new BEJPMasterSync
            {
                MasterType = (JPIntegrationMasterType)integrationEntity.MasterType,
                MasterId = integrationEntity.MasterId,
                PairMasterId = integrationEntity.PairMasterId,
                SyncId = ConvertToGuid(integrationEntity.SyncId),
                UpdateTime = integrationEntity.UpdateTime,
            };
            return payEntity;
        }

        /// <summary>
        /// 人給マスター同期情報 - 同期ガイドIDを同期ガイドIDの型に変換します。
        /// 空文字が渡された場合は空のGuidを返します。
        /// </summary>
        /// <param name="syncId">文字列型の同期ガイドID。</param>
        /// <returns>文字列型の同期ガイドIDから変換した、同期ガイドIDの型に変換したオブジェクト。</returns>
        private static System.Guid ConvertToGuid(string syncId) => string.IsNullOrEmpty(syncId) ? System.Guid.Empty : System.Guid.Parse(syncId);

        /// <summary>
        /// JK人給マスター同期情報を取得します。
        /// </summary>
        /// <param name="masterTypeList">取得対象のマスター一覧。</param>
        /// <returns>人給マスター同期情報。</returns>
        public BusinessEntityResult<System.Collections.Generic.List<BEJPMasterSync>> FindJPMasterSync(System.Collections.Generic.List<JPIntegrationMasterType> masterTypeList)
        {
            // The caller receives its own result object. On failure only the error code and
            // message are copied over, Target stays unset, and the cache is not touched.
            BusinessEntityResult<System.Collections.Generic.List<BEJPMasterSync>> findResult = new BusinessEntityResult<System.Collections.Generic.List<BEJPMasterSync>>();

            JPMasterSyncProxy proxy = IntegrationHost.CreateJPMasterSyncProxy();

            // The query filters by master type only, so every record of each listed type comes
            // back and the cache for those types is rebuilt from scratch.
            BusinessEntityResult<System.Collections.Generic.List<BEIntegrationMasterSync>> getListResult = proxy.FindByCondition(masterTypeList);

            if (getListResult.Status != BusinessStatus.Success)
            {
                findResult.SetErrorInfo(getListResult.ErrorCode, getListResult.ErrorMessage);

                return findResult;
            }

            // ConvertToJPMasterSync applies the same mapping as ConvertToPayEntity, with the Guid
            // parsing written inline.
            findResult.Target = getListResult.Target.ConvertAll(target => ConvertToJPMasterSync(target));

            // クライアント側のキャッシュの更新
            this.DataCache.JPMasterSync.LockScope(() =>
            {
                // 今までキャッシュした情報を破棄し、人給マスター同期情報を加えます。
                this.DataCache.JPMasterSync.TargetList.RemoveAll(masterSync => masterTypeList.Exists(masterType => masterType == masterSync.MasterType));
                // The cache receives the objects returned by Clone rather than the ones placed in
                // findResult.Target, so the returned list and the cache hold separate entity
                // objects.
                this.DataCache.JPMasterSync.TargetList.AddRange(findResult.Target.ConvertAll(target => target.Clone()));
            });

            return findResult;
        }

        /// <summary>
        /// JK人給マスター同期情報を、キャッシュしたデータから取得します。
        /// </summary>
        /// <param name="masterTypeList">取得対象のマスター一覧。</param>
        /// <param name="jkIdList">人給の一意キー一覧。</param>
        /// <returns>人給マスター同期情報。</returns>
        public System.Collections.Generic.List<BEJPMasterSync> FindJPMasterSyncCache(System.Collections.Generic.List<JPIntegrationMasterType> masterTypeList, System.Collections.Generic.List<int> jkIdList)
        {
            // An entry must match both a listed type and a listed id. An empty list in either
            // argument gives an empty result. Only the cache is read and no service is called.
            return this.DataCache.JPMasterSync.TargetList.FindAll(masterSync => masterTypeList.Contains(masterSync.MasterType) && jkIdList.Contains(masterSync.MasterId));
        }

        /// <summary>
        /// 人給マスター同期情報を給与側のエンティティへと変換します。
        /// </summary>
        /// <param name="integrationEntity">人給マスター同期情報。</param>
        /// <returns>変換した人給マスター同期情報。</returns>
        private static BEJPMasterSync ConvertToJPMasterSync(BEIntegrationMasterSync integrationEntity)
        {
            // Null or empty SyncId gives Guid.Empty, and any other text must parse as a Guid or
            // Guid.Parse throws.
            BEJPMasterSync payEntity = new BEJPMasterSync
            {
                MasterType = (JPIntegrationMasterType)integrationEntity.MasterType,
                MasterId = integrationEntity.MasterId,
                PairMasterId = integrationEntity.PairMasterId,
                SyncId = string.IsNullOrEmpty(integrationEntity.SyncId) ? Guid.Empty : Guid.Parse(integrationEntity.SyncId),
                UpdateTime = integrationEntity.UpdateTime,
            };
            return payEntity;
        }

        /// <summary>
        /// 人給マスター同期情報の、人給（選択対象の自動連動対象業務）との比較と、人給マスター同期情報の情報取得を行います。
        /// </summary>
        /// <param name="owner">処理中表示の親フォーム。</param>
        /// <returns>取得処理結果 比較結果。</returns>
        public BusinessEntityResult<CompareSyncResult> CompareActiveMasterSync(Form owner = null)
        {
            // Compares using the master types currently held in ActiveMasterTypeList, with the
            // same loading display behaviour as the overload below.
            return this.CompareMasterSync(this.ActiveMasterTypeList, owner);
        }

        /// <summary>
        /// 人給マスター同期情報の、人給（対象自動連動対象業務指定）との比較と、人給マスター同期情報の情報取得を行います。
        /// </summary>
        /// <param name="masterTypeList">人給マスター同期情報。</param>
        /// <param name="owner">処理中表示の親フォーム。</param>
        /// <returns>取得処理結果 比較結果。</returns>
        public BusinessEntityResult<CompareSyncResult> CompareMasterSync(System.Collections.Generic.List<JPIntegrationMasterType> masterTypeList, Form owner = null)
        {
            // The result starts with two empty lists, so an empty type list returns a successful,
            // empty comparison without any service call.
            BusinessEntityResult<CompareSyncResult> result = new BusinessEntityResult<CompareSyncResult>
            {
                Target = new CompareSyncResult(new System.Collections.Generic.List<BEJPMasterSync>(), new System.Collections.Generic.List<BEJPMasterSync>())
            };

            if (masterTypeList.Count == 0)
            {
                return result;
            }

            // The pay-side query selects records whose master type is any of the listed types,
            // matching the set the JK side fetches.
            BEJPMasterSyncCondition conditon = new BEJPMasterSyncCondition
            {
                MasterTypeCollection = masterTypeList,
                MasterTypeOperator = WhereQueryOperator.In
            };

            // ExecuteAsync runs two delegates: the pay-side Find under the caller id, and
            // FindJPMasterSync, which also rebuilds the cache for these types. When owner is
            // given, the overload also takes the form and the loading message.
            var getListBeResult = owner == null
                ? JkAutoIntegrationTool.ExecuteAsync(
                    () => CPJPMasterSyncFactory.Create().Find(this.m_PayProcessInfo.CallerId, conditon),
                    () => this.FindJPMasterSync(masterTypeList))
                : JkAutoIntegrationTool.ExecuteAsync(
                    () => CPJPMasterSyncFactory.Create().Find(this.m_PayProcessInfo.CallerId, conditon),
                    () => this.FindJPMasterSync(masterTypeList),
                    owner, "データを読み込み中です...");

            // The pay-side error is checked first, so when both sides fail only the pay-side code
            // and message reach the result.
            if (getListBeResult.Status == BusinessStatus.Error)
            {
                if (getListBeResult.PayResult.Status == BusinessStatus.Error)
                {
                    result.SetErrorInfo(getListBeResult.PayResult.ErrorCode, getListBeResult.PayResult.ErrorMessage);
                }
                else if (getListBeResult.JkResult.Status == BusinessStatus.Error)
                {
                    // 人給でエラーとなった場合は、人給のエラーメッセージを付加してエラー扱いとします。
                    getListBeResult.JkResult.ErrorMessage.Insert(0, $"{JkAutoIntegrationDefine.JkAppName}でエラーが発生しました。" + Environment.NewLine);
                    result.SetErrorInfo(getListBeResult.JkResult.ErrorCode, getListBeResult.JkResult.ErrorMessage);
                }

                return result;
            }

            System.Collections.Generic.List<int> bumonSecurityShainIds = null;
            // 選択対象に従業員に関わるものが含まれているならば、部門セキュリティを取得
            // P110の人給情報設定は部門セキュリティが掛けられない管理者画面の為、呼ばない
            System.Collections.Generic.HashSet<JPIntegrationMasterType> staffJPIntegrationMasterTypes = new System.Collections.Generic.HashSet<JPIntegrationMasterType>(BEShainInformation.StaffJPIntegrationMasterTypes);
            // The staff master types are put in a HashSet so each listed type is a single lookup.
            // One staff type in masterTypeList is enough to fetch the department security list
            // once.
            if (this.m_PayProcessInfo.ProgramId != "P110" && masterTypeList.Any(masterType => staffJPIntegrationMasterTypes.Contains(masterType)))
            {
                var bumonSecurityShainIdResult = CPShainInformationFactory.Create()
                    .FindShainIdListCaughtByBumonSecurity(this.m_PayProcessInfo.CallerId);
                // A failed security lookup returns the error with the two empty lists from the
                // start, even though both sync fetches succeeded.
                if (bumonSecurityShainIdResult.Status != BusinessStatus.Success)
                {
                    result.SetErrorInfo(bumonSecurityShainIdResult.ErrorCode, bumonSecurityShainIdResult.ErrorMessage);
                    return result;
                }

                bumonSecurityShainIds = bumonSecurityShainIdResult.Target;
            }

            // bumonSecurityShainIds stays null when the program is P110 or no staff type was
            // listed, and null is what CompareSyncResult then receives.
            result.Target = new CompareSyncResult(getListBeResult.PayResult.Target, getListBeResult.JkResult.Target, bumonSecurityShainIds);
            return result;
        }

        /// <summary>
        /// 人給マスター同期情報の、人給（対象自動連動対象業務指定）との比較と、人給マスター同期情報の情報取得を行います。
        /// </summary>
        /// <param name="masterTypeList">人給マスター同期情報。</param>
        /// <param name="payList">人給マスター同期情報との比較対象。</param>
        /// <returns>取得処理結果 比較結果。</returns>
        /// <exception cref="ArgumentNullException">masterTypeList がnull</exception>
        /// <exception cref="ArgumentNullException">payList がnull</exception>
        /// <exception cref="TormetoArgumentException">payList はmasterTypeList で渡していないマスター種類は不可</exception>
        public BusinessEntityResult<CompareSyncResult> CompareMasterSync(System.Collections.Generic.List<JPIntegrationMasterType> masterTypeList, System.Collections.Generic.List<BEJPMasterSync> payList)
        {
            // This overload calls no sync service. The pay side comes from the caller and the JK
            // side from the cache, so the cache must already hold these types.
            if (masterTypeList == null) throw new System.ArgumentNullException(nameof(masterTypeList), @"masterTypeListにnullが指定されています。");

            if (payList == null) throw new System.ArgumentNullException(nameof(payList), @"payListにnullが指定されています。");

            BusinessEntityResult<CompareSyncResult> result = new BusinessEntityResult<CompareSyncResult>
            {
                Target = new CompareSyncResult(new System.Collections.Generic.List<BEJPMasterSync>(), new System.Collections.Generic.List<BEJPMasterSync>())
            };

            System.Collections.Generic.HashSet<JPIntegrationMasterType> masterTypeHash = new System.Collections.Generic.HashSet<JPIntegrationMasterType>(masterTypeList);

            // For example, with masterTypeList holding only type A, a payList entry of type B
            // makes this throw TormetoArgumentException before any security lookup is made.
            if (payList.Exists(be => !masterTypeHash.Contains(be.MasterType))) throw new TormetoArgumentException(@"payListに、比較対象となっていないマスター種類のオブジェクトが指定されています。");

            System.Collections.Generic.List<int> bumonSecurityShainIds = null;
            // 選択対象に従業員に関わるものが含まれているならば、部門セキュリティを取得
            // P110の人給情報設定は部門セキュリティが掛けられない管理者画面の為、呼ばない
            System.Collections.Generic.HashSet<JPIntegrationMasterType> staffJPIntegrationMasterTypes = new System.Collections.Generic.HashSet<JPIntegrationMasterType>(BEShainInformation.StaffJPIntegrationMasterTypes);
            if (this.m_PayProcessInfo.ProgramId != "P110" && masterTypeList.Any(masterType => staffJPIntegrationMasterTypes.Contains(masterType)))
            {
                var bumonSecurityShainIdResult = CPShainInformationFactory.Create()
                    .FindShainIdListCaughtByBumonSecurity(this.m_PayProcessInfo.CallerId);
                if (bumonSecurityShainIdResult.Status != BusinessStatus.Success)
                {
                    result.SetErrorInfo(bumonSecurityShainIdResult.ErrorCode, bumonSecurityShainIdResult.ErrorMessage);
                    return result;
                }

                bumonSecurityShainIds = bumonSecurityShainIdResult.Target;
            }

            // The JK side is whatever the cache holds for the listed types at this moment,
            // collected with FindAll into a new list.
            result.Target = new CompareSyncResult(payList, this.DataCache.JPMasterSync.TargetList.FindAll(be => masterTypeHash.Contains(be.MasterType)), bumonSecurityShainIds);
            return result;
        }

        /// <summary>
        /// 人給マスター同期情報と同期を一括して行います。
        /// </summary>
        /// <returns>更新結果。</returns>
        public BusinessResult BatchUpdateMasterSync(System.Collections.Generic.List<JPIntegrationMasterType> masterTypeList, System.Collections.Generic.List<BEJPMasterSync> masterSyncList, bool autoSetUpdateTime = true)
        {
            JPMasterSyncProxy proxy = IntegrationHost.CreateJPMasterSyncProxy();
            // autoSetUpdateTime is passed through in the condition, and the default of true lets
            // the server set UpdateTime.
            BusinessEntityResult<System.Collections.Generic.List<BEIntegrationMasterSync>> result = proxy.BatchUpdate(new BEJPMasterSyncBatchUpdateCondition
            {
                MasterTypeList = masterTypeList,
                JPMasterSyncList = masterSyncList,
                AutoSetUpdateTime = autoSetUpdateTime,
            });

            if (result.Status == BusinessStatus.Success)
            {
                this.DataCache.JPMasterSync.LockScope(() =>
                {
                    // 今までキャッシュした情報を破棄し、新しいマスター同期情報を加えます。
                    this.DataCache.JPMasterSync.TargetList.RemoveAll(masterSync => masterTypeList.Any(target => target == masterSync.MasterType));
                    this.DataCache.JPMasterSync.TargetList.AddRange(result.Target.ConvertAll(target => ConvertToPayEntity(target)));
                });
            }

            return result;
        }

        /// <summary>
        /// 人給マスター同期情報と同期を行います。
        /// 情報が無いものを指定できない事に注意してください、人給に実体が無いものを指定した場合は成功して無視されます。
        /// このメソッドは、DataCache.JPMasterSync.TargetListに実体が存在しない人給マスター同期情報はNG
        /// </summary>
        /// <param name="masterSyncList">人給マスター同期情報。</param>
        /// <returns>更新結果。</returns>
        public BusinessResult BatchModifyMasterSync(System.Collections.Generic.List<BEJPMasterSync> masterSyncList)
        {
            JPMasterSyncProxy proxy = IntegrationHost.CreateJPMasterSyncProxy();
            // Passes true where BatchModifyMasterSyncNotAutoSetUpdateTime passes false. The rest
            // of the two methods is the same.
            BusinessEntityResult<System.Collections.Generic.List<BEIntegrationMasterSync>> result = proxy.BatchModify(masterSyncList, true);

            if (result.Status == BusinessStatus.Success)
            {
                this.DataCache.JPMasterSync.LockScope(() =>
                {
                    // 今までキャッシュした情報を破棄し、新しいマスター同期情報を加えます。
                    this.DataCache.JPMasterSync.TargetList.RemoveAll(source => masterSyncList.Any(target => target.MasterType == source.MasterType && target.MasterId == source.MasterId));
                    this.DataCache.JPMasterSync.TargetList.AddRange(result.Target.ConvertAll(target => ConvertToPayEntity(target)));
                });
            }

            return result;
        }

        /// <summary>
        /// 人給マスター同期情報と同期を行います。
        /// 情報が無いものを指定できない事に注意してください、人給に実体が無いものを指定した場合は成功して無視されます。
        /// このメソッドは、DataCache.JPMasterSync.TargetListに実体が存在しない人給マスター同期情報はNG。
        /// このメソッドは UpdateTime(内容更新時間)を自動では設定しません。
        /// </summary>
        /// <param name="masterSyncList">人給マスター同期情報。</param>
        /// <returns>更新結果。</returns>
        public BusinessResult BatchModifyMasterSyncNotAutoSetUpdateTime(System.Collections.Generic.List<BEJPMasterSync> masterSyncList)
        {
            JPMasterSyncProxy proxy = IntegrationHost.CreateJPMasterSyncProxy();
            // false here is the only difference from BatchModifyMasterSync, which passes true.
            BusinessEntityResult<System.Collections.Generic.List<BEIntegrationMasterSync>> result = proxy.BatchModify(masterSyncList, false);

            if (result.Status == BusinessStatus.Success)
            {
                this.DataCache.JPMasterSync.LockScope(() =>
                {
                    // 今までキャッシュした情報を破棄し、新しいマスター同期情報を加えます。
                    this.DataCache.JPMasterSync.TargetList.RemoveAll(source => masterSyncList.Any(target => target.MasterType == source.MasterType && target.MasterId == source.MasterId));
                    this.DataCache.JPMasterSync.TargetList.AddRange(result.Target.ConvertAll(target => ConvertToPayEntity(target)));
                });
            }

            return result;
        }
        /// <summary>
        /// 組織情報を検索し、組織履歴情報と人給組織情報一覧をキャッシュに保持します。
        /// </summary>
        /// <returns>検索結果。</returns>
        public BusinessResult FindAllOrg()
        {
            // One Find call returns both the organisation history (Target) and the list of JK
            // organisations (Target2).
            OrgProxy orgProxy = IntegrationHost.CreateOrgProxy();
            BusinessEntitiesResult<BEOrgHistory, System.Collections.Generic.List<BEJPOrg>>
                result = orgProxy.Find();

            // On failure neither the history cache nor the org list cache is changed.
            if (result.Status != BusinessStatus.Success)
                return result;

            // The history and the org list are updated in two separate LockScope calls, so they
            // are not swapped together as one step.
            this.DataCache.OrgHistory.LockScope(() =>
            {
                this.DataCache.OrgHistory.Target = result.Target;
            });

            this.DataCache.Org.LockScope(() =>
            {
                // The existing list object is cleared and refilled rather than replaced. A list
                // obtained earlier from FindAllOrgByCashe therefore shows the new contents.
                this.DataCache.Org.TargetList.Clear();
                this.DataCache.Org.TargetList.AddRange(result.Target2);
            });

            return result;
        }
        /// <summary>
        /// 組織情報のリストを返します。
        /// </summary>
        /// <returns>組織情報リスト。</returns>
        public System.Collections.Generic.List<BEJPOrg> FindAllOrgByCashe()
        {
            // Returns the cache's own TargetList object rather than a copy, so its contents change
            // when FindAllOrg runs again.
            return this.DataCache.Org.TargetList;
        }
    }
}
