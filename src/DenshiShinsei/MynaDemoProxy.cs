/*
 * Stands in for the portal interface in demo mode: each call answers from data built in memory and
 * never contacts a service. The two login methods and ClearAccessKey only flip a private flag that
 * IsAccessKeyAvailable reports, so callers can run a login-then-query flow without real
 * credentials. FindApplyListAsync and FindProcedureListAsync both draw on GetApplyData, which maps
 * seven fixed reference numbers to sample applications dated in the current year. Sending, result
 * lookup and certificate update return empty results, and fetching official documents throws.
 */
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// マイポータルインターフェース：デモ（試用版）
    /// </summary>
    internal class MynaDemoProxy : MynaProxy
    {
        /// <summary>アクセストークンの有無</summary>
        private bool m_IsAccessKeyAvailable = false;

        /// <summary>
        /// Reports only the flag set by the login methods and cleared by ClearAccessKey; it starts
        /// false.
        /// </summary>
        public override bool IsAccessKeyAvailable
        {
            //アクセストークンの有無
            get { return m_IsAccessKeyAvailable; }
        }

        public override bool IsTestMode
        {
            // Always false, so the demo is not treated as a test run; IsDemoMode is the flag that
            // marks it.
            get { return false; }
        }

        public override bool IsDemoMode
        {
            //デモモード
            get { return true; }
        }

        public override Task<BusinessStringResult> LoginByECertAsync(BEDenshiShinsei denshiShinsei, X509Certificate2 cert)
        {
            // The certificate and application data are not checked; any call counts as a
            // successful login.
            this.m_IsAccessKeyAvailable = true;

            return Task.FromResult(new BusinessStringResult());
        }

        public override Task<BusinessResult> LoginByGBizIdAsync(BEDenshiShinsei denshiShinsei,
            string corporateNumber, CancellationToken cancellationToken)
        {
            // As with the certificate login, the corporate number and cancellation token are
            // ignored and the flag is set unconditionally.
            this.m_IsAccessKeyAvailable = true;

            return Task.FromResult(new BusinessResult());
        }

        /// <summary>
        /// Nothing is sent; the empty result is produced on a thread-pool task, as with the other
        /// stubbed calls below.
        /// </summary>
        public override async Task<BusinessStringResult> BatchApplyAsync(BEDenshiShinseiApplyCondition condition,
            MynaLoginType loginType, X509Certificate2 cert, string corporateNumber)
        {
            //一括申請
            return await Task.Run(() => { return new BusinessStringResult(); }).ConfigureAwait(false);
        }

        public override async Task<BusinessResult> GetRefNumber(string tempRefNumber)
        {
            //申請結果取得
            return await Task.Run(() => { return new BusinessResult(); }).ConfigureAwait(false);
        }

        public override async Task<BusinessStringResult> UpdateCertificateAsync(string accountId,
            string telephone, string mailAddress, X509Certificate2 oldCert, X509Certificate2 newCert)
        {
            //証明書の電子署名の署名年月日更新
            return await Task.Run(() => { return new BusinessStringResult(); }).ConfigureAwait(false);
        }

        public override async Task<BusinessEntityResult<List<BEMynaApply>>> FindApplyListAsync(BEMynaApplyCondition condition)
        {
            // A new list is built on each call, so removing entries here never affects later
            // calls.
            List<BEMynaApply> applyList = this.GetApplyList();

            // Only entries whose remarks equal the condition exactly are kept; with null or empty
            // remarks all seven sample applications are returned.
            if (!string.IsNullOrEmpty(condition.Remarks))
                applyList.RemoveAll(be => be.Remarks != condition.Remarks);

            //申請送信一覧取得
            return await Task.Run(() => {
                return new BusinessEntityResult<List<BEMynaApply>> { Target = applyList };
            }).ConfigureAwait(false);

        }

        public override async Task<BusinessEntityResult<List<BEMynaProcedure>>> FindProcedureListAsync(string referenceNumber)
        {
            //申請手続一覧取得
            BEMynaApply apply = this.GetApplyData(referenceNumber);
            // Remarks are split on the full-width space; the first part decides the kind of
            // procedure, and for 雇用 entries the second part is inserted into the procedure name.
            string[] remarks = apply.Remarks.Split('　');

            // Example: remarks starting with 雇用 give 公共職業安定所 as the submission target, and any
            // other first part gives 健康保険組合.
            BEMynaProcedure procedure = new BEMynaProcedure
            {
                AgencyNumber = "12345678901234567",
                ProcedureName = remarks[0] == "雇用" ? "雇用保険被保険者" + remarks[1] + "届（連記式）" : "CSV形式届書総括票／電子申請",
                StatusName = "終了",
                SubmissionName = remarks[0] == "雇用" ? "公共職業安定所" : "健康保険組合",
                MessageList = new List<BEMynaProcedureMessage>()
            };

            // A single new-arrival message is attached, stamped with the application's transmit
            // time.
            procedure.MessageList.Add(new BEMynaProcedureMessage
            {
                DocumentId = "DocumentId",
                MessageId = "MessageId",
                NewArrival = true,
                ReceiveDatetime = apply.TransmitDatetime,
                Title = "メッセージのタイトル"
            });

            return await Task.Run(() => {
                return new BusinessEntityResult<List<BEMynaProcedure>> { Target = new List<BEMynaProcedure> { procedure } };
            }).ConfigureAwait(false);
        }

        public override async Task<BusinessEntityResult<BEMynaMessage>> GetMessageAsync(string messageId)
        {
            //メッセージ取得
            BEMynaMessage message = new BEMynaMessage
            {
                Content = "メッセージ本文表示",
                DocumentId = "DocumentId"
            };

            return await Task.Run(() => {
                return new BusinessEntityResult<BEMynaMessage> { Target = message };
            }).ConfigureAwait(false);
        }

        public override Task<BusinessEntityResult<List<BEMynaOfficialDocument>>> FindOfficialDocumentAsync(string documentId)
        {
            // The method is not async, so this exception is thrown at call time rather than stored
            // in a returned task.
            throw new NotImplementedException("デモ(体験版)モードで公文書の取得は実行できません。");
        }

        public override void ClearAccessKey()
        {
            // IsAccessKeyAvailable returns false from here until the next login call.
            this.m_IsAccessKeyAvailable = false;
        }

        /// <summary>申請データ一覧作成</summary>
        private List<BEMynaApply> GetApplyList()
        {
            List<BEMynaApply> applyList = new List<BEMynaApply>();
            // These seven keys are the only reference numbers GetApplyData accepts, and the list
            // comes back in this order.
            string[] referenceNumberList = { "11111111111111111", "22222222222222222",
                                        "33333333333333333", "44444444444444444", "55555555555555555",
                                        "66666666666666666", "77777777777777777" };

            for (int i = 0; i < referenceNumberList.Length; i++)
            {
                applyList.Add(this.GetApplyData(referenceNumberList[i]));
            }

            return applyList;
        }

        /// <summary>申請データ作成</summary>
        private BEMynaApply GetApplyData(string referenceNumber)
        {
            // Every sample application has the status 終了 and one message.
            BEMynaApply apply = new BEMynaApply
            {
                ReferenceNumber = referenceNumber,
                StatusList = new List<string> { "終了" },
                MessageCount = 1
            };
            switch (referenceNumber)
            {
                case "11111111111111111":
                    apply.Remarks = this.GetRemarksText(TeishutsuModes.Kenpo, SendItemType.KoyoShutokuTodoke);
                    // Dates use the current year, so sample transmit times move with the clock;
                    // for example the third entry is dated April 1 at noon of this year.
                    apply.TransmitDatetime = new DateTime(DateTime.Now.Year, 3, 20, 12, 0, 0);
                    break;

                case "22222222222222222":
                    apply.Remarks = this.GetRemarksText(TeishutsuModes.Kenpo, SendItemType.ShahoShutokuTodoke);
                    apply.TransmitDatetime = new DateTime(DateTime.Now.Year, 3, 20, 12, 0, 0);
                    break;

                case "33333333333333333":
                    apply.Remarks = this.GetRemarksText(TeishutsuModes.Kenpo, SendItemType.KoyoSoushitsuTodoke);
                    apply.TransmitDatetime = new DateTime(DateTime.Now.Year, 4, 1, 12, 0, 0);
                    break;

                case "44444444444444444":
                    apply.Remarks = this.GetRemarksText(TeishutsuModes.Kenpo, SendItemType.ShahoSoushitsuTodoke);
                    apply.TransmitDatetime = new DateTime(DateTime.Now.Year, 4, 1, 12, 0, 0);
                    break;

                case "55555555555555555":
                    apply.Remarks = this.GetRemarksText(TeishutsuModes.Kenpo, SendItemType.SanteiKisoTodoke);
                    apply.TransmitDatetime = new DateTime(DateTime.Now.Year, 7, 1, 12, 0, 0);
                    break;

                case "66666666666666666":
                    apply.Remarks = this.GetRemarksText(TeishutsuModes.Kenpo, SendItemType.GetsugakuHenkouTodoke);
                    apply.TransmitDatetime = new DateTime(DateTime.Now.Year, 10, 1, 12, 0, 0);
                    break;

                case "77777777777777777":
                    apply.Remarks = this.GetRemarksText(TeishutsuModes.Kenpo, SendItemType.ShoyoShiharaiTodoke);
                    apply.TransmitDatetime = new DateTime(DateTime.Now.Year, 12, 10, 12, 0, 0);
                    break;

                default:
                    // Any other reference number, including one passed to FindProcedureListAsync,
                    // ends here with an exception.
                    throw new TormetoArgumentException("想定外のreferenceNumberが指定されました。");
            }

            return apply;
        }
    }
}
