/*
 * Shows, for one staff record, the item-by-item differences between the pay side and the Jk side
 * of a sync entity, and lets the user pick a reflect operation and direction in a combo box.
 * Initialize must run first: it checks that the master type is a staff type, stores the client
 * info, builds the table columns and sets up the combo. SetValues then fills the table from the
 * entity's UnsyncContentDict entry for MasterType, refills and preselects the combo when asked,
 * narrows the table's selectable direction to the chosen item, and builds a guide label naming
 * items flagged to go from pay to Jk. RetrieveValues writes the chosen operation and direction
 * back into a sync content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.ClientTemplates;
using TORMETO.Controls;
using TORMETO.Pay.BusinessEntity;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.UITools;


namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
	class PageJPMaster_StaffDetail : PageJPMasterBase
	{
		#region インスタンス変数
		private TormetoPanel PanelHeader;
		/// <summary>
		/// 必要なら継承先で外部から渡せるようにpublic
		/// </summary>
		protected internal TormetoLabeledComboBox LabeledComboBoxOperation;
		private TormetoFlowLayoutPanel FlowLayoutPanelHeader;
		private TormetoGuideLabel GuideLabelFixToJk;

		#endregion
		#region プロパティ

		/// <summary>
		/// Initialize stores the value through the private setter; a derived page can override the
		/// getter to fix the type regardless of what was stored.
		/// </summary>
		protected virtual JPIntegrationMasterType MasterType { get; private set; }

		/// <summary>
		/// True only when InitializeGuidLabel produced a non-empty message, which needs at least
		/// one qualifying item.
		/// </summary>
		private bool UseGuideLabelFixToJk
		{
			get { return !String.IsNullOrEmpty(GuideLabelFixToJk.Text); }
		}

		#endregion
		#region コンストラクタ

		public PageJPMaster_StaffDetail()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Throws for a non-staff master type or a null clientInfo before any state is changed.
		/// </summary>
		public void Initialize(JPIntegrationMasterType masterType, ClientProcessInfo clientInfo)
		{
			if (!JkAutoIntegrationTool.IsStaffMasterType(masterType)) {
				throw new TormetoArgumentException("社員系以外のマスター種類が指定されました。");
			}
			if (clientInfo == null) {
				throw new ArgumentNullException("clientInfo");
			}
			
			this.MasterType = masterType;
			this.ClientInfo = clientInfo;

			// The table must exist before the combo is set up, and SetValues later uses a null
			// TableManager to detect that Initialize was skipped.
			InitializeTableManager();
			InitializeDirectionComboBox();
		}

		/// <summary>
		/// 継承先でInitializeテーブルの列作成メソッドをオーバーライドすると派生型になるから
		/// </summary>
		protected virtual void InitializeTableManager()
		{
			this.TableManager = new TableManager(this.TableMain);
			this.TableManager.InitializeTable(GetColumnCreators());
		}
		
		private JPDataSyncTableTool.IColumnCreator[] GetColumnCreators()
		{
			// StaffShaho gets its own column set; every other staff type uses the detail column
			// set.
			return ((MasterType == JPIntegrationMasterType.StaffShaho)
					? JPDataSyncTableTool.ColumnCreators_StaffShaho
					: JPDataSyncTableTool.ColumnCreators_StaffDetail);
		}

		/// <summary>
		/// 反映方向の初期化(コントロール上からも一旦初期化)
		/// </summary>
		private void InitializeDirectionComboBox()
		{
			LabeledComboBoxOperation.Text = "反映方向";
			LabeledComboBoxOperation.MaxTextLength = 27;
		}

		private void UpdateReflectDirectionComboItems(BESyncInfo<BEShainInformation, BEJPStaff> entity)
		{
			LabeledComboBoxOperation.Items.Clear();

			// A record with JPExistState None is treated as present on both sides with no update;
			// otherwise the state is computed as for the Staff master type, whatever this page's
			// MasterType is.
			DifferenceState state = ((entity.JPExistState == JPExistState.None)
									? new DifferenceState(JPExistState.Both, JPUpdateState.None)
									: JPDataSyncTool.GetStaffState(JPIntegrationMasterType.Staff, entity));

			// The list is rebuilt from scratch each time, so options left over from a previous
			// entity never remain.
			List<ComboItemOperation> comboItemList = JPDataSyncTool.GetSelectableReflectOperation(this.MasterType, state)
																.Select(target => new ComboItemOperation(target.OperationType, target.DirectionType))
																.ToList();
			LabeledComboBoxOperation.Items.AddRange(comboItemList.ToArray());
		}
		
		#endregion

		#region パブリックメソッド
		/// <summary>
		/// ルール上PCAデータコンボしか設定できない状態だと次のボタンを押せないから仮表示のみ
		/// </summary>
		/// <remarks>
		/// まだ値がなくComboBoxの値を決めることはできないから直接値を取るメソッドで取る<br />
		/// </remarks>
		/// <param name="entity"></param>
		/// <param name="forInitialize">反映方向初期化用の表示</param>
		public virtual void SetValues(BESyncInfo<BEShainInformation, BEJPStaff> entity, bool forInitialize)
		{
			// Guards against SetValues before Initialize.
			if (this.TableManager == null) {
				throw new InvalidOperationException("先にInitializeメソッドを実行する必要があります。");
			}
			// The order matters: the table is filled before SetReflectDirection checks
			// TableManager.ExistsData, and the guide label comes last because its visibility reads
			// the combo selection set in the middle step.
			SetValuesCore(entity);
			SetReflectDirection(entity, forInitialize);
			InitializeGuidLabel(entity);
		}

		private void SetValuesCore(BESyncInfo<BEShainInformation, BEJPStaff> entity)
		{
			this.TableManager.SetValues(ConvertToRowData(entity));
		}

		/// <summary>
		/// 反映方向の表示と、ComboBoxに基づいて簡易調整する行の調整を行う<br />
		/// <b>データ編集時に毎回呼ばれる場所</b>
		/// </summary>
		/// <params name="entity"></params>
		/// <params name="isInitializeReflectDirection"></params>
		protected void SetReflectDirection(BESyncInfo<BEShainInformation, BEJPStaff> entity, bool isInitializeReflectDirection)
		{
			if (isInitializeReflectDirection) {
				UpdateReflectDirectionComboItems(entity);
				// Only on initialization are the combo items rebuilt and an initial operation
				// chosen; on later edits the user's current selection is kept.
				ReflectOperation initialReflectOperation = JPDataSyncTool.GetStaffInitialReflectOperation(this.MasterType, entity);
				InitializeReflectDirection(initialReflectOperation.OperationType, initialReflectOperation.DirectionType);
			}

			// Narrowing needs rows; with an empty table the step is skipped.
			if (TableManager.ExistsData) {
				var selectedItem = ((ComboItemOperation)LabeledComboBoxOperation.SelectedItem);
				TableManager.NarrowSelectableDirection(selectedItem.DirectionType, isInitializeReflectDirection);
			}
		}

		/// <summary>
		/// 注釈用<br />
		/// ここはいかなる条件でもFixするフラグがついた項目名を全てラベルに表示される
		/// </summary>
		/// <params name="entity"></params>
		private void InitializeGuidLabel(BESyncInfo<BEShainInformation, BEJPStaff> entity)
		{
			var fixToJkItemNameList = new List<string>();

			// Only StaffShaho builds a list; other types leave it empty, which gives an empty
			// message and a label that stays hidden.
			if (this.MasterType == JPIntegrationMasterType.StaffShaho) {
				// 本来はそれぞれの行情報にフラグを持たせ、Indexアクセスで済むようにしなければいけないが
				// 特に余計な注釈(案内ラベル)は他では付けないので保留
				fixToJkItemNameList = entity.UnsyncContentDict[MasterType].ItemList
													.Where(target => GetDirectionColumnStyleList(target.SyncItemFlags)
														.Any(directionStyle => directionStyle.DirectionType == AutoIntegrationDirectionType.ToJinkyu
																			&& directionStyle.PayColumnType == ColumnStyleType.Source
																			&& directionStyle.JkColumnType == ColumnStyleType.Target))
													.Select(row => row.Name)
													.ToList();
			}

			string resultMessage = Message.GetFixToJkGuideMessage(fixToJkItemNameList);
			string[] messageBlock = resultMessage.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
			
			GuideLabelFixToJk.Text = resultMessage;
			// 特に上限は気にしない・折り返し上等
			GuideLabelFixToJk.MaxTextLength = messageBlock.Max(target => StringTool.GetStringLength(target)) + 2;

			UpdateGuideLabelVisible();
		}

		private void UpdateGuideLabelVisible()
		{
			// When nothing is selected the label keeps its current visibility.
			if (!(LabeledComboBoxOperation.SelectedItem is ComboItemOperation)) {
				return;
			}

			// Shown only when there is a message and the selected direction is ToJinkyu.
			GuideLabelFixToJk.Visible = UseGuideLabelFixToJk
										&& ((ComboItemOperation)LabeledComboBoxOperation.SelectedItem).DirectionType == AutoIntegrationDirectionType.ToJinkyu;
		}

		#endregion

		#region プライベートメソッド

		/// <summary>
		/// 反映方向のComboBoxを初期表示
		/// </summary>
		private void InitializeReflectDirection(SyncOperationType operationType, AutoIntegrationDirectionType directionType)
		{
			LabeledComboBoxOperation.SelectedItem = new ComboItemOperation(operationType, directionType);
		}

		/// <summary>
		/// 表示データの用意<br />
		/// 継承先に変更の可能性が高い
		/// </summary>
		/// <param name="entity"></param>
		/// <returns></returns>
		protected virtual List<IRowData> ConvertToRowData(BESyncInfo<BEShainInformation, BEJPStaff> entity)
		{
			var syncContent = entity.UnsyncContentDict[MasterType];
			var rowList = new List<IRowData>();
			// Either id is null when that side has no master sync; every row of the record carries
			// both ids.
			var payId = syncContent.PayMasterSync?.MasterId;
			var jkId = syncContent.JkMasterSync?.MasterId;
			
			// One MasterDetailRow per item, in ItemList order.
			rowList.AddRange(syncContent.ItemList.ConvertAll(item =>
			{
				var row = new MasterDetailRow(payId, jkId)
				{
					ItemName = item.Name,
					DisplayTextPay = item.PayDisplayText,
					DisplayTextJk = item.JkDisplayText
				};
				row.DirectionColumnStyleList.AddRange(GetDirectionColumnStyleList(item.SyncItemFlags));
				return row;
			}));

			return rowList;
		}

		// 特に指定がなければPayFixed
		private static List<DirectionColumnStyle> GetDirectionColumnStyleList(SyncItemFlags syncItemFlags)
		{
			List<DirectionColumnStyle> list = new List<DirectionColumnStyle>();
			// Matching uses equality, not a flag test, so a value combining several flags gets no
			// style.
			if (syncItemFlags == SyncItemFlags.KenkoHokenTokyu ||
				syncItemFlags == SyncItemFlags.KoseiNenkinTokyu ||
				syncItemFlags == SyncItemFlags.KaigoHokenTaisho) {
				list.Add(new DirectionColumnStyle()
				{
					DirectionType = AutoIntegrationDirectionType.ToJinkyu,
					PayColumnType = ColumnStyleType.Source,
					JkColumnType = ColumnStyleType.Target
				});
			}

			return list;
		}

		/// <summary>
		/// 直接引数をValuesに保存する
		/// </summary>
		/// <param name="syncContent"></param>
		public virtual void RetrieveValues(BESyncContent syncContent)
		{
			// Derived pages call this first and then add their own content.
			ComboItemOperation selectedOperation = (ComboItemOperation)LabeledComboBoxOperation.SelectedItem;
			syncContent.DirectionType = selectedOperation.DirectionType;
			syncContent.OperationType = selectedOperation.OperationType;
		}

		/// <summary>
		/// 表示内容の妥当性をチェックし、エラーがなければtrue、エラーがあればfalse
		/// </summary>
		/// <returns></returns>
		public virtual bool ValidateValues(BESyncInfo<BEShainInformation, BEJPStaff> entity)
		{
			// The base page has nothing to check; derived pages override this.
			return true;
		}

		#endregion

		private void LabeledComboBoxOperation_SelectionChangeCommitted2(object sender, EventArgs e)
		{
			// 変換して代入することで暗黙的な文字列変換を避ける
			ComboItemOperation selectedOperation = (ComboItemOperation)LabeledComboBoxOperation.SelectedItem;
			// A user-committed change always re-narrows as if initializing, then refreshes the
			// guide label.
			TableManager.NarrowSelectableDirection(selectedOperation.DirectionType, true);
			UpdateGuideLabelVisible();
		}

		#region Windowsフォームデザイナで生成されたコード
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
		protected override void Dispose(bool disposing)
		{
			// Disposes designer components before the base control.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region コンポーネント デザイナで生成されたコード

		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.PanelHeader = new TORMETO.Controls.TormetoPanel();
			this.FlowLayoutPanelHeader = new TORMETO.Controls.TormetoFlowLayoutPanel();
			this.LabeledComboBoxOperation = new TORMETO.Controls.TormetoLabeledComboBox();
			this.GuideLabelFixToJk = new TORMETO.Controls.TormetoGuideLabel();
			this.PanelMain.SuspendLayout();
			this.PanelButton.SuspendLayout();
			this.PanelHeader.SuspendLayout();
			this.FlowLayoutPanelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// TableMain
			// 
			this.TableMain.Location = new System.Drawing.Point(15, 51);
			this.TableMain.SelectedMultiArea = new System.Drawing.Rectangle[0];
			this.TableMain.Size = new System.Drawing.Size(604, 307);
			this.TableMain.TabIndex = 1;
			// 
			// PanelMain
			// 
			this.PanelMain.Controls.Add(this.PanelHeader);
			this.PanelMain.Controls.SetChildIndex(this.TableMain, 0);
			this.PanelMain.Controls.SetChildIndex(this.PanelButton, 0);
			this.PanelMain.Controls.SetChildIndex(this.PanelHeader, 0);
			// 
			// PanelButton
			// 
			this.PanelButton.TabIndex = 2;
			this.PanelButton.Visible = false;
			// 
			// PanelHeader
			// 
			this.PanelHeader.Controls.Add(this.FlowLayoutPanelHeader);
			this.PanelHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.PanelHeader.Location = new System.Drawing.Point(12, 12);
			this.PanelHeader.Margin = new System.Windows.Forms.Padding(0, 0, 0, 6);
			this.PanelHeader.Name = "PanelHeader";
			this.PanelHeader.Padding = new System.Windows.Forms.Padding(3, 3, 0, 0);
			this.PanelHeader.Size = new System.Drawing.Size(610, 38);
			this.PanelHeader.TabIndex = 0;
			// 
			// FlowLayoutPanelHeader
			// 
			this.FlowLayoutPanelHeader.AutoSize = true;
			this.FlowLayoutPanelHeader.Controls.Add(this.LabeledComboBoxOperation);
			this.FlowLayoutPanelHeader.Controls.Add(this.GuideLabelFixToJk);
			this.FlowLayoutPanelHeader.Dock = System.Windows.Forms.DockStyle.Left;
			this.FlowLayoutPanelHeader.Location = new System.Drawing.Point(3, 3);
			this.FlowLayoutPanelHeader.MinimumSize = new System.Drawing.Size(0, 25);
			this.FlowLayoutPanelHeader.Name = "FlowLayoutPanelHeader";
			this.FlowLayoutPanelHeader.Size = new System.Drawing.Size(432, 35);
			this.FlowLayoutPanelHeader.TabIndex = 1;
			// 
			// LabeledComboBoxOperation
			// 
			this.LabeledComboBoxOperation.ClientProcess = null;
			this.LabeledComboBoxOperation.DropDownWidth = 162;
			this.LabeledComboBoxOperation.LabelText = "反映方向";
			this.LabeledComboBoxOperation.Location = new System.Drawing.Point(0, 0);
			this.LabeledComboBoxOperation.Margin = new System.Windows.Forms.Padding(0, 0, 6, 3);
			this.LabeledComboBoxOperation.MaxTextLength = 27;
			this.LabeledComboBoxOperation.Name = "LabeledComboBoxOperation";
			this.LabeledComboBoxOperation.SelectedIndex = -1;
			this.LabeledComboBoxOperation.SelectedItem = null;
			this.LabeledComboBoxOperation.SelectedText = "";
			this.LabeledComboBoxOperation.SelectedValue = null;
			this.LabeledComboBoxOperation.Size = new System.Drawing.Size(282, 20);
			this.LabeledComboBoxOperation.TabIndex = 0;
			this.LabeledComboBoxOperation.SelectionChangeCommitted2 += new System.EventHandler(this.LabeledComboBoxOperation_SelectionChangeCommitted2);
			// 
			// GuideLabelFixToJk
			// 
			this.GuideLabelFixToJk.BackColor = System.Drawing.Color.FromArgb(((int) (((byte) (243)))), ((int) (((byte) (247)))), ((int) (((byte) (251)))));
			this.GuideLabelFixToJk.ForeColor = System.Drawing.Color.Black;
			this.GuideLabelFixToJk.Location = new System.Drawing.Point(287, 0);
			this.GuideLabelFixToJk.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
			this.GuideLabelFixToJk.MaxLine = 2;
			this.GuideLabelFixToJk.Name = "GuideLabelFixToJk";
			this.GuideLabelFixToJk.Size = new System.Drawing.Size(145, 32);
			this.GuideLabelFixToJk.TabIndex = 1;
			this.GuideLabelFixToJk.Text = "";
			this.GuideLabelFixToJk.Visible = false;
			// 
			// PageJPMaster_StaffDetail
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.Name = "PageJPMaster_StaffDetail";
			this.PanelMain.ResumeLayout(false);
			this.PanelButton.ResumeLayout(false);
			this.PanelHeader.ResumeLayout(false);
			this.FlowLayoutPanelHeader.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
		#endregion

		private static class Message
		{
			public static string GetFixToJkGuideMessage(List<string> fixToJkItemNames)
			{
				// Names are joined with "、", followed by a line break and a fixed sentence, so two
				// names A and B give "A、Bは、" on one line and the sentence on the next; an empty
				// list gives an empty string, which hides the label.
				return (fixToJkItemNames.Any())
					? String.Join("、", fixToJkItemNames) + "は、" + Environment.NewLine + "PCA給与のデータをPCA人事管理に反映します。"
					: String.Empty;
			}
		}
	}
}
