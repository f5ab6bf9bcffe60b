/*
 * Binds the base accessor to the fixed URI "JPComp" to read, lock and unlock the linked company
 * entity. Each public method builds its URI with the base class's helpers and hands the work to a
 * Core method. The Core method serializes the request and converts the reply.
 */
namespace TORMETO.Pay.ClTools.JkAutoIntegration {
    using System;
    using TORMETO.BaseFramework;
    using TORMETO.Pay.BusinessEntity.Rendo;

    /// <summary>
    /// 人事会社のBERendoCompへアクセスするクラスを定義します。
    /// </summary>
    public sealed class JPCompAccessor : IntegrationAccessor {
        /// <summary>
        /// URIを取得します。
        /// </summary>
        protected override string Uri {
            // Every URI this accessor builds starts from this fixed path.
            get { return "JPComp"; }
        }

        /// <summary>
        /// <see cref="JPCompAccessor"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="integratedApplication">連結先のアプリケーションインスタンス。</param>
        internal JPCompAccessor(IJkAutoIntegratedApplication integratedApplication) 
            : base (integratedApplication){
        }

        /// <summary>
        /// 人事連動会社情報を取得します。
        /// </summary>
        /// <returns>人事連動会社情報。</returns>
        public BusinessEntityResult<BEJPComp> Find() {
            // Find sends the bare path with no query and returns the reply deserialized as
            // BEJPComp.
            return this.FindCore<BEJPComp>(this.Uri);
        }

        /// <summary>
        /// 人事連動会社情報をロックします。
        /// </summary>
        /// <param name="isExclusiveProcess">排他チェックをするときはtrue、しないときはfalseを設定します。</param>
        /// <param name="isCheckExist">人事会社情報の存在チェックをするときはtrue、しないときはfalseを設定します。</param>
        /// <returns>人事連動会社情報をロックの結果。</returns>
        public BusinessEntityResult<BILockJPCompResult> Lock(bool isExclusiveProcess,bool isCheckExist ) {
            // For example, true and true give "JPComp?ExclusiveProcess=True&CheckExist=True".
            string uri = GetLockUri(isExclusiveProcess, isCheckExist);
            // The Lock verb is sent with a null condition, and its reply is read as
            // BILockJPCompResult.
            return this.LockCore<BILockJPCompResult>(uri);
        }

        /// <summary>
        /// 人事連動会社情報のロック解除を行います。
        /// </summary>
        /// <param name="lockEntity">BELock型エンティティ。</param>
        /// <param name="isExclusiveProcess">排他チェックをするときはtrue、しないときはfalseを設定します。</param>
        /// <returns>人事連動会社情報のロック解除の結果を表す<see cref="BusinessResult"/>。</returns>
        public BusinessResult Unlock(BELock lockEntity, bool isExclusiveProcess) {
            // Unlock uses only the exclusive-process flag, so this URI has no CheckExist
            // parameter, for example "JPComp?ExclusiveProcess=False".
            string uri = GetExclusiveProcessUri(isExclusiveProcess);
            // The lock entity is serialized and sent with the Unlock verb, and only the error code
            // and message come back.
            return this.UnlockCore(uri, lockEntity);
        }
    }
}
