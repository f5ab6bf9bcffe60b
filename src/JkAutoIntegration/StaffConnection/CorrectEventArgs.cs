using System;


namespace TORMETO.Pay.ClTools.JkAutoIntegration.StaffConnection
{
    /// <summary>
    /// 修正ボタンクリックで発生する独自のイベント情報
    /// </summary>
    class CorrectEventArgs : EventArgs
    {
        /// <summary>
        /// 社員ID
        /// </summary>
        public int ShainId { get; }

        /// <summary>
        /// イベント情報を新規に初期化する。
        /// </summary>
        /// <param name="shainId">社員ID</param>
        public CorrectEventArgs(int shainId)
        {
            // Set only here; the property has no setter, so handlers cannot change the ID.
            ShainId = shainId;
        }
    }
}
