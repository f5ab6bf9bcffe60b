/*
 * Wraps an IJkAutoIntegratedApplication so that derived accessors can find, lock, unlock, create,
 * modify, erase and change the codes of entities, each addressed by a URI. Each entity or
 * condition sent is first serialized to XML with IntegrationHelper. Each URI starts from the
 * derived class's Uri or is passed in by the caller. Every IIntegratedResult that comes back is
 * converted into a BusinessResult or BusinessEntityResult, and the XML payload is deserialized
 * only when the status is Normal. List reads can be paged through a snapshot ID, and batch create
 * and modify are sent in chunks of a configured size.
 */
namespace TORMETO.Pay.ClTools.JkAutoIntegration {
    using System;
    using System.Collections.Generic;
    using TORMETO.BaseFramework;
    using TORMETO.Pay.BusinessEntity.Rendo;
    using TORMETO.ApplicationIntegration;
    using System.IO;

    /// <summary>
    /// Integraionライブラリにアクセスするクラスを定義します。
    /// </summary>
    public abstract class IntegrationAccessor
    {
        /// <summary>
        /// URIを取得します。
        /// </summary>
        protected abstract string Uri { get;}

        /// <summary>
        /// 連結先のアプリケーションインスタンスを取得します。
        /// </summary>
        protected IJkAutoIntegratedApplication IntegratedApplication { get; }

        /// <summary>
        /// <see cref="IntegrationAccessor"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="integratedApplication">連結先のアプリケーションインスタンス。</param>
        /// <exception cref="ArgumentNullException">integratedApplicationがnullの場合。</exception>
        internal IntegrationAccessor(IJkAutoIntegratedApplication integratedApplication) {
            // Every protected method dereferences IntegratedApplication. Rejecting null here
            // reports the problem when the accessor is created instead of at its first call.
            if (integratedApplication == null) {
                throw new System.ArgumentNullException("integratedApplication", "'integratedApplication'をnullにすることはできません。");
            }
            IntegratedApplication = integratedApplication;
        }

        /// <summary>
        /// エンティティの取得を行います。
        /// </summary>
        /// <typeparam name="T">エンティティ型。</typeparam>
        /// <param name="uri">URI文字列。</param>
        /// <returns>エンティティの取得結果。</returns>
        protected BusinessEntityResult<T> FindCore<T>(string uri) where T : class, new() {
            // The result carries the call's error code and message. Target is filled only when the
            // status is Normal.
            return ConvertToBusinessEntityResult<T>(this.IntegratedApplication.Find(uri));
        }

        /// <summary>
        /// ページ分割したエンティティの一覧結果を取得します。
        /// </summary>
        /// <typeparam name="T">エンティティリストの各要素型。</typeparam>
        /// <param name="uri">URI文字列。</param>
        /// <param name="blockCount">1回の取得時に取得するブロック数。</param>
        /// <returns>エンティティのリスト結果。</returns>
        /// <exception cref="TormetoArgumentException">1回の取得時に取得するブロック数に1未満を指定した場合。</exception>
        protected BusinessEntityResult<List<T>> FindUsesPaginationCore<T>(string uri, int blockCount) where T : class, new() {
            // The page loop advances the offset by blockCount. A value of 0 would never get past
            // offset 0, and a negative value would move backward, so both are rejected before any
            // request is made.
            if (blockCount < 1) {
                throw new TormetoArgumentException("ブロック数に1未満を指定することはできません。");
            }

            BusinessEntityResult<List<T>> result = new BusinessEntityResult<List<T>>();

            // The first request asks only for a pagination summary. Pagination=True is joined with
            // '?' or '&' depending on whether the URI already has a query.
            string uriWithPaginationParameter = AppendPaginationParameter(uri);
            IIntegratedResult searchResult = this.IntegratedApplication.Find(uriWithPaginationParameter);
            // If the summary request fails, the method returns at once with that error and no
            // Target.
            if (searchResult.Status == IntegratedStatus.Error) {
                result.SetErrorInfo(searchResult.ErrorCode, searchResult.ErrorMessage);
                return result;
            }

            // TotalListCount bounds the loop below, and SnapshotId is passed on every page
            // request.
            BEArrayPagination pagination = ConvertToBEArrayPaginationResult(searchResult).Target;

            // Page requests use only the path before the query, so query parameters of the
            // original URI are not sent with the pages. The paging query is rebuilt from scratch
            // by GetPagingUri.
            string entityPath = GetEntityPath(uri);
            List<T> resultList = new List<T>();
            // Offsets step by blockCount until they reach the total. With TotalListCount 250 and
            // blockCount 100, pages are requested at offsets 0, 100 and 200, each with Limit=100.
            // A total of 0 makes no page request and yields an empty list.
            for (int offset = 0; offset < pagination.TotalListCount; offset += blockCount) {
                IIntegratedResult pagingResult = this.IntegratedApplication.Find(GetPagingUri(entityPath,pagination.SnapshotId,
                                                                               offset,blockCount));
                // An error on any page returns immediately with that page's error code and
                // message. Rows gathered from earlier pages are discarded, because Target is never
                // assigned on this path.
                if (pagingResult.Status == IntegratedStatus.Error) {
                    result.SetErrorInfo(pagingResult.ErrorCode, pagingResult.ErrorMessage);
                    return result;
                }
                // Each page's XML is deserialized as a List<T> and appended, so the final list
                // follows offset order.
                resultList.AddRange(ConvertToBusinessEntityResult<List<T>>(pagingResult).Target);
            }

            result.Target = resultList;
            return result;
        }

