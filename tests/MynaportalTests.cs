using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using PayHost;
using TORMETO.Pay.ClTools.DenshiShinsei;
using Xunit;

namespace PayTests
{
    /// <summary>The Mynaportal electronic application: each verb runs a scripted person against its own Mynaportal API stand-in.</summary>
    [Collection("EGov")]
    public class MynaportalTests
    {
        [Fact]
        public void SendVerbLogsInByCertificateAndShowsTheReferenceNumbers()
        {
            var text = HostRun.Verb("myna-send", HostRun.SampleData);
            Assert.Contains("form: 電子申請(ﾏｲﾅﾎﾟｰﾀﾙ) | 【提出先】 公共職業安定所 | tabs: 雇用 資格喪失届, 社保 資格取得届 | 検証環境接続中=True", text);
            Assert.Contains("[Question] データをマイナポータルへ直接送信します。", text);
            Assert.Contains("result: succeeded=True FdNumCount=2", text);
            Assert.Matches("FD履歴 #\\d+ ShahoShutokuTodoke FD7 2件 Shaho トルメト商事", text);
            Assert.Contains("accounts: [10000001=A]", text);
            // one application set a procedure, each signed with A, and the form shows the reference numbers the stand-in gave
            var received = Regex.Matches(text, "received (\\d{17}) submit_previous_application_set login=10000001 remarks=(.+?) procedures=").Cast<Match>().ToList();
            Assert.Equal(new[] { "雇用　資格喪失", "年金　資格取得" }, received.Select(m => m.Groups[2].Value));
            // The form joins the reference numbers with 、 in the same order as the received sets.
            Assert.Contains("送信番号：" + received[0].Groups[1].Value + "、" + received[1].Groups[1].Value, text);
            Assert.Contains("  4950000020162000(1)/RISHOKU.PDF (28 bytes)", text);
            // Five configuration files, each signed once with the certificate.
            Assert.Equal(5, text.Split('\n').Count(l => l.Contains("/kousei2") && l.Contains("1 signatures")));
            Assert.Contains("procedures=[健康保険・厚生年金保険被保険者資格取得届", text);
            Assert.Contains("電子申請/東京都,千代田年金事務所]", text);
        }

        [Fact]
        public void SendVerbLogsInByGBizIdThroughTheListenerTheStandInCallsBack()
        {
            var text = HostRun.Verb("myna-send", HostRun.SampleData, "gbiz");
            Assert.Contains("result: succeeded=True FdNumCount=2", text);
            // A gBizID log-in creates no certificate account.
            Assert.Contains("accounts: []", text);
            Assert.Equal(2, Regex.Matches(text, "received \\d{17} submit_previous_application_set login=gBizID:7010001000001").Count);
            // no certificate: the configuration files are not signed
            Assert.Equal(5, text.Split('\n').Count(l => l.Contains("/kousei2") && l.Contains("0 signatures")));
        }

        [Theory]
        [InlineData("cert", "login=10000001")]
        [InlineData("gbiz", "login=gBizID:7010001000001")]
        public void KenpoDestinationSendsTheSocialInsuranceProcedureInTheUnifiedInputForm(string login, string sender)
        {
            // With the Kenpo mode, social insurance goes to the health insurance society instead
            // of the pension office.
            var data = JkTestData.Write("myna-kenpo", d => d["EGov"]["TeishutsuModes"] = "Kenpo");
            var text = HostRun.Verb("myna-send", data, login);
            // employment insurance still goes to the 安定所 in the e-Gov format (its tab takes the attachment)
            Assert.Matches("received \\d{17} submit_previous_application_set " + sender + " remarks=雇用　資格喪失", text);
            // The social insurance procedure is sent as an application set to the society's
            // destination.
            Assert.Matches("received \\d{17} submit_application_set " + sender + " remarks=健保　資格取得 procedures=\\[健康保険組合への届出/トルメト健康保険組合\\]", text);
            Assert.Contains("  form: 資格取得届の件数=2", text);
            Assert.Contains("  form: 保険者番号=06139012", text);
            // One staff line per person in the form; the first is 田中.
            var staff = text.Split('\n').Where(l => l.StartsWith("  staff: 2200700,")).ToList();
            Assert.Equal(2, staff.Count);
            Assert.Contains(",タナカ ジロウ,田中　次郎,", staff[0]);
            Assert.Contains("  SHFD0006.CSV (431 bytes)", text);
        }

