/*
 * Shows one payroll staff record next to the HR staff record found for it, if any, and lets the
 * user link them, register the staff in HR, or change the payroll code and then register.
 * UpdateEntity stores the pair and refreshes the form once it is loaded. OnLoad also builds the
 * form and then checks the first enabled radio button. OK validates the input, raises Connect with
 * a ConnectEventArgs that matches the checked radio button, and takes the dialog result from the
 * handler's ConnectResult. The delete button asks for confirmation and then raises the same
 * Connect event with DeletePayShain. When an HR record is set, the payroll record is read for the
 * name and birth date comparison, so both must be set before loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Controls;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.StaffConnection
{
    /// <summary>
    /// 社員の関連付け(個人用)のイベント引数を表します。
    /// </summary>
    internal class ConnectEventArgs : EventArgs
    {
        /// <summary>
        /// 関連付けタイプを取得します。
        /// </summary>
        public ConnectType ConnectType { get; }

        /// <summary>
        /// 給与情報を取得します。
        /// </summary>
        public BEShainInformation PayEntity { get; }

        /// <summary>
        /// 人事情報を取得します。
        /// </summary>
        public BEJPStaff JkEntity { get; }

        /// <summary>
        /// 更新後の社員コードを取得します。
        /// </summary>
        public string NewCode { get; }

        /// <summary>
        /// ダイアログの戻り値を取得または設定します。
        /// </summary>
        public DialogResult ConnectResult { get; set; } = DialogResult.OK;

        /// <summary>
        /// <see cref="ConnectEventArgs"/>の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="connectType">関連付けタイプ。</param>
        /// <param name="payEntity">給与情報。</param>
        /// <param name="jkEntity">人事情報。</param>
        /// <param name="newCode">更新後の社員コード。</param>
        public ConnectEventArgs( ConnectType connectType, BEShainInformation payEntity, BEJPStaff jkEntity, string newCode )
        {
            ConnectType = connectType;
            PayEntity = payEntity;
            JkEntity = jkEntity;
            NewCode = newCode;
        }
    }

    /// <summary>
    /// 社員の関連付け(個人用)ダイアログのツール群を提供します。
    /// </summary>
    internal static class StaffConnectionIndividualDialogTools
    {
        /// <summary>
        /// 給与社員のラベル文字列を取得します。
        /// </summary>
        /// <param name="payEntity">給与社員。</param>
        /// <returns>給与社員のラベル文字列。</returns>
        public static string GetStaffLabelText( BEShainInformation payEntity )
        {
            // A null payroll entity gives an empty label, so the label is simply blank before
            // UpdateEntity supplies data.
            if ( payEntity == null ) {
                return string.Empty;
            }
            return GetLabelText( payEntity.Shain.Code, payEntity.Shain.Name );
        }

        /// <summary>
        /// 人事社員のラベル文字列を取得します。
        /// </summary>
        /// <param name="jkEntity">人事社員。</param>
        /// <returns>人事社員のラベル文字列。</returns>
        public static string GetStaffLabelText( BEJPStaff jkEntity )
        {
            if ( jkEntity == null ) {
                return string.Empty;
            }
            string name = jkEntity.Personal.LastName + " " + jkEntity.Personal.FirstName;
            return GetLabelText( jkEntity.Code, name );
        }

        /// <summary>
        /// 社員のラベル文字列を取得します。
        /// </summary>
        /// <param name="code">社員コード。</param>
        /// <param name="name">社員名。</param>
        /// <returns>社員のラベル文字列。</returns>
        private static string GetLabelText( string code, string name )
            => $"{code}　{name}";
    }

    /// <summary>
    /// 社員の関連付け(個人用)ダイアログを表します。
    /// </summary>
    internal partial class StaffConnectionIndividualDialog : TormetoDialog
    {
        // クライアント情報。
        private readonly ClientProcessInfo m_ClientInfo;

        // 給与テーブルの社員コード桁数。
        private readonly short m_ShainCodeKeta;

        // 給与テーブルの社員コード前ゼロ方式。
        private readonly FillZeroType m_ShainCodeFillZero;

        // 給与情報。
        private BEShainInformation m_PayEntity;

        // 人事情報。
        private BEJPStaff m_JkEntity;

        // 関連付けメッセージ形式。
        private readonly string m_GuidMessageJkMismatchingFormat = "{0}が一致していません。";

        // 関連付けメッセージ(新規登録推奨)。
        private readonly string m_GuidMessageJkNoting =
            "PCA人事管理に、コード、氏名、生年月日が一致するデータが見つかりません。" + Environment.NewLine +
            "PCA人事管理で、登録されている社員を確認してください。";

        // 社員削除確認メッセージ形式。
        private readonly string m_DeleteConfirmMessageFormat =
            "PCA給与から[{0}]を削除します。" + Environment.NewLine +
            "よろしいですか？";

        // ***************************************************************
        /// <summary>
        /// 社員の関連付けが実行された時に発生します。
        /// </summary>
        public event EventHandler<ConnectEventArgs> Connect;

        /// <summary>
        /// 社員情報が更新された時に発生します。
        /// </summary>
        public event EventHandler<UpdatedShainEventArgs> UpdatedPayEntity;

        // ***************************************************************
        /// <summary>
        /// <see cref="StaffConnectionIndividualDialog"/>の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="clientInfo">クライアント情報。</param>
        /// <param name="shainCodeKeta">給与テーブルの社員コード桁数。</param>
        /// <param name="shainCodeFillZero">給与テーブルの社員コード前ゼロ方式。</param>
        public StaffConnectionIndividualDialog( ClientProcessInfo clientInfo, short shainCodeKeta, FillZeroType shainCodeFillZero )
        {

            // The designer controls are created before the argument check, and ButtonDelete's
            // enabled state is computed once, from the client info alone.
            InitializeComponent();

            if ( clientInfo == null ) {
                throw new ArgumentNullException( nameof( clientInfo ) );
            }

            m_ClientInfo = clientInfo;
            m_ShainCodeKeta = shainCodeKeta;
            m_ShainCodeFillZero = shainCodeFillZero;

            // 削除ボタン。
            ButtonDelete.Enabled = IsDeleteEnabled();

        }

        /// <summary>
        /// [DELETE]ボタンの表示可否を取得します。
        /// </summary>
        /// <returns>表示可否。</returns>
        private bool IsDeleteEnabled()
        {

            // 他クライアント開始時 / 0:未起動。
            if ( m_ClientInfo == null ) {
                return true;
            }

            // 給与支払明細書を起動し、
            // 年末調整処理から起動していない。
            return !( ( m_ClientInfo.IsLaunchedByClient ) &&
                      ( m_ClientInfo.ProgramId == "P310" ) &&
                      ( m_ClientInfo.InvocationChain != null &&
                        ( m_ClientInfo.InvocationChain.ProgramId == "P410" ||
                          m_ClientInfo.InvocationChain.ProgramId == "P510" ) ) );
        }

        // ***************************************************************
        /// <summary>
        /// <see cref="Form.Load"/>イベントを発生させます。
        /// </summary>
        /// <param name="e">イベントデータを格納している<see cref="EventArgs"/>。</param>
        protected override void OnLoad( EventArgs e )
        {

            base.OnLoad( e );

            // The layout is built here first, so the Enabled flags read just below already reflect
            // whether an HR record is present.
            UpdateUILayout();

            // Candidates are tried in this order, so with an HR record the Connection button is
            // checked; without one, the New button is. Checking a button raises
            // RadioButton_CheckedChanged, which turns the code text box off.
            TormetoRadioButton firstChecked = new List<TormetoRadioButton>() {
                RadioButtonConnection,
                RadioButtonNew,
                RadioButtonNewCode,
            }.FirstOrDefault( radioButton => radioButton.Enabled );
            
            // If no radio button is enabled, none is checked, and GetConnectEventArgs would later
            // throw.
            if ( firstChecked != null ) {
                firstChecked.Checked = true;
            }

        }

        /// <summary>
        /// ダイアログの[OK]ボタンをクリックした時の処理を実行します。
        /// </summary>
        protected override void ClickOkButton()
        {
            WaitCursorExtension.WaitCursorScope( this, () =>
            {

                // On a failed check the result is set to None before base.ClickOkButton runs
                // below, and that None keeps the form open.
                if ( !ValidateFromItem() ) {
                    DialogResult = DialogResult.None; // ダイアログを閉じません。
                    return;
                }

                var eventArgs = GetConnectEventArgs();

                // The default ConnectResult is OK, so without a handler, or with one that leaves
                // it alone, the dialog closes with OK.
                Connect?.Invoke( this, eventArgs );
                DialogResult = eventArgs.ConnectResult;

            } );

            // ダイアログを閉じます。
            base.ClickOkButton();

        }

        /// <summary>
        /// UIレイアウトを更新します。
        /// </summary>
        protected override void UpdateLayout()
        {
            base.UpdateLayout();
            // The base layout places the OK button; the delete button is then moved to the same
            // row, on its own left-anchored side.
            ButtonDelete.Top = ButtonOK.Top;
        }

        /// <summary>
        /// ヘルプ表示要求イベントを発生させます。
        /// </summary>
        /// <param name="e">イベントデータを格納している<see cref="EventArgs"/>。</param>
        protected override void OnHelp( EventArgs e )
        {
            ShowHelp( HelpNavigator.Topic, "z_JinKyu/JinKyu_SOSA.htm#31" );
        }

        // ***************************************************************
        /// <summary>
        /// 社員情報を更新します。
        /// </summary>
        /// <param name="payEntity">給与情報。</param>
        /// <param name="jkEntity">人事情報。</param>
        public void UpdateEntity( BEShainInformation payEntity, BEJPStaff jkEntity )
        {

            m_PayEntity = payEntity;
            m_JkEntity = jkEntity;

            // Before the form is loaded, only the fields are stored, and OnLoad builds the UI from
            // them later.
            if ( IsLoaded ) {
                // ダイアログ表示中の場合。
                UpdateUILayout();
            }

            // イベントの発生。
            var eventArgs = new UpdatedShainEventArgs( m_PayEntity );
            // Raised whether or not the form is loaded, and it carries the new payroll entity,
            // which may be null.
            UpdatedPayEntity?.Invoke( this, eventArgs );

        }

        // ***************************************************************
        /// <summary>
        /// UIレイアウトを更新します。
        /// </summary>
        private void UpdateUILayout()
        {

            // 入力コントロールのカスタマイズ。
            TextBoxNewCode.LimitLength = m_ShainCodeKeta;
            // LimitLength comes from the payroll code digit count, and zero filling applies only
            // when the table's fill-zero type is Use.
            TextBoxNewCode.FillZeroFlag = ( m_ShainCodeFillZero == FillZeroType.Use );
            // Leading spaces are kept when the client app alias is "Dream21"; for any other alias
            // they are trimmed.
            TextBoxNewCode.TrimStartMode = ( m_ClientInfo.AppAlias != "Dream21" );
            TextBoxNewCode.TrimEndMode = true;

            // ---------------------------------------------------------
            // ガイドメッセージ、ラジオボタンのチェック状態を更新します。
            if ( m_JkEntity != null ) {

                // With an HR match, plain new registration is turned off. The code-change option
                // keeps the enabled state it already had.
                RadioButtonConnection.Enabled = true;
                RadioButtonNew.Enabled = false;

                LabelJkShain.Visible = true;

                // 氏名、生年月日の不一致項目の検出。
                var mismatchItems = new List<string>();
                // Either name part differing adds one "氏名" entry. If both the name and the birth
                // date differ, the message becomes "氏名、生年月日が一致していません。"
                if ( ( m_JkEntity.Personal.LastName != m_PayEntity.Shain.Sei ) ||
                     ( m_JkEntity.Personal.FirstName != m_PayEntity.Shain.Mei ) ) {
                    mismatchItems.Add( "氏名" );
                }
                if ( m_JkEntity.Personal.BirthDate != m_PayEntity.Shain.Birthday ) {
                    mismatchItems.Add( "生年月日" );
                }
                // When everything matches, the guide is hidden and only the HR staff label shows.
                GuideLabelConnection.Visible = ( mismatchItems.Count > 0 );

                if ( GuideLabelConnection.Visible ) {
                    string message = string.Format( m_GuidMessageJkMismatchingFormat,
                        string.Join( "、", mismatchItems ) );
                    GuideLabelConnection.MaxLine = 1;
                    GuideLabelConnection.ShrinkHeightMode = ShrinkHeightMode.HeightLimit;
                    // The width budget is recomputed for each message; a message whose StringTool
                    // length is 20 gets a limit of 22.
                    GuideLabelConnection.MaxTextLength = StringTool.GetStringLength( message ) + 2; // 改行しなくなるように調整。
                    GuideLabelConnection.Text = message;
                }

                // A New selection left over from an earlier entity is moved to Connection, because
                // New has just been disabled.
                if ( RadioButtonNew.Checked ) {
                    RadioButtonConnection.Checked = true;
                }

            } else {

                RadioButtonConnection.Enabled = false;
                RadioButtonNew.Enabled = true;

                LabelJkShain.Visible = false;
                // The other branch may have shrunk this label to one line, so the two-line
                // settings from the designer are restored here before the longer message is set.
                GuideLabelConnection.Visible = true;
                GuideLabelConnection.MaxLine = 2;
                GuideLabelConnection.MaxTextLength = 75;
                GuideLabelConnection.ShrinkHeightMode = ShrinkHeightMode.None;
                GuideLabelConnection.Text = m_GuidMessageJkNoting;

                // This mirrors the switch above: a leftover Connection selection moves to New,
                // which is now the only link choice enabled.
                if ( RadioButtonConnection.Checked ) {
                    RadioButtonNew.Checked = true;
                }

            }

            // These labels always follow the current entities; a null HR entity leaves its label
            // empty, and that label is hidden in this case anyway.
            LabelPayShain.Text = StaffConnectionIndividualDialogTools.GetStaffLabelText( m_PayEntity );
            LabelJkShain.Text = StaffConnectionIndividualDialogTools.GetStaffLabelText( m_JkEntity );

            // The guide label may have changed height, so the form height is fixed after all
            // content changes.
            AdjustFormSize();

        }

        /// <summary>
        /// フォームのサイズを調整します。
        /// </summary>
        private void AdjustFormSize()
        {
            // This is the gap between where the OK button should sit, just below the main panel
            // plus both margins, and where it sits now. If the panel grows 14 px taller, diffOkTop
            // is +14 and the form grows by 14.
            int diffOkTop = ( ( FlowLayoutPanelMain.Location.Y +
                                FlowLayoutPanelMain.Height +
                                FlowLayoutPanelMain.Margin.Bottom +
                                ButtonOK.Margin.Top ) - ButtonOK.Location.Y );
            if ( diffOkTop != 0 ) {
                // 削除ボタンの表示によって変化した場合に、フォームの高さを変更。
                Height += diffOkTop;
            }
        }

        /// <summary>
        /// 入力項目を検証します。
        /// </summary>
        /// <returns>検証結果。</returns>
        private bool ValidateFromItem()
        {

            // "社員コード変更"選択時。
            if ( RadioButtonNewCode.Checked ) {

                // Complete runs on the control before its Text is read.
                TextBoxNewCode.Complete();
                string newCode = TextBoxNewCode.Text;

                // Trimming is on, so input made only of spaces can also end up here as empty.
                if ( newCode.Length < 1 ) {
                    TormetoMessageBox.ShowExclamation( this, "コードを入力してください。", Text );
                    TextBoxNewCode.Select();
                    return false;
                }

                // Only the all-zero string of exactly the configured width is compared. With 5
                // digits, "00000" is rejected, but "000" does not equal it.
                if ( newCode == new string( '0', m_ShainCodeKeta ) ) {
                    TormetoMessageBox.ShowExclamation( this, "社員" + string.Format( "コード '{0}' は登録できません。", newCode ), Text );
                    TextBoxNewCode.Select();
                    return false;
                }

            }

            return true;
        }

        /// <summary>
        /// ダイアログで入力された情報から<see cref="ConnectEventArgs"/>を取得します。
        /// </summary>
        /// <returns>イベント引数<see cref="ConnectEventArgs"/>。</returns>
        private ConnectEventArgs GetConnectEventArgs()
        {

            // Buttons are tested in this order. Linking passes an empty code. New registration
            // reuses the current payroll code. Code change passes the typed code, and both of
            // these use ToNewStaff.
            if ( RadioButtonConnection.Checked ) {
                return new ConnectEventArgs( ConnectType.ToExistingStaff, m_PayEntity, m_JkEntity, string.Empty );
            }

            if ( RadioButtonNew.Checked ) {
                return new ConnectEventArgs( ConnectType.ToNewStaff, m_PayEntity, m_JkEntity, m_PayEntity.Shain.Code );
            }

            if ( RadioButtonNewCode.Checked ) {
                // The HR entity is passed as it is here, so it may be non-null when a matching HR
                // record exists.
                return new ConnectEventArgs( ConnectType.ToNewStaff, m_PayEntity, m_JkEntity, TextBoxNewCode.Text );
            }

            // Reached only when no radio button is checked, for example when OnLoad found none
            // enabled.
            throw new InvalidOperationException( "ConnectTypeが特定できませんでした。" );

        }

        // ***************************************************************
        /// <summary>
        /// <see cref="RadioButton"/>の状態が変更された時の後の処理を実行します。
        /// </summary>
        /// <param name="sender">イベントの発生源。</param>
        /// <param name="e">イベントデータを格納している<see cref="EventArgs"/>。</param>
        private void RadioButton_CheckedChanged( object sender, EventArgs e )
        {
            // 社員コードのみ入力可能にします。
            TextBoxNewCode.Enabled = RadioButtonNewCode.Checked;
        }


        /// <summary>
        /// <see cref="Control.Click"/>を発生させます。
        /// </summary>
        /// <param name="sender">イベントの発生源。</param>
        /// <param name="e">イベントデータを格納している<see cref="EventArgs"/>。</param>
        private void ButtonDelete_Click(object sender, EventArgs e)
        {

            // 社員削除確認メッセージ。
            var name = m_PayEntity.Shain.Code + "　" + m_PayEntity.Shain.Name;
            // Declining the question leaves the dialog open and unchanged.
            if ( !TormetoMessageBox.ShowQuestion( this, string.Format( m_DeleteConfirmMessageFormat, name ), Text, false ) ) {
                return;
            }

            WaitCursorExtension.WaitCursorScope( this, () =>
            {

                // A delete carries only the payroll entity; the HR entity and the new code are
                // both null.
                var eventArgs = new ConnectEventArgs(ConnectType.DeletePayShain, m_PayEntity, null, null );

                Connect?.Invoke( this, eventArgs );
                // No base.ClickOkButton call is made here; any result other than None on a modal
                // WinForms dialog closes it, while None keeps it open.
                DialogResult = eventArgs.ConnectResult;

            } );

        }
    }

}
