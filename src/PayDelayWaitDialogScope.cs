/*
 * Runs a function as a thread-pool task and, if it has not finished within a time limit, shows a
 * modal wait dialog that cannot be cancelled until the task ends. Execute polls the task first,
 * then hands over to ShowWaitDialog on the owner form's UI thread. The dialog's callback, Wait,
 * returns only once the task has completed. One static dialog, guarded by a lock, is shared by all
 * calls, so at most one is open at a time. The nested WaitMessageDefine supplies the texts shown
 * in the dialog.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using TORMETO.BaseFramework;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 指定された時間を経過すると待機用ダイアログを表示して終了できなくする機能を提供します。
    /// </summary>
    public static class PayDelayWaitDialogScope
    {
        /// <summary>
        /// 実行が完了しない場合に常時表示する待機用ダイアログを表示するまでの時間を表す値を取得します。
        /// </summary>
        private const int UIWaitLimit = 2 * 1000;

        /// <summary>
        /// 指定されたメソッドを実行して、一定時間経っても実行が完了しない場合に待機用ダイアログを表示して
        /// 終了できなくします。
        /// </summary>
        /// <typeparam name="T">指定されたメソッドの戻り値の型</typeparam>
        /// <param name="func">待機用ダイアログを表示する制御をしたいメソッドを指定します。</param>
        /// <param name="owner">オーナーとなるフォーム</param>
        /// <param name="waitMessage">実行中に表示するメッセージ</param>
        /// <param name="waitLimit">waitLimit ミリ秒が経過した場合は、待機用ダイアログを表示して、終了できなくする</param>
        /// <returns>指定したメソッドの実行結果を返します。</returns>
        public static T Execute<T>(Func<T> func, Form owner, string waitMessage, int waitLimit = UIWaitLimit)
        {
            // The function runs on the thread pool so this thread can poll its state. Any
            // exception it throws surfaces later from task.Result, wrapped in an
            // AggregateException.
            var task = Task.Run(func);

            Stopwatch sw = new Stopwatch();
            sw.Start();
            // The calling thread is blocked here and checks every 10 ms. Because this is a
            // do-while, the task is checked at least once even when waitLimit is zero or negative.
            // With the default limit of 2000, a task that ends after 500 ms returns after about
            // 500 to 510 ms, and no dialog is shown.
            do
            {
                Thread.Sleep(10);

                if (task.IsCompleted == true)
                {
                    return task.Result;
                }
            }
            while (waitLimit > sw.ElapsedMilliseconds);

            //指定時間が経過しても実行が完了されない場合は、
            //待機用ダイアログを表示して、終了できなくする。
            if (owner.InvokeRequired == true)
            {
                // The dialog has to be shown on the thread that owns the form, so a call from
                // another thread goes through Invoke, which blocks until the dialog has closed.
                owner.Invoke(new Action(() => { ShowWaitDialog(task, owner, waitMessage); }));
            }
            else
            {
                ShowWaitDialog(task, owner, waitMessage);
            }
            // Here either the dialog has closed or another call's dialog was already open; in the
            // latter case Result simply waits for the task to finish.
            return task.Result;
        }

        /// <summary>
        /// The lock object and the single dialog instance are shared across every Execute call.
        /// </summary>
        static object s_LockObj = new object();
        static WaitDialog s_WaitDialog;

        private static void ShowWaitDialog(Task task, Form owner, string waitMessage)
        {
            bool isCreated = false;
            try
            {
                lock (s_LockObj)
                {
                    if (s_WaitDialog != null)
                    {
                        // Another call's dialog is already open, so this call shows nothing and
                        // its Execute falls through to wait on task.Result.
                        return;
                    }

                    s_WaitDialog = new WaitDialog();
                    isCreated = true;
                }
                s_WaitDialog.CancelEnabled = false;
                s_WaitDialog.ProgressBarStyle = ProgressBarStyle.Marquee;
                s_WaitDialog.ProgressBarVisible = true;
                s_WaitDialog.ExecuteState = new ExecuteState() { ExecuteTask = task, WaitMessage = waitMessage };
                s_WaitDialog.Callback = Wait;
                // ShowDialog blocks until the dialog closes. Wait expects the ExecuteState set
                // above as its state argument.
                s_WaitDialog.ShowDialog(owner);
            }
            finally
            {
                // The isCreated flag limits disposal to the call that created the dialog, so a
                // call that returned early never disposes another call's dialog. Clearing the
                // field lets the next call create a fresh dialog.
                if (s_WaitDialog != null && isCreated == true)
                {
                    s_WaitDialog.Dispose();
                    s_WaitDialog = null;
                }
            }
        }

        private static void Wait(WaitContext context, object executeState)
        {
            // The state must be the ExecuteState set in ShowWaitDialog. The loop checks every 10
            // ms and ends once the task has completed, faulted or been cancelled.
            var exState = executeState as ExecuteState;
            context.Message = exState.WaitMessage;
            while (exState.ExecuteTask.IsCompleted == false)
            {
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Bundles the task and the message so both can pass through the dialog's single
        /// object-typed state argument.
        /// </summary>
        class ExecuteState
        {
            /// <summary>
            /// 実行対象のタスクを取得または設定します。
            /// </summary>
            public Task ExecuteTask { get; set; }
            /// <summary>
            /// 待機中のメッセージを取得または設定します。
            /// </summary>
            public string WaitMessage { get; set; }
        }

        /// <summary>
        /// 待機ダイアログで使用される定義クラス
        /// </summary>
        public static class WaitMessageDefine
        {
            /// <summary>
            /// メッセージ：登録中です...
            /// </summary>
            public const string Save = "登録中です...";
            /// <summary>
            /// メッセージ：新規作成中です...
            /// </summary>
            public const string Create = "新規作成中です...";
            /// <summary>
            /// メッセージ：修正登録中です...
            /// </summary>
            public const string Modify = "修正登録中です...";
            /// <summary>
            /// メッセージ：削除中です...
            /// </summary>
            public const string Delete = "削除中です...";
            /// <summary>
            /// メッセージ：データを読み込み中です...
            /// </summary>
            public const string LoadMaster = "データを読み込み中です...";
            /// <summary>
            /// メッセージ：データを更新するための準備中です...
            /// </summary>
            public const string Prepare = "データを更新するための準備中です...";
            /// <summary>
            /// メッセージ：次回等級を反映中です...
            /// </summary>
            public const string RefrectJikaiHyojunHoshu = "次回等級を反映中です...";
            /// <summary>
            /// メッセージ：データのコピー中です...
            /// </summary>
            public const string Copy = "データのコピー中です...";
            /// <summary>
            /// メッセージ：計算中です...
            /// </summary>
            public const string Calc = "計算中です...";
            /// <summary>
            /// メッセージ：反映中です...
            /// </summary>
            public const string Reflect = "反映中です...";
            /// <summary>
            /// メッセージ：実行中です...
            /// </summary>
            public const string Execute = "実行中です...";
            /// <summary>
            /// メッセージ：（連携アプリ名）と同期中です...
            /// </summary>
            public static readonly string Sync = JkAutoIntegration.JkAutoIntegrationDefine.JkAppName + "と同期中です...";
        }
    }
}