        [Fact]
        public void InquiryVerbListsTheProcedureSentToAHealthInsuranceSociety()
        {
            var data = JkTestData.Write("myna-kenpo-only", d =>
            {
                d["EGov"]["TeishutsuModes"] = "Kenpo";
                // Only this notification is sent, so only the procedure for the society is listed.
                d["Myna"]["TodokeFlag"] = "ShahoShutoku";
            });
            var text = HostRun.Verb("myna-inquiry", data);
            Assert.Matches("apply \\d{17} \\d{4}/\\d\\d/\\d\\d 健保　資格取得 \\[申請受付\\] messages=1", text);
            Assert.Contains("procedure 健康保険組合への届出 | トルメト健康保険組合 | 06139012 | 申請受付", text);
            Assert.Contains("受け付けたファイル：SHFD0006.CSV、RISHOKU.PDF", text);
        }

        [Fact]
        public void InquiryVerbListsProceduresReadsTheMessageAndSavesTheOfficialDocument()
        {
            var text = HostRun.Verb("myna-inquiry", HostRun.SampleData);
            Assert.Matches("apply \\d{17} \\d{4}/\\d\\d/\\d\\d 雇用　資格喪失 \\[申請受付\\] messages=1", text);
            Assert.Matches("apply \\d{17} \\d{4}/\\d\\d/\\d\\d 年金　資格取得 \\[申請受付\\] messages=1", text);
            Assert.Contains("remarks 年金　資格取得: 1", text);
            Assert.Contains("procedure 雇用保険被保険者資格喪失届（連記式）（離職票交付なし）／電子申請 | 東京都,飯田橋公共職業安定所 | 0000000000001301 | 申請受付", text);
            Assert.Matches("message: .*受け付けたファイル：.*10191-soshitsu.csv、.*RISHOKU.PDF", text);
            Assert.Matches("公文書 受付通知書.txt: 受付通知書 / 参照番号：\\d{17} / 手続名：雇用保険被保険者資格喪失届", text);
            // the message was unread before it was fetched, and read after
            var messages = text.Split('\n').Where(l => l.StartsWith("  message ")).ToList();
            Assert.Equal(2, messages.Count);
            Assert.Contains("new=True", messages[0]);
            Assert.Contains("new=False", messages[1]);
        }

        [Fact]
        public void CertVerbUpdatesTheUsersCertificateKeepingTheAccount()
        {
            var text = HostRun.Verb("myna-cert", HostRun.SampleData);
            Assert.Contains("before: [10000001=A]", text);
            Assert.Contains("check: 以下の電子証明書で更新します。 TORMETO 利用者 更新 / 使用していた電子証明書の内容です。 TORMETO 利用者", text);
            Assert.Contains("[Information] 電子証明書を更新しました。", text);
            Assert.Contains("after: [10000001=C]", text);
            // The account keeps its number under certificate C and still sees both applications.
            Assert.Contains("with C: [10000001=C] applications=2", text);
        }

        [Fact]
        public void TrialSendsThroughTheDemoProxyWithoutFdHistory()
        {
            var text = HostRun.Verb("myna-send", HostRun.SampleData, "trial");
            Assert.Contains("検証環境接続中=False", text);
            Assert.Contains("電子申請が完了しました。", text);
            Assert.Contains("result: succeeded=True FdNumCount=0", text);
            Assert.DoesNotContain("FD履歴", text);
            Assert.DoesNotContain("received", text);
        }

