/*
 * Reuses the signed user-ID body of EGovUserIdXmlDocument but expects 200 OK instead of 201
 * Created, and reads the access key from the response.
 */
namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    using System.Net;

    /// <summary>
    /// アプリデータ。
    /// クラス化しようかと思いましたが、メソッドを呼び出す側の
    /// 記述量の増減が大体同じだったので見送りました。
    /// </summary>
    internal class EGovLoginXmlDocument : EGovUserIdXmlDocument
    {
        public override HttpStatusCode ResponseSuccessCode
        {
            get
            {
                return HttpStatusCode.OK;
            }
        }

        /// <summary>
        /// 事業所アクセスキーを取得します。
        /// </summary>
        public char[] GetAccessKey()
        {
            // Null when AccessKey is absent; otherwise a new array holding its text.
            return this.GetCharArray("DataRoot/ApplData/AccessKey");
        }

    }
}
