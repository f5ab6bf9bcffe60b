/*
 * Loads employee information using the condition and proxy from the base class, choosing between a
 * plain find and a locking fetch by ShainNenchoMeisaiLockType. The lock type is set at
 * construction. BeginLoad and later EndLoad are then called on the same instance. EndLoad reads
 * the lock type again to pick the matching End method, so the property must not change between the
 * two calls. After EndLoad, LoadedEntity holds the fetched list, and a successful lock also leaves
 * the exclusive record or record list for the caller.
 */
using System;
using System.Collections.Generic;
using TORMETO.Controls;
using TORMETO.UITools;
using TORMETO.OutputTools;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.ClCommon;
using TORMETO.Pay.Tools;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 社員情報を取得する処理クラス
    /// </summary>
    public class ShainOrderDateLoadFunction : ShainLoadFunction
    {
        /// <summary>
        /// 取得時のロックの種類を示す列挙クラス
        /// </summary>
        public enum LockType
        { /// <summary>
            /// ロックを行わない 
            /// </summary>
            None = 0,

            /// <summary>
            /// 部分ロック
            /// </summary>
            PartialLock,

            /// <summary>
            /// 全ロック
            /// </summary>
            AllLock
        }

        #region プロパティ
        /// <summary>
        /// 社員年調明細の取得時のロックの種類を取得または設定 
        /// </summary>
        public LockType ShainNenchoMeisaiLockType { get; set; }
        
        /// <summary>
        /// 取得した社員年調明細の排他レコードを取得
        /// </summary>
        public BEExclusiveRecord ExclusiveRecord { get; private set; }

        /// <summary>
        /// 取得した社員年調明細の排他レコードの配列を取得
        /// </summary>
        public List<BEExclusiveRecord> ExclusiveRecordList { get; private set; }
        #endregion

        #region メンバ変数
        private IntDate m_OrderDate = IntDate.Empty;
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ShainOrderDateLoadFunction(ShainAcquireType flags, IntDate orderDate, LockType shainNenchoMeisaiLockType)
            : base(flags)
        {
            m_OrderDate = orderDate;
            ShainNenchoMeisaiLockType = shainNenchoMeisaiLockType;
        }

		/// <summary>
		/// 非同期読込メソッドの呼出開始
		/// </summary>
		/// <param name="callerId">呼び出し元のＩＤ</param>
        /// <param name="state">データ取得管理状態クラスのインスタンス</param>
		/// <returns>非同期の操作状態</returns>
        public override IAsyncResult BeginLoad(string callerId, LoadMasterState state)
		{
            BEShainInformationCondition condition = (BEShainInformationCondition)GetCondition(state);
            // PartialLock and AllLock both call BeginAllLock and differ only in the boolean
            // argument: true for PartialLock, false for AllLock.
            switch (ShainNenchoMeisaiLockType)
            { 
                case LockType.None:
                    return CpShainInformation.BeginFind(callerId, condition, null, null);
                case LockType.PartialLock:
                    return CpShainInformation.BeginAllLock(callerId, condition, true, null, null);
                case LockType.AllLock:
                    return CpShainInformation.BeginAllLock(callerId, condition, false, null, null);
                default:
                    // Reached only for a value outside the three members, for example (LockType)3
                    // cast from an int; no call is started then.
                    throw new Exception("想定しないロックの種類です。");
            }
		}

		/// <summary>
		/// 非同期読込メソッドの呼出終了
		/// </summary>
		/// <param name="asysncResult">非同期の操作状態</param>
		/// <returns>ビジネスクラスのステータス値</returns>
        public override BusinessResult EndLoad(IAsyncResult asysncResult)
		{
            BusinessResult result = null;
            switch (ShainNenchoMeisaiLockType)
            { 
                case LockType.None:
                    // No lock was requested, so neither ExclusiveRecord nor ExclusiveRecordList is
                    // assigned in this case.
                    BusinessEntityResult<List<BEShainInformation>> r1 = CpShainInformation.EndFind(asysncResult);
                    this.LoadedEntity = r1.Target;
                    result = r1;
                    break;

                case LockType.PartialLock:
                    BusinessEntityWithLockResultList<List<BEShainInformation>> r1w = CpShainInformation.EndAllLock(asysncResult);
                    this.LoadedEntity = r1w.Target;
                    result = r1w;
                    // On a non-success status the list becomes null, replacing any list from an
                    // earlier EndLoad on this instance; ExclusiveRecord keeps whatever value it
                    // already had.
                    ExclusiveRecordList = (result.Status == BusinessStatus.Success) ? r1w.ExclusiveRecordList : null;
                    break;
                case LockType.AllLock:
                    BusinessEntityWithLockResultList<List<BEShainInformation>> r1all = CpShainInformation.EndAllLock(asysncResult);
                    this.LoadedEntity = r1all.Target;
                    result = r1all;
                    // Same rule as the partial case but for the single record; LoadedEntity is
                    // still set from Target whatever the status.
                    ExclusiveRecord = (result.Status == BusinessStatus.Success) ? r1all.ExclusiveRecord : null;
                    break;
                default:
                    throw new Exception("想定しないロックの種類です。");
            }

            // Returned as the base BusinessResult, so callers check Status themselves before using
            // the exclusive records.
            return result;
		}
    }
}