        /// <summary>
        /// 条件エンティティで指定した条件に基づいてエンティティの取得を行います。
        /// </summary>
        /// <typeparam name="T">エンティティ型。</typeparam>
        /// <typeparam name="JkCondition">条件エンティティの型を指定します。</typeparam>
        /// <param name="uri">URI文字列。</param>
        /// <param name="condition">条件エンティティ。</param>
        /// <returns>エンティティの検索結果。</returns>
        protected BusinessEntityResult<T> FindByConditionCore<T,JkCondition>(string uri, JkCondition condition) where T : class, new() {
            // The condition travels as serialized XML beside the URI, not inside it.
            string xmlParam = IntegrationHelper.SerializeToXml(condition);
            return ConvertToBusinessEntityResult<T>(this.IntegratedApplication.FindByCondition(uri,xmlParam));
        }

        /// <summary>
        /// ページ分割した条件に基づいたエンティティの一覧結果を取得します。
        /// </summary>
        /// <typeparam name="T">エンティティリストの各要素型。</typeparam>
        /// <typeparam name="JkCondition">条件エンティティの型。</typeparam>
        /// <param name="uri">URI文字列。</param>
        /// <param name="condition">条件エンティティ。</param>
        /// <param name="blockCount">1回の取得時に取得するブロック数。</param>
        /// <returns>エンティティのリスト結果。</returns>
        /// <exception cref="TormetoArgumentException">1回の取得時に取得するブロック数に1未満を指定した場合。</exception>
        protected BusinessEntityResult<List<T>> FindByConditionUsesPaginationCore<T, JkCondition>(string uri, JkCondition condition, int blockCount) where T : class, new() {
            // This is the same guard as in the unconditioned paged read: a step of 0 or less would
            // keep the offset from ever reaching the total.
            if (blockCount < 1) {
                throw new TormetoArgumentException("ブロック数に1未満を指定することはできません。");
            }

            BusinessEntityResult<List<T>> result = new BusinessEntityResult<List<T>>();
            
            string uriWithPaginationParameter = AppendPaginationParameter(uri);
            // The XML condition is built once and sent both with the summary request and with
            // every page request, so each page is filtered by the same condition.
            string xmlparam = IntegrationHelper.SerializeToXml(condition);
            IIntegratedResult searchResult = this.IntegratedApplication.FindByCondition(uriWithPaginationParameter, xmlparam);
            if (searchResult.Status == IntegratedStatus.Error) {
                result.SetErrorInfo(searchResult.ErrorCode, searchResult.ErrorMessage);
                return result;
            }

            // Only TotalListCount and SnapshotId from this summary are used, to drive the page
            // loop below.
            BEArrayPagination pagination = ConvertToBEArrayPaginationResult(searchResult).Target;

            string entityPath = GetEntityPath(uri);
            List<T> resultList = new List<T>();
            // Offsets and limits follow the same pattern as the unconditioned read; for example, a
            // total of 250 with blockCount 100 gives offsets 0, 100 and 200.
            for(int offset = 0; offset < pagination.TotalListCount; offset += blockCount) {
                IIntegratedResult pagingResult = this.IntegratedApplication.FindByCondition(GetPagingUri(entityPath,
                                                                                     pagination.SnapshotId, offset,
                                                                                     blockCount),
                                                                      xmlparam);
                // A failing page ends the call with that page's error and leaves Target unset.
                if (pagingResult.Status == IntegratedStatus.Error) {
                    result.SetErrorInfo(pagingResult.ErrorCode, pagingResult.ErrorMessage);
                    return result;
                }
                resultList.AddRange(ConvertToBusinessEntityResult<List<T>>(pagingResult).Target);
            }

            result.Target = resultList;
            return result;
        }

