/*
 * Interprets the per-entity results of a batch payroll master copy and reports them to the user
 * over a Windows Forms owner. Analize walks the results in order. It raises SuccessedCopy for each
 * success, counts entities already deleted and stops at the first other failure, naming that
 * failure's pre-copy entity when DemandEntityId or IEntityId can find it. After the loop
 * CompletedCopies receives the collected successes, then at most one error box, deleted-count
 * message or completion message is shown. Callers adjust matching and wording by assigning the
 * public delegate fields and filling in the event args they receive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Tool;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 給与のコピーの処理結果を分析するクラスです。
    /// </summary>
    /// <typeparam name="T">コピーするエンティティ。</typeparam>
    public class PayEntityCopyResultAnalyzer<T>
        where T : class
    {
        /// <summary>
        /// Master name put into the built-in deleted-count and completion messages; it is not used
        /// when a handler supplies the message text.
        /// </summary>
        private readonly string m_MasterName;

        /// <summary> コピーが成功したときに発生するイベント。 </summary>
        public EventHandler<BusinessEntityEventArgs<T>> SuccessedCopy = null;
        /// <summary> コピーが正常に終了したときに発生するイベント。 </summary>
        public EventHandler<BusinessEntityEventArgs<List<T>>> CompletedCopies = null;
        /// <summary> コード、名称が必要なときに発生するイベント。 </summary>
        public EventHandler<BusinessEntityCodeAndNameEventArgs<T>> DemandEntityCodeAndName = null;
        /// <summary> Idが必要なときに発生するイベント。 </summary>
        public EventHandler<BusinessEntityIdEventArgs<T>> DemandEntityId = null;
        /// <summary> エンティティのコピーが終了した、かつ、削除済みが1つ以上存在するときに発生するイベント。 </summary>
        public EventHandler<MessageAndSuccessedDeletedCountEventArgs> DemandFinishEntityCopyAnyDeletedMessage = null;
        /// <summary> エンティティのコピーが終了したときに発生するイベント。 </summary>
        public EventHandler<MessageEventArgs> DemandFinishEntityCopyMessage = null;
        /// <summary> エンティティのコピーが終了したときに発生するイベント。ただし、このイベントが発生したら、DemandFinishEntityCopyMessageイベントは発生しない。 </summary>
        public EventHandler<MessageEventArgs> ShowFinishEntityCopyMessage = null;

        /// <summary>
        /// 給与のコピーの処理結果を分析するオブジェクトを作成します。
        /// </summary>
        /// <param name="masterName">コピーする給与マスタの名称。</param>
        public PayEntityCopyResultAnalyzer(string masterName)
        {
            m_MasterName = masterName;
        }

        /// <summary>
        /// 処理結果を分析するためのメソッド。
        /// </summary>
        /// <typeparam name="U">取り込んだエンティティの結果</typeparam>
        /// <param name="owner">親オブジェクト</param>
        /// <param name="result">処理結果。</param>
        /// <param name="caption">キャプション。</param>
        /// <param name="beforeCopyDests">コピーを実行する前の一覧情報。</param>
        public void Analize<U>(IWin32Window owner, BEMasterResultList<U> result, string caption, List<T> beforeCopyDests)
            where U : BusinessEntityResult<T>
        {
            // Delegates with relationalData null, so every event args object built during the
            // analysis carries a null RelationalData.
            Analize(owner, result, caption, beforeCopyDests, null);
        }

        /// <summary>
        /// 処理結果を分析するためのメソッド。
        /// </summary>
        /// <typeparam name="U">作成したエンティティの結果</typeparam>
        /// <param name="owner">親オブジェクト</param>
        /// <param name="result">処理結果。</param>
        /// <param name="caption">キャプション。</param>
        /// <param name="beforeCopyDests">コピーを実行する前の一覧情報。</param>
        /// <param name="relationalData">分析のために必要なその他のデータ。</param>
        public void Analize<U>(IWin32Window owner, BEMasterResultList<U> result, string caption, List<T> beforeCopyDests, object relationalData)
            where U : BusinessEntityResult<T>
        {
            // Targets of successful results in result order; the list is handed to CompletedCopies
            // and its count drives the final messages.
            List<T> succcessedCopies = new List<T>();
            // Set only for the first failure that is not an already-deleted one; when non-null
            // after the loop it takes priority over every other message.
            BusinessResult innerResult = null;
            int alreadyDeletedCount = 0;

            try
            {
                // The cursor is reset in finally, so it returns to default even on the early
                // return for an overall Error status or when a handler throws.
                Cursor.Current = Cursors.WaitCursor;

                // An overall Error status shows the result itself and returns before any event is
                // raised, so CompletedCopies is not called in that case.
                if (result.Status == BusinessStatus.Error)
                {
                    TormetoBusinessErrorBox.Show(owner, result, caption);
                    return;
                }

                // Reflection check done once per call; it only matters as the fallback matcher
                // when no DemandEntityId handler is assigned.
                bool isHasEntityId = typeof(T).GetInterfaces().Contains(typeof(IEntityId));

                foreach (U copiedEntityResult in result.Target)
                {
                    if (copiedEntityResult.Status == BusinessStatus.Success)
                    {
                        if (SuccessedCopy != null)
                        {
                            var args = new BusinessEntityEventArgs<T>(copiedEntityResult.Target) { RelationalData = relationalData };
                            SuccessedCopy(this, args);
                        }

                        // Added after SuccessedCopy runs, so a handler sees each success before
                        // CompletedCopies sees the whole list.
                        succcessedCopies.Add(copiedEntityResult.Target);
                    }
                    else
                    {
                        // Entities that another user deleted are counted and skipped without
                        // stopping the loop, and they never produce an error box.
                        if (copiedEntityResult.PayExGetFailureType() == ResultFailureType.AlreadyDeleted)
                        {
                            alreadyDeletedCount++;
                            continue;
                        }

                        // The top-level result keeps only the error code and the entity's own
                        // message moves to InnerResult, because ErrorMessage is replaced below
                        // with the abort text.
                        innerResult = new BusinessResult() { ErrorCode = copiedEntityResult.ErrorCode };
                        innerResult.InnerResult = new BusinessResult() { ErrorMessage = copiedEntityResult.ErrorMessage };
                        T target = null;

                        if (DemandEntityId != null)
                        {
                            var copiedEntityResultArgs = new BusinessEntityIdEventArgs<T>(copiedEntityResult.Target) { RelationalData = relationalData };
                            DemandEntityId(this, copiedEntityResultArgs);

                            // DemandEntityId is raised once for the failed target and then once
                            // for each pre-copy entity until Find hits, so the handler must fill
                            // Id the same way for both; with no match Find returns null.
                            target = beforeCopyDests.Find((T target1) =>
                                {
                                    var args = new BusinessEntityIdEventArgs<T>(target1) { RelationalData = relationalData };
                                    DemandEntityId(this, args);

                                    return (args.Id == copiedEntityResultArgs.Id);
                                });
                        }
                        else if (isHasEntityId)
                        {
                            // Fallback used only when no Id handler is assigned and T implements
                            // IEntityId; it compares the pre-copy entity's Id with the failed
                            // result target's Id.
                            target = beforeCopyDests.Find((T target2) => { return ((IEntityId)target2).Id == ((IEntityId)copiedEntityResult.Target).Id; });
                        }

                        // Code and name come from the matching pre-copy entity, not from the
                        // failed result; without a match or a code-and-name handler the generic
                        // abort text is used.
                        if (target != null && DemandEntityCodeAndName != null)
                        {
                            var args = new BusinessEntityCodeAndNameEventArgs<T>(target) { RelationalData = relationalData };
                            DemandEntityCodeAndName(this, args);

                            // With Code "001" and Name "A" the message shows '001 A' twice: once
                            // as the entity that failed and once as the point from which copying
                            // was stopped.
                            innerResult.ErrorMessage = string.Format("'{0} {1}' でエラーが発生したため、'{0} {1}' 以降のコピーを中止しました。", args.Code, args.Name);
                        }
                        else
                        {
                            innerResult.ErrorMessage = string.Format("エラーが発生したため、コピーを中止しました。");
                        }

                        // The loop ends at the first real failure, so later results are neither
                        // reported as successes nor counted as deleted.
                        break;
                    }
                }

                // Raised after the loop whether it ran to the end or stopped at a failure,
                // carrying only the successes collected up to that point.
                if (CompletedCopies != null)
                {
                    var args = new BusinessEntityEventArgs<List<T>>(succcessedCopies) { RelationalData = relationalData };
                    CompletedCopies(this, args);
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

            // Messages are shown after the cursor is restored, in priority order error, then
            // deleted count, then completion; nothing is shown when there were no successes,
            // deletions or errors.
            if (innerResult != null)
            {
                // 内部にもメッセージを持っているので、最初から失敗コードとメッセージを持つBusinessResultを作成して渡さないようにしています。
                TormetoBusinessErrorBox.Show(owner, innerResult, caption);
            }
            else if (0 < alreadyDeletedCount)
            {
                if (DemandFinishEntityCopyAnyDeletedMessage == null)
                {
                    // For example 2 deleted and 3 copied gives two lines, first the deleted count
                    // and then the copied count, both with the master name; the second line
                    // appears only when something was copied.
                    string message = string.Format("{0}件の{1}は、他のユーザーによって削除されていました。", alreadyDeletedCount, m_MasterName);

                    if (0 < succcessedCopies.Count)
                    {
                        message += Environment.NewLine + string.Format("{0}件の{1}をコピーしました。", succcessedCopies.Count, m_MasterName);
                    }

                    TormetoMessageBox.ShowInformation(owner, message, caption);
                }
                else
                {
                    // The handler receives both counts and must set Message, which is then shown
                    // unchanged in the information box.
                    var args = new MessageAndSuccessedDeletedCountEventArgs(succcessedCopies.Count, alreadyDeletedCount) { RelationalData = relationalData };
                    DemandFinishEntityCopyAnyDeletedMessage(this, args);

                    TormetoMessageBox.ShowInformation(owner, args.Message, caption);
                }
            }
            else if (0 < succcessedCopies.Count)
            {
                // Copied to a local before the null check so the delegate that was checked is the
                // one invoked; when it is assigned, that handler alone deals with completion and
                // no box is shown here.
                EventHandler<MessageEventArgs> showDelegate = ShowFinishEntityCopyMessage;

                // このイベントでメッセージボックスを表示すると、一覧は準備されているが、表示されない ので、ここでメッセージボックスを表示するイベント
                if (showDelegate != null)
                {
                    showDelegate(this, new MessageEventArgs() { RelationalData = relationalData });
                }
                else
                {
                    // Without this handler the built-in completion text with the master name is
                    // shown; with it, the Message the handler set is shown.
                    if (DemandFinishEntityCopyMessage == null)
                    {
                        TormetoMessageBox.ShowInformation(owner, string.Format("{0}のコピーが終了しました。", m_MasterName), caption);
                    }
                    else
                    {
                        var args = new MessageEventArgs() { RelationalData = relationalData };
                        DemandFinishEntityCopyMessage(this, args);

                        TormetoMessageBox.ShowInformation(owner, args.Message, caption);
                    }
                }
            }
        }
    }
}
