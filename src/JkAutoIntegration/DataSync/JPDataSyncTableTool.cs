/*
 * Builds the display parts of the data sync comparison tables: note texts that explain each
 * difference row, and column creators that produce the header and body definitions of each table
 * column. The note methods switch on a DifferenceState's ExistState and UpdateState, and for some
 * tables on the master type or a sync content. Several of them fall back to shared private
 * builders, and enum values they don't list raise TormetoArgumentException. Each nested column
 * class has a Creator implementing IColumnCreator, and its Creator_ subclasses call the base
 * method, then change the caption, width, resize flag or combo items. Static arrays group these
 * creators into ordered column sets per table, and the style fields fix the colors for two kinds
 * of columns.
 */
using System;
using System.Drawing;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Controls;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>JPDataSyncGeneratorの表示項目を作成するクラスです。</summary>
    internal static class JPDataSyncTableTool
    {
        /// <summary>
        /// Joined with "社員" in GetStaffMasterDataName to form the text stripped from master data
        /// names, so changing it changes which names get trimmed.
        /// </summary>
        public const string Hyphen = "-";
        public const string StaffPayTermTitle = "期間";

        /// <summary>備考テキストを取得する。</summary>
        /// <param name="masterType">表示対象の連動マスタ種別。</param>
        /// <param name="state">差異状態。</param>
        /// <returns>備考テキスト。</returns>
        public static string GetNoteText(JPIntegrationMasterType masterType, DifferenceState state)
        {
            // Only PayItemName and StaffWork get their own note logic; every other master type,
            // Org among them, goes to the state-only overload below.
            switch (masterType)
            {
                case JPIntegrationMasterType.PayItemName:
                    return GetPayItemNameNoteText(state);
                case JPIntegrationMasterType.StaffWork:
                    return GetStaffWorkNoteText(state);
                default:
                    // Example: for a master type other than PayItemName or StaffWork, with
                    // ExistState Both and UpdateState JkLatest, the result is the Jk-side
                    // application name followed by the sentence saying its update time is newer.
                    return GetNoteText(state);
            }
        }

        /// <summary>備考テキストを取得する。</summary>
        /// <param name="state">差異状態。</param>
        /// <returns>備考テキスト。</returns>
        private static string GetNoteText(DifferenceState state)
        {
            // Shared fallback that first asks where the record exists and, only when it exists on
            // both sides, which side was updated later. PayOnlyExist and JkOnlyExist name the side
            // that holds the record.
            switch (state.ExistState)
            {
                case JPExistState.PayOnlyExist:
                    return GetNote_ExistsOnly("PCA給与");
                case JPExistState.JkOnlyExist:
                    return GetNote_ExistsOnly("PCA人事管理");
                case JPExistState.Both:
                    // The update state is read only in the Both branch, so a single-side state
                    // with any UpdateState still gets the "registered only" text.
                    switch (state.UpdateState)
                    {
                        case JPUpdateState.PayLatest:
                            return GetNote_Later("PCA給与");
                        case JPUpdateState.JkLatest:
                            return GetNote_Later("PCA人事管理");
                        case JPUpdateState.None:
                            // Both sides exist and neither is newer, so the note is an empty
                            // string rather than null.
                            return string.Empty;
                        default:
                            // The message embeds the enum type name and the value received, so any
                            // UpdateState member without a case here fails with this exception
                            // instead of producing a note.
                            throw new TormetoArgumentException($"想定されていない{nameof(JPUpdateState)}　{state.UpdateState} が指定されました。");
                    }
                default:
                    throw new TormetoArgumentException($"想定されていない{nameof(JPExistState)}　{state.ExistState} が指定されました。");
            }
        }

        /// <summary>【〇〇の更新日時】が最新の場合の備考テキストを取得する。</summary>
        /// <param name="appName">アプリケーション名。</param>
        /// <returns>備考テキスト。</returns>
        private static string GetNote_Later(string appName)
        {
            // Puts the given application name in front of a fixed sentence saying its update time
            // is newer; no separator is added, so appName must already be the full display name.
            return appName + "の更新日時が新しいです。";
        }

        /// <summary>【〇〇】の方にのみ存在する場合の備考テキストを取得する。</summary>
        /// <param name="appName">アプリケーション名。</param>
        /// <returns>備考テキスト。</returns>
        private static string GetNote_ExistsOnly(string appName)
        {
            // Same concatenation as GetNote_Later, with a fixed sentence saying the record is
            // registered only in that application.
            return appName + "にのみ登録されています。";
        }

        /// <summary>【〇〇】は連動対象から外れているの場合の備考テキストを取得する。</summary>
        /// <param name="appName">アプリケーション名。</param>
        /// <returns>備考テキスト。</returns>
        private static string GetNote_WithoutIntegration(string appName)
        {
            // Same concatenation, with a fixed sentence saying the record is excluded from
            // integration in that application.
            return appName + "で連動対象外になっています。";
        }

        /// <summary>備考テキストを取得する。</summary>
        /// <param name="state">差異状態。</param>
        /// <returns>備考テキスト。</returns>
        public static string GetOrgNoteText(DifferenceState state)
        {
            // The exclusion flag is checked before ExistState and UpdateState. When it is set, the
            // note names the Pay side whatever the other states hold, and the fallback's
            // exceptions are never reached.
            if (state.IsWithoutIntegration)
            {
                return GetNote_WithoutIntegration("PCA給与");
            }
            return GetNoteText(state);
        }

        /// <summary>備考テキストを取得する。</summary>
        /// <param name="state">差異状態。</param>
        /// <returns>備考テキスト。</returns>
        private static string GetPayItemNameNoteText(DifferenceState state)
        {
            // PayItemName rows that exist on both sides differ either in item name or in pay
            // system. Rows present on only one side reuse the shared fallback and get the same
            // "registered only in" text as other masters.
            switch (state.ExistState)
            {
                case JPExistState.Both:
                    // Rows on both sides must carry the unsynchronized-item flags. A null is
                    // rejected here because the masked value below would also be null, the
                    // comparison would be false, and the row would silently get the pay-system
                    // text.
                    if (state.UnsyncItemFlags is null)
                    {
                        throw new TormetoArgumentException($"{nameof(state.UnsyncItemFlags)}を指定する必要があります。");
                    }

                    // Masks away every bit except those of ShikyuKojoKoumoku. Example: flags
                    // holding ShikyuKojoKoumoku plus another flag mask down to ShikyuKojoKoumoku
                    // and give the item-name mismatch text; flags without it no longer equal it
                    // and give the pay-system mismatch text.
                    var flag = state.UnsyncItemFlags & SyncItemFlags.ShikyuKojoKoumoku;

                    if (flag == SyncItemFlags.ShikyuKojoKoumoku)
                    {
                        return "支給控除項目名称が一致していません。";
                    }
                    else
                    {
                        return "給与体系が一致していません。";
                    }
                // Stacked case labels let both single-side states share one return.
                case JPExistState.PayOnlyExist:
                case JPExistState.JkOnlyExist:
                    return GetNoteText(state);
                default:
                    throw new TormetoArgumentException($"想定されていない{nameof(JPExistState)}　{state.ExistState} が指定されました。");
            }
        }

        /// <summary>備考テキストを取得する。</summary>
        /// <param name="state">差異状態。</param>
        /// <returns>備考テキスト。</returns>
        private static string GetStaffWorkNoteText(DifferenceState state)
        {
            // StaffWork rows are handled only when the record exists on both sides, where the one
            // reported difference is the hire date. Both single-side states and any unlisted state
            // throw the same exception.
            switch (state.ExistState)
            {
                case JPExistState.Both:
                    return "入社日が一致していません。";
                case JPExistState.PayOnlyExist:
                case JPExistState.JkOnlyExist:
                    throw new TormetoArgumentException($"想定されていない{nameof(JPExistState)}　{state.ExistState} が指定されました。");
                default:
                    throw new TormetoArgumentException($"想定されていない{nameof(JPExistState)}　{state.ExistState} が指定されました。");
            }
        }

        /// <summary>備考テキストを取得する。</summary>
        /// <param name="state">差異状態。</param>
        /// <param name="content">差異情報。</param>
        /// <returns>備考テキスト。</returns>
        public static string GetStaffPayNoteText(DifferenceState state, BESyncContent content = null)
        {
            // A pay-system difference found in content takes priority over ExistState, so even a
            // single-side row gets the pay-system text. With content left at its null default,
            // this check is skipped and the state switch decides.
            if (content != null && JPDataSyncTool.ContainsStaffPayTaikeiDifference(content))
            {
                return "給与体系が一致していません。";
            }

            // Without a pay-system difference, Both means the amounts differ. A record on only one
            // side is reported as a history period mismatch rather than as registered on one side
            // only.
            switch (state.ExistState)
            {
                case JPExistState.Both:
                    return "金額が一致していません。";
                case JPExistState.PayOnlyExist:
                case JPExistState.JkOnlyExist:
                    return "履歴期間が一致していません。";
                default:
                    throw new TormetoArgumentException($"想定されていない{nameof(JPExistState)}　{state.ExistState} が指定されました。");
            }
        }

        /// <summary>備考テキストを取得する。</summary>
        /// <param name="state">差異状態。</param>
        /// <returns>備考テキスト。</returns>
        public static string GetStaffFamilyNoteText(DifferenceState state)
        {
            // Same exclusion-first order as GetOrgNoteText, but this note names the Jk side
            // instead of the Pay side.
            if (state.IsWithoutIntegration)
            {
                return GetNote_WithoutIntegration("PCA人事管理");
            }
            // For family rows, a single-side record is reported as a name and birth date mismatch,
            // and a record on both sides as a general family information mismatch.
            switch (state.ExistState)
            {
                case JPExistState.Both:
                    return "家族の情報が一致していません。";
                case JPExistState.PayOnlyExist:
                case JPExistState.JkOnlyExist:
                    return "氏名、生年月日が一致していません。";
                default:
                    throw new TormetoArgumentException($"想定されていない{nameof(JPExistState)}　{state.ExistState} が指定されました。");
            }
        }

        /// <summary>マスタデータ名称を取得する。</summary>
        /// <param name="masterType">表示対象の連動マスタ種別。</param>
        /// <returns>マスタデータ名称。</returns>
        public static string GetStaffMasterDataName(JPIntegrationMasterType masterType)
        {
            // Replace removes every occurrence of "社員" joined with Hyphen, not only a leading one.
            // Example: a name "社員-A" becomes "A", and a name without that text is returned
            // unchanged.
            return JkAutoIntegrationTool.GetEachMasterDataName(masterType).Replace("社員" + Hyphen, string.Empty);
        }

        /// <summary>予約の対象項目名を取得する。</summary>
        /// <param name="reserveDifference">人事情報連動差異予約情報。</param>
        /// <returns>予約の対象項目名。</returns>
        public static string GetStaffReserveItemName(BESyncContentReserve reserveDifference)
        {
            // Prefixes one full-width ideographic space to the enum field text for the reserve's
            // ItemType. This indents the item text inside the column whose reserve caption covers
            // both employee name and item name.
            return "　" + Tool.GetEnumFieldText<ItemType>(reserveDifference.ItemType);
        }

        /// <summary>主キーの行の背景色を取得する。</summary>
        public static readonly Color BackColorKeyRow = Color.White;

        /// <summary>最新でない差異の行の背景色。</summary>
        public static readonly Color BackColorDifferenceRow = Color.White;

        /// <summary>
        /// Static field initializers run in textual order, so these two colors must stay above
        /// SourceStyle; placed below it, SourceStyle would be built from default Color values.
        /// </summary>
        private static readonly Color ForeColorSource = DefaultLabelStyle.TableRowForeColor;
        private static readonly Color BackColorSource = DefaultLabelStyle.TableRowBackColor;
        /// <summary>
        /// Pairs the normal table row foreground and background colors into one column style.
        /// </summary>
        public static readonly TormetoColumnStyle SourceStyle = new TormetoColumnStyle(ForeColorSource, BackColorSource);

        private static readonly Color ForeColorTarget = DefaultLabelStyle.TableRowForeColorDisabled;
        /// <summary>
        /// The target style pairs the disabled row foreground with the system control background,
        /// so it looks muted beside SourceStyle.
        /// </summary>
        private static readonly Color BackColorTarget = SystemColors.Control;
        /// <summary>
        /// The same initialization order rule applies to the column sets below.
        /// ColumnCreators_PayItemName and ColumnCreators_StaffDetailPay are assigned another set's
        /// array, so they must stay below that set or they would hold null, and editing either
        /// shared array changes both tables.
        /// </summary>
        public static readonly TormetoColumnStyle TargetStyle = new TormetoColumnStyle(ForeColorTarget, BackColorTarget);

        /// <summary>連動マスタ用【カラムのセット】。</summary>
        internal static readonly IColumnCreator[] ColumnCreators_Comp = new IColumnCreator[]
        {
            new CheckColumn.Creator(),
            new ItemNameColumn.Creator(),
            new ItemPayValueColumn.Creator(),
            new ItemJkValueColumn.Creator(),
            new NoteColumn.Creator(),
            new DirectionColumn.Creator(),
        };

        /// <summary>実体系マスタ用【カラムのセット】。</summary>
        internal static readonly IColumnCreator[] ColumnCreators_Post = new IColumnCreator[]
        {
            new CheckColumn.Creator(),
            new ItemPayValueColumn.Creator(),
            new ItemJkValueColumn.Creator(),
            new NoteColumn.Creator(),
            new DirectionColumn.Creator(),
        };

        /// <summary>給与体系用【カラムのセット】。</summary>
        internal static readonly IColumnCreator[] ColumnCreators_PayItemName = ColumnCreators_Post;

        /// <summary>連動設定用【カラムのセット】。</summary>
        internal static readonly IColumnCreator[] ColumnCreators_Org = new IColumnCreator[]
        {
            new ItemNameColumn.Creator(),
            new ItemPayValueColumn.Creator(),
            new ItemJkValueColumn.Creator(),
            new NoteColumn.Creator(),
            new DirectionColumn.Creator_Org(),
        };

        /// <summary>社員情報用【カラムのセット】。</summary>
        internal static readonly IColumnCreator[] ColumnCreators_Staff = new IColumnCreator[]
        {
            new CheckColumn.Creator(),
            new ItemPayValueColumn.Creator(),
            new ItemJkValueColumn.Creator(),
            new ItemNameColumn.Creator(),
            new NoteColumn.Creator(),
            new DirectionColumn.Creator(),
            new ReferButtonColumn.Creator(),
        };

        /// <summary>設定反映の予約用【カラムのセット】。</summary>
        internal static readonly IColumnCreator[] ColumnCreators_StaffReserve = new IColumnCreator[]
        {
            new CheckColumn.Creator(),
            new ItemNameColumn.Creator_StaffReserve(),
            new AnnounceDayColumn.Creator(),
            new NoteColumn.Creator_StaffReserve(),
            new DirectionColumn.Creator_StaffReserve(),
        };

        /// <summary>社員情報詳細【資格】用【カラムのセット】。</summary>
        internal static readonly IColumnCreator[] ColumnCreators_StaffDetail = new IColumnCreator[]
        {
            new ItemNameColumn.Creator(),
            new ItemPayValueColumn.Creator(),
            new ItemJkValueColumn.Creator(),
        };

        /// <summary>社員情報詳細【社会】用【カラムのセット】。</summary>
        internal static readonly IColumnCreator[] ColumnCreators_StaffShaho = new IColumnCreator[]
        {
            new ItemNameColumn.Creator_StaffShaho(),
            new ItemPayValueColumn.Creator(),
            new ItemJkValueColumn.Creator(),
        };

        /// <summary>社員情報詳細【家族】用【カラムのセット】。</summary>
        internal static readonly IColumnCreator[] ColumnCreators_StaffDetailFamily = new IColumnCreator[]
        {
            new ItemNameColumn.Creator(),
            new ItemPayValueColumn.Creator(),
            new ItemJkValueColumn.Creator(),
            new NoteColumn.Creator_StaffDetail(),
            new DirectionColumn.Creator_StaffDetail(),
        };

        /// <summary>社員情報詳細【給与】用【カラムのセット】。</summary>
        internal static readonly IColumnCreator[] ColumnCreators_StaffDetailPay = ColumnCreators_StaffDetailFamily;

        /// <summary>
        /// Check column, width 4, with an empty header and an editable checkbox in each body row.
        /// </summary>
        internal class CheckColumn
        {
            /// <summary>【チェックボックス】のカラム名。</summary>
            public const string ColumnName = "Check";

            /// <summary>【チェックボックス】のセル名。</summary>
            public const string CellName = "Check";

            /// <summary>【チェックボックス】のカラム幅。</summary>
            private const int CellWidth = 4;

            /// <summary>
            /// Empty caption leaves the header cell blank above the checkboxes.
            /// </summary>
            private static readonly string Caption = string.Empty;

            /// <summary>【チェックボックス】カラムの作成処理です。</summary>
            public class Creator :
                IColumnCreator
            {
                /// <summary>テーブルのヘッダー情報を作成する。</summary>
                /// <returns>テーブルのヘッダー情報。</returns>
                public TormetoColumn CreateHeader()
                {
                    // Header and body are separate TormetoColumn objects built with the same name
                    // and width. A width change must be made in both methods, as the Creator_
                    // subclasses below do.
                    var tormetoColumn = new TormetoColumn(ColumnName, CellWidth);
                    // The header cell is plain text whose content comes from FixText, centered
                    // horizontally and vertically.
                    var tormetoCell = new TormetoCell(CellName, CellType.Text);
                    tormetoCell.CellStyle.FixText = Caption;
                    tormetoCell.CellStyle.Alignment = StringAlignment.Center;
                    tormetoCell.CellStyle.LineAlignment = StringAlignment.Center;
                    tormetoColumn.Cells.Add(tormetoCell);
                    return tormetoColumn;
                }

                /// <summary>テーブルのボディー情報を作成する。</summary>
                /// <returns>テーブルのボディー情報。</returns>
                public TormetoColumn CreateBody()
                {
                    var tormetoColumn = new TormetoColumn(CheckColumn.ColumnName, CellWidth);
                    // The body cell is the only checkbox cell built in this file and is editable,
                    // so each row can be ticked.
                    var tormetoCell = new TormetoCell(CheckColumn.CellName, CellType.Checkbox);
                    tormetoCell.EditMode = true;
                    tormetoCell.CellStyle.Alignment = StringAlignment.Center;
                    tormetoCell.CellStyle.LineAlignment = StringAlignment.Center;
                    tormetoColumn.Cells.Add(tormetoCell);
                    return tormetoColumn;
                }
            }
        }

        /// <summary>
        /// Item name column, width 20; one subclass widens it and another relabels its header for
        /// the reserve table.
        /// </summary>
        internal class ItemNameColumn
        {
            private const string Caption = "項目名";

            /// <summary>
            /// Used only by Creator_StaffReserve, which writes it over the header cell's caption
            /// after the base builds it.
            /// </summary>
            private const string Caption_StaffReserve = "社員名/項目名";

            /// <summary>【項目名】のカラム名。</summary>
            public const string ColumnName = "ItemName";

            /// <summary>【項目名】のセル名。</summary>
            public const string CellName = "ItemName";

            /// <summary>【項目名】のカラム幅。</summary>
            private const int CellWidth = 20;

            /// <summary>【項目名】のカラム幅。</summary>
            private const int CellWidth_StaffShaho = 24;

            /// <summary>【項目名】カラムの作成処理です。</summary>
            public class Creator :
                IColumnCreator
            {
                /// <summary>テーブルのヘッダー情報を作成する。</summary>
                /// <returns>テーブルのヘッダー情報。</returns>
                public virtual TormetoColumn CreateHeader()
                {
                    // The methods are virtual so subclasses can take the finished column and
                    // adjust it instead of building it again.
                    var tormetoColumn = new TormetoColumn(ItemNameColumn.ColumnName, CellWidth);
                    var tormetoCell = new TormetoCell(ItemNameColumn.CellName, CellType.Text);
                    tormetoCell.CellStyle.FixText = Caption;
                    tormetoCell.CellStyle.Alignment = StringAlignment.Center;
                    tormetoCell.CellStyle.LineAlignment = StringAlignment.Center;
                    tormetoColumn.Cells.Add(tormetoCell);
                    return tormetoColumn;
                }

                /// <summary>テーブルのボディー情報を作成する。</summary>
                /// <returns>テーブルのボディー情報。</returns>
                public virtual TormetoColumn CreateBody()
                {
                    var tormetoColumn = new TormetoColumn(ItemNameColumn.ColumnName, CellWidth);
                    // Body cells are read-only labels with the tooltip set to show the cell text.
                    var tormetoCell = new TormetoCell(ItemNameColumn.CellName, CellType.LabelField);
                    tormetoCell.EditMode = false;
                    tormetoCell.ToolTipVisible = true;
                    tormetoCell.ToolTipBehaviour = ToolTipBehaviour.Text;
                    tormetoColumn.Cells.Add(tormetoCell);
                    return tormetoColumn;
                }
            }

            /// <summary>
            /// Keeps the base cells and caption and only replaces TextWidth, 20 with 24, in both
            /// header and body so the two keep the same width.
            /// </summary>
            public class Creator_StaffShaho : Creator
            {
                /// <summary>テーブルのヘッダー情報を作成する。</summary>
                /// <returns>テーブルのヘッダー情報。</returns>
                public override TormetoColumn CreateHeader()
                {
                    var tormetoColumn = base.CreateHeader();
                    tormetoColumn.TextWidth = CellWidth_StaffShaho;
                    return tormetoColumn;
                }

                /// <summary>テーブルのボディー情報を作成する。</summary>
                /// <returns>テーブルのボディー情報。</returns>
                public override TormetoColumn CreateBody()
                {
                    var tormetoColumn = base.CreateBody();
                    tormetoColumn.TextWidth = CellWidth_StaffShaho;
                    return tormetoColumn;
                }
            }

            /// <summary>
            /// Overrides only the header, so body rows keep the base read-only label cell.
            /// </summary>
            public class Creator_StaffReserve : Creator
            {
                /// <summary>テーブルのヘッダー情報を作成する。</summary>
                /// <returns>テーブルのヘッダー情報。</returns>
                public override TormetoColumn CreateHeader()
                {
                    var tormetoColumn = base.CreateHeader();

                    // Looks the header cell up by ItemNameColumn.CellName, so this depends on the
                    // base header naming its cell with that same constant.
                    var cell = tormetoColumn.Cells[ItemNameColumn.CellName];
                    cell.CellStyle.FixText = Caption_StaffReserve;

                    return tormetoColumn;
                }
            }
        }

        /// <summary>
        /// Date column for the reserve table, width 20, built with the same header and read-only
        /// label pattern as the item name column.
        /// </summary>
        internal class AnnounceDayColumn
        {
            private const string Caption = "人事日付";

            /// <summary>【人事日付】のカラム名。</summary>
            public const string ColumnName = "AnnounceDay";

            /// <summary>【人事日付】のセル名。</summary>
            public const string CellName = "AnnounceDay";

            /// <summary>【人事日付】のカラム幅。</summary>
            private const int CellWidth = 20;

            /// <summary>【人事日付】カラムの作成処理です。</summary>
            public class Creator :
                IColumnCreator
            {
                /// <summary>テーブルのヘッダー情報を作成する。</summary>
                /// <returns>テーブルのヘッダー情報。</returns>
                public TormetoColumn CreateHeader()
                {
                    // ColumnName, CellName and Caption here resolve to AnnounceDayColumn's
                    // constants, because a nested class sees the private members of its enclosing
                    // class.
                    var tormetoColumn = new TormetoColumn(ColumnName, CellWidth);
                    var tormetoCell = new TormetoCell(CellName, CellType.Text);
                    tormetoCell.CellStyle.FixText = Caption;
                    tormetoCell.CellStyle.Alignment = StringAlignment.Center;
                    tormetoCell.CellStyle.LineAlignment = StringAlignment.Center;
                    tormetoColumn.Cells.Add(tormetoCell);
                    return tormetoColumn;
                }

                /// <summary>テーブルのボディー情報を作成する。</summary>
                /// <returns>テーブルのボディー情報。</returns>
                public TormetoColumn CreateBody()
                {
                    var tormetoColumn = new TormetoColumn(ColumnName, CellWidth);
                    var tormetoCell = new TormetoCell(CellName, CellType.LabelField);
                    tormetoCell.EditMode = false;
                    tormetoCell.ToolTipVisible = true;
                    tormetoCell.ToolTipBehaviour = ToolTipBehaviour.Text;
                    tormetoColumn.Cells.Add(tormetoCell);
                    return tormetoColumn;
                }
            }
        }

        /// <summary>
        /// Pay-side value column, width 18, marked resizable in both the header and the body
        /// column.
        /// </summary>
        internal class ItemPayValueColumn
        {
            private static readonly string Caption = "PCA給与";

            /// <summary>【PCA給与】のカラム名。</summary>
            public const string ColumnName = "ItemPayValue";

            /// <summary>【PCA給与】のセル名。</summary>
            public const string CellName = "ItemPayValue";

            /// <summary>【PCA給与】のカラム幅。</summary>
            private const int CellWidth = 18;

            /// <summary>【PCA給与】カラムの作成処理です。</summary>
            public class Creator :
                IColumnCreator
            {
                /// <summary>テーブルのヘッダー情報を作成する。</summary>
                /// <returns>テーブルのヘッダー情報。</returns>
                public TormetoColumn CreateHeader()
                {
                    var tormetoColumn = new TormetoColumn(ColumnName, CellWidth);
                    tormetoColumn.CanResize = true;
                    // The cell is named with ColumnName rather than CellName. Both hold the same
                    // text, but a lookup by CellName would stop finding this cell if the two
                    // constants ever differed.
                    var tormetoCell = new TormetoCell(ColumnName, CellType.Text);
                    tormetoCell.CellStyle.FixText = Caption;
                    tormetoCell.CellStyle.Alignment = StringAlignment.Center;
                    tormetoCell.CellStyle.LineAlignment = StringAlignment.Center;
                    tormetoColumn.Cells.Add(tormetoCell);
                    return tormetoColumn;
                }

                /// <summary>テーブルのボディー情報を作成する。</summary>
                /// <returns>テーブルのボディー情報。</returns>
                public TormetoColumn CreateBody()
                {
                    var tormetoColumn = new TormetoColumn(ColumnName, CellWidth);
                    tormetoColumn.CanResize = true;
                    // Body cells use the same read-only tooltip label as the item name column.
                    var tormetoCell = new TormetoCell(ColumnName, CellType.LabelField);
                    tormetoCell.EditMode = false;
                    tormetoCell.ToolTipVisible = true;
                    tormetoCell.ToolTipBehaviour = ToolTipBehaviour.Text;
                    tormetoColumn.Cells.Add(tormetoCell);
                    return tormetoColumn;
                }
            }
        }

        /// <summary>
        /// Jk-side counterpart of ItemPayValueColumn, with the same width, resizing and cell setup;
        /// only the names and caption differ.
        /// </summary>
        internal class ItemJkValueColumn
        {
            private static readonly string Caption = "PCA人事管理";

            /// <summary>【PCA人事管理】のカラム名。</summary>
            public const string ColumnName = "ItemJkValue";

            /// <summary>【PCA人事管理】のセル名。</summary>
            public const string CellName = "ItemJkValue";

            /// <summary>【PCA人事管理】のカラム幅。</summary>
            private const int CellWidth = 18;

            /// <summary>【PCA人事管理】カラムの作成処理です。</summary>
            public class Creator :
                IColumnCreator
            {
                /// <summary>テーブルのヘッダー情報を作成する。</summary>
                /// <returns>テーブルのヘッダー情報。</returns>
                public TormetoColumn CreateHeader()
                {
                    var tormetoColumn = new TormetoColumn(ColumnName, CellWidth);
                    tormetoColumn.CanResize = true;
                    // Like the Pay-side column, the cell takes ColumnName as its name, which
                    // matches CellName only because both constants hold the same text.
                    var tormetoCell = new TormetoCell(ColumnName, CellType.Text);
                    tormetoCell.CellStyle.FixText = Caption;
                    tormetoCell.CellStyle.Alignment = System.Drawing.StringAlignment.Center;
                    tormetoCell.CellStyle.LineAlignment = System.Drawing.StringAlignment.Center;
                    tormetoColumn.Cells.Add(tormetoCell);
                    return tormetoColumn;
                }

                /// <summary>テーブルのボディー情報を作成する。</summary>
                /// <returns>テーブルのボディー情報。</returns>
                public TormetoColumn CreateBody()
                {
                    var tormetoColumn = new TormetoColumn(ColumnName, CellWidth);
                    tormetoColumn.CanResize = true;
                    var tormetoCell = new TormetoCell(ColumnName, CellType.LabelField);
                    tormetoCell.EditMode = false;
                    tormetoCell.ToolTipVisible = true;
                    tormetoCell.ToolTipBehaviour = ToolTipBehaviour.Text;
                    tormetoColumn.Cells.Add(tormetoCell);
                    return tormetoColumn;
                }
            }
        }

        /// <summary>
        /// Note column, width 37; one subclass widens it to 41 for the detail tables and another
        /// marks it resizable for the reserve table.
        /// </summary>
        internal class NoteColumn
        {
            private const string Caption = "備考";

            /// <summary>【備考】のカラム名。</summary>
            public const string ColumnName = "Note";

            /// <summary>【備考】のセル名。</summary>
            public const string CellName = "Note";

            /// <summary>【備考】のカラム幅。</summary>
            private const int CellWidth = 37;

            /// <summary>【備考】のカラム幅。</summary>
            private const int CellWidth_StaffDetail = 41;

            /// <summary>【備考】カラムの作成処理です。</summary>
            public class Creator :
                IColumnCreator
            {
                /// <summary>テーブルのヘッダー情報を作成する。</summary>
                /// <returns>テーブルのヘッダー情報。</returns>
                public virtual TormetoColumn CreateHeader()
                {
                    // Virtual for the same reason as in ItemNameColumn.Creator: subclasses adjust
                    // the built column.
                    var tormetoColumn = new TormetoColumn(ColumnName, CellWidth);
                    var tormetoCell = new TormetoCell(CellName, CellType.Text);
                    tormetoCell.CellStyle.FixText = Caption;
                    tormetoCell.CellStyle.Alignment = StringAlignment.Center;
                    tormetoCell.CellStyle.LineAlignment = StringAlignment.Center;
                    tormetoColumn.Cells.Add(tormetoCell);
                    return tormetoColumn;
                }

                /// <summary>テーブルのボディー情報を作成する。</summary>
                /// <returns>テーブルのボディー情報。</returns>
                public virtual TormetoColumn CreateBody()
                {
                    var tormetoColumn = new TormetoColumn(ColumnName, CellWidth);
                    var tormetoCell = new TormetoCell(CellName, CellType.LabelField);
                    tormetoCell.EditMode = false;
                    tormetoCell.ToolTipVisible = true;
                    tormetoCell.ToolTipBehaviour = ToolTipBehaviour.Text;
                    tormetoColumn.Cells.Add(tormetoCell);
                    return tormetoColumn;
                }
            }

            /// <summary>
            /// Replaces TextWidth 37 with 41 in both header and body. Through the shared array,
            /// this width serves both the family detail set and the pay detail set.
            /// </summary>
            public class Creator_StaffDetail : Creator
            {
                /// <summary>テーブルのヘッダー情報を作成する。</summary>
                /// <returns>テーブルのヘッダー情報。</returns>
                public override TormetoColumn CreateHeader()
                {
                    var tormetoColumn = base.CreateHeader();
                    tormetoColumn.TextWidth = CellWidth_StaffDetail;
                    return tormetoColumn;
                }

                /// <summary>テーブルのボディー情報を作成する。</summary>
                /// <returns>テーブルのボディー情報。</returns>
                public override TormetoColumn CreateBody()
                {
                    var tormetoColumn = base.CreateBody();
                    tormetoColumn.TextWidth = CellWidth_StaffDetail;
                    return tormetoColumn;
                }
            }

            /// <summary>
            /// Keeps width 37 but marks both header and body columns resizable; it is the only note
            /// variant that sets CanResize.
            /// </summary>
            public class Creator_StaffReserve : Creator
            {
                /// <summary>テーブルのヘッダー情報を作成する。</summary>
                /// <returns>テーブルのヘッダー情報。</returns>
                public override TormetoColumn CreateHeader()
                {
                    var tormetoColumn = base.CreateHeader();
                    tormetoColumn.CanResize = true;
                    return tormetoColumn;
                }

                /// <summary>テーブルのボディー情報を作成する。</summary>
                /// <returns>テーブルのボディー情報。</returns>
                public override TormetoColumn CreateBody()
                {
                    var tormetoColumn = base.CreateBody();
                    tormetoColumn.CanResize = true;
                    return tormetoColumn;
                }
            }
        }

        /// <summary>
        /// Reflect direction column, width 27, with an editable combo box in each row whose items
        /// come from JPDataSyncTool. The subclasses change the header caption, and the reserve
        /// variant also changes the item type.
        /// </summary>
        internal class DirectionColumn
        {
            /// <summary>【反映方向】のカラム名。</summary>
            public const string Caption = "反映方向";

            /// <summary>
            /// Caption_Org and Caption_StaffDetail hold the same text but are separate constants,
            /// so each subclass's header can be changed on its own.
            /// </summary>
            private const string Caption_Org = "連動";

            private const string Caption_StaffReserve = "反映";

            private const string Caption_StaffDetail = "連動";

            /// <summary>【反映方向】のカラム名。</summary>
            public const string ColumnName = "Direction";

            /// <summary>【反映方向】のセル名。</summary>
            public const string CellName = "Direction";

            /// <summary>【反映方向】のカラム幅。</summary>
            public const int CellWidth = 27;

            /// <summary>【反映方向】カラムの作成処理です。</summary>
            public class Creator :
                IColumnCreator
            {
                /// <summary>テーブルのヘッダー情報を作成する。</summary>
                /// <returns>テーブルのヘッダー情報。</returns>
                public virtual TormetoColumn CreateHeader()
                {
                    var tormetoColumn = new TormetoColumn(ColumnName, CellWidth);
                    var tormetoCell = new TormetoCell(CellName, CellType.Text);
                    tormetoCell.CellStyle.FixText = DirectionColumn.Caption;
                    tormetoCell.CellStyle.Alignment = StringAlignment.Center;
                    tormetoCell.CellStyle.LineAlignment = StringAlignment.Center;
                    tormetoColumn.Cells.Add(tormetoCell);
                    return tormetoColumn;
                }

                /// <summary>テーブルのボディー情報を作成する。</summary>
                /// <returns>テーブルのボディー情報。</returns>
                public virtual TormetoColumn CreateBody()
                {
                    // The body cell is an editable combo box, so each row can pick an operation.
                    var tormetoColumn = new TormetoColumn(ColumnName, CellWidth);
                    var tormetoCell = new TormetoCell(CellName, CellType.ComboBox);
                    tormetoCell.EditMode = true;
                    tormetoCell.TableType = typeof(object);
                    // Items come from a fixed query: the Org master type with the record on both
                    // sides and the Pay side newer. Every table built with this creator therefore
                    // gets the same list whatever its own master type. Each allowed operation
                    // becomes a ComboItemOperation carrying its operation and direction, and the
                    // list is rebuilt on each CreateBody call.
                    tormetoCell.SelectItems = JPDataSyncTool
                        .GetSelectableReflectOperation(JPIntegrationMasterType.Org, new DifferenceState(JPExistState.Both, JPUpdateState.PayLatest))
                        .Select(target => new ComboItemOperation(target.OperationType, target.DirectionType)).ToArray();
                    tormetoColumn.Cells.Add(tormetoCell);
                    return tormetoColumn;
                }
            }

            /// <summary>
            /// Changes only the header caption; rows keep the base combo box and its items.
            /// </summary>
            public class Creator_Org : Creator
            {
                /// <summary>テーブルのヘッダー情報を作成する。</summary>
                /// <returns>テーブルのヘッダー情報。</returns>
                public override TormetoColumn CreateHeader()
                {
                    var tormetoColumn = base.CreateHeader();

                    // Depends on the base header naming its cell CellName, as
                    // ItemNameColumn.Creator_StaffReserve does for its own column.
                    var cell = tormetoColumn.Cells[CellName];
                    cell.CellStyle.FixText = Caption_Org;

                    return tormetoColumn;
                }
            }

            /// <summary>
            /// The only direction variant that changes both the header caption and the combo items.
            /// </summary>
            public class Creator_StaffReserve : Creator
            {
                /// <summary>テーブルのヘッダー情報を作成する。</summary>
                /// <returns>テーブルのヘッダー情報。</returns>
                public override TormetoColumn CreateHeader()
                {
                    var tormetoColumn = base.CreateHeader();

                    var cell = tormetoColumn.Cells[CellName];
                    cell.CellStyle.FixText = Caption_StaffReserve;

                    return tormetoColumn;
                }

                /// <summary>テーブルのボディー情報を作成する。</summary>
                /// <returns>テーブルのボディー情報。</returns>
                public override TormetoColumn CreateBody()
                {
                    var tormetoColumn = base.CreateBody();

                    var cell = tormetoColumn.Cells[CellName];
                    // Replaces the list built by the base with one from the same fixed Org, Both
                    // and PayLatest query. Each operation is mapped to a ComboItemReserveOperation
                    // with IntDate.Empty, so these items carry no direction and an empty date.
                    cell.SelectItems = JPDataSyncTool
                        .GetSelectableReflectOperation(JPIntegrationMasterType.Org, new DifferenceState(JPExistState.Both, JPUpdateState.PayLatest))
                        .Select(target => new ComboItemReserveOperation(target.OperationType, IntDate.Empty)).ToArray();

                    return tormetoColumn;
                }
            }

            /// <summary>
            /// Changes only the caption; rows keep the base combo items.
            /// </summary>
            public class Creator_StaffDetail : Creator
            {
                /// <summary>テーブルのヘッダー情報を作成する。</summary>
                /// <returns>テーブルのヘッダー情報。</returns>
                public override TormetoColumn CreateHeader()
                {
                    var tormetoColumn = base.CreateHeader();

                    var cell = tormetoColumn.Cells[CellName];
                    cell.CellStyle.FixText = Caption_StaffDetail;

                    return tormetoColumn;
                }
            }
        }

        /// <summary>
        /// Detail reference column, width 7, with an empty header; each body row holds a button
        /// cell plus a disabled label cell.
        /// </summary>
        internal class ReferButtonColumn
        {
            /// <summary>
            /// Fixed text shown on every button; body cells don't take it from row data.
            /// </summary>
            private const string CellText = "詳細...";

            /// <summary>詳細参照ボタンのカラム名。</summary>
            public const string ColumnName = "Refer";

            /// <summary>詳細参照ボタンのセル名。</summary>
            public const string ButtonCellName = "Refer";

            /// <summary>詳細参照ボタンのダミーセル名。</summary>
            public const string DummyCellName = "ReferDummy";

            /// <summary>詳細参照ボタンのカラム幅。</summary>
            private const int CellWidth = 7;

            private static readonly string Caption = string.Empty;

            /// <summary>詳細参照ボタンのカラムの作成処理です。</summary>
            public class Creator :
                IColumnCreator
            {
                /// <summary>テーブルのヘッダー情報を作成する。</summary>
                /// <returns>テーブルのヘッダー情報。</returns>
                public TormetoColumn CreateHeader()
                {
                    // The header cell is named with ColumnName, which holds the same text as
                    // ButtonCellName.
                    var tormetoColumn = new TormetoColumn(ColumnName, CellWidth);
                    var tormetoCell = new TormetoCell(ColumnName, CellType.Text);
                    tormetoCell.CellStyle.FixText = Caption;
                    tormetoCell.CellStyle.Alignment = System.Drawing.StringAlignment.Center;
                    tormetoCell.CellStyle.LineAlignment = System.Drawing.StringAlignment.Center;
                    tormetoColumn.Cells.Add(tormetoCell);
                    return tormetoColumn;
                }

                /// <summary>テーブルのボディー情報を作成する。</summary>
                /// <returns>テーブルのボディー情報。</returns>
                public TormetoColumn CreateBody()
                {
                    var tormetoColumn = new TormetoColumn(ColumnName, CellWidth);

                    // The button cell is editable and shows CellText through FixText.
                    var tormetoButtonCell = new TormetoCell(ButtonCellName, CellType.Button);
                    tormetoButtonCell.EditMode = true;
                    tormetoButtonCell.CellStyle.FixText = CellText;
                    tormetoColumn.Cells.Add(tormetoButtonCell);

                    // The second body cell is a label named DummyCellName that is disabled and
                    // read-only. Both cells sit in one column, so code must use their distinct
                    // names to tell them apart.
                    var tormetoDummyCell = new TormetoCell(DummyCellName, CellType.LabelField);
                    tormetoDummyCell.Enabled = false;
                    tormetoDummyCell.EditMode = false;
                    tormetoColumn.Cells.Add(tormetoDummyCell);

                    return tormetoColumn;
                }
            }
        }

        /// <summary>テーブルの列情報を作成するインターフェースです。</summary>
        internal interface IColumnCreator
        {
            /// <summary>テーブルのヘッダー情報を作成する。</summary>
            /// <returns>テーブルのヘッダー情報。</returns>
            TormetoColumn CreateHeader();

            /// <summary>テーブルのボディー情報を作成する。</summary>
            /// <returns>テーブルのボディー情報。</returns>
            TormetoColumn CreateBody();
        }
    }
}
