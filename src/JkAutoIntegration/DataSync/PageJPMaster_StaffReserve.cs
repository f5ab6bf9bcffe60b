/*
 * Shows, per employee, the differences in foreign resident status data between the payroll side
 * and the JK side, and checks a selection before it is synced. SetValues flattens the sync list
 * into display rows: one key row per employee, then one detail row per resident status entry. It
 * then passes the original list and the rows together to the typed table manager.
 * RetrieveSelectedValues reads the chosen employees back from that manager, and ValidateValues
 * rejects the selection with a message unless the employees themselves are already synced.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using TORMETO.BaseFramework;
using TORMETO.UITools;

using TORMETO.Pay.BusinessEntity;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// JP-##-Master系のDataSyncJPページ：社員_外国人在留資格情報（JK-J001）
    /// </summary>
    internal partial class PageJPMaster_StaffReserve : PageJPMasterBase
    {
        #region TableManager

        /// <summary>テーブル管理クラス</summary>
        private StaffReserveTableManager TableManager
        {
            get
            {
                // Casts the base class's manager to the concrete type. This only works because the
                // constructor stores a StaffReserveTableManager; any other type stored there would
                // throw InvalidCastException.
                return (StaffReserveTableManager)base.TableManager;
            }

            set
            {
                base.TableManager = value;
            }
        }

        #endregion TableManager

        #region コンストラクタ

        public PageJPMaster_StaffReserve()
        {
            // Must run before the manager is built, because the next line passes TableMain to the
            // manager's constructor.
            this.InitializeComponent();

            this.TableManager = new StaffReserveTableManager(this.TableMain);
            // Builds the table columns from the staff reserve column definitions before any
            // SetValues call fills rows.
            this.TableManager.InitializeTable(JPDataSyncTableTool.ColumnCreators_StaffReserve);
        }

        #endregion コンストラクタ

        #region IPageJPMasterインターフェース実装

        /// <summary>
        /// The rows are built first, so the check-state transfer and the table fill both work on
        /// the same row list.
        /// </summary>
        public void SetValues(List<BESyncInfo<BEShainInformation, BEJPStaff>> list, KoyomiMode koyomi, bool calledOnLoad)
        {
            // 表示用行のためのデータ登録リストに変換
            List<IRowData> rowList = this.ConvertToRowData(list, koyomi);

            // 初回呼出時以外は表示内容にかかわらずチェック状態を保持する
            if (!calledOnLoad)
            {
                // Carries the user's current ticks over onto the new rows. On the first call there
                // is nothing to keep, so this step is skipped.
                this.TableManager.SetCurrentChecked(rowList);
            }

            // Pairs the source entities with their rows, so the manager can map selected rows back
            // to sync entities.
            RowStaffReserveEntityCollection collection = new RowStaffReserveEntityCollection(list, rowList);
            this.TableManager.SetValues(collection);
        }

        #region 表示データ用ラッパーへの変換

        /// <summary>
        /// 表示用ラッパークラスのデータ登録リストに変換します。<br/>
        /// </summary>
        /// <param name="list">同期情報リスト</param>
        /// <param name="koyomi">和暦設定</param>
        /// <returns>表示用ラッパークラスのデータ登録リスト</returns>
        private List<IRowData> ConvertToRowData(List<BESyncInfo<BEShainInformation, BEJPStaff>> list, KoyomiMode koyomi)
        {
            List<IRowData> rowList = new List<IRowData>();

            // Flattens the per-employee row lists in input order. An empty input gives an empty
            // row list.
            list.ForEach(
                delegate(BESyncInfo<BEShainInformation, BEJPStaff> entity)
                {
                    rowList.AddRange(
                        this.ConvertToRowData(entity, koyomi)
                   );
                });

            return rowList;
        }

        /// <summary>
        /// 表示用ラッパークラスのデータ登録リストに変換します。<br/>
        /// </summary>
        /// <param name="entity">同期情報</param>
        /// <param name="koyomi">和暦設定</param>
        /// <returns>表示用ラッパークラスのデータ登録リスト</returns>
        private List<IRowData> ConvertToRowData(BESyncInfo<BEShainInformation, BEJPStaff> entity, KoyomiMode koyomi)
        {
            // Each employee yields its key row followed by its detail rows. For example, two
            // contents holding one and two entries give 1 + 3 = 4 rows.
            List<IRowData> list = new List<IRowData>();

            // 一致キー行
            StaffReserveKeyRow keyRow = new StaffReserveKeyRow(entity.PayEntity?.Id, entity.JkEntity?.Id) {
                PaySortKey = entity.PayEntity?.Shain.Code,
                JkSortKey = entity.JkEntity?.Code,
                ItemName = this.GetDisplayTextPay(entity),
            };
            // The key row goes in first, so it comes before that employee's detail rows. Either
            // side's Id and sort key may be null when that side is absent.
            list.Add(keyRow);

            // Contents are sorted by MasterType, so detail rows appear in a fixed master order
            // whatever order the tool returns them in.
            IEnumerable<BESyncContent> contents = JPDataSyncTool
                .GetStaffReserveContentList(entity)
                .OrderBy((target) => target.MasterType);
            foreach (BESyncContent syncContent in contents)
            {
                // 外国人在留資格情報
                var staffReserveRows = syncContent.ReserveContentList
                    .ConvertAll<StaffReserveRow>(
                        delegate (BESyncContentReserve reserveContent)
                        {
                            // The row state combines the existence derived from the entry's
                            // operation type with the content-level update state.
                            DifferenceState state = new DifferenceState(this.ConvertToStaffReserveExistState(reserveContent.OperationType), syncContent.JPUpdateState);
                            // Every detail row gets a ReflectOperation directed toward the JK
                            // side, built from the same operation type.
                            return new StaffReserveRow(syncContent.MasterType, entity.PayEntity?.Id, entity.JkEntity?.Id, state) {
                                SequenceNo = reserveContent.SequenceNo,
                                ItemName = JPDataSyncTableTool.GetStaffReserveItemName(reserveContent),
                                SourceAnnounceDay = reserveContent.SourceAnnounceDay,
                                AnnounceDayText = reserveContent.AnnounceDay.ToDisplayString(koyomi, IntDateDisplayStyle.FullWithWeek),
                                Note = reserveContent.Comment,

                                // 明細項目操作用オブジェクトを定義
                                ReflectOperation = new ReflectOperation(reserveContent.OperationType, AutoIntegrationDirectionType.ToJinkyu),
                            };
                        });
                list.AddRange(staffReserveRows);
            }

            return list;
        }

        /// <summary>
        /// 社員_外国人在留資格情報の同期内容の内容から行の状態を取得します。<br/>
        /// </summary>
        /// <param name="operationType">同期種類</param>
        /// <returns>行の状態</returns>
        private JPExistState ConvertToStaffReserveExistState(SyncOperationType operationType)
        {
            // None and Create both mean the record exists only on the payroll side. Modify means
            // it exists on both sides, and Erase means only the JK side.
            switch (operationType)
            {
                case SyncOperationType.None:
                case SyncOperationType.Create:
                    return JPExistState.PayOnlyExist;
                case SyncOperationType.Modify:
                    return JPExistState.Both;
                case SyncOperationType.Erase:
                    return JPExistState.JkOnlyExist;
                // Any other operation value throws, so a new enum member breaks the build of the
                // rows until it is mapped here.
                default:
                    // ここにはこないはず
                    throw new TormetoArgumentException("想定されていないSyncOperationTypeが指定されました。");
            }
        }

        /// <summary>
        /// 給与側の表示用テキストを取得します。<br/>
        /// 給与側が存在しない場合は"-"を返します。
        /// </summary>
        /// <param name="syncInfoEntity">同期情報エンティティ</param>
        /// <returns>給与側表示テキスト</returns>
        private string GetDisplayTextPay(BESyncInfo<BEShainInformation, BEJPStaff> syncInfoEntity)
        {
            // 給与側が存在しない場合は"-"を表示
            if (syncInfoEntity.PayEntity == null)
            {
                // A missing payroll side shows a dash in the key row.
                return "-";
            }

            // Gives code, a space, then name. For example, code "A01" and name "Sample" become
            // "A01 Sample".
            return
                syncInfoEntity.PayEntity.Shain.Code
                + " "
                + syncInfoEntity.PayEntity.Shain.Name;
        }

        public List<BESyncInfo<BEShainInformation, BEJPStaff>> RetrieveSelectedValues()
        {
            // Selection tracking is left entirely to the table manager.
            return this.TableManager.RetrieveSelectedValues();
        }

        public bool ValidateValues(List<BESyncInfo<BEShainInformation, BEJPStaff>> syncInfoEntityList)
        {
            // 対象の社員が未同期の時は処理しない
            if (!this.ValidateStaffPayTermSynced(syncInfoEntityList)) { return false; }

            return true;
        }

        /// <summary>
        /// 社員の同期をしていない時はエラーを表示し、falseを返します<br/>
        /// </summary>
        /// <param name="syncInfoEntityList">同期情報リスト</param>
        /// <returns>処理の続行可否</returns>
        private bool ValidateStaffPayTermSynced(List<BESyncInfo<BEShainInformation, BEJPStaff>> syncInfoEntityList)
        {
            // Rejects the selection if any employee is not present on both the payroll and the JK
            // side.
            if (syncInfoEntityList.Any((entity) => entity.JPExistState != JPExistState.Both))
            {
                // The parent form is used both as the owner of the message box and as the source
                // of its caption.
                TormetoMessageBox.ShowExclamation(this.ParentForm, Message.ExecutingStaffSyncNeeded, this.ParentForm.Text);
                return false;
            }

            // Looks only at employees whose unsynced StaffReserve entry holds resident status
            // content. It rejects if any linked staff pay content is missing on either side.
            if (syncInfoEntityList
                .Where((entity) => entity.UnsyncContentDict.ContainsKey(JPIntegrationMasterType.StaffReserve)
                    && JPDataSyncTool.ContainsStaffReserveContent(entity.UnsyncContentDict[JPIntegrationMasterType.StaffReserve]))
                .Any((entity => entity.UnsyncContentDict[JPIntegrationMasterType.StaffReserve].StaffPayContentList.Any((staffPayContent) => staffPayContent.JPExistState != JPExistState.Both))))
            {
                TormetoMessageBox.ShowExclamation(this.ParentForm, Message.ExecutingStaffSyncNeeded, this.ParentForm.Text);
                return false;
            }

            return true;
        }

        #endregion 表示データ用ラッパーへの変換
        #endregion IPageJPMasterインターフェース実装

        #region 定数

        /// <summary>
        /// Holds the message texts shown by the validation.
        /// </summary>
        private static class Message
        {
            public const string ExecutingStaffSyncNeeded = "社員の同期を先に実行してください。";
        }

        #endregion 定数
    }
}
