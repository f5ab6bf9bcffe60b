using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// マイナポータルの電子申請のコントローラーです。送信画面を マイナポータル向けに表示します。
    /// </summary>
    public class MynaController : IDenshiShinseiController
    {
        private readonly ClientProcessInfo m_ClientInfo;
        private readonly BEKaisha m_Kaisha;

        /// <summary>
        /// コントローラーを作成します。
        /// </summary>
        public MynaController(ClientProcessInfo clientInfo, BEKaisha kaisha)
        {
            m_ClientInfo = clientInfo ?? throw new ArgumentNullException(nameof(clientInfo));
            m_Kaisha = kaisha ?? throw new ArgumentNullException(nameof(kaisha));
        }

        /// <summary>
        /// 電子申請(ﾏｲﾅﾎﾟｰﾀﾙ)の送信画面を表示して、届書を送信します。
        /// </summary>
        public DenshiShinseiResult Send(IWin32Window owner, DenshiShinseiSendCondition condition, DenshiShinseiInfo denshiShinseiInfo, List<BECommonDataArea> dataAreaList)
        {
            denshiShinseiInfo.DenshiShinseiSendType = DenshiShinseiSendType.Myna;
            denshiShinseiInfo.Kaisha = denshiShinseiInfo.Kaisha ?? m_Kaisha;
            using (var form = dataAreaList == null
                ? new DenshiShinseiSendForm(m_ClientInfo, condition, denshiShinseiInfo)
                : new DenshiShinseiSendForm(m_ClientInfo, dataAreaList, condition, denshiShinseiInfo))
            {
                var dialogResult = owner == null ? form.ShowDialog() : form.ShowDialog(owner);
                return new DenshiShinseiResult
                {
                    Succeeded = dialogResult == DialogResult.OK,
                    FdNumCount = form.FdNumCount,
                };
            }
        }

        /// <summary>
        /// リソースを解放します。
        /// </summary>
        public void Dispose()
        {
        }
    }
}
