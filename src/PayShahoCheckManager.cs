/*
 * CheckForInput and KickShahoTaishoCheck both build a PayShahoCheckResult and pass it to
 * CheckCore. CheckCore validates the per-employee conditions and then either launches client
 * program "P340" or finishes at once. When P340 is launched, the condition, the result and the
 * caller context are parked in m_KickCache, and ShahoTaishoCheck_NotifyUpdate merges P340's
 * notifications into that result until an end notification arrives; OnEndShahoTaishoCheckKick then
 * clears the cache and finishes. On either finishing path, CheckForInput requests that may
 * continue run RefrectJikaiHyojunHoshuCore before EndChecked delivers the result. That method asks
 * the user, writes next-grade data through the server proxy and hands JK staff changes to a
 * controller, either synchronously or as a background task. Message boxes, cursor changes and the
 * Begin, End and EndChecked events go through InvokeMainThread, so the code may run off the owner
 * form's thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.UITools;
using TORMETO.Pay.ClTools;
using TORMETO.Pay.BusinessEntity;
using System.Threading.Tasks;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.CalcTools;
using TORMETO.Pay.ClCommon;
using System.Threading;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 社会保険対象者チェック起動管理クラス
    /// </summary>
    public class PayShahoCheckManager
    {
        /// <summary>
        /// Supplies CallerId and Caption for server calls and message titles, and is the channel
        /// for launching P340 and for receiving its NotifyUpdate notifications.
        /// </summary>
        private readonly ClientProcessInfo m_ClientInfo;
        /// <summary>
        /// Parent of every dialog and the target of InvokeMainThread; its InvokeRequired decides
        /// whether work is marshalled to its thread, and its Cursor shows the wait state.
        /// </summary>
        private readonly Form m_Owner;
        /// <summary>
        /// Null when the three-argument constructor is used; it is read only in BatchModifyJkStaff,
        /// which passes it to the controller unchanged.
        /// </summary>
        private readonly BEMasterInformation m_MasterInfo;
        /// <summary>
        /// When true, RefrectJikaiHyojunHoshuCore asks a second question if the next-grade targets
        /// span more than one SikyubiDate / 100 value, and declining that question stops input.
        /// </summary>
        private readonly bool m_IsConfirmDiffShikyuYearMonthJikaiHyojunHoshu;

        /// <summary>
        /// <see cref="KickShahoTaishoCheck"/>の処理結果を一時的に保持する
        /// </summary>
        private KickCache m_KickCache;
        /// <summary>
        /// Guards every read and write of m_KickCache, which is touched both by the launching call
        /// and by the NotifyUpdate handler that P340 notifications drive.
        /// </summary>
        private readonly object m_KickCacheLockedObject = new object();

        /// <summary>
        /// <see cref="BatchModifyJkStaffAsync"/>の呼び出し中のタスク数
        /// </summary>
        private int m_BatchModifyingJkStaffTaskCount = 0;

        /// <summary>
        /// 既に社会保険対象者チェックを起動している場合のメッセージ
        /// </summary>
        public string ShahoCheckAlreadyLaunchedMessage { get; set; }

        /// <summary>
        /// 受入ファイルに給与と賞与のデータが含まれているため社会保険対象者チェックを起動できない場合のメッセージ
        /// </summary>
        public string ShahoCheckMixKyuShoMessage { get; set; }

        /// <summary>
        /// 受入ファイルに1人につき複数支給回のデータが含まれているため社会保険対象者チェックを起動できない場合のメッセージ
        /// </summary>
        public string ShahoCheckMixTsukiCodeMessage { get; set; }

        /// <summary>
        /// 支給回に [一時払い]が指定されているため社会保険対象者チェックを起動できない場合のメッセージ
        /// </summary>
        public string ShahoCheckInIchijiBaraiMessage { get; set; }

        /// <summary>
        /// チェック対象者がすべて承認済みのため社会保険対象者チェックを起動できない場合のメッセージ
        /// </summary>
        public string ShahoCheckAllShoninMessage { get; set; }

        /// <summary>
        /// 次回等級の反映を行った時に異なる支給年月の社員に対して反映した場合のメッセージ
        /// </summary>
        public string RefrectJikaiHyojunHoshuMixShahoYearMonthMessage { get; set; }

        /// <summary>
        /// 次回等級を反映する社員が存在した時に表示するためのメッセージです
        /// </summary>
        private static readonly string RefrectJikaiHyojunHoshuMessage = "次回等級を反映する社員が存在します。" + Environment.NewLine +
                                                                        "反映してもよろしいですか？";

        /// <summary>
        /// 受入開始後に非同期でJK社員一括修正を実行しているかどうか
        /// </summary>
        public bool IsBatchModifyingJkStaffAsync
        {
            // The counter rises once per BatchModifyJkStaffAsync call and falls in its finally, so
            // with overlapping calls this stays true until the last one ends.
            get { return m_BatchModifyingJkStaffTaskCount > 0; }
        }

        /// <summary>
        /// 社会保険対象者チェックを起動したときのイベント
        /// </summary>
        public event EventHandler BeginShahoTaishoCheckKicked;

        /// <summary>
        /// 社会保険対象者チェックが終了したときのイベント
        /// </summary>
        public event EventHandler EndShahoTaishoCheckKicked;

        /// <summary>
        /// 社会保険対象者チェックの結果<see cref="PayShahoCheckResult"/>を受け取ります。
        /// </summary>
        public event EventHandler<PayShahoCheckResultEventArgs> EndChecked;

        /// <summary>
        /// JK社員一括修正の状態が変わった場合のイベント。
        /// 第1引数は実行中かどうか、第2引数は表示するメッセージです。
        /// </summary>
        public event Action<bool, string> ChangeBatchModifyJkStaffState;

        /// <summary>
        /// PayShahoCheckManagerのインスタンスを初期化します
        /// </summary>
        /// <param name="clientInfo">親画面のクライアント情報</param>
        /// <param name="owner">親画面のフォーム</param>
        /// <param name="isConfirmDiffShikyuYearMonthJikaiHyojunHoshu">支給年月が異なる場合の次回等級の反映確認を行うかどうか</param>
        public PayShahoCheckManager(
            ClientProcessInfo clientInfo, Form owner, bool isConfirmDiffShikyuYearMonthJikaiHyojunHoshu)
            : this(clientInfo, owner, isConfirmDiffShikyuYearMonthJikaiHyojunHoshu, null)
        {
        }


        /// <summary>
        /// PayShahoCheckManagerのインスタンスを初期化します
        /// </summary>
        /// <param name="clientInfo">親画面のクライアント情報</param>
        /// <param name="owner">親画面のフォーム</param>
        /// <param name="isConfirmDiffShikyuYearMonthJikaiHyojunHoshu">支給年月が異なる場合の次回等級の反映確認を行うかどうか</param>
        /// <param name="masterInfo">給与マスター情報</param>
        public PayShahoCheckManager(
            ClientProcessInfo clientInfo, Form owner, bool isConfirmDiffShikyuYearMonthJikaiHyojunHoshu, BEMasterInformation masterInfo)
        {
            // The other constructor chains here with a null masterInfo.
            this.m_ClientInfo = clientInfo;
            this.m_Owner = owner;
            this.m_MasterInfo = masterInfo;
            this.m_IsConfirmDiffShikyuYearMonthJikaiHyojunHoshu = isConfirmDiffShikyuYearMonthJikaiHyojunHoshu;

            // Defaults for the settable message properties; a caller may overwrite any of them
            // before starting a check, since each is read only when its case arises.
            this.ShahoCheckAlreadyLaunchedMessage = "社会保険対象者チェックが既に起動しています。" + Environment.NewLine +
                                                    "社会保険対象者チェックを閉じてから入力を開始してください。";
            this.ShahoCheckMixKyuShoMessage =
                "受入ファイルに給与と賞与のデータが含まれているため「社会保険対象者チェック」を起動できません。";
            this.ShahoCheckMixTsukiCodeMessage =
                "受入ファイルに1人につき複数支給回のデータが含まれているため「社会保険対象者チェック」を起動できません。";
            this.ShahoCheckInIchijiBaraiMessage =
                "支給回に [一時払い] が指定されているため「社会保険対象者チェック」を起動できません。";
            this.ShahoCheckAllShoninMessage = "チェック対象者がすべて承認済みのため「社会保険対象者チェック」を起動できません。";
            this.RefrectJikaiHyojunHoshuMixShahoYearMonthMessage = "異なる支給年月の社員に対して次回等級を反映します。" + Environment.NewLine +
                                                                   "社員ごとに入力する支給回が異なる場合には、支給日区分で絞り込んでください。" + Environment.NewLine +
                                                                   "次回等級を反映してもよろしいですか？";
        }

        /// <summary>
        /// 入力開始前に社会保険対象者チェックを行い、結果を受け取ります。
        /// </summary>
        /// <param name="condition">条件</param>
        /// <param name="calledContext">呼び出し元呼び出し状況</param>
        public void CheckForInput(PayShahoCheckCondition condition, object calledContext)
        {
            // The method type recorded here steers later steps: only CheckForInput can skip the
            // check via IsCheckShahoTaisho, drop sakanobori entries, call the server precheck and
            // run the next-grade reflection.
            PayShahoCheckResult result = new PayShahoCheckResult(PayShahoCheckManagerMethodType.CheckForInput);
            // Copied up front; if P340 runs, its end notification overwrites this with the value
            // P340 reports.
            result.IsShowConditionForm = condition.IsShowConditionForm;

            CheckCore(result, condition, calledContext);
        }

        /// <summary>
        /// 社会保険対象者チェックを起動して結果を受け取ります。
        /// 結果はイベント引数に対して設定され、<see cref="EndChecked"/>イベントが呼び出されます。
        /// </summary>
        /// <param name="condition">条件</param>
        /// <param name="calledContext">呼び出し元呼び出し状況</param>
        public void KickShahoTaishoCheck(PayShahoCheckCondition condition, object calledContext)
        {
            // Unlike CheckForInput, this path goes to the P340 launch whenever valid targets
            // remain, with cancelByError set, and never runs the next-grade reflection.
            PayShahoCheckResult result = new PayShahoCheckResult(PayShahoCheckManagerMethodType.KickShahoTaishoCheck);
            result.IsShowConditionForm = condition.IsShowConditionForm;

            CheckCore(result, condition, calledContext);
        }

        /// <summary>
        /// 社会保険対象者チェックを起動して結果を取得します
        /// </summary>
        /// <param name="result">返すための結果</param>
        /// <param name="condition">条件</param>
        /// <param name="calledContext">呼び出し元のオブジェクト</param>
        private void CheckCore(PayShahoCheckResult result, PayShahoCheckCondition condition, object calledContext)
        {
            try
            {
                // The wait cursor is restored in finally on every exit, including the early return
                // after a launch and any exception.
                this.InvokeMainThread(() => this.m_Owner.Cursor = Cursors.WaitCursor);

                // True means the request went down the launch path, where
                // OnEndShahoTaishoCheckKick delivers EndChecked (at once if the launch failed);
                // running the steps below as well would deliver the result twice.
                if (KickShahoTaishoCheckCore(result, condition, calledContext))
                {
                    //社会保険対象者チェックを起動した場合は抜ける。
                    return;
                }

                // Reached when no launch was needed or validation failed; a failure sets
                // IsContinuationInput to false, which skips the reflection here.
                if (result.CalledMethodType == PayShahoCheckManagerMethodType.CheckForInput && result.IsContinuationInput)
                {
                    RefrectJikaiHyojunHoshuCore(result, condition);
                }

                // EndChecked pairs the result with the same calledContext object the caller passed
                // in.
                if (this.EndChecked != null)
                {
                    this.InvokeMainThread(() => this.EndChecked(this, new PayShahoCheckResultEventArgs(result, calledContext)));
                }
            }
            finally
            {
                this.InvokeMainThread(() => this.m_Owner.Cursor = Cursors.Default);
            }
        }

        /// <summary>
        /// 社会保険対象者チェックを起動しなければならなければ起動して、結果を受け取る。
        /// </summary>
        /// <param name="result">処理の結果</param>
        /// <param name="condition">起動する社会保険対象者チェックの条件</param>
        /// <param name="calledContext">呼び出し元の状態</param>
        /// <returns>社会保険対象者チェックを起動したか</returns>
        private bool KickShahoTaishoCheckCore(PayShahoCheckResult result, PayShahoCheckCondition condition, object calledContext)
        {
            // For CheckForInput the whole check is optional; returning false here lets CheckCore
            // go straight to the next-grade reflection.
            if (result.CalledMethodType == PayShahoCheckManagerMethodType.CheckForInput
                && condition.IsCheckShahoTaisho == false)
            {
                return false;
            }

            // An empty list means nothing to check; returning false leaves IsContinuationInput as
            // it was.
            if (condition.ShahoCheckConditionByShains.Count == 0)
            {
                return false;
            }

            // Every entry must share one KyuSho, because later steps read KyuSho from the first
            // entry only. For example, a Kyuyo entry and a Shoyo entry give two distinct values
            // and stop here.
            if (1 < condition.ShahoCheckConditionByShains.Select(be => be.KyuSho).Distinct().Count())
            {
                this.InvokeMainThread(() => TormetoMessageBox.ShowExclamation(this.m_Owner, this.ShahoCheckMixKyuShoMessage, this.m_ClientInfo.Caption));
                result.IsContinuationInput = false;
                return false;
            }

            // Each employee may appear only once: three entries for two distinct Shain.Id values
            // fail because 3 differs from 2.
            if (condition.ShahoCheckConditionByShains.Count != condition.ShahoCheckConditionByShains.Select(be => be.ShainInformation.Shain.Id).Distinct().Count())
            {
                this.InvokeMainThread(() => TormetoMessageBox.ShowExclamation(this.m_Owner, this.ShahoCheckMixTsukiCodeMessage, this.m_ClientInfo.Caption));
                result.IsContinuationInput = false;
                return false;
            }

            // status tells why the list may come back empty, so the matching message can be
            // chosen.
            TargetShahoCheckConditionByShainsStatus status;
            List<PayShahoCheckByShainCondition> targetShahoCheckConditionByShains =
                GetTargetShahoCheckConditionByShains(result.CalledMethodType, condition, out status);

            if (targetShahoCheckConditionByShains.Count == 0)
            {
                // AllSakanobori and Normal have no case and end silently; the two messages appear
                // only for KickShahoTaishoCheck, and none of these branches changes
                // IsContinuationInput.
                switch (status)
                {
                    case TargetShahoCheckConditionByShainsStatus.AllIchijiBarai:
                        if (result.CalledMethodType == PayShahoCheckManagerMethodType.KickShahoTaishoCheck)
                        {
                            this.InvokeMainThread(() => TormetoMessageBox.ShowExclamation(this.m_Owner, this.ShahoCheckInIchijiBaraiMessage, this.m_ClientInfo.Caption));
                        }
                        break;

                    case TargetShahoCheckConditionByShainsStatus.AllShoninsumi:
                        if (result.CalledMethodType == PayShahoCheckManagerMethodType.KickShahoTaishoCheck)
                        {
                            this.InvokeMainThread(() => TormetoMessageBox.ShowExclamation(this.m_Owner, this.ShahoCheckAllShoninMessage, this.m_ClientInfo.Caption));
                        }
                        break;
                }

                return false;
            }

            //社会保険対象チェック呼び出し時
            if (result.CalledMethodType == PayShahoCheckManagerMethodType.CheckForInput)
            {
                BEShahoTaishoCheckInfoCondition checkShahoTaishoCheckInfoCondition;

                bool koyoMenjyoCheck = false;
                bool koyoTaishoKubunCheck = false;

                // The two P340 profile entries are stored per Windows user, and GetBool receives
                // false as its fallback; they set the koyo menjo and koyo taisho kubun flags of
                // the precheck condition.
                using (ProfileSettings bap = ProfileSettings.CreateRoamingUserProfile(this.m_ClientInfo, ProfileStorageUnit.WindowsUser))
                {
                    koyoMenjyoCheck = bap.Sections["P340"].Entries["ConditionKoyoMenjoCheck"].GetBool(koyoMenjyoCheck);
                    koyoTaishoKubunCheck = bap.Sections["P340"].Entries["ConditionKoyoTaishoKubunCheck"].GetBool(koyoTaishoKubunCheck);
                }

                // The precheck condition is built from the filtered target list, not from the full
                // condition list.
                checkShahoTaishoCheckInfoCondition
                    = CreateShahoTaishoCheckInfoCondition(condition, targetShahoCheckConditionByShains, koyoMenjyoCheck, koyoTaishoKubunCheck);
                // With the condition form shown, only an error status from CheckNotSetSikyubi
                // stops the launch. Without the form, AnyCheck must also report true; otherwise
                // P340 is not launched and IsContinuationInput is left unchanged.
                if (condition.IsShowConditionForm)
                {
                    var checkResult = TORMETO.Pay.ClientProxy.CPShahoTaishoCheckInfoFactory.Create().CheckNotSetSikyubi(
                        this.m_ClientInfo.CallerId,
                        checkShahoTaishoCheckInfoCondition);

                    if (checkResult.Status == BusinessStatus.Error)
                    {
                        this.InvokeMainThread(() => PayHelpLinkedMessageBox.ShowExclamation(
                            this.m_Owner,
                            checkResult.ErrorMessage,
                            "詳細は下記のリンク先を参照してください。",
                            "「社会保険対象者チェック」の機能強化について",
                            "z_FunctionalImprovement/Shaho.htm",
                            this.m_ClientInfo.Caption));
                        // Setting this to false makes CheckCore skip the reflection and report the
                        // stopped state through EndChecked.
                        result.IsContinuationInput = false;
                        return false;
                    }
                }
                else
                {
                    var checkResult = TORMETO.Pay.ClientProxy.CPShahoTaishoCheckInfoFactory.Create().AnyCheck(
                        this.m_ClientInfo.CallerId,
                        checkShahoTaishoCheckInfoCondition);

                    if (checkResult.Status == BusinessStatus.Error)
                    {
                        this.InvokeMainThread(() => PayHelpLinkedMessageBox.ShowExclamation(
                            this.m_Owner,
                            checkResult.ErrorMessage,
                            "詳細は下記のリンク先を参照してください。",
                            "「社会保険対象者チェック」の機能強化について",
                            "z_FunctionalImprovement/Shaho.htm",
                            this.m_ClientInfo.Caption));
                        result.IsContinuationInput = false;
                        return false;
                    }
                    else if (checkResult.BusinessValue == false)
                    {
                        return false;
                    }
                }
            }

            // Reached for KickShahoTaishoCheck directly after filtering, and for CheckForInput
            // only after the precheck passed.
            P340KickConditionBase p340KickCondition = CreateP340KickCondition(result.CalledMethodType, this.m_ClientInfo.Caption, condition, targetShahoCheckConditionByShains);

            // Whatever happens inside, CheckCore treats the request as handed over to the launch
            // path.
            OnBeginShahoTaishoCheckKick(condition, result, calledContext, p340KickCondition);

            return true;
        }

        /// <summary>
        /// 処理対象の<see cref="PayShahoCheckByShainCondition"/>のリストを取得する。
        /// </summary>
        /// <param name="calledMethodType">呼び出し元のメソッド</param>
        /// <param name="condition">条件情報</param>
        /// <param name="status">処理対象のステータス</param>
        /// <returns>処理対象の<see cref="PayShahoCheckByShainCondition"/>のリスト</returns>
        private static List<PayShahoCheckByShainCondition> GetTargetShahoCheckConditionByShains(PayShahoCheckManagerMethodType calledMethodType, PayShahoCheckCondition condition, out TargetShahoCheckConditionByShainsStatus status)
        {
            // The early return for an empty list keeps the read of element 0 below valid.
            if (condition.ShahoCheckConditionByShains.Count == 0)
            {
                status = TargetShahoCheckConditionByShainsStatus.Normal;
                return new List<PayShahoCheckByShainCondition>();
            }

            // A non-null condition.TsukiCode applies to every employee; otherwise each entry's own
            // TsukiCode must have a value, or .Value throws.
            bool sameTsukiCode = condition.TsukiCode != null;
            // Taking KyuSho from the first entry relies on the caller having rejected mixed
            // values, as KickShahoTaishoCheckCore does.
            KyuSho kyuSho = condition.ShahoCheckConditionByShains[0].KyuSho;

            bool allSakanobori = true;
            bool allIchijiBarai = true;
            bool allShoninzumi = true;
            // Each entry passes three filters in order, and each flag is cleared only when some
            // entry gets past that filter, so the flags record the furthest stage any entry
            // reached.
            var targetShahoCheckConditionByShains
                = condition.ShahoCheckConditionByShains.FindAll(shainCondition =>
                {
                    short tsukiCode = sameTsukiCode ? condition.TsukiCode.Value : shainCondition.TsukiCode.Value;

                    // Only for CheckForInput without ContainsSakanobori, an entry whose round is
                    // below GetMaxInputedKyuyo or GetMaxInputedShoyo is dropped. For example, with
                    // a maximum of 5, round 3 is dropped while rounds 5 and 6 pass.
                    if (calledMethodType == PayShahoCheckManagerMethodType.CheckForInput
                        && condition.ContainsSakanobori == false)
                    {
                        switch (kyuSho)
                        {
                            case KyuSho.Kyuyo:
                                if (tsukiCode < shainCondition.ShainInformation.ShainKeisanzumi.GetMaxInputedKyuyo())
                                {
                                    return false;
                                }
                                break;

                            case KyuSho.Shoyo:
                                if (tsukiCode < shainCondition.ShainInformation.ShainKeisanzumi.GetMaxInputedShoyo())
                                {
                                    return false;
                                }
                                break;

                            // Any KyuSho other than Kyuyo or Shoyo throws.
                            default:
                                throw new TormetoException();
                        }
                    }
                    allSakanobori = false;

                    // A TsukiCode above 13 is excluded; 13 itself passes.
                    if (13 < tsukiCode)
                    {
                        return false;
                    }
                    allIchijiBarai = false;

                    // The entry is excluded when either the calculated data or the Sikyubi record
                    // reports shonin for this KyuSho and round.
                    if (shainCondition.ShainInformation.ShainKeisanzumi.GetShonin(kyuSho, tsukiCode)
                        || shainCondition.ShainInformation.Shain.Sikyubi.GetShonin(kyuSho, tsukiCode))
                    {
                        return false;
                    }
                    allShoninzumi = false;

                    return true;
                });
            // The flags are tested in this order, so the earliest stage that no entry passed wins.
            // For example, one entry dropped as sakanobori plus another with TsukiCode 14 gives
            // AllIchijiBarai. If any entry was kept, all three flags are false and the status is
            // Normal.
            if (allSakanobori)
            {
                status = TargetShahoCheckConditionByShainsStatus.AllSakanobori;
                return targetShahoCheckConditionByShains;
            }
            else if (allIchijiBarai)
            {
                status = TargetShahoCheckConditionByShainsStatus.AllIchijiBarai;
                return targetShahoCheckConditionByShains;
            }
            else if (allShoninzumi)
            {
                status = TargetShahoCheckConditionByShainsStatus.AllShoninsumi;
                return targetShahoCheckConditionByShains;
            }

            status = TargetShahoCheckConditionByShainsStatus.Normal;
            return targetShahoCheckConditionByShains;
        }

        /// <summary>
        /// 社会保険対象者チェックの存在チェック用に使用する<see cref="BEShahoTaishoCheckInfoCondition"/>を作成する
        /// </summary>
        /// <param name="condition">呼び出し元の<see cref="PayShahoCheckCondition"/></param>
        /// <param name="targetShahoCheckConditionByShains">社会保険対象者チェック対象者</param>
        /// <returns>社会保険対象者チェックの情報取得用に使用する<see cref="BEShahoTaishoCheckInfoCondition"/></returns>
        private static BEShahoTaishoCheckInfoCondition CreateShahoTaishoCheckInfoCondition(PayShahoCheckCondition condition, List<PayShahoCheckByShainCondition> targetShahoCheckConditionByShains, bool koyoMenjyoCheck, bool koyoTaishoKubunCheck)
        {
            // The TsukiCode rule matches the filtering: with a shared round Sikyubi is sent as
            // null, and with separate rounds each entry's own Sikyubi goes along.
            bool sameTsukiCode = condition.TsukiCode != null;
            // KyuSho comes from the first target, so the list must be non-empty;
            // KickShahoTaishoCheckCore calls this only after the empty case has returned.
            var c = new BEShahoTaishoCheckInfoCondition
            {
                KyuSho = targetShahoCheckConditionByShains[0].KyuSho,
                NeedKoyoHokenMenjoCheck = koyoMenjyoCheck,
                NeedKoyoTaishoKubunCheck = koyoTaishoKubunCheck,
                Kaisha = condition.Kaisha,
                ShahoTaishoCheckInfoByShainConditions
                    = targetShahoCheckConditionByShains.ConvertAll(shainCondition => new BEShahoTaishoCheckInfoByShainCondition()
                    {
                        TsukiCode = sameTsukiCode ? condition.TsukiCode.Value : shainCondition.TsukiCode.Value,
                        Sikyubi = sameTsukiCode ? null : shainCondition.Sikyubi,
                        ShainInformation = shainCondition.ShainInformation,
                        ShainShahoCheckRireki = shainCondition.ShainShahoCheckRireki,
                    }),
            };
            return c;
        }

        /// <summary>
        /// 処理対象となる社会保険対象者<see cref="PayShahoCheckByShainCondition"/>を指定して、P340に渡す<see cref="P340KickConditionBase"/>を作成する
        /// </summary>
        /// <param name="calledMethodType">呼び出し元のメソッド</param>
        /// <param name="sourceProgramCaption">呼び出し元のプログラムの画面タイトル</param>
        /// <param name="condition">条件情報</param>
        /// <param name="targetShahoCheckConditionByShains">処理対象社会保険対象者</param>
        /// <returns>処理対象となる社会保険対象者<see cref="PayShahoCheckByShainCondition"/>を指定して、P340に渡す<see cref="P340KickConditionBase"/></returns>
        private static P340KickConditionBase CreateP340KickCondition(PayShahoCheckManagerMethodType calledMethodType, string sourceProgramCaption, PayShahoCheckCondition condition, List<PayShahoCheckByShainCondition> targetShahoCheckConditionByShains)
        {
            P340KickConditionBase p340KickCondition;
            bool cancelByError;

            // cancelByError is set only for KickShahoTaishoCheck;
            // P340KickEndResult.IsCancelByError, read later in ShahoTaishoCheck_NotifyUpdate,
            // decides IsContinuationInput.
            switch (calledMethodType)
            {
                case PayShahoCheckManagerMethodType.CheckForInput:
                    cancelByError = false;
                    break;

                case PayShahoCheckManagerMethodType.KickShahoTaishoCheck:
                    cancelByError = true;
                    break;

                default:
                    // Any other method type throws.
                    throw new TormetoArgumentException();
            }

            // A shared TsukiCode gives one condition with a single round and a list of Shain.Id
            // values; otherwise each employee gets its own Id, TsukiCode and Sikyubi.
            if (condition.TsukiCode != null)
            {
                p340KickCondition = new P340KickCondition(
                    sourceProgramCaption,
                    condition.IsShowConditionForm,
                    cancelByError,
                    targetShahoCheckConditionByShains[0].KyuSho,
                    condition.TsukiCode.Value,
                    targetShahoCheckConditionByShains.ConvertAll(shainCondition => shainCondition.ShainInformation.Shain.Id)
                    );
            }
            else
            {
                p340KickCondition = new P340KickSeparateTsukiCodeCondition(
                    sourceProgramCaption,
                    condition.IsShowConditionForm,
                    cancelByError,
                    targetShahoCheckConditionByShains[0].KyuSho,
                    targetShahoCheckConditionByShains.ConvertAll(
                        shainCondition => new P340KickSeparateTsukiCodeByShainCondition(
                            shainCondition.ShainInformation.Shain.Id,
                            shainCondition.TsukiCode.Value,
                            shainCondition.Sikyubi)));
            }

            return p340KickCondition;
        }

        /// <summary>
        /// 社会保険対象者チェックを起動する前に実行する処理
        /// </summary>
        /// <param name="condition">条件情報</param>
        /// <param name="result">処理結果の情報</param>
        /// <param name="calledContext">呼び出し元の状態</param>
        /// <param name="kickCondition">起動条件</param>
        private void OnBeginShahoTaishoCheckKick(PayShahoCheckCondition condition, PayShahoCheckResult result, object calledContext, P340KickConditionBase kickCondition)
        {
            // Only one launch may be pending: if a cache already exists, this call returns without
            // raising events or launching, and its result is not stored.
            lock (this.m_KickCacheLockedObject)
            {
                if (this.m_KickCache != null)
                {
                    return;
                }

                // The cache is created before the launch, so notifications from P340 always have a
                // result to write into.
                this.m_KickCache = new KickCache(condition, result, calledContext);
            }

            if (this.BeginShahoTaishoCheckKicked != null)
            {
                this.InvokeMainThread(() => this.BeginShahoTaishoCheckKicked(this, EventArgs.Empty));
            }

            // Subscribing before LaunchClient means no notification from the launched P340 can
            // arrive unheard; OnEndShahoTaishoCheckKick removes the handler again.
            this.m_ClientInfo.NotifyUpdate += ShahoTaishoCheck_NotifyUpdate;
            ClientLaunchResult launchResult = m_ClientInfo.LaunchClient("P340", kickCondition, false);
            switch (launchResult)
            {
                case ClientLaunchResult.Success:
                    break;

                // The "already launched" message is shown only for CheckForInput.
                case ClientLaunchResult.Failure_Launched:
                    if (result.CalledMethodType == PayShahoCheckManagerMethodType.CheckForInput)
                    {
                        this.InvokeMainThread(() =>
                        {
                            Thread.Sleep(100);
                            TormetoMessageBox.ShowInformation(this.m_Owner, this.ShahoCheckAlreadyLaunchedMessage, this.m_ClientInfo.Caption);
                        });
                    }
                    // A failed launch ends at once: OnEndShahoTaishoCheckKick clears the cache,
                    // unsubscribes and raises EndChecked with IsContinuationInput false, so no
                    // reflection runs.
                    result.IsContinuationInput = false;
                    OnEndShahoTaishoCheckKick();
                    break;

                default:
                    // Any other launch result gets the generic launch-result message and ends the
                    // same way.
                    this.InvokeMainThread(() => TormetoMessageBox.ShowLaunchResult(this.m_Owner, launchResult, this.m_ClientInfo.Caption));
                    result.IsContinuationInput = false;
                    OnEndShahoTaishoCheckKick();
                    break;
            }
        }

        /// <summary>
        /// P340からのデータ受け取り時に呼ばれるメソッド
        /// </summary>
        /// <param name="sender">イベントを呼び出したオブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void ShahoTaishoCheck_NotifyUpdate(object sender, ClientNotifyEventArgs e)
        {
            try
            {
                // NotifyUpdate also carries notifications from other programs; only those from
                // P340 are handled.
                if (e.SourceProgramId != "P340")
                {
                    return;
                }

                this.InvokeMainThread(() => this.m_Owner.Cursor = Cursors.WaitCursor);

                {
                    // NotificationState is tested against three types in turn, and each block acts
                    // only if its cast succeeds. Each lock re-checks the cache because the check
                    // may already have ended.
                    List<BEShainShahoCheckReflect> updatedShainShahoCheckReflects
                        = e.NotificationState as List<BEShainShahoCheckReflect>;
                    if (updatedShainShahoCheckReflects != null)
                    {
                        lock (this.m_KickCacheLockedObject)
                        {
                            if (this.m_KickCache == null)
                            {
                                return;
                            }

                            List<BEShainShahoCheckReflect> oldUpdatedShainShahoCheckReflects
                                = new List<BEShainShahoCheckReflect>(this.m_KickCache.Result.ShainShahoCheckReflects);
                            this.m_KickCache.Result.ShainShahoCheckReflects.Clear();
                            // Union keeps the first occurrence per Shain.Id, and the new list goes
                            // first, so new data replaces old. For example, cached {A, B} and new
                            // {B', C} become {B', C, A}.
                            this.m_KickCache.Result.ShainShahoCheckReflects.AddRange(updatedShainShahoCheckReflects.Union(oldUpdatedShainShahoCheckReflects, new BEShainShahoCheckReflectEqualityComparer()));

                            // A history record reported as updated no longer counts as deleted, so
                            // its key leaves the deleted set.
                            HashSet<BEShainShahoCheckRireki.Key> updatedShainShahoCheckRirekiKeys
                                = new HashSet<BEShainShahoCheckRireki.Key>(updatedShainShahoCheckReflects.Select(be => new BEShainShahoCheckRireki.Key(be.ShainShahoCheckRireki)));
                            this.m_KickCache.Result.DeletedShainShahoCheckRirekiKeys.RemoveWhere(be => updatedShainShahoCheckRirekiKeys.Contains(be));
                        }
                    }
                }
                {
                    P340KickDeleteShainShahoCheckRirekiResult deleteResult
                        = e.NotificationState as P340KickDeleteShainShahoCheckRirekiResult;
                    if (deleteResult != null)
                    {
                        lock (this.m_KickCacheLockedObject)
                        {
                            if (this.m_KickCache == null)
                            {
                                return;
                            }

                            // Cached reflects that point to a deleted history record lose that
                            // reference, and the deleted keys are added to the result's deleted
                            // set.
                            this.m_KickCache.Result.ShainShahoCheckReflects.ForEach(be =>
                            {
                                if (be.ShainShahoCheckRireki != null
                                    && deleteResult.DeletedShainShahoCheckRirekiKeys.Contains(new BEShainShahoCheckRireki.Key(be.ShainShahoCheckRireki)))
                                {
                                    be.ShainShahoCheckRireki = null;
                                }
                            });

                            this.m_KickCache.Result.DeletedShainShahoCheckRirekiKeys.UnionWith(deleteResult.DeletedShainShahoCheckRirekiKeys);
                        }
                    }
                }

                // The end notification closes the cycle; UpdateMultipleClients is called for P340
                // before the cache is finalized.
                P340KickEndResult endResult = e.NotificationState as P340KickEndResult;
                if (endResult != null)
                {
                    this.m_ClientInfo.UpdateMultipleClients(new[] { "P340" }, null);

                    lock (this.m_KickCacheLockedObject)
                    {
                        if (this.m_KickCache == null)
                        {
                            return;
                        }

                        // IsCancelByError true stops input; otherwise continuation is set to true,
                        // whatever it was before.
                        this.m_KickCache.Result.IsContinuationInput = !endResult.IsCancelByError;
                        this.m_KickCache.Result.IsShowConditionForm = endResult.IsShowConditionForm;
                    }

                    // Called outside the lock, because OnEndShahoTaishoCheckKick takes the lock
                    // itself.
                    OnEndShahoTaishoCheckKick();
                }
            }
            finally
            {
                // Also runs on the early returns inside the lock blocks.
                this.InvokeMainThread(() => this.m_Owner.Cursor = Cursors.Default);
            }
        }

        /// <summary>
        /// 社会保険対象者チェックの処理終了時の処理
        /// </summary>
        private void OnEndShahoTaishoCheckKick()
        {
            KickCache kickedCache;
            // Taking and clearing the cache under the lock lets only one caller finish a given
            // launch; any later call finds null and returns.
            lock (this.m_KickCacheLockedObject)
            {
                if (this.m_KickCache == null)
                {
                    return;
                }

                kickedCache = this.m_KickCache;

                this.m_KickCache = null;
            }

            // The handler is removed before the events are raised, so later P340 notifications are
            // ignored until the next launch subscribes again.
            this.m_ClientInfo.NotifyUpdate -= ShahoTaishoCheck_NotifyUpdate;
            if (this.EndShahoTaishoCheckKicked != null)
            {
                this.InvokeMainThread(() => this.EndShahoTaishoCheckKicked(this, EventArgs.Empty));
            }

            // Same rule as in CheckCore: the reflection runs only for CheckForInput while
            // continuation is still allowed.
            if (kickedCache.Result.CalledMethodType == PayShahoCheckManagerMethodType.CheckForInput
                && kickedCache.Result.IsContinuationInput)
            {
                RefrectJikaiHyojunHoshuCore(kickedCache.Result, kickedCache.Condition);
            }

            if (this.EndChecked != null)
            {
                this.InvokeMainThread(() => this.EndChecked(this, new PayShahoCheckResultEventArgs(kickedCache.Result, kickedCache.CalledContext)));
            }

        }

        /// <summary>
        /// 次回等級の反映のためのメソッド
        /// </summary>
        /// <param name="result">処理結果</param>
        /// <param name="condition">条件情報</param>
        private PayShahoCheckResult RefrectJikaiHyojunHoshuCore(PayShahoCheckResult result, PayShahoCheckCondition condition)
        {
            List<BEShainShahoCheckReflect> newUpdatedShains;

            // ToDictionary throws on a repeated Shain.Id; after P340 updates, the Union in
            // ShahoTaishoCheck_NotifyUpdate leaves one entry per Id.
            List<BEReflectJikaiHyojunHoshuCondition> jikaiHyojunHoshuCondition
                = GetRefrectJikaiHyojunHoshuConditions(condition,
                    result.ShainShahoCheckReflects.ToDictionary(be => be.Shain.Id),
                    out newUpdatedShains);

            // When no employee needs a next grade, nothing is asked and continuation is left
            // unchanged.
            if (jikaiHyojunHoshuCondition.Count == 0)
            {
                return result;
            }

            //確認ダイアログ
            if (!this.InvokeMainThread(() => TormetoMessageBox.ShowQuestion(
                this.m_Owner,
                RefrectJikaiHyojunHoshuMessage,
                this.m_ClientInfo.Caption,
                true)))
            {
                result.IsContinuationInput = false;
                return result;
            }

            if (m_IsConfirmDiffShikyuYearMonthJikaiHyojunHoshu)
            {
                //この時点では複数の支給年月が存在しているかもしれないので反映確認を行う
                if (1 < jikaiHyojunHoshuCondition.Select(be => (int)be.SikyubiDate / 100).Distinct().Count())
                {
                    if (!this.InvokeMainThread(() => TormetoMessageBox.ShowQuestion(
                        this.m_Owner,
                        RefrectJikaiHyojunHoshuMixShahoYearMonthMessage,
                        this.m_ClientInfo.Caption,
                        false)))
                    {
                        // Declining the mixed-period question shows a further exclamation and
                        // stops input.
                        this.InvokeMainThread(() => TormetoMessageBox.ShowExclamation(this.m_Owner,
                        "社会保険の等級適用が行えないため、入力を開始できません。",
                        this.m_ClientInfo.Caption));
                        result.IsContinuationInput = false;
                        return result;
                    }
                };
            }

            // If IsRefrectJikaiHyojunHoshu is false, the questions above were still asked, but
            // nothing is written and the result is returned as is.
            if (condition.IsRefrectJikaiHyojunHoshu)
            {
                Task jkAutoIntegrationTask = null;

                // The controller is owned here and disposed in finally unless a background task
                // has taken it over.
                PayJikaiTokyuJkAutoIntegrationController jkAutoIntegrationController = new PayJikaiTokyuJkAutoIntegrationController(this.m_Owner, this.m_ClientInfo);
                try
                {
                    // StartJkAutoIntegration receives every next-grade target's Shain.Id; a false
                    // result stops input before any server write.
                    if (!jkAutoIntegrationController.StartJkAutoIntegration(jikaiHyojunHoshuCondition.ConvertAll(be => be.ShainInfo.Shain.Id), condition.IsShowWaitDialog))
                    {
                        result.IsContinuationInput = false;
                        return result;
                    }

                    // The server write runs inside a wait dialog only when IsShowWaitDialog is
                    // set; both branches give the same kind of result.
                    var biResult
                        = condition.IsShowWaitDialog
                        ? PayDelayWaitDialogScope.Execute(() => CPShainInformationFactory.Create().BatchReflectJikaiHyojunHoshu(this.m_ClientInfo.CallerId, jikaiHyojunHoshuCondition),
                                                          this.m_Owner,
                                                          "次回等級を反映中です...",
                                                          2000)
                        : CPShainInformationFactory.Create().BatchReflectJikaiHyojunHoshu(this.m_ClientInfo.CallerId, jikaiHyojunHoshuCondition);

                    if (biResult.Status == BusinessStatus.Error)
                    {
                        this.InvokeMainThread(() => TormetoBusinessErrorBox.Show(this.m_Owner, biResult, this.m_ClientInfo.Caption));
                        result.IsContinuationInput = false;
                        return result;
                    }

                    List<BEShainInformation> jkModifyList = new List<BEShainInformation>();
                    // Returned ShainShaho rows are keyed by ShainId, and ToDictionary throws if
                    // the server returns one ShainId twice.
                    Dictionary<int, BEShainShaho> updatedShainShahoDic
                        = biResult.Target.ToDictionary(be => be.ShainId);

                    // Employees the server updated get the new ShainShaho and are queued for the
                    // JK change; the others keep their old data but stay in the result.
                    newUpdatedShains.ForEach(be =>
                    {
                        BEShainShaho updatedShainShaho;
                        if (updatedShainShahoDic.TryGetValue(be.Shain.Id, out updatedShainShaho))
                        {
                            be.ShainShaho = updatedShainShaho;
                            jkModifyList.Add(new BEShainInformation()
                            {
                                Shain = be.Shain,
                                ShainShaho = be.ShainShaho,
                            });
                        }
                    });

                    // Replacing the list drops any cached reflect whose employee is not in the
                    // condition's list.
                    result.ShainShahoCheckReflects = newUpdatedShains;

                    if (condition.IsBatchModifyJkStaffAsync)
                    {
                        // With no integration target or nothing to change, the method returns, and
                        // finally disposes the controller because no task was started.
                        if (!jkAutoIntegrationController.HasIntegrationTarget
                            || jkModifyList.Count == 0)
                        {
                            return result;
                        }

                        //非同期でバッチ修正を開始する。破棄は非同期処理の終了時に行う。
                        jkAutoIntegrationTask = BatchModifyJkStaffAsync(jkAutoIntegrationController, jkModifyList);
                    }
                    else
                    {
                        // The synchronous path blocks here, and a false result stops input.
                        if (!BatchModifyJkStaff(jkAutoIntegrationController, jkModifyList, condition.IsShowWaitDialog, false))
                        {
                            result.IsContinuationInput = false;
                            return result;
                        }
                    }
                }
                finally
                {
                    // A non-null task owns the controller and disposes it in its own finally.
                    if (jkAutoIntegrationTask == null)
                    {
                        jkAutoIntegrationController.Dispose();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// JK社員を非同期で一括修正するメソッド
        /// </summary>
        /// <param name="jkAutoIntegrationController"></param>
        /// <param name="jkModifyList"></param>
        private async Task BatchModifyJkStaffAsync(PayJikaiTokyuJkAutoIntegrationController jkAutoIntegrationController, List<BEShainInformation> jkModifyList)
        {
            try
            {
                // Incremented inside try, so the finally always balances it;
                // IsBatchModifyingJkStaffAsync reads this counter.
                this.m_BatchModifyingJkStaffTaskCount++;

                if (this.ChangeBatchModifyJkStaffState != null)
                {
                    // This event is raised directly, not through InvokeMainThread; the true call
                    // happens on the caller's thread before the await.
                    this.ChangeBatchModifyJkStaffState(true, PayDelayWaitDialogScope.WaitMessageDefine.Sync);
                }

                // The work runs on a thread-pool thread with no wait dialog and with isAsync true;
                // its bool result is discarded.
                await Task.Run(() => BatchModifyJkStaff(jkAutoIntegrationController, jkModifyList, false, true));
            }
            finally
            {
                // After the await, the finally disposes the controller handed over by
                // RefrectJikaiHyojunHoshuCore, lowers the counter and reports the idle state with
                // an empty message.
                jkAutoIntegrationController.Dispose();
                this.m_BatchModifyingJkStaffTaskCount--;

                if (this.ChangeBatchModifyJkStaffState != null)
                {
                    this.ChangeBatchModifyJkStaffState(false, string.Empty);
                }
            }
        }

        /// <summary>
        /// JK社員の次回等級の反映、修正処理を行います
        /// </summary>
        /// <param name="jkAutoIntegrationController"></param>
        /// <param name="jkModifyList"></param>
        /// <param name="isShowWaitDialog"></param>
        /// <param name="isAsync"></param>
        /// <returns></returns>
        private bool BatchModifyJkStaff(
            PayJikaiTokyuJkAutoIntegrationController jkAutoIntegrationController,
            List<BEShainInformation> jkModifyList,
            bool isShowWaitDialog,
            bool isAsync)
        {
            // m_MasterInfo is passed on unchanged and is null when the three-argument constructor
            // was used.
            if (!jkAutoIntegrationController.BatchModifyStaff(jkModifyList, m_MasterInfo, isShowWaitDialog, isAsync))
            {

                return false;
            }

            return true;
        }

        /// <summary>
        /// 反映が必要なユーザーに対して<see cref="BEReflectJikaiHyojunHoshuCondition"/>を作成する
        /// </summary>
        /// <param name="condition">引き渡された条件情報</param>
        /// <param name="updatedShainDic">社会保険対象者チェックで更新された社員情報</param>
        /// <param name="newUpdatedShains">反映対象となった社員情報</param>
        /// <returns>反映が必要なユーザーの<see cref="BEReflectJikaiHyojunHoshuCondition"/>のリスト</returns>
        private static List<BEReflectJikaiHyojunHoshuCondition> GetRefrectJikaiHyojunHoshuConditions(PayShahoCheckCondition condition, Dictionary<int, BEShainShahoCheckReflect> updatedShainDic, out List<BEShainShahoCheckReflect> newUpdatedShains)
        {
            List<BEReflectJikaiHyojunHoshuCondition> retVal = new List<BEReflectJikaiHyojunHoshuCondition>();
            // Entries are handled once per Shain.Id group; an employee found in updatedShainDic is
            // added to newUpdatedShains even if no next grade is needed.
            newUpdatedShains = new List<BEShainShahoCheckReflect>();

            bool sameTsukiCode = condition.TsukiCode != null;
            foreach (var checkByShainConditionByShainGroup
                in condition.ShahoCheckConditionByShains.GroupBy(be => be.ShainInformation.Shain.Id))
            {
                BEShainShahoCheckReflect updatedShain;
                if (updatedShainDic.TryGetValue(checkByShainConditionByShainGroup.Key, out updatedShain))
                {
                    newUpdatedShains.Add(updatedShain);
                }
                else
                {
                    updatedShain = null;
                }

                // Only Kyuyo entries can produce a next-grade reflection, so an employee with only
                // Shoyo entries is skipped.
                List<PayShahoCheckByShainCondition> checkByShainConditionBySyokyu
                    = checkByShainConditionByShainGroup.Where(be => be.KyuSho == KyuSho.Kyuyo).ToList();

                if (checkByShainConditionBySyokyu.Count == 0)
                {
                    continue;
                }

                BEShainInformation shainInformation = new BEShainInformation();

                // Data already changed by P340 takes priority over the data in the condition.
                if (updatedShain == null)
                {
                    shainInformation.Shain = checkByShainConditionBySyokyu[0].ShainInformation.Shain;
                    shainInformation.ShainShaho = checkByShainConditionBySyokyu[0].ShainInformation.ShainShaho;
                }
                else
                {
                    shainInformation.Shain = updatedShain.Shain;
                    shainInformation.ShainShaho = updatedShain.ShainShaho;
                }

                short tsukiCode = 0;
                PayShahoCheckByShainCondition hyojunHoshuReflectCondition = null;
                // Rounds are tried in ascending TsukiCode order, and the first one
                // NeedReflectJikaiHyojunHoshu accepts is used; for example, with rounds 4 and 2,
                // round 2 is tried first. With a shared condition.TsukiCode every pass tests the
                // same round, so the first pass decides.
                foreach (PayShahoCheckByShainCondition byShainCondition in checkByShainConditionBySyokyu.OrderBy(be => be.TsukiCode))
                {
                    tsukiCode = sameTsukiCode ? condition.TsukiCode.Value : byShainCondition.TsukiCode.Value;

                    if (GetsujiAssistTool.NeedReflectJikaiHyojunHoshu(tsukiCode, shainInformation))
                    {
                        hyojunHoshuReflectCondition = byShainCondition;
                        break;
                    }
                }

                // tsukiCode still holds the accepted round, because the loop broke right after
                // setting it.
                if (hyojunHoshuReflectCondition != null)
                {
                    // An employee not updated by P340 is added here, so the server results can
                    // later be attached to it.
                    if (updatedShain == null)
                    {
                        newUpdatedShains.Add(new BEShainShahoCheckReflect()
                        {
                            Shain = hyojunHoshuReflectCondition.ShainInformation.Shain,
                            ShainShaho = hyojunHoshuReflectCondition.ShainInformation.ShainShaho,
                            ShainKoyo = hyojunHoshuReflectCondition.ShainInformation.ShainKoyo,
                        });
                    }

                    IntDate sikyubi;
                    // With a shared round, the pay date comes from the employee's Sikyubi record
                    // for that round; otherwise the entry's own Sikyubi wins and the record is the
                    // fallback.
                    if (sameTsukiCode)
                    {
                        sikyubi = hyojunHoshuReflectCondition.ShainInformation.Shain.Sikyubi.GetKyuyo(tsukiCode).Sikyubi;
                    }
                    else
                    {
                        sikyubi = hyojunHoshuReflectCondition.Sikyubi ?? hyojunHoshuReflectCondition.ShainInformation.Shain.Sikyubi.GetKyuyo(tsukiCode).Sikyubi;
                    }

                    // shainInformation carries the P340-updated data when there was any.
                    retVal.Add(new BEReflectJikaiHyojunHoshuCondition(shainInformation, tsukiCode, sikyubi));
                }
            }

            return retVal;
        }

        /// <summary>
        /// 指定されたメソッドをメインスレッドで実行する。
        /// </summary>
        /// <param name="action">実行メソッド</param>
        private void InvokeMainThread(Action action)
        {
            // Control.Invoke runs the delegate synchronously on the owner's thread and blocks the
            // caller until it finishes, so values such as dialog answers are ready right after.
            if (this.m_Owner.InvokeRequired)
            {
                this.m_Owner.Invoke(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// 指定されたメソッドをメインスレッドで実行する。
        /// </summary>
        /// <typeparam name="T">戻り値の型</typeparam>
        /// <param name="func">実行メソッド</param>
        /// <returns>戻り値</returns>
        private T InvokeMainThread<T>(Func<T> func)
        {
            if (this.m_Owner.InvokeRequired)
            {
                // Invoke returns object, which is cast back to T.
                return (T)this.m_Owner.Invoke(func);
            }
            else
            {
                return func();
            }
        }

        /// <summary>
        /// 社会保険対象者チェックの結果のキャッシュ
        /// </summary>
        private class KickCache
        {
            /// <summary>
            /// 呼び出し元の状態
            /// </summary>
            public object CalledContext { get; private set; }

            /// <summary>
            /// 条件情報
            /// </summary>
            public PayShahoCheckCondition Condition { get; private set; }

            /// <summary>
            /// 社会保険対象者チェックの処理結果
            /// </summary>
            public PayShahoCheckResult Result { get; private set; }

            /// <summary>
            /// <see cref="KickCache"/>の新しいインスタンスを初期化
            /// </summary>
            /// <param name="condition">条件情報</param>
            /// <param name="result">社会保険対象者チェックの処理結果</param>
            /// <param name="calledContext">呼び出し元の状態</param>
            public KickCache(
                PayShahoCheckCondition condition,
                PayShahoCheckResult result,
                object calledContext)
            {
                // A KickCache lives from OnBeginShahoTaishoCheckKick until
                // OnEndShahoTaishoCheckKick and is the state shared between the launching call and
                // the notification handler.
                this.Condition = condition;
                this.Result = result;
                this.CalledContext = calledContext;
            }
        }

        /// <summary>
        /// <see cref="BEShainShahoCheckReflect.Shain"/>の等価比較アルゴリズム
        /// </summary>
        private class BEShainShahoCheckReflectEqualityComparer : IEqualityComparer<BEShainShahoCheckReflect>
        {
            /// <summary>
            /// 2つの <see cref="BEShainShahoCheckReflect.Shain"/>が等しいかどうか
            /// </summary>
            /// <returns>true: 等しい</returns>
            public bool Equals(BEShainShahoCheckReflect x, BEShainShahoCheckReflect y)
            {
                // Equality uses Shain.Id only, so two reflects for the same employee are equal
                // whatever their other data; two nulls are equal, and one null is not.
                if (x == null)
                {
                    return y == null;
                }

                return y != null && x.Shain.Id == y.Shain.Id;
            }

            /// <summary>
            /// 指定されたオブジェクトのハッシュ値を取得する
            /// </summary>
            /// <returns>ハッシュ値</returns>
            public int GetHashCode(BEShainShahoCheckReflect obj)
            {
                // The hash matches Equals by using Shain.Id; obj and its Shain must not be null.
                return obj.Shain.Id.GetHashCode();
            }
        }

        /// <summary>
        /// 取得した社会保険対象者チェック対象ユーザーの状態
        /// </summary>
        private enum TargetShahoCheckConditionByShainsStatus
        {
            /// <summary>
            /// 正常
            /// </summary>
            Normal,

            /// <summary>
            /// 全員遡り
            /// </summary>
            AllSakanobori,

            /// <summary>
            /// 全員一時払い
            /// </summary>
            AllIchijiBarai,

            /// <summary>
            /// 全員承認済み
            /// </summary>
            AllShoninsumi,
        }
    }
}
