namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// アプリデータ。
    /// クラス化しようかと思いましたが、メソッドを呼び出す側の
    /// 記述量の増減が大体同じだったので見送りました。
    /// </summary>
    internal class EGovCompleteOfficialDocumentXmlDocument : EGovCompleteDocumentXmlDocumentBase
    {
    }
}
