/*
 * Passes the result of a social insurance check to event handlers, along with a context object
 * chosen by the caller that is handed back when a retry is requested. Both values are set once in
 * the constructor and cannot be changed from outside.
 */
using TORMETO.Pay.CalcTools;
using TORMETO.Pay.ClCommon;
using System;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 社会保険チェックの結果を表すクラスです。
    /// </summary>
    public class PayShahoCheckResultEventArgs : EventArgs
    {
        /// <summary>
        /// 社会保険チェックの結果を表すオブジェクトを取得します。
        /// </summary>
        public PayShahoCheckResult ShahoCheckResult
        {
            get;
            private set;
        }

        /// <summary>
        /// 再試行時に渡すために保持されているコンテキストを取得します。
        /// </summary>
        public object CalledContext
        {
            get;
            private set;
        }

        /// <summary>
        /// 社会保険チェックの結果を表すオブジェクトを初期化します。
        /// </summary>
        /// <param name="shahoCheckResult">社会保険チェックから返ってきた結果。</param>
        /// <param name="calledContext">コンテキスト。再試行ボタンをクリックしたときに呼び出すメソッドに渡されます。</param> 
        public PayShahoCheckResultEventArgs(PayShahoCheckResult shahoCheckResult, object calledContext)
        {
            // Neither argument is checked, so handlers can receive a null result or a null
            // context.
            this.ShahoCheckResult = shahoCheckResult;
            this.CalledContext = calledContext;
        }
    }
}