        /// <summary>
        /// ロック取得を行います。
        /// </summary>
        /// <typeparam name="T">エンティティ型。</typeparam>
        /// <param name="uri">ロックを取る文字列。</param>
        /// <returns>ロック結果。</returns>
        protected BusinessEntityResult<T> LockCore<T>(string uri) where T : class, new() {
            // Locks without a condition by forwarding null as the condition string of the Lock
            // verb.
            return this.LockCore<T>(uri, null);
        }

        /// <summary>
        /// ロック取得を行います。
        /// </summary>
        /// <typeparam name="T">エンティティ型。</typeparam>
        /// <param name="uri">ロックを取る文字列。</param>
        /// <param name="condition">ロック対象エンティティを示す条件エンティティ。</param>
        /// <returns>ロック結果。</returns>
        protected BusinessEntityResult<T> LockCore<T>(string uri, string condition) where T : class, new() {
            // The reply is deserialized as T, so T must be the lock result type the target URI
            // returns, for example BILockJPCompResult.
            return this.InvokeVerb<T>("Lock",uri,condition);
        }

        /// <summary>
        /// ロック解除を行います。
        /// </summary>
        /// <param name="uri">ロックを取る文字列。</param>
        /// <param name="lockEntity">ロック情報を示すエンティティ。</param>
        /// <returns>ロック解除結果。</returns>
        protected BusinessResult UnlockCore(string uri, BELock lockEntity) {
            // Unlock yields only an error code and message; no entity is deserialized from the
            // reply.
            string xmlparam = IntegrationHelper.SerializeToXml(lockEntity);
            return this.InvokeVerb("Unlock", uri, xmlparam);
        }

        /// <summary>
        ///  ロック解除を行います。
        /// </summary>
        /// <param name="uri">ロックを取る文字列。</param>
        /// <param name="lockList">ロック情報を示すエンティティのリスト。</param>
        /// <returns>ロック解除結果。</returns>
        protected BusinessResult UnlockCore(string uri, List<BELock> lockList) {
            // The whole list is serialized into one request, so all the given locks are released
            // by a single Unlock call.
            string xmlparam = IntegrationHelper.SerializeToXml(lockList);
            return this.InvokeVerb("Unlock", uri, xmlparam);
        }

        /// <summary>
        /// エンティティの更新を行います。
        /// </summary>
        /// <typeparam name="T">エンティティ型。</typeparam>
        /// <param name="uri">エンティティ登録先を示すURI文字列。</param>
        /// <param name="entity">登録エンティティ。</param>
        /// <returns>更新結果。</returns>
        protected BusinessEntityResult<T> ModifyCore<T>(string uri, T entity) where T : class, new() {
            // Target holds a new T deserialized from the reply; the entity passed in is only
            // serialized and is not updated.
            string xmlparam = IntegrationHelper.SerializeToXml(entity);
            return ConvertToBusinessEntityResult<T>(this.IntegratedApplication.Modify(uri, xmlparam));
        }

