using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClientProxy;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// 一括申請の結果です。
    /// </summary>
    public class DenshiShinseiApplyResult : BusinessEntityResult<BEDenshiShinseiApply>
    {
        /// <summary>
        /// 利用者が取り消したか
        /// </summary>
        public bool Cancellation { get; set; }
    }

    /// <summary>
    /// 電子申請の送信画面のコントローラーです。e-Gov への利用者IDの登録、ログイン、一括申請、電子証明書の変更、
    /// マイナポータルへのログイン、申請、電子証明書の更新と、社保FD履歴の登録を行います。
    /// </summary>
    public class DenshiShinseiSendController : IDisposable
    {
        private readonly DenshiShinseiSendForm m_Form;
        private readonly ClientProcessInfo m_ClientInfo;
        private readonly EGovClientSession m_Session;
        private readonly MynaClientSession m_MynaSession;

        /// <summary>
        /// コントローラーを作成します。
        /// </summary>
        public DenshiShinseiSendController(DenshiShinseiSendForm form, ClientProcessInfo clientInfo, DenshiShinseiInfo denshiShinseiInfo)
        {
            m_Form = form ?? throw new ArgumentNullException(nameof(form));
            m_ClientInfo = clientInfo ?? throw new ArgumentNullException(nameof(clientInfo));
            DenshiShinseiInfo = denshiShinseiInfo ?? throw new ArgumentNullException(nameof(denshiShinseiInfo));
            // Exactly one of m_Session and m_MynaSession is created. Members branch on which one
            // is non-null, and IsTestMode and IsDemoMode fall back to the Myna proxy when
            // m_Session is null.
            switch (denshiShinseiInfo.DenshiShinseiSendType)
            {
                case DenshiShinseiSendType.EGov:
                    m_Session = new EGovClientSession(clientInfo);
                    break;
                case DenshiShinseiSendType.Myna:
                    m_MynaSession = new MynaClientSession(clientInfo, denshiShinseiInfo.Kaisha);
                    break;
                default:
                    throw new TormetoArgumentException("想定外の引数denshiShinseiSendTypeが指定されました。");
            }
        }

        /// <summary>
        /// 送信する情報
        /// </summary>
        public DenshiShinseiInfo DenshiShinseiInfo { get; }

        /// <summary>
        /// 検証環境に接続中か
        /// </summary>
        public bool IsTestMode => m_Session?.Proxy.IsTestMode ?? m_MynaSession.Proxy.IsTestMode;

        /// <summary>
        /// 体験モードか
        /// </summary>
        public bool IsDemoMode => m_Session?.Proxy.IsDemoMode ?? m_MynaSession.Proxy.IsDemoMode;

        /// <summary>
        /// e-Gov の利用者ID
        /// </summary>
        public string EGovUserId => m_Session?.UserId;

        /// <summary>
        /// 画面の表示後の初期処理：利用者IDが未登録なら登録します（体験モードでは登録しません）。
        /// </summary>
        /// <returns>続けられるなら true、画面を閉じるなら false</returns>
        public bool Initialize()
        {
            // Nothing to do for Myna, when a user ID already exists, or in demo mode. Declining
            // the question returns false and the form closes.
            if (m_Session == null || !string.IsNullOrEmpty(EGovUserId) || IsDemoMode)
            {
                return true;
            }
            if (!m_Form.ShowQuestion("e-Gov電子申請システムの利用者IDが登録されていません。" + Environment.NewLine + "利用者IDを登録しますか？", true))
            {
                return false;
            }
            return RegistUserId();
        }

        /// <summary>
        /// 利用者IDと電子証明書を登録します。
        /// </summary>
        /// <returns>登録したら true</returns>
        public bool RegistUserId()
        {
            return m_Session.RegistUserId(m_Form);
        }

        /// <summary>
        /// 電子証明書を変更します。
        /// </summary>
        public void ChangeCertificate()
        {
            if (m_MynaSession != null)
            {
                m_MynaSession.ChangeCertificate(m_Form, DenshiShinseiInfo.ShakaiHoken.ShakaiHokenDenshiShinsei);
                return;
            }
            // Changing the e-Gov certificate needs a registered user ID, except in demo mode.
            if (string.IsNullOrEmpty(EGovUserId) && !IsDemoMode)
            {
                m_Form.ShowExclamation("e-Gov電子申請システムの利用者IDが登録されていません。" + Environment.NewLine + "先に利用者IDを登録してください。");
                return;
            }
            m_Session.ChangeCertificate(m_Form);
        }

        /// <summary>
        /// 送信の確認、ログイン、署名の追加のあと、手続をまとめて e-Gov に送信します。成功したら画面の結果を OK にします。
        /// </summary>
        public DenshiShinseiApplyResult BatchApply(List<BEDenshiShinseiApplyCondition> conditionList)
        {
            if (m_MynaSession != null)
            {
                return BatchApplyMyna(conditionList);
            }
            var result = new DenshiShinseiApplyResult();
            // Declining the confirmation or failing the login counts as a cancellation, not an
            // error, and the caller shows no message.
            if (!m_Form.ShowQuestion(CommonDialogQuestionMessage.EGovConfirmTransfer, true)
                || !m_Session.Login(m_Form, true))
            {
                result.Cancellation = true;
                return result;
            }
            var certList = new List<X509Certificate2>();
            // The login certificate goes into the list first, so AddSignatures receives it and can
            // add further signing certificates. The same list is sent with the batch.
            if (m_Session.LoginCertificate != null)
            {
                certList.Add(m_Session.LoginCertificate);
            }
            if (!m_Session.AddSignatures(m_Form, certList))
            {
                result.Cancellation = true;
                return result;
            }
            var applyResult = m_Session.Run(m_Form, "e-Gov電子申請システムへ送信しています。", () => m_Session.Proxy.BatchApplyAsync(m_Session.AccessKey, conditionList, certList));
            result.Status = applyResult.Status;
            result.SetErrorInfo(applyResult.ErrorCode, applyResult.ErrorMessage);
            result.Target = applyResult.Target;
            // Only success sets DialogResult.OK. On error the form stays open with the result
            // returned.
            if (result.Status == BusinessStatus.Success)
            {
                m_Form.DialogResult = DialogResult.OK;
            }
            return result;
        }

        /// <summary>
        /// 送信の確認とマイナポータルへのログインのあと、手続を1件ずつマイナポータルに申請し、参照番号を取得します。成功したら画面の結果を OK にします。
        /// </summary>
        private DenshiShinseiApplyResult BatchApplyMyna(List<BEDenshiShinseiApplyCondition> conditionList)
        {
            var result = new DenshiShinseiApplyResult();
            // The first condition alone decides which certificate settings are used to log in for
            // every condition in the list. The list must be non-empty. The form sorts it with
            // SendItemTypeComparer, so the first type in that order decides.
            var denshiShinsei = DenshiShinseiSendTool.IsKoyoProcedure(conditionList[0].SendItemType)
                ? (BEDenshiShinsei)DenshiShinseiInfo.KoyoHoken.KoyoHokenDenshiShinsei
                : DenshiShinseiInfo.ShakaiHoken.ShakaiHokenDenshiShinsei;
            if (!m_Form.ShowQuestion(CommonDialogQuestionMessage.MynaConfirmTransfer, true)
                || !m_MynaSession.Login(m_Form, denshiShinsei))
            {
                result.Cancellation = true;
                return result;
            }
            var referenceNumberList = new List<string>();
            foreach (var condition in conditionList)
            {
                // Procedures are sent one at a time, and each success is final. A failure partway
                // leaves the earlier ones submitted.
                var applyResult = m_MynaSession.Run(m_Form, "マイナポータルへ送信しています。",
                    () => m_MynaSession.Proxy.BatchApplyAsync(condition, m_MynaSession.LoginType, m_MynaSession.LoginCertificate, m_MynaSession.CorporateNumber));
                // The reference number is fetched only after a successful apply. A failed apply
                // result passes straight through as refResult.
                var refResult = applyResult.Status != BusinessStatus.Success ? applyResult
                    : m_MynaSession.Run(m_Form, "申請の参照番号を取得しています。", () => m_MynaSession.Proxy.GetRefNumber(applyResult.BusinessValue));
                if (refResult.Status != BusinessStatus.Success)
                {
                    result.Status = BusinessStatus.Error;
                    // The message lists the reference numbers already obtained because those
                    // procedures were sent before the failure. Empty numbers are left out.
                    result.SetErrorInfo(refResult.ErrorCode, "【" + Tool.GetEnumFieldText(condition.SendItemType) + "】" + Environment.NewLine + refResult.ErrorMessage
                        + (referenceNumberList.Count > 0 ? Environment.NewLine + "送信済みの手続の参照番号：" + string.Join("、", referenceNumberList.Where(referenceNumber => !string.IsNullOrEmpty(referenceNumber))) : string.Empty));
                    return result;
                }
                // A null is added when the result is not a BusinessStringResult. The joins below
                // skip nulls and empty strings.
                referenceNumberList.Add((refResult as BusinessStringResult)?.BusinessValue);
            }
            // Local time is used as the send time, because Myna returns only reference numbers
            // here.
            result.Target = new BEDenshiShinseiApply { SendNumber = string.Join("、", referenceNumberList.Where(referenceNumber => !string.IsNullOrEmpty(referenceNumber))), SendDate = DateTime.Now };
            m_Form.DialogResult = DialogResult.OK;
            return result;
        }

        /// <summary>
        /// 社保FD履歴を Pay サーバーに登録します。
        /// </summary>
        public void RegistShahoFdRireki(BEShahoFdRireki shahoFdRireki)
        {
            var result = CPShahoFdRirekiFactory.Create().Create(shahoFdRireki);
            if (result.Status != BusinessStatus.Success)
            {
                // A failed history registration is only reported. It does not undo the send that
                // has already succeeded.
                m_Form.ShowExclamation(result.ErrorMessage);
            }
        }

        /// <summary>
        /// リソースを解放します。
        /// </summary>
        public void Dispose()
        {
            // Only the Myna session is logged out. The e-Gov session needs no cleanup here.
            m_MynaSession?.Logout();
        }
    }
}
