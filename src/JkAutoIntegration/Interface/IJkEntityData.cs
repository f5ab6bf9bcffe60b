using System;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.Interface
{
    /// <summary>
    /// 人事連動のキャッシュに保持する人事側のデータを表します。
    /// </summary>
    public interface IJkEntityData
    {
        /// <summary>
        /// ロック中のデータがあるかを取得します。
        /// </summary>
        /// <returns>ロック中のデータがあるときはtrue</returns>
        bool HasLock();

        /// <summary>
        /// 排他の中で処理を実行します。
        /// </summary>
        /// <param name="action">実行する処理</param>
        void LockScope(Action action);

        /// <summary>
        /// 保持しているデータをクリアします。
        /// </summary>
        void Clear();
    }
}