        /// <summary>
        /// エンティティの削除を行います。
        /// </summary>
        /// <typeparam name="T">エンティティ型。</typeparam>
        /// <param name="uri">エンティティの取得先を示すURI文字列。</param>
        /// <param name="entity">削除対象エンティティ。</param>
        /// <returns>削除結果。</returns>
        protected BusinessResult EraseCore<T>(string uri, T entity) where T : class, new() {
            string xmlparam = IntegrationHelper.SerializeToXml(entity);
            // Erase returns no entity, so only the error code and message are kept.
            return ConvertToBusinessResult(this.IntegratedApplication.Erase(uri, xmlparam));
        }

        /// <summary>
        /// エンティティの登録を行います。
        /// </summary>
        /// <typeparam name="T">エンティティ型。</typeparam>
        /// <param name="uri">エンティティ登録先を示すURI文字列。</param>
        /// <param name="entity">登録対象エンティティ。</param>
        /// <returns>登録結果。</returns>
        protected BusinessEntityResult<T> CreateCore<T>(string uri, T entity) where T : class, new() {
            string xmlparam = IntegrationHelper.SerializeToXml(entity);
            // Target holds the registered entity as the reply describes it, deserialized into a
            // new T rather than written back into the argument.
            return ConvertToBusinessEntityResult<T>(this.IntegratedApplication.Create(uri, xmlparam));
        }

        /// <summary>
        /// コード変更処理を行います。
        /// </summary>
        /// <typeparam name="T">エンティティ型。</typeparam>
        /// <param name="uri">エンティティの取得先を示すURI文字列。</param>
        /// <param name="entity">コード変更を行う対象のエンティティ。</param>
        /// <returns>コード変更処理結果。</returns>
        protected BusinessEntityResult<T> ChangeCodeCore<T>(string uri, T entity) where T : class, new() {
            string xmlparam = IntegrationHelper.SerializeToXml(entity);
            // A code change has no dedicated call on the application; it goes through the generic
            // verb mechanism under the name ChangeCode.
            return InvokeVerb<T>("ChangeCode", uri, xmlparam);
        }

        /// <summary>
        /// 参照エンティティのチェックを行います。
        /// </summary>
        /// <param name="uri">エンティティの取得先を示すURI文字列。</param>
        /// <returns>参照チェック情報。</returns>
        protected BusinessEntityResult<BEReferredInfo> CheckReferredCore(string uri) {
            // No condition is sent, so the URI alone identifies what to check. The reply is read
            // as BEReferredInfo, whose ExistReferred is true when either list of referencing types
            // has entries.
            return InvokeVerb<BEReferredInfo>("CheckReferred", uri, string.Empty);
        }

        #region Verb
        /// <summary>
        /// 指定されたVerbを実行します。
        /// </summary>
        /// <typeparam name="T">エンティティ型。</typeparam>
        /// <param name="verb">実行するVerb文字列。</param>
        /// <param name="uri">URI文字列。</param>
        /// <param name="condition">実行条件を示すエンティティをシリアライズしたもの。</param>
        /// <returns>Verb実行結果。</returns>
        protected BusinessEntityResult<T> InvokeVerb<T>(string verb, string uri, string condition) where T : class, new() {
            // Verb results that carry an entity are deserialized as T only for Normal status.
            return ConvertToBusinessEntityResult<T>(this.IntegratedApplication.InvokeVerb(verb, uri, condition));
        }

        /// <summary>
        /// 指定されたVerbを実行します。
        /// </summary>
        /// <param name="verb">実行するVerb文字列。</param>
        /// <param name="uri">URI文字列。</param>
        /// <param name="condition">実行条件を示すエンティティをシリアライズしたもの。</param>
        /// <returns>Verb実行結果。</returns>
        protected BusinessResult InvokeVerb(string verb, string uri, string condition) {
            // This overload is for verbs whose reply carries no entity, and it keeps only the
            // error fields.
            return ConvertToBusinessResult(this.IntegratedApplication.InvokeVerb(verb, uri, condition));
        }
        /// <summary>
        /// TBatch系のエンティティの一括登録を行います。
        /// </summary>
        /// <typeparam name="Entity">エンティティ型。</typeparam>
        /// <typeparam name="Result">エンティティをラップしたバッチ処理の結果型。</typeparam>
        /// <param name="uri">エンティティ登録先を示すURI文字列。</param>
        /// <param name="entityList">登録対象のエンティティ型のリスト。</param>
        /// <returns>TBatch系のエンティティの一括登録要求結果。</returns>
        protected BusinessEntityResult<List<Entity>> BatchCreateCore<Entity, Result>(
            string uri, List<Entity> entityList)
            where Entity : class, new()
            where Result : BusinessEntityResultEx<Entity>, new() {
            // The lambda captures uri and is run by BatchCore once per chunk. Create replies with
            // a list of Result wrappers, which ConvertToBatchBusinessEntityResult unwraps into
            // entities.
            Func<List<Entity>, BusinessEntityResult<List<Entity>>> funcBatch = (targets) => {
                string xmlparam = IntegrationHelper.SerializeToXml(targets);
                return ConvertToBatchBusinessEntityResult<Entity, Result>(this.IntegratedApplication.Create(uri, xmlparam));
            };

            // Chunking, stopping on error and merging the results are all done by BatchCore.
            return BatchCore(funcBatch, entityList);
        }

