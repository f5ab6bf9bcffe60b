/*
 * Sets out a master-data load helper: Find and CheckResult take an owner window, BeginFind and
 * EndFind bracket a search, and Result holds its outcome.
 */
using System.Windows.Forms;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// マスタロードヘルパーのインターフェースです。
    /// </summary>
    public interface IDataLoadHelper
    {
        bool Find(IWin32Window owner);
        void BeginFind();
        void EndFind();
        bool CheckResult(IWin32Window owner);

        /// <summary>
        /// マスタレイアウトにデータををセットします。
        /// </summary>
        object Result { get; set; }
        void SetData();
    }
}
