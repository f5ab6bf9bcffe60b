/*
 * Keeps a local cache of the JK side's pay item names and posts in step with remote proxy calls.
 * Each method that changes remote data first calls a proxy created by IntegrationHost and returns
 * that result unchanged if it is not a success. Only on success does it replace the affected
 * entries in DataCache, inside that cache's LockScope, and then record the change in the local
 * master sync records. CreatePost and ModifyPost read DataCache.Post.Target, so the post master
 * kind must be loaded first by FindPost or LockPost. The nested MasterDataCreater works out the
 * next free code for relation and job master data and registers names that are not yet present.
 */
using TORMETO.Pay.ClTools.JkAutoIntegration.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using Master = TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.Controller
{
    /// <summary>
    /// JK自動連携コントローラの基底クラスです。
    /// </summary>
    public abstract partial class JkIntegrationControllerBase : System.IDisposable
    {
        #region マスター別メソッド

        #region 支給控除項目名称

        /// <summary>コードを変更する（支給控除項目名称）。</summary>
        /// <param name="pairMasterId">対象の支給控除項目名称のID。</param>
        /// <param name="afterTaikeiKihon">変更後の支給控除項目名称のエンティティ。</param>
        /// <returns>コードを変更できたかどうかの結果。</returns>
        public BaseFramework.BusinessResult ChangeCodePayItemName(int pairMasterId, Master.BETaikeiKihon afterTaikeiKihon)
        {
            // The entity is looked up in the local cache only, so the cache must already hold the
            // pay item names for the ID to be found.
            BEPayItemName jkTarget = this.DataCache.PayItemName.FindEntity(pairMasterId);
            if (jkTarget == null)
            {
                return CreateNotExistResult();
            }

            // The new code and sync ID are set on the Clone result rather than on the cached
            // entity reference, so the cached entry is left as it was if the remote change fails.
            BEPayItemName jkAfterEntity = (BEPayItemName)jkTarget.Clone();
            jkAfterEntity.Code = afterTaikeiKihon.Code;
            // Only the code and the sync ID are carried over from the edited entity; every other
            // field keeps the value the cache already held.
            jkAfterEntity.JPMasterSyncId = afterTaikeiKihon.JPMasterSyncId.ToString();

            PayItemNameProxy proxy = IntegrationHost.CreatePayItemNameProxy();
            var jkChangeCodeResult = proxy.ChangeCode(jkAfterEntity);
            if (jkChangeCodeResult.Status != BaseFramework.BusinessStatus.Success)
            {
                return jkChangeCodeResult;
            }

            // The cache entry is replaced by ID with the entity the server returned, so the cache
            // reflects what was actually stored. If the ID was not cached, it is simply added.
            this.DataCache.PayItemName.LockScope(() =>
            {
                this.DataCache.PayItemName.TargetList.RemoveAll(target => target.Id == jkChangeCodeResult.Target.Id);
                this.DataCache.PayItemName.TargetList.Add(jkChangeCodeResult.Target);
            });

            // The local sync record is updated only after the remote change and the cache update
            // have both succeeded, so a failed change leaves the record untouched.
            this.UpdateLocalJPMasterSync(Master.JPIntegrationMasterType.PayItemName, jkAfterEntity);

            return jkChangeCodeResult;
        }

        /// <summary>連携チェック（支給控除項目名称）。</summary>
        /// <param name="pairMasterId">対象の支給控除項目名称のID。</param>
        /// <returns>結果。</returns>
        public BaseFramework.BusinessEntityResult<BEReferredInfo> CheckReferredPayItemName(int pairMasterId)
        {
            // Always a remote call; nothing here reads or writes the local cache.
            return IntegrationHost.CreatePayItemNameProxy().CheckReferred(pairMasterId);
        }

        /// <summary>連携マスター基本情報を取得する（支給控除項目名称）。</summary>
        /// <param name="pairMasterId">対象の人事の支給控除項目名称のID。</param>
        /// <returns>連携マスター基本情報。</returns>
        public Master.BEJPMasterSync GetJPMasterSyncPayItemName(int pairMasterId)
        {
            // Reads only the cached sync records. It does not query the server, so the result
            // depends on what was last loaded into the cache.
            return this.DataCache.JPMasterSync.GetEntity(Master.JPIntegrationMasterType.PayItemName, pairMasterId);
        }

        /// <summary>コードと名称を比較する（支給控除項目名称）。</summary>
        /// <param name="payEntity">人事の支給控除項目のエンティティ。</param>
        /// <param name="pairMasterId">対の支給控除項目名称のID。</param>
        /// <returns>一致しているか。</returns>
        /// <exception cref="BaseFramework.TormetoException">対となる人事の支給控除項目が取得できなかった場合。</exception>
        public bool CheckCodeAndNamePayItemName(Master.BETaikeiKihon payEntity, int pairMasterId)
        {
            // A missing entry is an error here and raises an exception, unlike
            // ChangeCodePayItemName, which returns a not-exist result instead.
            BEPayItemName jkEntity = this.DataCache.PayItemName.FindEntity(pairMasterId);
            if (jkEntity == null)
            {
                throw new BaseFramework.TormetoException("指定されたIDを持つ人事の支給控除項目名称が見つかりませんでした。");
            }

            // object.Equals treats two null codes as equal and a null code against a non-null code
            // as different. Both code and name must match for the method to return true.
            return object.Equals(payEntity.Code, jkEntity.Code)
                && payEntity.Name == jkEntity.Name;
        }

        /// <summary>支給控除項目名称マスターの同期比較クラスを作成する。</summary>
        /// <param name="payMasterSyncList">人事の連携マスター基本情報のリスト。</param>
        /// <param name="jkMasterSyncList">支給控除項目名称の連携マスター基本情報のリスト。</param>
        /// <param name="payEntityList">人事の支給控除項目名称のエンティティのリスト。</param>
        /// <returns>支給控除項目名称マスターの同期比較クラス。</returns>
        public PayItemNameSyncInfoCreator CreateSyncInfoCreatorPayItemName(List<Master.BEJPMasterSync> payMasterSyncList, List<Master.BEJPMasterSync> jkMasterSyncList, List<Master.BEKyuyoTaikei> payEntityList)
        {
            // When the caller passes null for the JK list, the sync records already in the cache
            // are used instead.
            List<Master.BEJPMasterSync> jkSyncList = jkMasterSyncList ?? this.DataCache.JPMasterSync.TargetList;
            return new PayItemNameSyncInfoCreator(payMasterSyncList, jkSyncList, payEntityList, this.DataCache.PayItemName.TargetList);
        }

        #endregion

        #region 役職

        /// <summary>JKの役職のマスターを取得する。</summary>
        /// <returns>役職のマスターの結果。</returns>
        public BaseFramework.BusinessResult FindPost()
        {
            // Loads the post master kind together with all of its master data.
            var proxy = IntegrationHost.CreatePostProxy();
            var findResult = proxy.Find();
            if (findResult.Status != BaseFramework.BusinessStatus.Success)
            {
                return findResult;
            }

            // On success the cached master kind and the whole master data list are replaced, so
            // entries deleted remotely also disappear from the cache.
            this.DataCache.Post.LockScope(() =>
            {
                this.DataCache.Post.Target = findResult.Target;
                this.DataCache.Post.MasterDataList.Clear();
                this.DataCache.Post.MasterDataList.AddRange(findResult.Target2);
            });

            return findResult;
        }

        /// <summary>指定されたIDリストの役職を取得する。</summary>
        /// <param name="masterDataIdList">マスターデータのIDリスト。</param>
        /// <returns>指定されたIDリストの役職の結果。見つからない場合はnullが入ります。</returns>
        public BaseFramework.BusinessResult FindPost(List<int> masterDataIdList)
        {
            var proxy = IntegrationHost.CreatePostProxy();
            // Fetches only the requested IDs. The cache is merged below rather than replaced.
            var findResult = proxy.FindByCondition(masterDataIdList);
            if (findResult.Status != BaseFramework.BusinessStatus.Success)
            {
                return findResult;
            }

            this.DataCache.Post.LockScope(() =>
            {
                this.DataCache.Post.Target = findResult.Target;
            });

            // Merges the results by ID. For example, if the cache holds posts 1, 2 and 3 and the
            // server returns new versions of 2 and 4, the cache ends up with 1, 3, the new 2 and
            // 4. IDs that were requested but not returned stay in the cache untouched.
            var idHash = new HashSet<int>(findResult.Target2.ConvertAll(target => target.Id));
            this.DataCache.Post.LockScope(() =>
            {
                this.DataCache.Post.MasterDataList.RemoveAll(target => idHash.Contains(target.Id));
                this.DataCache.Post.MasterDataList.AddRange(findResult.Target2);
            });

            return findResult;
        }

        /// <summary>役職のマスターをロックする。</summary>
        /// <returns>ロックしたかの結果。</returns>
        public BaseFramework.BusinessResult LockPost()
        {
            var proxy = IntegrationHost.CreatePostProxy();
            // If no master kind has been loaded yet, it is fetched first, because Lock needs it.
            // The master data list is cleared because it cannot belong to the newly loaded kind.
            if (this.DataCache.Post.Target == null)
            {
                var kindResult = proxy.FindMasterKind();
                if (kindResult.Status != BaseFramework.BusinessStatus.Success)
                {
                    return kindResult;
                }

                this.DataCache.Post.LockScope(() =>
                {
                    this.DataCache.Post.Target = kindResult.Target;
                    this.DataCache.Post.MasterDataList.Clear();
                });
            }

            // The true argument requests the lock together with the current data. This call
            // refreshes the kind, the lock entity and the whole list from the lock result.
            var result = proxy.Lock(this.DataCache.Post.Target, true);
            if (result.Status != BaseFramework.BusinessStatus.Success)
            {
                return result;
            }

            this.DataCache.Post.LockScope(() =>
            {
                // Takes the first element of each list in the lock result, so the lock result must
                // contain at least one master kind and one lock entry.
                this.DataCache.Post.Target = result.Target.MasterKindList[0];
                this.DataCache.Post.LockEntity = result.Target.BELockList[0];
                this.DataCache.Post.MasterDataList.Clear();
                this.DataCache.Post.MasterDataList.AddRange(result.Target2);
            });

            // If refreshing the sync records fails, the lock just taken is released again, and the
            // caller receives the sync error rather than the unlock result.
            var jpSyncResult = this.RefreshJPMasterSync(Master.JPIntegrationMasterType.Post);
            if (jpSyncResult.Status != BaseFramework.BusinessStatus.Success)
            {
                // The unlock result is discarded here, so a failed unlock is not reported to the
                // caller.
                this.UnlockPost();
                return jpSyncResult;
            }

            return result;
        }

        /// <summary>役職のマスターをロックする。BELockの取得はしない。</summary>
        /// <returns>ロックしたかの結果。</returns>
        public BaseFramework.BusinessResult LockPostWithoutEntity()
        {
            var proxy = IntegrationHost.CreatePostProxy();
            if (this.DataCache.Post.Target == null)
            {
                var kindResult = proxy.FindMasterKind();
                if (kindResult.Status != BaseFramework.BusinessStatus.Success)
                {
                    return kindResult;
                }

                this.DataCache.Post.LockScope(() =>
                {
                    this.DataCache.Post.Target = kindResult.Target;
                    this.DataCache.Post.MasterDataList.Clear();
                });
            }

            // Passes false to Lock. Only the lock entity is cached afterwards; the master kind,
            // master data list and sync records are left as they were.
            var result = proxy.Lock(this.DataCache.Post.Target, false);
            if (result.Status != BaseFramework.BusinessStatus.Success)
            {
                return result;
            }

            this.DataCache.Post.LockScope(() =>
            {
                this.DataCache.Post.LockEntity = result.Target.BELockList[0];
            });

            return result;
        }

        /// <summary>役職のマスターのロックを解除する。</summary>
        /// <returns>解除できたかの結果</returns>
        public BaseFramework.BusinessResult UnlockPost()
        {
            // With no lock held there is nothing to release, so a new default result is returned
            // without calling the server.
            if (this.DataCache.Post.LockEntity == null)
            {
                return new BaseFramework.BusinessResult();
            }

            var proxy = IntegrationHost.CreatePostProxy();
            var unlockResult = proxy.Unlock(this.DataCache.Post.LockEntity);
            if (unlockResult.Status != BaseFramework.BusinessStatus.Success)
            {
                return unlockResult;
            }

            // LockEntity is cleared only after a successful unlock, so a failed unlock keeps it
            // and can be retried.
            this.DataCache.Post.LockScope(() =>
            {
                this.DataCache.Post.LockEntity = null;
            });

            return unlockResult;
        }

        /// <summary>役職を作成する。</summary>
        /// <param name="payEntity">人事の役職のエンティティ。</param>
        /// <returns>作成したJK連携先の役職。</returns>
        public BaseFramework.BusinessEntityResult<BEMasterData> CreatePost(Master.BEYakushoku payEntity)
        {
            var jkEntity = new BEMasterData();
            // Dereferences DataCache.Post.Target, so the post master kind must already be loaded
            // by FindPost or one of the lock methods.
            JkIntegrationValueCopier_ToJk.CopyToMasterData(payEntity, jkEntity, this.DataCache.Post.Target.Id);
            // Each new post gets a fresh GUID as its sync ID.
            jkEntity.JPMasterSyncId = System.Guid.NewGuid().ToString();

            var proxy = IntegrationHost.CreatePostProxy();

            var createResult = proxy.Create(jkEntity);
            if (createResult.Status != BaseFramework.BusinessStatus.Success)
            {
                return createResult;
            }

            this.DataCache.Post.LockScope(() =>
            {
                // The entity returned by the server is cached, not the locally built one.
                this.DataCache.Post.MasterDataList.Add(createResult.Target);
            });

            // The ID the server assigned is copied onto the local entity before the sync record is
            // inserted, so the record points at the real post.
            jkEntity.Id = createResult.Target.Id;
            this.InsertLocalJPMasterSync(Master.JPIntegrationMasterType.Post, jkEntity);

            return createResult;
        }

        /// <summary>役職を変更する。</summary>
        /// <param name="payEntity">人事の役職のエンティティ。</param>
        /// <param name="pairMasterId">対の役職のID。</param>
        /// <returns>役職を変更できたかどうかの結果。</returns>
        public BaseFramework.BusinessResult ModifyPost(Master.BEYakushoku payEntity, int pairMasterId)
        {
            BEMasterData jkEntity = this.DataCache.Post.FindEntity(pairMasterId);
            if (jkEntity == null)
            {
                return CreateNotExistResult();
            }

            // The values are copied onto the Clone result rather than onto the cached entity
            // reference, so the cached entry is only replaced after a successful Modify.
            var modifyEntity = (BEMasterData)jkEntity.Clone();
            JkIntegrationValueCopier_ToJk.CopyToMasterData(payEntity, modifyEntity, this.DataCache.Post.Target.Id);

            var proxy = IntegrationHost.CreatePostProxy();
            var modifyResult = proxy.Modify(modifyEntity);
            if (modifyResult.Status != BaseFramework.BusinessStatus.Success)
            {
                return modifyResult;
            }

            this.DataCache.Post.LockScope(() =>
            {
                // Replaces by ID with the entity the server returned, so the cache shows the
                // stored values.
                this.DataCache.Post.MasterDataList.RemoveAll(target => target.Id == modifyResult.Target.Id);
                this.DataCache.Post.MasterDataList.Add(modifyResult.Target);
            });

            this.UpdateLocalJPMasterSync(Master.JPIntegrationMasterType.Post, modifyEntity);

            return modifyResult;
        }

        /// <summary>役職を削除する。</summary>
        /// <param name="pairMasterId">対の役職のID。</param>
        /// <returns>役職を削除できたかどうかの結果。</returns>
        public BaseFramework.BusinessResult ErasePost(int pairMasterId)
        {
            // A post that is missing from the cache is treated as already gone, and a new default
            // result is returned instead of the not-exist result used by ModifyPost.
            BEMasterData jkEntity = this.DataCache.Post.FindEntity(pairMasterId);
            if (jkEntity == null)
            {
                return new BaseFramework.BusinessResult();
            }

            var proxy = IntegrationHost.CreatePostProxy();
            var eraseResult = proxy.Erase(jkEntity);
            if (eraseResult.Status != BaseFramework.BusinessStatus.Success)
            {
                return eraseResult;
            }

            this.DataCache.Post.LockScope(() =>
            {
                // Removal uses the cached entity's ID, not an ID from the erase result.
                this.DataCache.Post.MasterDataList.RemoveAll(target => target.Id == jkEntity.Id);
            });

            // The local sync record is removed only after the remote erase has succeeded.
            this.DeleteLocalJPMasterSync(Master.JPIntegrationMasterType.Post, jkEntity.Id);

            return eraseResult;
        }

        /// <summary>コードを変更する（役職）。</summary>
        /// <param name="pairMasterId">対の役職のID。</param>
        /// <param name="afterEntity">コード変更後のエンティティ。</param>
        /// <returns>コードを変更できたかどうかの結果。</returns>
        public BaseFramework.BusinessResult ChangeCodePost(int pairMasterId, Master.BEYakushoku afterEntity)
        {
            // Uses the same steps as ChangeCodePayItemName, but against the post master data list.
            BEMasterData jkTarget = this.DataCache.Post.FindEntity(pairMasterId);
            if (jkTarget == null)
            {
                return CreateNotExistResult();
            }

            BEMasterData jkAfterEntity = (BEMasterData)jkTarget.Clone();
            jkAfterEntity.Code = afterEntity.Code;
            jkAfterEntity.JPMasterSyncId = afterEntity.JPMasterSyncId.ToString();

            var proxy = IntegrationHost.CreatePostProxy();
            var jkChangeCodeResult = proxy.ChangeCode(jkAfterEntity);
            if (jkChangeCodeResult.Status != BaseFramework.BusinessStatus.Success)
            {
                return jkChangeCodeResult;
            }

            this.DataCache.Post.LockScope(() =>
            {
                this.DataCache.Post.MasterDataList.RemoveAll(target => target.Id == jkChangeCodeResult.Target.Id);
                this.DataCache.Post.MasterDataList.Add(jkChangeCodeResult.Target);
            });

            this.UpdateLocalJPMasterSync(Master.JPIntegrationMasterType.Post, jkAfterEntity);

            return jkChangeCodeResult;
        }

        /// <summary>連携チェック（役職）。</summary>
        /// <param name="pairMasterId">対の役職のID。</param>
        /// <returns>結果。</returns>
        public BaseFramework.BusinessEntityResult<BEReferredInfo> CheckReferredPost(int pairMasterId)
        {
            return IntegrationHost.CreatePostProxy().CheckReferred(pairMasterId);
        }

        /// <summary>連携マスター基本情報を取得する（役職）。</summary>
        /// <param name="pairMasterId">対の役職のID。</param>
        /// <returns>連携マスター基本情報。</returns>
        public Master.BEJPMasterSync GetJPMasterSyncPost(int pairMasterId)
        {
            return this.DataCache.JPMasterSync.GetEntity(Master.JPIntegrationMasterType.Post, pairMasterId);
        }

        /// <summary>コードと名称を比較する。</summary>
        /// <param name="payEntity">人事の役職のエンティティ。</param>
        /// <param name="pairMasterId">対の役職のID。</param>
        /// <returns>一致しているか。</returns>
        /// <exception cref="BaseFramework.TormetoException">対となる人事の役職が取得できなかった場合。</exception>
        public bool CheckCodeAndNamePost(Master.BEYakushoku payEntity, int pairMasterId)
        {
            // A missing cache entry raises an exception rather than returning false.
            BEMasterData jkEntity = this.DataCache.Post.FindEntity(pairMasterId);
            if (jkEntity == null)
            {
                throw new BaseFramework.TormetoException("指定されたIDを持つ人事の役職が見つかりませんでした。");
            }

            // The post's name is compared with Name1 of the JK master data; a null code is handled
            // as in CheckCodeAndNamePayItemName.
            return object.Equals(payEntity.Code, jkEntity.Code)
                && payEntity.Name == jkEntity.Name1;
        }

        /// <summary>Postマスターの同期比較クラスを作成する。</summary>
        /// <param name="payMasterSyncList">人事の連携マスター基本情報のリスト。</param>
        /// <param name="jkMasterSyncList">JKの連携マスター基本情報のリスト。</param>
        /// <param name="payEntityList">人事の役職のエンティティのリスト。</param>
        /// <returns>Postマスターの同期比較クラス。</returns>
        public PostSyncInfoCreator CreateSyncInfoCreatorPost(List<Master.BEJPMasterSync> payMasterSyncList, List<Master.BEJPMasterSync> jkMasterSyncList, List<Master.BEYakushoku> payEntityList)
        {
            List<Master.BEJPMasterSync> jkSyncList = jkMasterSyncList ?? this.DataCache.JPMasterSync.TargetList;
            // The creator is given the cached post master data list itself, so it sees whatever
            // the cache holds at the moment it reads the list.
            return new PostSyncInfoCreator(payMasterSyncList, jkSyncList, payEntityList, this.DataCache.Post.MasterDataList);
        }

        /// <summary>マスターデータの作成クラスです。</summary>
        private class MasterDataCreater
        {
            /// <summary>
            /// Supplies the leading letters used once an all-digit code reaches its maximum. The
            /// index into this string is the letter's position, A being 0.
            /// </summary>
            private const string s_Alphabets = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            private readonly System.Text.RegularExpressions.Regex m_RegexCode;
            private HashSet<string> m_NameHash;
            private int m_MasterKindId;
            /// <summary>
            /// Highest code found so far. It is null when no existing code matches the pattern, and
            /// it moves forward after each successful Create.
            /// </summary>
            private string m_LatestCode;
            private int m_CodeLength;
            private MasterProxy m_Proxy;
            private Func<string, string, BEMasterData> m_CreateEntityFunc;
            private string m_MasterKindName;

            public MasterDataCreater(JPMasterData jpMasterData, MasterProxy proxy, int codeLength)
            {
                // The master kind must be loaded before this constructor runs, because its ID and
                // definition number are read from it.
                if (jpMasterData.Target == null)
                {
                    throw new BaseFramework.TormetoArgumentException("指定されたマスターは読み込まれていません。Findを実行してください。");
                }

                MasterKindDefinitionNumber definitionNumber = (MasterKindDefinitionNumber)jpMasterData.Target.SystemDefinitionNumber;
                this.InitializeNameHash(definitionNumber, jpMasterData.MasterDataList);

                this.m_MasterKindId = jpMasterData.Target.Id;
                this.m_CodeLength = codeLength;
                // For a code length of 3 the pattern is ^[a-zA-Z0-9][0-9]{2}: one letter or digit
                // followed by two digits. The pattern is anchored only at the start, so longer
                // codes such as A123 also match. It must be built before FindLatestCode, which
                // uses it.
                this.m_RegexCode = new System.Text.RegularExpressions.Regex("^[a-zA-Z0-9][0-9]{" + (this.m_CodeLength - 1).ToString() + "}");
                this.m_LatestCode = this.FindLatestCode(jpMasterData.MasterDataList);
                this.m_Proxy = proxy;
                // The returned functions read m_MasterKindId when they run, which is why that
                // field is set first.
                this.m_CreateEntityFunc = this.GetCreateEntityFunc(definitionNumber);
                this.m_MasterKindName = BaseFramework.Tool.GetEnumFieldText(definitionNumber);
            }

            /// <summary>
            /// Chooses which name field counts as registered: ShortName for relations, Name1 for
            /// jobs. Any other kind throws, so only these two kinds can be used with this class.
            /// </summary>
            private void InitializeNameHash(MasterKindDefinitionNumber definitionNumber, List<BEMasterData> masterDataList)
            {
                switch (definitionNumber)
                {
                    case MasterKindDefinitionNumber.Relation:
                        {
                            this.m_NameHash = new HashSet<string>(
                                masterDataList.Select(relation => relation.ShortName)
                                );
                            return;
                        }

                    case MasterKindDefinitionNumber.Job:
                        {
                            this.m_NameHash = new HashSet<string>(
                                masterDataList.Select(job => job.Name1)
                                );
                            return;
                        }
                }

                throw new BaseFramework.TormetoArgumentException("InitializeNameHashメソッドが未定義です。");
            }

            /// <summary>指定された名称が登録済みかどうかを取得する。</summary>
            /// <param name="text">対象の名称。</param>
            /// <returns>指定された名称が登録済みであればtrue、登録済みでない場合はfalseを返します。</returns>
            public bool ContainsText(string text)
            {
                // A null or empty name is reported as registered, so callers that skip registered
                // names never create an entry with an empty name.
                return string.IsNullOrEmpty(text) || this.m_NameHash.Any(name => name == text);
            }

            /// <summary>新しいマスターを作成する。</summary>
            /// <param name="text">名称。</param>
            /// <returns>作成したマスターの結果。</returns>
            public BaseFramework.BusinessEntityResult<BEMasterData> Create(string text)
            {
                // Codes come from m_LatestCode only; the server is not asked for the current
                // maximum, so successive Create calls on one instance count upward from the code
                // found when the instance was built.
                BaseFramework.BusinessStringResult newCodeResult = this.CreateCode(this.m_LatestCode, this.m_CodeLength);
                // Only the Error status stops creation here; any other status is treated as a
                // usable code.
                if (newCodeResult.Status == BaseFramework.BusinessStatus.Error)
                {
                    return new BaseFramework.BusinessEntityResult<BEMasterData>()
                    {
                        ErrorCode = newCodeResult.ErrorCode,
                        ErrorMessage = newCodeResult.ErrorMessage
                    };
                }

                var createResult = this.m_Proxy.Create(this.m_CreateEntityFunc(newCodeResult.BusinessValue, text));
                if (createResult.Status == BaseFramework.BusinessStatus.Error)
                {
                    return new BaseFramework.BusinessEntityResult<BEMasterData>()
                    {
                        ErrorCode = createResult.ErrorCode,
                        ErrorMessage = createResult.ErrorMessage
                    };
                }

                // Stores the code the server returned and adds the name to the set, so the next
                // Create continues from this code and the same name is reported as registered.
                this.m_LatestCode = createResult.Target.Code;
                this.m_NameHash.Add(text);

                return createResult;
            }

            /// <summary>マスターから最新のコードを取得する。</summary>
            /// <param name="masterDataList">マスターデータのリスト。</param>
            /// <returns>最新のコード。</returns>
            private string FindLatestCode(List<BEMasterData> masterDataList)
            {
                // Only codes that match the pattern take part. If none match, Max returns null,
                // FirstOrDefault returns null, and CreateCode then starts from all zeros.
                var codeList = masterDataList.Where(masterData => this.m_RegexCode.IsMatch(masterData.Code)).Select(masterData => masterData.Code);
                // Codes are compared in upper case so that, for example, a05 and A05 rank the
                // same. The code is then returned in its original case.
                string latestCode = codeList.Select(code => code.ToUpper()).Max();
                return codeList.FirstOrDefault(code => code.ToUpper() == latestCode);
            }

            /// <summary>新しいコードを生成する。</summary>
            /// <param name="prevCode">前のコード。</param>
            /// <param name="limitLength">文字数制限。</param>
            /// <returns>生成したコードの結果。</returns>
            private BaseFramework.BusinessStringResult CreateCode(string prevCode, int limitLength)
            {
                // With no previous code, the first code is all zeros: 000 for a length of 3.
                if (string.IsNullOrEmpty(prevCode))
                {
                    return new BaseFramework.BusinessStringResult()
                    {
                        BusinessValue = string.Empty.ToString().PadLeft(limitLength, '0')
                    };
                }

                // The largest all-digit code for this length, for example 999 when the length is
                // 3.
                int max = int.Parse(string.Empty.ToString().PadLeft(limitLength, '9'));
                int num;

                // 数字だけのコードだったら
                if (int.TryParse(prevCode, out num))
                {
                    // Once the digits run out, the letter form starts. For a length of 3, 999 is
                    // followed by A00. Otherwise 042 is followed by 043, padded back to the full
                    // length.
                    if (num == max)
                    {
                        // アルファベットを付けて使う
                        return new BaseFramework.BusinessStringResult()
                        {
                            BusinessValue = s_Alphabets[0].ToString().PadRight(limitLength, '0')
                        };
                    }
                    else
                    {
                        // 数字だけで使えるところはそのまま使う
                        num++;
                        return new BaseFramework.BusinessStringResult()
                        {
                            BusinessValue = num.ToString().PadLeft(limitLength, '0')
                        };
                    }
                }

                // From here the code is in letter form. The first character is upper-cased and
                // located in s_Alphabets, so a lower-case leading letter continues the same
                // sequence.
                string firstCharacter = BaseFramework.StringTool.GetStartSubString(prevCode, 1).ToUpper();
                int index = s_Alphabets.IndexOf(firstCharacter);

                // 先頭のアルファベット以降の文字が数字だけだったら
                string numberSection = BaseFramework.StringTool.GetSubString(prevCode, 1, limitLength - 1);
                // The largest value of the numeric part, which is one digit shorter: 99 when the
                // length is 3.
                max = int.Parse(string.Empty.ToString().PadLeft(limitLength - 1, '9'));

                // 数字に置き換え、インクリメントを行う
                if (int.TryParse(numberSection, out num))
                {
                    // When the numeric part reaches its maximum, it wraps to 0 and the letter
                    // moves on by one. For example, A99 becomes B00 and A42 becomes A43 at a
                    // length of 3.
                    if (num == max)
                    {
                        num = 0;
                        index++;
                    }
                    else
                    {
                        num++;
                    }
                }

                // Moving past Z (index 26) means no code is left, so an error result carrying a
                // message that names the master kind is returned instead of a code.
                if (s_Alphabets.Length <= index)
                {
                    var unRegistrableMessage = JkAutoIntegrationDefine.JkAppName + "に" + this.m_MasterKindName + "を自動で登録する必要がありますが、最大値のコード[" + prevCode + "]が存在するため、登録できません。" + Environment.NewLine +
                        JkAutoIntegrationDefine.JkAppName + "の「システム定義マスターの登録」で、コードを見直してください。";

                    return new BaseFramework.BusinessStringResult()
                    {
                        ErrorCode = string.Empty,
                        ErrorMessage = unRegistrableMessage
                    };
                }

                // その結果新しい最大値に達したら、先頭文字を次のアルファベットに置き換える
                return new BaseFramework.BusinessStringResult()
                {
                    BusinessValue = s_Alphabets[index] + num.ToString().PadLeft(limitLength - 1, '0')
                };
            }

            /// <summary>
            /// Builds the entity for each kind. A relation gets the name in both Name1 and
            /// ShortName, so the name set, which is built from ShortName for relations, matches
            /// what is created. A job sets Name1 only.
            /// </summary>
            private Func<string, string, BEMasterData> GetCreateEntityFunc(MasterKindDefinitionNumber definitionNumber)
            {
                switch (definitionNumber)
                {
                    case MasterKindDefinitionNumber.Relation:
                        {
                            return (code, text) => new BEMasterData()
                            {
                                MasterKindId = this.m_MasterKindId,
                                Code = code,
                                Name1 = text,
                                ShortName = text
                            };
                        }

                    case MasterKindDefinitionNumber.Job:
                        {
                            return (code, text) => new BEMasterData()
                            {
                                MasterKindId = this.m_MasterKindId,
                                Code = code,
                                Name1 = text
                            };
                        }
                }
                // Reached for any kind other than relation or job; the constructor has already
                // thrown for such kinds in InitializeNameHash.
                throw new BaseFramework.TormetoArgumentException("CreateEntityメソッドが未定義です。");
            }
        }
        #endregion

        #endregion
    }
}