        /// <summary>
        /// TBatch系のエンティティの一括更新を行います。
        /// </summary>
        /// <typeparam name="Entity">エンティティ型。</typeparam>
        /// <typeparam name="Result">エンティティをラップしたバッチ処理の結果型。</typeparam>
        /// <param name="uri">エンティティ登録先を示すURI文字列。</param>
        /// <param name="entityList">更新対象のエンティティ型のリスト。</param>
        /// <returns>TBatch系のエンティティの一括更新要求結果。</returns>
        protected BusinessEntityResult<List<Entity>> BatchModifyCore<Entity, Result>(
            string uri, List<Entity> entityList)
            where Entity : class, new()
            where Result : BusinessEntityResultEx<Entity>, new() {
            // This is the same chunked scheme as batch create, except that each chunk is sent to
            // Modify.
            Func<List<Entity>, BusinessEntityResult<List<Entity>>> funcBatch = (targets) => {
                string xmlparam = IntegrationHelper.SerializeToXml(targets);
                return ConvertToBatchBusinessEntityResult<Entity, Result>(this.IntegratedApplication.Modify(uri, xmlparam));
            };

            // Each chunk is a separate Modify request, so a large list produces several requests.
            return BatchCore(funcBatch, entityList);
        }

        /// <summary>
        /// 連携先アプリケーションに対して一括処理を実行させます。
        /// </summary>
        /// <typeparam name="Entity">エンティティ型。</typeparam>
        /// <param name="funcBatch">連携先アプリケーションの一括処理を実行する処理。</param>
        /// <param name="entityList">一括処理する対象のエンティティ型のリスト。</param>
        /// <returns>エンティティ一括処理結果。</returns>                                                 
        private BusinessEntityResult<List<Entity>> BatchCore<Entity>(
            Func<List<Entity>, BusinessEntityResult<List<Entity>>> funcBatch,
            List<Entity> entityList)
            where Entity : class, new() {
            // The chunk size comes from JkIntegrationSettings.BatchExecutingBlockCount and is
            // reduced only for the final, shorter chunk.
            int blockCount = JkIntegrationSettings.BatchExecutingBlockCount;
            BusinessEntityResult<List<Entity>> result = new BusinessEntityResult<List<Entity>> { Target = new List<Entity>() };
            // index advances by the chunk size at the bottom of the loop. With 250 entities and a
            // block count of 100, the chunks are GetRange(0,100), GetRange(100,100) and
            // GetRange(200,50). An empty list sends nothing and returns an empty Target list.
            for (int index = 0; index < entityList.Count; ) {
                // Without this trim, GetRange would throw for a range that runs past the end of
                // the list.
                if ((index + blockCount) > entityList.Count) {
                    blockCount = entityList.Count - index;
                }

                BusinessEntityResult<List<Entity>> batchResult = funcBatch.Invoke(entityList.GetRange(index, blockCount));

                // On the first chunk whose status is not Success, the method returns that chunk's
                // own result. Entities from earlier successful chunks are therefore not in what
                // the caller receives, and later chunks are never sent.
                if (batchResult.Status != BusinessStatus.Success) {
                    result.ErrorCode = batchResult.ErrorCode;
                    result.ErrorMessage = batchResult.ErrorMessage;
                    return batchResult;
                }

                // Successful chunks are appended in order, so Target matches the order of
                // entityList.
                result.Target.AddRange(batchResult.Target);
                index += blockCount;
            }

            return result;
        }

