using System.IO;
using System.Linq;
using System.Windows.Forms;
using PayHost;
using TORMETO.BaseFramework;
using TORMETO.Pay.ClTools.DenshiShinsei;
using Xunit;

namespace PayTests
{
    /// <summary>The e-Gov electronic application: each verb runs a scripted person against its own e-Gov API stand-in.</summary>
    [Collection("EGov")]
    public class EGovTests
    {
        /// <summary>
        /// The scripted person first enters a too-short ID and then an ID made of one repeated
        /// character. Each is refused with its own Exclamation message before tormeto01 is
        /// registered with certificate A.
        /// </summary>
        [Fact]
        public void UserIdVerbRefusesShortAndSameCharIdsThenRegistersWithTheCertificate()
        {
            var text = HostRun.Verb("egov-userid", HostRun.SampleData);
            Assert.Contains("[Exclamation] 利用者IDには、半角英数字で8文字以上の文字列を指定してください。", text);
            Assert.Contains("[Exclamation] 利用者IDには、同一文字のみの文字列は指定できません。", text);
            Assert.Contains("[Information] 利用者IDを登録しました。", text);
            Assert.Contains("registered: tormeto01 [A]", text);
            Assert.Contains("header: 【利用者ID】 tormeto01", text);
        }

        [Fact]
        public void SendVerbSendsEachProcedureSignedTwiceAndRecordsTheFdHistory()
        {
            var text = HostRun.Verb("egov-send", HostRun.SampleData);
            Assert.Contains("tabs: 雇用 資格喪失届, 社保 資格取得届", text);
            // a file type the procedure doesn't allow is refused, the PDF is attached
            Assert.Contains("[Exclamation] 添付書類のファイルの拡張子は.DOCか.XLSか.XLSXか.PDFである必要があります。", text);
            Assert.Contains("電子申請が完了しました。", text);
            Assert.Contains("送信番号：", text);
            Assert.Contains("result: succeeded=True FdNumCount=2", text);
            // the FD history of the social-insurance procedure (not of employment insurance) is on the Pay server
            Assert.Single(text.Split('\n'), l => l.StartsWith("FD履歴"));
            Assert.Contains("ShahoShutokuTodoke FD7 2件 Shaho トルメト商事 18001 トルメト商事", text);
            Assert.Contains("received 4950000020828000(1)/SHFD0006.CSV", text);
            Assert.Contains("received 4950000020162000(1)/10191-soshitsu.csv", text);
            Assert.Contains("received 4950000020162000(1)/RISHOKU.PDF", text);
            // Exactly five received lines show kousei2 with two signatures. Signing more or fewer
            // of the sent files changes this count.
            Assert.Equal(5, text.Split('\n').Count(l => l.Contains("kousei2") && l.Contains("2 signatures")));
            Assert.Contains("手続ID=4950000020828000 提出先=東京都,千代田年金事務所", text);
        }

        [Fact]
        public void SendVerbGivesEachProcedureItsFdNumberAndDeletesItsWorkFolder()
        {
            var data = JkTestData.Write("egov-shaho", d => d["EGov"]["TodokeFlag"] = "ShahoShutoku, ShahoSoshitsu");
            var text = HostRun.Verb("egov-send", data);
            Assert.Contains("ShahoShutokuTodoke FD7 2件", text);
            Assert.Contains("ShahoSoushitsuTodoke FD8 1件", text);
            // the run's work folder (the certificates with their private keys, the zips) is gone
            Assert.False(Directory.Exists(Tool.ApplicationDataRoot));
        }

        [Fact]
        public void InquiryVerbShowsTheFailedProcedureReportAndDownloadsTheOfficialDocument()
        {
            var text = HostRun.Verb("egov-inquiry", HostRun.SampleData);
            Assert.Contains("status", text);
            Assert.Matches("status \\d+ 雇用保険資格喪失届 手続終了（エラー）", text);
            Assert.Matches("status \\d+ 社会保険資格取得届 審査終了", text);
            var message = text.Split('\n').Single(l => l.Contains("一部の申請が失敗しています"));
            // The report path starts at the slash after " /" in the failure message, and it has to
            // be an .htm file.
            var report = message.Substring(message.IndexOf(" /") + 1).Trim();
            Assert.EndsWith(".htm", report);
            Assert.Contains("提出先が見つかりません。", text.Split('\n').Single(l => l.StartsWith("error report: ")));
            Assert.Contains("downloaded=True 受理通知書.zip [受理通知書.txt]", text);
            Assert.Contains("コメント", text);
            Assert.Contains("公文書0/1 コメント0/1", text);
        }

        [Fact]
        public void CertVerbAppendsUpdatesAndDeletes()
        {
            var text = HostRun.Verb("egov-cert", HostRun.SampleData);
            Assert.Contains("before RadioAdd: [A]", text);
            Assert.Contains("before RadioUpdate: [A,B]", text);
            Assert.Contains("before RadioDelete: [C,B]", text);
            Assert.Contains("after: [C]", text);
        }

        [Fact]
        public void TrialSendsThroughTheDemoProxyWithoutFdHistory()
        {
            // The extra "trial" argument sends through the demo proxy. That gives the fixed 送信番号,
            // no FD numbers, no FD history and no user ID registration.
            var text = HostRun.Verb("egov-send", HostRun.SampleData, "trial");
            Assert.Contains("送信番号：1234567890ABCDEFGH", text);
            Assert.Contains("result: succeeded=True FdNumCount=0", text);
            Assert.DoesNotContain("FD履歴", text);
            Assert.DoesNotContain("利用者IDを登録", text);
        }

        [Fact]
        public void TrialInquiryListsTheDemoItems()
        {
            var text = HostRun.Verb("egov-inquiry", HostRun.SampleData, "trial");
            // The demo proxy lists exactly ten sent items.
            Assert.Equal(10, text.Split('\n').Count(l => l.StartsWith("sent ")));
            Assert.Contains("downloaded=True 通知書.zip", text);
        }

        /// <summary>
        /// The ID is registered with the run's first certificate, but the login offers CertB. The
        /// refusal message shows, and the search ends as OperationCancel with no error.
        /// </summary>
        [Fact]
        public void LoginWithAnUnregisteredCertificateIsRefused()
        {
            var output = new StringWriter();
            var host = new HostContext(HostData.Load(HostRun.SampleData), output);
            using (var run = new EGovJobs.EGovRun(host, false))
            {
                BusinessResult found = null;
                var script = new UiScript(text => true)
                    .Then("UserIdRegisterDialog", run.Register)
                    .Then("UserAuthenticateDialog", form =>
                    {
                        UiScript.SetPath(form, "PathSetFile", run.CertB);
                        UiScript.SetText(form, "TextPassword", run.Data.CertificatePassword);
                        UiScript.ClickOk(form);
                        // The OK is refused, so the dialog is still open. Cancelling it is what
                        // makes FindSendItemList return OperationCancel.
                        UiScript.Field<Button>(form, "ButtonCancel").PerformClick();
                    });
                script.Run(() =>
                {
                    using (var controller = new EGovController(run.ClientInfo))
                    {
                        found = controller.FindSendItemList(null, new BEEGovSendItemCondition { SendDateFrom = IntDate.Today, SendDateTo = IntDate.Today });
                    }
                });
                // Failure is checked before the log, so a script step that went wrong is reported
                // as such rather than as a missing message.
                Assert.Null(script.Failure);
                Assert.Contains("[Exclamation] 利用者IDまたは電子証明書が登録されていません。", script.Log);
                Assert.Equal(BusinessStatus.OperationCancel, found.Status);
            }
        }
    }
}
