using TORMETO.Controls;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 社員_外国人在留資格情報のテーブルの更新と取得を行います。
    /// </summary>
    internal class StaffReserveTableManager : TableManager<BESyncInfo<BEShainInformation, BEJPStaff>>
    {
        /// <summary>
        /// StaffReserveTableManagerのコンストラクター
        /// </summary>
        /// <param name="targetTable">制御の対象となるテーブル</param>
        public StaffReserveTableManager(TormetoTable targetTable)
            : base(targetTable)
        {
        }
    }
}