        /// <summary>
        /// TBatch系のエンティティ一括コード変換処理を行います。
        /// </summary>
        /// <typeparam name="Entity">エンティティ型。</typeparam>
        /// <typeparam name="Result">エンティティをラップしたバッチ処理の結果型。</typeparam>
        /// <param name="uri">エンティティの取得先を示すURI文字列。</param>
        /// <param name="entityList">エンティティのリスト。</param>
        /// <returns>コード変更処理結果。</returns>
        protected BusinessEntityResult<List<Entity>> BatchChangeCodeCore<Entity, Result>(
            string uri, List<Entity> entityList) 
            where Entity : class, new()
            where Result : BusinessEntityResultEx<Entity>, new() {
            // Unlike batch create and modify, code changes are sent as one request containing the
            // whole list, without chunking.
            string xmlparam = IntegrationHelper.SerializeToXml(entityList);
            return BatchInvokeVerb<Entity, Result>("ChangeCode", uri, xmlparam);
        }

        /// <summary>
        /// 指定されたVerbを実行します。
        /// </summary>
        /// <typeparam name="Entity">エンティティ型。</typeparam>
        /// <typeparam name="Result">エンティティをラップしたバッチ処理の結果型。</typeparam>
        /// <param name="verb">実行するVerb文字列。</param>
        /// <param name="uri">URI文字列。</param>
        /// <param name="condition">実行条件を示すエンティティをシリアライズしたもの。</param>
        /// <returns>Verb実行結果。</returns>
        protected BusinessEntityResult<List<Entity>> BatchInvokeVerb<Entity, Result>(
            string verb, string uri, string condition)
            where Entity : class, new() 
            where Result : BusinessEntityResultEx<Entity>, new() {
            // The verb's reply is read as a list of Result wrappers and unwrapped into entities.
            return ConvertToBatchBusinessEntityResult<Entity, Result>(this.IntegratedApplication.InvokeVerb(verb, uri, condition));
        }

        #endregion

        #region 結果変換メソッド

        /// <summary>
        /// The error code and message are copied whatever the status. The payload is deserialized
        /// only for Normal, so any other status leaves Target unset.
        /// </summary>
        private static BusinessEntityResult<T> ConvertToBusinessEntityResult<T>(IIntegratedResult integratedResult) where T : class, new() {
            var result = new BusinessEntityResult<T> {
                ErrorCode = integratedResult.ErrorCode,
                ErrorMessage = integratedResult.ErrorMessage
            };

            if (integratedResult.Status == IntegratedStatus.Normal) {
                result.Target = IntegrationHelper.DeserializeFromXml<T>(integratedResult.BusinessValue);
            }

            return result;
        }

        /// <summary>
        /// Only the error fields are carried over, and any payload in the reply is ignored.
        /// </summary>
        private static BusinessResult ConvertToBusinessResult(IIntegratedResult integratedResult) {
            var result = new BusinessResult {
                ErrorCode = integratedResult.ErrorCode,
                ErrorMessage = integratedResult.ErrorMessage
            };
            return result;
        }

        /// <summary>
        /// The reply holds one Result wrapper per entity. ConvertAll takes each wrapper's Target,
        /// so the entity list keeps the reply's order and length.
        /// </summary>
        private static BusinessEntityResult<List<Entity>> ConvertToBatchBusinessEntityResult<Entity, Result>(IIntegratedResult integratedResult)
            where Entity : class, new()
            where Result : BusinessEntityResultEx<Entity>, new() {
            var result = new BusinessEntityResult<List<Entity>> {
                ErrorCode = integratedResult.ErrorCode,
                ErrorMessage = integratedResult.ErrorMessage,
            };

            if (integratedResult.Status == IntegratedStatus.Normal) {
                result.Target = IntegrationHelper.DeserializeFromXml<List<Result>>(integratedResult.BusinessValue)
                    .ConvertAll<Entity>(target => target.Target);
            }

            return result;
        }

