/*
 * Chooses the IDenshiShinseiController implementation for a send type. EGov gets an EGovController
 * built from the client info alone, while Myna gets a MynaController that also receives the
 * company entity. Any other value throws.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// DenshiShinseiControllerのFactoryクラスです。
    /// DenshiShinseiControllerのインスタンスを作成します。
    /// </summary>
    public class DenshiShinseiControllerFactory
    {

        public static IDenshiShinseiController Create(DenshiShinseiSendType denshiShinseiSendType, ClientProcessInfo clientInfo, BEKaisha kaisha)
        {

             IDenshiShinseiController newController;
								
			 // kaisha is passed on only in the Myna case; the EGov controller never receives it.
			 switch (denshiShinseiSendType) 
			 {
				 case DenshiShinseiSendType.EGov:
					 newController = new EGovController(clientInfo);
					 break;
				 
                 case DenshiShinseiSendType.Myna:
					 newController = new MynaController(clientInfo, kaisha);
					 break;

                 default:
					 throw new TormetoArgumentException("想定外の引数denshiShinseiSendTypeが指定されました。");
				
			 }
			
            return newController;
        }


    }
}
