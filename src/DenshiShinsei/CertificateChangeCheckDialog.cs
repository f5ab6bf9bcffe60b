/*
 * Shows a confirmation dialog that lists two certificates side by side: the target of the work and
 * the one used to log in. The constructor checks its arguments and stores them. OnLoad then sets
 * the guide texts for the work type, prepares both lists, applies column widths saved in the
 * roaming user profile, fills the lists and moves and resizes the controls to fit the new heights.
 * On closing, the current column widths are written back to the same profile section, keyed by the
 * program id.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Controls;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// e-Gov電子申請システムに対する設定を追加/更新/削除するときの電子証明書に対する作業を行うダイアログです。
    /// </summary>
    public partial class CertificateChangeCheckDialog : TormetoDialog
    {
        /// <summary>
        /// Used to open the roaming profile, and its ProgramId names the profile section that holds
        /// the column widths.
        /// </summary>
        private readonly ClientProcessInfo m_ClientInfo;

        /// <summary>
        /// Checked with Enum.IsDefined in the constructor. A defined value with no case in OnLoad
        /// keeps the texts set in InitializeComponent.
        /// </summary>
        private readonly CertificateWorkType m_WorkType;

        private readonly X509Certificate2 m_TargetCertificate;

        private readonly X509Certificate2 m_LoginCertificate;

        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="clientInfo">クライアント情報</param>
        /// <param name="workType">作業の種類</param>
        /// <param name="targetCertificate">作業の対象で選択された電子証明書</param>
        /// <param name="loginCertificate">ログインに使用した電子証明書</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="clientInfo"/>に<see langword="null"/>が指定されています。</exception>
        /// <exception cref="TORMETO.BaseFramework.TormetoArgumentException">
	    /// 想定外の電子証明書に対する作業の種類が指定されました。
	    /// </exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="targetCertificate"/>に<see langword="null"/>が指定されています。</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="loginCertificate"/>に<see langword="null"/>が指定されています。</exception>
        public CertificateChangeCheckDialog(
            ClientProcessInfo clientInfo,
            CertificateWorkType workType,
            X509Certificate2 targetCertificate,
            X509Certificate2 loginCertificate)
	        : this()
        {
            // Checks run in order and the first failure throws, so a null clientInfo is reported
            // even when the work type is also invalid.
            if (clientInfo == null)
            {
                throw new ArgumentNullException("clientInfo");
            }
            else if (!Enum.IsDefined(typeof(CertificateWorkType), workType))
            {
                throw new TormetoArgumentException(
                    "想定外の電子証明書に対する作業の種類が指定されました。");
            }
            else if (targetCertificate == null)
            {
                throw new ArgumentNullException("targetCertificate");
            }
            else if (loginCertificate == null)
            {
                throw new ArgumentNullException("loginCertificate");
            }

            this.m_ClientInfo = clientInfo;
            this.m_WorkType = workType;
            this.m_TargetCertificate = targetCertificate;
            this.m_LoginCertificate = loginCertificate;
        }

        /// <summary>
        /// The public constructor chains here with this(), so the designer controls exist before
        /// the fields are assigned.
        /// </summary>
        private CertificateChangeCheckDialog()
        {
            this.InitializeComponent();
        }

        /// <include file='doc/TormetoDialog.xml' path='TormetoDialog/OnLoad/*'/>
        /// <include file='doc/TormetoDialogClient.xml' path='TormetoDialogClient/OnLoad/*'/>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // 作業の種類に従って文言とレイアウトを設定する

            switch (this.m_WorkType)
            {
                case CertificateWorkType.EGovUpdate:

                    this.GuideTarget.Text = "以下の電子証明書でe-Gov電子申請システムを更新します。";

                    // Records the label height before MaxLine changes it. Any growth then pushes
                    // the login list down and makes the form taller by the same amount; for
                    // example, 20 to 60 moves the list and the form by 40.
                    var h = this.GuideLogin.Height;
                    this.GuideLogin.MaxLine = 4;
                    this.CertificateDetailListViewLogin.Top += this.GuideLogin.Height - h;
                    this.Height += this.GuideLogin.Height - h;

                    // The text is set after MaxLine and the layout shift.
                    this.GuideLogin.Text = CertificateChangeCheckDialogGuideMessage.EGovUpdateLogin;

                    break;

                case CertificateWorkType.EGovDelete:

                    this.GuideTarget.Text = "以下のe-Gov電子申請システムに登録された電子証明書の情報を削除します。";

                    break;

                case CertificateWorkType.MynaUpdate:

                    this.GuideTarget.Text = "以下の電子証明書で更新します。";
                    this.GuideLogin.Text = "使用していた電子証明書の内容です。";

                    break;
            }

            // リスト初期化

            this.CertificateDetailListViewTarget.InitializeView("CertificateCheckDialog_Target_");
            this.CertificateDetailListViewLogin.InitializeView("CertificateCheckDialog_Login_");

            // プロファイルに保存された列幅を反映する

            this.LoadProfile();

            // Heights are taken after the profile is loaded and before SetValues, so any later
            // difference comes only from filling in the certificate values.
            var before = this.CertificateDetailListViewTarget.Height;
            var before2 = this.CertificateDetailListViewLogin.Height;

            // 証明書情報反映と文言設定

            this.CertificateDetailListViewTarget.SetValues(this.m_TargetCertificate);
            this.CertificateDetailListViewLogin.SetValues(this.m_LoginCertificate);

            // The login label and list move up by the amount the target list shrank; if the list
            // grew, the difference is negative and they move down. For example, 150 to 110 moves
            // them up 40.
            this.GuideLogin.Top -= before - this.CertificateDetailListViewTarget.Height;
            this.CertificateDetailListViewLogin.Top -= before - this.CertificateDetailListViewTarget.Height;

            // The form shrinks by the total shrinkage of both lists; for example, target 150 to
            // 110 and login 150 to 130 reduce it by 60.
            this.Height -= before - this.CertificateDetailListViewTarget.Height + (before2 - this.CertificateDetailListViewLogin.Height);
        }

        private void LoadProfile()
        {
            // The profile is disposed when the using block ends, and both lists read their widths
            // from the same ProgramId section.
            using (var profile = ProfileSettings.CreateRoamingUserProfile(this.m_ClientInfo))
            {
                this.CertificateDetailListViewTarget.LoadColumnWidth(profile.Sections[this.m_ClientInfo.ProgramId].Entries);
                this.CertificateDetailListViewLogin.LoadColumnWidth(profile.Sections[this.m_ClientInfo.ProgramId].Entries);
            }
        }

        /// <include file='doc/TormetoDialog.xml' path='TormetoDialog/OnClosing/*'/>
        /// <include file='doc/TormetoDialogClient.xml' path='TormetoDialogClient/OnClosing/*'/>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // プロファイルに列幅を保存する

            this.SaveProfile();

            // The widths are saved before the base call, so they are stored even if a Closing
            // handler then cancels the close.
            base.OnClosing(e);
        }

        private void SaveProfile()
        {
            using (var profile = ProfileSettings.CreateRoamingUserProfile(this.m_ClientInfo))
            {
                this.CertificateDetailListViewTarget.SaveColumnWidth(profile.Sections[this.m_ClientInfo.ProgramId].Entries);
                this.CertificateDetailListViewLogin.SaveColumnWidth(profile.Sections[this.m_ClientInfo.ProgramId].Entries);

                // A single Save writes both lists' widths, and it runs before the profile is
                // disposed.
                profile.Save();
            }
        }
    }
}
