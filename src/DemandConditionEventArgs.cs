using System;
using TORMETO.Pay.ClCommon;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// マスタ読込時の検索条件作成イベントのデータです。
    /// </summary>
    public class DemandConditionEventArgs : EventArgs
    {
        /// <summary>
        /// 読み込むマスタの種類と遷移段階を指定して初期化します。
        /// </summary>
        /// <param name="loadMasterType">読み込むマスタの種類。</param>
        /// <param name="state">遷移段階。</param>
        public DemandConditionEventArgs(LoadMasterType loadMasterType, LoadMasterState state)
        {
            // Both values are fixed at construction; Condition stays null until a handler of the
            // event assigns a search condition for this master type and stage.
            LoadMasterType = loadMasterType;
            State = state;
        }

        /// <summary>
        /// 読み込むマスタの種類を取得します。
        /// </summary>
        public LoadMasterType LoadMasterType { get; private set; }

        /// <summary>
        /// 遷移段階を取得します。
        /// </summary>
        public LoadMasterState State { get; private set; }

        /// <summary>
        /// 検索条件を取得または設定します。
        /// </summary>
        public object Condition { get; set; }
    }
}
