namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// マスターを非同期で読み込む画面のメインフォームが実装するインターフェースです。
    /// </summary>
    public interface IAsyncMasterLoadMainForm
    {
        /// <summary>
        /// マスター読込中の待機状態を切り替えます。
        /// </summary>
        /// <param name="isWaiting">読込中ならtrue。</param>
        void ChangeAsyncWaitState(bool isWaiting);

        /// <summary>
        /// マスター読込後、起動時の処理を行います。
        /// </summary>
        void DoAfterStartupProcess();
    }
}