        /// <summary>
        /// This reads the summary returned by the first request of a paged read; its Target is
        /// filled only for Normal status.
        /// </summary>
        private static BusinessEntityResult<BEArrayPagination> ConvertToBEArrayPaginationResult(IIntegratedResult integratedResult) {
            var result = new BusinessEntityResult<BEArrayPagination> {
                ErrorCode = integratedResult.ErrorCode,
                ErrorMessage = integratedResult.ErrorMessage
            };

            if (integratedResult.Status == IntegratedStatus.Normal) {
                result.Target = IntegrationHelper.DeserializeFromXml<BEArrayPagination>(integratedResult.BusinessValue);
            }

            return result;
        }
        #endregion

        #region URI制御
        /// <summary>
        /// 排他チェックオプションを付加したURI文字列を取得します。
        /// </summary>
        /// <param name="isExclusiveProcess">排他チェックを行うか否かを設定します。</param>
        /// <returns>URI文字列。</returns>
        protected string GetExclusiveProcessUri(bool isExclusiveProcess) {
            // bool.ToString gives "True" or "False", so for Uri "JPComp" and true this yields
            // "JPComp?ExclusiveProcess=True".
            return Uri + "?ExclusiveProcess=" + isExclusiveProcess.ToString();
        }

        /// <summary>
        /// ロック取得時のURI文字列を取得します。
        /// </summary>
        /// <param name="isExclusiveProcess">排他チェックを行う場合はtrue、行わない場合はfalseを設定します。</param>
        /// <param name="checkExist">存在チェックを行う場合はtrue、行わない場合はfalseを設定します。</param>
        /// <returns>URI文字列。</returns>
        protected string GetLockUri(bool isExclusiveProcess, bool checkExist) {

            // This joins with '&' because GetExclusiveProcessUri has already opened the query. For
            // example, true and false give "JPComp?ExclusiveProcess=True&CheckExist=False".
            return GetExclusiveProcessUri(isExclusiveProcess) + "&CheckExist=" + checkExist.ToString();
        }

        /// <summary>
        /// ページ分割した一覧取得の要求Uriを作成します。
        /// </summary>
        /// <param name="uri">ベースとなるURI文字列。</param>
        /// <returns>ページ分割した取得要求のためのURI文字列。</returns>
        private static string AppendPaginationParameter(string uri) {
            // The value true formats as "True". "JPComp" becomes "JPComp?Pagination=True", and
            // "JPComp?ExclusiveProcess=False" becomes
            // "JPComp?ExclusiveProcess=False&Pagination=True".
            return uri +(uri.Contains("?") ? "&" : "?")+ string.Format("Pagination={0}", true);
            
        }

        /// <summary>
        /// エンティティの取得Uriを取り出します。
        /// </summary>
        /// <param name="uri">ベースとなるURI文字列。</param>
        /// <returns>エンティティの取得要求のためのUri文字列。</returns>
        private static string GetEntityPath(string uri) {
            // A URI without a query is already a bare path and is returned unchanged.
            if (!uri.Contains("?")) {
                return uri;
            }
            // Everything from the first '?' onward is dropped, so "JPComp?ExclusiveProcess=True"
            // gives "JPComp".
            return uri.Substring(0, uri.IndexOf('?'));
        }

        /// <summary>
        /// ページ分割した条件に基づいた一覧結果を取得します。
        /// </summary>
        /// <param name="entityPath">ベースとなるURI文字列。</param>
        /// <param name="snapshotId">データのスナップショット識別のためのID文字列。</param>
        /// <param name="offset">データの取得の開始オフセット。</param>
        /// <param name="limit">1回の取得時に取得するブロック数。</param>
        /// <returns>ページ分割したデータの取得要求のためのURI文字列。</returns>
        private static string GetPagingUri(string entityPath, string snapshotId, int offset, int limit) {
            // For path "JPComp", offset 200 and limit 100, this gives "JPComp?SnapshotId=", then
            // the snapshot ID, then "&Offset=200&Limit=100".
            return string.Format("{0}?SnapshotId={1}&Offset={2}&Limit={3}",
                                 new object[] { entityPath, snapshotId, offset, limit });
        }
        #endregion
    }
}
