/*
 * Finds unsynced contents that JPDataSyncTool.IsSyncedMaster treats as already synced, and settles
 * them by rewriting both sides with one sync ID. FindOnlySyncIdContentList picks those contents
 * from the five entity lists of a SyncInfoContainer. UpdateSyncIdOnlySyncedMasters builds Pay and
 * Jk records and sends them through the shared UpdateJPMasterSync path. RemoveContent then takes
 * the handled contents, and any entity left with none, out of the container.
 * ConfirmExecuteForStaffDetail asks the user before a run that would erase staff data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 受入マスタ同期処理のコントローラです（同期IDだけが異なる同期内容の解消、社員詳細からの実行の確認）。
    /// </summary>
    public partial class JPDataSyncController
    {
        /// <summary>
        /// 対のIDと内容は一致していて、同期IDだけが異なる同期内容を返します。
        /// </summary>
        /// <param name="container">未同期の同期情報</param>
        /// <returns>同期IDだけが異なる同期内容の一覧</returns>
        private static List<BESyncContent> FindOnlySyncIdContentList(SyncInfoContainer container)
        {
            // ToList takes a snapshot, so RemoveContent can later change the dictionaries without
            // breaking the lazy enumeration that GetAllContents returns.
            return GetAllContents(container).Where(content => JPDataSyncTool.IsSyncedMaster(content)).ToList();
        }

        /// <summary>
        /// 同期IDだけが異なる同期内容の同期IDを、給与側の同期IDにそろえて給与・人給の両方に登録します。
        /// </summary>
        /// <param name="contentList">同期IDだけが異なる同期内容</param>
        /// <returns>登録結果（成功時は登録した同期内容）</returns>
        private BusinessEntityResult<List<BESyncContent>> UpdateSyncIdOnlySyncedMasters(List<BESyncContent> contentList)
        {
            var payMasterSyncList = new List<BEJPMasterSync>();
            var jkMasterSyncList = new List<BEJPMasterSync>();
            contentList.ForEach(content =>
            {
                // The Pay-side sync ID wins: if Pay holds A and Jk holds B, both records are
                // written with A, and they share A's stored time.
                Guid syncId = content.PayMasterSync.SyncId;
                payMasterSyncList.Add(this.CreateJPMasterSyncPay(content.MasterType, content.PayMasterSync.MasterId, content.JkMasterSync.MasterId, syncId));
                jkMasterSyncList.Add(this.CreateJPMasterSyncJk(content.MasterType, content.PayMasterSync.MasterId, content.JkMasterSync.MasterId, syncId));
            });

            // All contents go out in one batch call per side, not one call per content.
            var updateResult = this.UpdateJPMasterSync(payMasterSyncList, jkMasterSyncList);
            var result = new BusinessEntityResult<List<BESyncContent>>();
            // The Pay result is checked first, so when both sides fail only the Pay error is
            // reported; Target stays unset on any failure.
            if (updateResult.PayResult.Status != BusinessStatus.Success)
            {
                result.SetErrorInfo(updateResult.PayResult.ErrorCode, updateResult.PayResult.ErrorMessage);
                return result;
            }
            if (updateResult.JkResult.Status != BusinessStatus.Success)
            {
                result.SetErrorInfo(updateResult.JkResult.ErrorCode, updateResult.JkResult.ErrorMessage);
                return result;
            }
            // On success the input list itself is returned, ready to be passed to RemoveContent.
            result.Target = contentList;
            return result;
        }

        /// <summary>
        /// 処理済みの同期内容を未同期の同期情報から除きます（同期内容がなくなったエンティティも除きます）。
        /// </summary>
        /// <param name="container">未同期の同期情報</param>
        /// <param name="contentList">処理済みの同期内容</param>
        private static void RemoveContent(SyncInfoContainer container, List<BESyncContent> contentList)
        {
            // A HashSet makes each check against a dictionary value a hash lookup instead of a
            // scan of contentList.
            var removed = new HashSet<BESyncContent>(contentList);
            RemoveContent(container.KaishaEntityList, removed);
            RemoveContent(container.YakushokuEntityList, removed);
            RemoveContent(container.KyuyoTaikeiEntityList, removed);
            RemoveContent(container.BumonEntityList, removed);
            RemoveContent(container.ShainInfoEntityList, removed);
        }

        private static void RemoveContent<TPay, TJk>(List<BESyncInfo<TPay, TJk>> entityList, HashSet<BESyncContent> removed)
            where TPay : class, IMasterIntId where TJk : class, IMasterIntId
        {
            entityList.ForEach(entity =>
            {
                // The keys to remove are copied with ToList first, because removing from a
                // Dictionary while enumerating it throws.
                entity.UnsyncContentDict.Where(pair => removed.Contains(pair.Value)).Select(pair => pair.Key).ToList()
                    .ForEach(masterType => entity.UnsyncContentDict.Remove(masterType));
            });
            // Entities with no content left are dropped, including any that were already empty
            // before this call.
            entityList.RemoveAll(entity => entity.UnsyncContentDict.Count == 0);
        }

        /// <summary>
        /// 社員詳細から実行するときに、削除される内容があれば実行してよいかを確認します。
        /// </summary>
        /// <param name="owner">確認を表示する親ウィンドウ</param>
        /// <param name="executeInfo">実行情報</param>
        /// <returns>実行してよい場合は true</returns>
        private bool ConfirmExecuteForStaffDetail(IWin32Window owner, ExecuteInfo executeInfo)
        {
            // Only the ShainInfo list is checked, so an Erase in the other lists never brings up
            // the prompt.
            bool hasErase = executeInfo.TargetContainer.ShainInfoEntityList
                .Any(entity => entity.UnsyncContentDict.Values.Any(content => content.OperationType == SyncOperationType.Erase));
            if (!hasErase)
            {
                return true;
            }
            // The user's answer becomes the result; when no Erase is pending the question is not
            // shown.
            return TormetoMessageBox.ShowQuestion(owner, Message.ConfirmDelete, Caption, false);
        }

        private static IEnumerable<BESyncContent> GetAllContents(SyncInfoContainer container)
        {
            // The enumeration is lazy and runs in the order Kaisha, Yakushoku, KyuyoTaikei, Bumon,
            // ShainInfo; the dictionaries must not change while it is being enumerated.
            return container.KaishaEntityList.SelectMany(entity => entity.UnsyncContentDict.Values)
                .Concat(container.YakushokuEntityList.SelectMany(entity => entity.UnsyncContentDict.Values))
                .Concat(container.KyuyoTaikeiEntityList.SelectMany(entity => entity.UnsyncContentDict.Values))
                .Concat(container.BumonEntityList.SelectMany(entity => entity.UnsyncContentDict.Values))
                .Concat(container.ShainInfoEntityList.SelectMany(entity => entity.UnsyncContentDict.Values));
        }
    }
}