        [Fact]
        public void TrialInquiryListsTheDemoItemsAndRefusesTheOfficialDocument()
        {
            var text = HostRun.Verb("myna-inquiry", HostRun.SampleData, "trial");
            // These are the demo items, not anything that was sent.
            Assert.Equal(7, text.Split('\n').Count(l => l.StartsWith("apply ")));
            Assert.Contains("remarks 健保　賞与支払: 1", text);
            Assert.Contains("公文書 error: デモ(体験版)モードで公文書の取得は実行できません。", text);
        }

        [Fact]
        public void GBizIdLoginOfACompanyWithoutAGBizIdAccountIsRefusedAndNothingIsSent()
        {
            // With no corporate numbers listed for gBizID, the log-in is refused.
            var data = JkTestData.Write("no-gbizid", d => d["Myna"]["GBizIdCorporateNumbers"] = new JArray());
            // the send form the refusal leaves open is answered by nobody: the script closes it after its timeout
            var text = HostRun.Verb(out int code, "myna-send", data, "gbiz");
            // The run fails with exit code 2 because the script times out waiting for a step that
            // never comes.
            Assert.Equal(2, code);
            Assert.Contains("[Exclamation] gBizIDで認証できませんでした。（法人番号不一致）", text);
            Assert.Contains("FAILED: timed out waiting for no step (front: DenshiShinseiSendForm", text);
            Assert.Contains("result: succeeded=False", text);
            Assert.DoesNotContain("received", text);
        }

        [Fact]
        public void CertificateUpdateWithAnotherUsersOldCertificateIsRefused()
        {
            var output = new StringWriter();
            var host = new HostContext(HostData.Load(HostRun.SampleData), output);
            using (var run = new MynaportalJobs.MynaRun(host, false))
            {
                // C is picked as the new certificate and B as the old one; B belongs to another
                // user.
                var script = run.SendScript(false)
                    .Then("DenshiShinseiSendForm", form => UiScript.Field<ToolStripItem>(form, "ToolItemCertificate").PerformClick())
                    .Then("EGovCertificateSelectDialog", form => run.SelectCertificate(form, run.Inner.CertC), "更新後の電子証明書")
                    .Then("EGovCertificateSelectDialog", form => run.SelectCertificate(form, run.Inner.CertB), "更新前の電子証明書")
                    .Then("CertificateChangeCheckDialog", UiScript.ClickOk)
                    .Then("DenshiShinseiSendForm", form => form.Close());
                script.Run(() =>
                {
                    run.Inner.SendCore();
                    run.Inner.SendCore();
                });
                // A null Failure means every step was reached in order.
                Assert.Null(script.Failure);
                Assert.Contains("[Exclamation] エラーが発生しました。 利用者IDが、認証した電子証明書の利用者と一致しません。（E0301）", script.Log);
                Assert.DoesNotContain("[Information] 電子証明書を更新しました。", script.Log);
                // A keeps its account; B became a user of its own when it authenticated
                Assert.StartsWith("[10000001=A,10000002=", run.Accounts());
            }
        }

        [Fact]
        public void LoginWithAProviderPasswordTheMynaportalDoesNotKnowIsRefused()
        {
            var output = new StringWriter();
            var host = new HostContext(HostData.Load(HostRun.SampleData), output);
            using (var run = new MynaportalJobs.MynaRun(host, false))
            {
                var configPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "TORMETO.Pay.EGovApi.config");
                var config = XDocument.Load(configPath);
                config.Root.Element("Myna").SetElementValue("Password", "wrong");
                config.Save(configPath);
                // the refused log-in leaves the certificate dialog open (OK reset to None): the person cancels it
                var script = run.SendScript(false)
                    .Then("EGovCertificateSelectDialog", form => form.Close(), "電子証明書の選択")
                    .Then("DenshiShinseiSendForm", form => form.Close());
                // Send runs the script, and its result is checked together with the log.
                var result = run.Inner.Send(script);
                Assert.Null(script.Failure);
                Assert.Contains("[Exclamation] エラーが発生しました。 ソフトウェアIDまたはパスワードが正しくありません。（E0101）", script.Log);
                Assert.False(result.Succeeded);
            }
        }
    }
}
