/*
 * Fills the department page of the sync dialog. The generic base page gets department columns and
 * the Org master type, and codes come from FuncGetBumonFullCode or FullCode when they give one.
 * Table events come back out as page events that carry the sync info of the affected row. Callers
 * load rows with SetValues, which on the first load may narrow the direction to InitalDirection.
 * They check a selection with ValidateValues before running, and can move to a department with
 * SelecteRow. The view button only raises ClickBumonView, and ButtonBumonViewUnder gives the
 * handler a screen point to place whatever it opens.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TORMETO.Controls;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 連動データの同期ダイアログのページ：部門
    /// </summary>
    internal class PageJPMaster_Org : PageJPMasterSyncInfoBase<BEBumon, BEJPOrg>
    {
        #region インスタンス変数

        /// <summary>部門ビューボタン</summary>
        private readonly TormetoButton ButtonBumonView;

        #endregion
        #region コンストラクタ

        public PageJPMaster_Org()
        {
            this.InitializeTable(JPDataSyncTableTool.ColumnCreators_Org);
            // The handler raises ClickBumonView with the page, not the button, as sender and
            // passes the click's EventArgs on unchanged.
            this.ButtonBumonView = this.AddButton("ButtonBumonView", "部門ビュー", (sender, e) => this.ClickBumonView?.Invoke(this, e));
            // Subscribed after InitializeTable so the table already has its columns; both handlers
            // turn a row index into OrgValueChengedEventArgs through CreateEventArgs.
            this.TableMain.EnterInputRow += TableMain_EnterInputRow;
            this.TableMain.ValidatedCell += TableMain_ValidatedCell;
        }

        #endregion
        #region プロパティ

        protected override JPIntegrationMasterType MasterType
        {
            get { return JPIntegrationMasterType.Org; }
        }

        /// <summary>部門の同期方向の初期値（優先する方向。None・双方向のときは絞り込みません）</summary>
        public AutoIntegrationDirectionType InitalDirection { get; set; } = AutoIntegrationDirectionType.None;

        /// <summary>給与の部門の（上位部門を含む）コードを返す関数</summary>
        public Func<BEBumon, string> FuncGetBumonFullCode { get; set; }

        /// <summary>部門ビューボタンの左下の位置（画面座標）</summary>
        public Point ButtonBumonViewUnder
        {
            get { return GetScreenPointUnder(this.ButtonBumonView); }
        }

        #endregion
        #region メソッド

        /// <summary>
        /// 同期情報を表に設定します（優先する方向があれば、方向を絞り込みます）。
        /// </summary>
        /// <param name="list">同期情報リスト</param>
        /// <param name="calledOnLoad">初回の呼び出しか</param>
        public new void SetValues(List<BESyncInfo<BEBumon, BEJPOrg>> list, bool calledOnLoad)
        {
            // Because this method hides rather than overrides the base one, a call made through a
            // base-typed reference runs only base.SetValues and never narrows.
            base.SetValues(list, calledOnLoad);

            // Narrowing happens only on the first load and only when InitalDirection is neither
            // None nor ToIntegration; reloads leave whatever direction the user has chosen.
            if (calledOnLoad && this.InitalDirection != AutoIntegrationDirectionType.None && this.InitalDirection != AutoIntegrationDirectionType.ToIntegration)
            {
                this.TableManager.NarrowSelectableDirection(this.InitalDirection, true);
            }
        }

        /// <summary>
        /// 実行前に選択内容を確認します。部門はツリー全体を一方向に反映するため、連動対象外以外の行の反映方向は一つでなければなりません
        /// （部門ツリー全体の制約は実行時にコントローラーが確認します）。
        /// </summary>
        /// <param name="entityList">選択された同期情報</param>
        /// <returns>実行を続けるか</returns>
        public bool ValidateValues(List<BESyncInfo<BEBumon, BEJPOrg>> entityList)
        {
            // A null list stops the run without showing a message.
            if (entityList == null)
            {
                return false;
            }

            // Rows marked WithoutIntegration are ignored. For example, directions A, A and B among
            // the other rows give a count of 2 and stop the run, while an empty list gives 0 and
            // goes on.
            var directionCount = entityList.Select(entity => entity.UnsyncContentDict[JPIntegrationMasterType.Org])
                .Where(content => content.OperationType != SyncOperationType.WithoutIntegration)
                .Select(content => content.DirectionType).Distinct().Count();
            if (directionCount > 1)
            {
                // When ClientInfo is null the caption is null.
                TormetoMessageBox.ShowExclamation(this, "部門は、すべての行を同じ方向に反映してください。", this.ClientInfo?.Caption);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 指定の部門の行を選択します。
        /// </summary>
        /// <param name="payBumonId">給与の部門Id</param>
        /// <param name="jkOrgOldId">人事の組織旧Id</param>
        public void SelecteRow(int? payBumonId, int? jkOrgOldId)
        {
            // With a pay Id, the first row whose pay entity has that Id is found. Without one,
            // only rows with no pay entity whose other side has the given OldId match. When no row
            // matches, nothing is focused.
            var entity = this.RetrieveAllValues().Find(target => payBumonId.HasValue
                ? target.PayEntity?.Id == payBumonId
                : target.PayEntity == null && target.JkEntity?.OldId == jkOrgOldId);
            if (entity != null)
            {
                this.TableManager.FocusReflectDirection(entity);
            }
        }

        protected override string GetCode(BEBumon entity)
        {
            // Falls back to entity.Code when no function is set or the function returns null.
            return this.FuncGetBumonFullCode?.Invoke(entity) ?? entity.Code;
        }

        protected override string GetCode(BEJPOrg entity)
        {
            // A null or empty FullCode falls back to Code.
            return string.IsNullOrEmpty(entity.FullCode) ? entity.Code : entity.FullCode;
        }

        protected override string GetDisplayText(BEBumon entity)
        {
            // Goes through GetCode so that the display text carries the same full code used for
            // matching.
            return this.GetCode(entity) + " " + entity.Name;
        }

        protected override string GetDisplayText(BEJPOrg entity)
        {
            return this.GetCode(entity) + " " + entity.Name;
        }

        private OrgValueChengedEventArgs CreateEventArgs(int rowIndex)
        {
            // When the row has no sync info, the event args go out with an empty Entities list
            // rather than null.
            var entity = this.TableManager.RetrieveValue(rowIndex);
            var args = new OrgValueChengedEventArgs();
            if (entity != null)
            {
                args.Entities.Add(entity);
            }
            return args;
        }

        #endregion
        #region イベント

        /// <summary>部門ビューボタンがクリックされたときに発生します。</summary>
        public event EventHandler ClickBumonView;

        /// <summary>部門の同期内容が変更されたときに発生します。</summary>
        public event EventHandler<OrgValueChengedEventArgs> ValueChanged;

        /// <summary>入力行が変わったときに発生します。</summary>
        public event EventHandler<OrgValueChengedEventArgs> InputFrameChanged;

        private void TableMain_EnterInputRow(object sender, InputRowEventArgs e)
        {
            this.InputFrameChanged?.Invoke(this, this.CreateEventArgs(e.RowIndex));
        }

        private void TableMain_ValidatedCell(object sender, CellEventArgs e)
        {
            // The cell's Y coordinate is used as the row index.
            this.ValueChanged?.Invoke(this, this.CreateEventArgs(e.Point.Y));
        }

        #endregion
    }
}
