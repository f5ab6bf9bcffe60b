/*
 * Base WinForms page for one master in the sync dialog. A filling panel holds the table above a
 * bottom strip that carries the execute button. Derived pages set TableManager and can add more
 * buttons to the left with AddButton. A click on the execute button is raised again as
 * ClickExecute, with the page as the sender. OnLoad brings the table to the front so that it fills
 * whatever space is left beside panels the derived page has docked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Controls;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 連動データの同期ダイアログのマスターごとのページの基底です。
    /// 同期内容の表と、表の内容を同期する実行ボタンを持ちます。
    /// </summary>
    internal class PageJPMasterBase : UserControl
    {
        #region インスタンス変数

        /// <summary>表と実行ボタンを載せるパネル</summary>
        protected TormetoPanel PanelMain;

        /// <summary>実行ボタンを載せるパネル</summary>
        protected TormetoPanel PanelButton;

        /// <summary>同期内容の表</summary>
        protected TormetoTable TableMain;

        /// <summary>実行ボタン</summary>
        private TormetoButton ButtonExecute;

        #endregion
        #region プロパティ

        /// <summary>クライアント処理情報を取得または設定します。</summary>
        public ClientProcessInfo ClientInfo { get; set; }

        /// <summary>表の制御を取得または設定します。</summary>
        protected TableManager TableManager { get; set; }

        /// <summary>実行ボタン（F5 で押されるボタン）の名前を取得します。</summary>
        public string OkButtonName
        {
            get { return this.ButtonExecute.Name; }
        }

        /// <summary>表にデータがあるかを取得します。</summary>
        public bool ExistsData
        {
            // This stays false until a derived page assigns TableManager, rather than throwing.
            get { return this.TableManager != null && this.TableManager.ExistsData; }
        }

        #endregion
        #region コンストラクタ

        public PageJPMasterBase()
        {
            this.InitializeComponent();
        }

        #endregion
        #region メソッド

        /// <summary>
        /// 表の入力中の値を確定します。
        /// </summary>
        public void FixValues()
        {
            // Before a TableManager is assigned, this does nothing.
            this.TableManager?.FixValues();
        }

        /// <summary>
        /// 指定の行にフォーカスを当てます。
        /// </summary>
        /// <param name="rowIndex">行のインデックス</param>
        public void FocusRow(int rowIndex)
        {
            // Like FixValues, this does nothing until TableManager is set; the index is passed on
            // unchecked.
            this.TableManager?.FocusRow(rowIndex);
        }

        /// <summary>
        /// 実行ボタンの左にボタンを加えます。
        /// </summary>
        /// <param name="name">ボタンの名前</param>
        /// <param name="text">ボタンの文字列</param>
        /// <param name="click">クリックされたときの処理</param>
        /// <returns>加えたボタン</returns>
        protected TormetoButton AddButton(string name, string text, EventHandler click)
        {
            // The new button goes left of the leftmost control already in the strip: if the
            // execute button's Left is 530, a 100-wide button goes at 424 and the next one at 318.
            var left = this.ButtonExecute.Left;
            foreach (Control control in this.PanelButton.Controls)
            {
                left = Math.Min(left, control.Left);
            }

            var button = new TormetoButton
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Right,
                Name = name,
                Size = this.ButtonExecute.Size,
                Text = text,
            };
            // Six pixels separate the buttons, and every added button shares the execute button's
            // top and size; the right anchor keeps the row lined up with the right edge when the
            // page is resized.
            button.Location = new Point(left - button.Width - 6, this.ButtonExecute.Top);
            button.Click += click;
            this.PanelButton.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// 指定のコントロールの左下の位置を画面座標で返します。
        /// </summary>
        /// <param name="control">コントロール</param>
        /// <returns>左下の位置</returns>
        protected static Point GetScreenPointUnder(Control control)
        {
            // The client point (0, Height) is the control's bottom-left corner, so the screen
            // point is just below the control.
            return control.PointToScreen(new Point(0, control.Height));
        }

        /// <summary>
        /// 表を前面に移します。ドッキングは背面のコントロールから決まるため、前面の表は、派生ページが上下に置いたパネル
        /// （見出しなど）の残りを埋めます。
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.TableMain.BringToFront();
        }

        #endregion
        #region イベント

        /// <summary>実行ボタンがクリックされたときに発生します。</summary>
        public event EventHandler ClickExecute;

        private void ButtonExecute_Click(object sender, EventArgs e)
        {
            // The sender is replaced with the page, so a handler can tell which page raised the
            // event.
            this.ClickExecute?.Invoke(this, e);
        }

        #endregion
        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// TableMain is added before PanelButton, so PanelButton docks first and takes the bottom
        /// 34 pixels, and the table fills the rest of PanelMain.
        /// </summary>
        private void InitializeComponent()
        {
            this.PanelMain = new TormetoPanel();
            this.PanelButton = new TormetoPanel();
            this.TableMain = new TormetoTable();
            this.ButtonExecute = new TormetoButton();
            this.PanelMain.SuspendLayout();
            this.PanelButton.SuspendLayout();
            this.SuspendLayout();
            // 
            // PanelMain
            // 
            this.PanelMain.Controls.Add(this.TableMain);
            this.PanelMain.Controls.Add(this.PanelButton);
            this.PanelMain.Dock = DockStyle.Fill;
            this.PanelMain.Name = "PanelMain";
            // 
            // TableMain
            // 
            this.TableMain.Dock = DockStyle.Fill;
            this.TableMain.Name = "TableMain";
            this.TableMain.TabIndex = 0;
            // 
            // PanelButton
            // 
            this.PanelButton.Controls.Add(this.ButtonExecute);
            this.PanelButton.Dock = DockStyle.Bottom;
            this.PanelButton.Height = 34;
            this.PanelButton.Name = "PanelButton";
            this.PanelButton.TabIndex = 1;
            // 
            // ButtonExecute
            // 
            this.ButtonExecute.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.ButtonExecute.Location = new Point(this.PanelButton.Width - 110, 5);
            this.ButtonExecute.Name = "ButtonExecute";
            this.ButtonExecute.Size = new Size(100, 24);
            this.ButtonExecute.Text = "実行(F5)";
            this.ButtonExecute.Click += new EventHandler(this.ButtonExecute_Click);
            // 
            // PageJPMasterBase
            // 
            this.Controls.Add(this.PanelMain);
            this.Name = "PageJPMasterBase";
            this.Size = new Size(640, 400);
            this.PanelButton.ResumeLayout(false);
            this.PanelMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
