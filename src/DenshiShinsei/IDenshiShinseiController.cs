using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// 電子申請の送信の入口です。
    /// </summary>
    public interface IDenshiShinseiController : IDisposable
    {
        /// <summary>
        /// 電子申請の送信画面を表示して、届書を送信します。
        /// </summary>
        /// <param name="owner">親ウィンドウ</param>
        /// <param name="condition">送信する届書と提出先</param>
        /// <param name="denshiShinseiInfo">送信する会社の情報と手続ごとのデータ</param>
        /// <param name="dataAreaList">社保FD履歴に記録するデータ領域（なければ null）</param>
        /// <returns>送信結果</returns>
        DenshiShinseiResult Send(IWin32Window owner, DenshiShinseiSendCondition condition, DenshiShinseiInfo denshiShinseiInfo, List<BECommonDataArea> dataAreaList);
    }
}
