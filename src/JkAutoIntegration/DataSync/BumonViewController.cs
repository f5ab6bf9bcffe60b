/*
 * Builds and controls a floating list window that shows each payroll department paired with its HR
 * organization, plus organizations that exist only on the HR side. It raises SelectedIndexChanged
 * when the user picks an item. The constructor merges the department list, the sync list and the
 * out-of-integration check into BumonViewItem objects, kept in step with the ListBox by index.
 * UpdateItem refreshes the display of changed sync entries, and SelectItem moves the selection
 * without raising the event. A close by the user only hides the window; Dispose frees it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 部門ビューの項目（給与の部門と人事の組織の組）です。
    /// </summary>
    internal class BumonViewItem
    {
        /// <summary>給与の部門</summary>
        public BEBumon PayBumon { get; set; }

        /// <summary>人事の組織</summary>
        public BEJPOrg JkOrg { get; set; }

        /// <summary>表示用情報</summary>
        public BumonViewItemDisplayInformation DisplayInformation { get; set; }

        /// <summary>
        /// Shows the payroll code and name when DisplayIsPay is set or no HR organization is
        /// paired, and otherwise shows the HR ones. If the payroll side is chosen but PayBumon is
        /// null, the text is a single space.
        /// </summary>
        public override string ToString()
        {
            var text = (this.DisplayInformation.DisplayIsPay || this.JkOrg == null)
                ? this.PayBumon?.Code + " " + this.PayBumon?.Name
                : this.JkOrg.Code + " " + this.JkOrg.Name;

            // Normal status, and any status not listed, adds no suffix.
            switch (this.DisplayInformation.Status)
            {
                case BumonViewItemStatus.OutOfIntegration:
                    return text + "（連動対象外）";
                case BumonViewItemStatus.Delete:
                    return text + "（削除）";
                default:
                    return text;
            }
        }
    }

    /// <summary>
    /// 部門ビューで項目が選択されたときのイベント引数です。
    /// </summary>
    internal class BumonViewItemEventArgs : EventArgs
    {
        public BumonViewItemEventArgs(BumonViewItem selectedItem)
        {
            this.SelectedItem = selectedItem;
        }

        /// <summary>選択された項目</summary>
        public BumonViewItem SelectedItem { get; }
    }

    /// <summary>
    /// 部門同期タブの部門ビュー（部門の一覧のポップアップ）を制御します。
    /// </summary>
    internal class BumonViewController : IDisposable
    {
        #region インスタンス変数

        private readonly Form m_ViewForm;
        private readonly ListBox m_ListBox;
        private readonly IWin32Window m_Owner;
        /// <summary>
        /// Holds the items in the same order as the ListBox items, so an index found here also
        /// addresses the ListBox.
        /// </summary>
        private readonly List<BumonViewItem> m_Items = new List<BumonViewItem>();
        /// <summary>
        /// Set while SelectItem runs, so a selection change made by code is not passed on as a user
        /// selection.
        /// </summary>
        private bool m_Selecting;

        #endregion
        #region コンストラクタ

        /// <summary>
        /// BumonViewControllerのコンストラクター
        /// </summary>
        /// <param name="clientInfo">クライアント処理情報</param>
        /// <param name="bumonList">給与の部門ツリー</param>
        /// <param name="orgList">人事の組織リスト</param>
        /// <param name="owner">ビューを持つウィンドウ</param>
        /// <param name="syncList">部門の同期情報リスト</param>
        /// <param name="funcIsOutOfIntegration">給与の部門が連動対象外かを返す関数</param>
        public BumonViewController(ClientProcessInfo clientInfo, List<BEBumon> bumonList, List<BEJPOrg> orgList, IWin32Window owner,
            List<BESyncInfo<BEBumon, BEJPOrg>> syncList, Func<int, bool> funcIsOutOfIntegration)
        {
            this.m_Owner = owner;

            // Keyed by payroll Id. ToDictionary throws if two sync entries share a payroll Id.
            // Entries with no payroll side are left out here and added after the department loop.
            var syncDict = (syncList ?? new List<BESyncInfo<BEBumon, BEJPOrg>>())
                .Where(entity => entity.PayEntity != null)
                .ToDictionary(entity => entity.PayEntity.Id);

            // Items follow the order that GetParallel returns.
            foreach (var bumon in BEBumon.GetParallel(bumonList))
            {
                syncDict.TryGetValue(bumon.Id, out var syncInfo);
                // A department with no sync entry shows its payroll side with the default status.
                var information = syncInfo != null
                    ? new BumonViewItemDisplayInformation(syncInfo)
                    : new BumonViewItemDisplayInformation { PayBumonId = bumon.Id, DisplayIsPay = true };

                // Only departments without a sync entry can be marked out of integration. A synced
                // department keeps the status built from its sync information.
                if (syncInfo == null && funcIsOutOfIntegration != null && funcIsOutOfIntegration(bumon.Id))
                {
                    information.Status = BumonViewItemStatus.OutOfIntegration;
                }

                // The HR organization is looked up by OldId in the current org list, falling back
                // to the sync entry's own copy when not found. With no sync entry, or no HR side,
                // JkOrg stays null.
                var jkOldId = syncInfo?.JkEntity?.OldId;
                this.m_Items.Add(new BumonViewItem
                {
                    PayBumon = bumon,
                    JkOrg = jkOldId.HasValue ? orgList.FirstOrDefault(org => org.OldId == jkOldId.Value) ?? syncInfo.JkEntity : null,
                    DisplayInformation = information,
                });
            }

            // 人事側にだけある組織
            foreach (var syncInfo in (syncList ?? new List<BESyncInfo<BEBumon, BEJPOrg>>()).Where(entity => entity.PayEntity == null && entity.JkEntity != null))
            {
                // HR-only items have no PayBumon, which is how FindIndex tells them apart from
                // paired items.
                this.m_Items.Add(new BumonViewItem
                {
                    JkOrg = syncInfo.JkEntity,
                    DisplayInformation = new BumonViewItemDisplayInformation(syncInfo),
                });
            }

            // IntegralHeight false lets the list fill the docked height exactly instead of
            // shrinking to whole rows.
            this.m_ListBox = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            // The items are added as objects, so the ListBox shows the text of their ToString.
            this.m_ListBox.Items.AddRange(this.m_Items.ToArray());
            this.m_ListBox.SelectedIndexChanged += ListBox_SelectedIndexChanged;

            this.m_ViewForm = new Form
            {
                Text = "部門",
                FormBorderStyle = FormBorderStyle.SizableToolWindow,
                ShowInTaskbar = false,
                StartPosition = FormStartPosition.Manual,
                Size = new Size(300, 360),
            };
            this.m_ViewForm.Controls.Add(this.m_ListBox);
            // A close by the user is cancelled and turned into Hide, so the form and its list
            // survive for the next Show. Other close reasons are let through.
            this.m_ViewForm.FormClosing += (sender, e) =>
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    this.m_ViewForm.Hide();
                }
            };
        }

        #endregion
        #region イベント

        /// <summary>ビューで項目が選択されたときに発生します。</summary>
        public event EventHandler<BumonViewItemEventArgs> SelectedIndexChanged;

        private void ListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.m_Selecting)
            {
                return;
            }
            // SelectedItem is null when the selection is cleared, so in that case handlers receive
            // a null item.
            this.SelectedIndexChanged?.Invoke(this, new BumonViewItemEventArgs(this.m_ListBox.SelectedItem as BumonViewItem));
        }

        #endregion
        #region メソッド

        /// <summary>
        /// ビューを指定の位置（スクリーン座標）に表示します。
        /// </summary>
        /// <param name="location">表示位置</param>
        public void Show(Point location)
        {
            // Location is set on every call, so a view that is already visible just moves.
            this.m_ViewForm.Location = location;
            if (!this.m_ViewForm.Visible)
            {
                // Shown modeless and owned by m_Owner, so it stays in front of the owner window.
                this.m_ViewForm.Show(this.m_Owner);
            }
        }

        /// <summary>
        /// ビューを隠します。
        /// </summary>
        public void Hide()
        {
            this.m_ViewForm.Hide();
        }

        /// <summary>
        /// 同期情報の変更を項目の表示に反映します。
        /// </summary>
        /// <param name="entities">変更された部門の同期情報</param>
        public void UpdateItem(List<BESyncInfo<BEBumon, BEJPOrg>> entities)
        {
            foreach (var entity in entities ?? new List<BESyncInfo<BEBumon, BEJPOrg>>())
            {
                // Matched by payroll Id when there is one, and otherwise as an HR-only item by
                // OldId. Entries that match no item are skipped.
                var index = this.FindIndex(entity.PayEntity?.Id, entity.JkEntity?.OldId);
                if (index < 0)
                {
                    continue;
                }
                this.m_Items[index].DisplayInformation = new BumonViewItemDisplayInformation(entity);
                // Assigning the same object back to the ListBox slot makes the list redraw that
                // row with the new ToString text.
                this.m_ListBox.Items[index] = this.m_Items[index];
            }
        }

        /// <summary>
        /// 指定の部門の項目を選択します（SelectedIndexChanged は発生しません）。
        /// </summary>
        /// <param name="payBumonId">給与の部門Id</param>
        /// <param name="jkOrgOldId">人事の組織旧Id</param>
        public void SelectItem(int? payBumonId, int? jkOrgOldId)
        {
            this.m_Selecting = true;
            try
            {
                // FindIndex returns -1 when nothing matches, which clears the selection.
                this.m_ListBox.SelectedIndex = this.FindIndex(payBumonId, jkOrgOldId);
            }
            finally
            {
                this.m_Selecting = false;
            }
        }

        private int FindIndex(int? payBumonId, int? jkOrgOldId)
        {
            // With a payroll Id, only the payroll side is compared. Without one, only items that
            // have no payroll department and have that HR OldId match. Example: (null, 7) matches
            // an HR-only item whose JkOrg.OldId is 7, but not a paired item with that OldId. When
            // both arguments are null, nothing matches and the result is -1.
            return this.m_Items.FindIndex(item => payBumonId.HasValue
                ? item.PayBumon?.Id == payBumonId
                : jkOrgOldId.HasValue && item.PayBumon == null && item.JkOrg?.OldId == jkOrgOldId);
        }

        public void Dispose()
        {
            // Disposing the form also disposes the ListBox it contains.
            this.m_ViewForm.Dispose();
        }

        #endregion
    }
}
