using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 帳票の印刷条件（プロファイルに保存された出力先プリンタ）を扱います。
    /// </summary>
    public partial class PrintCondition
    {
        private readonly ClientProcessInfo m_ClientInfo;

        /// <summary>
        /// プロセス情報を指定して初期化します。
        /// </summary>
        /// <param name="clientInfo">プロセス情報。</param>
        public PrintCondition(ClientProcessInfo clientInfo)
        {
            m_ClientInfo = clientInfo;
        }

        /// <summary>
        /// 帳票ごとに保存された出力先プリンタ名を読み込みます。帳票の設定がない場合は、プログラムのプリンタを使います。
        /// </summary>
        /// <param name="printerSettings">帳票ごとのプリンタ設定。</param>
        /// <returns>すべての帳票のプリンタが決まった場合はtrue。</returns>
        public bool LoadOutputPrinterName(List<BEPayReportPrinterSettings> printerSettings)
        {
            using (var profile = ProfileSettings.CreateCommonProfile(m_ClientInfo.AppId))
            {
                var section = profile.Sections[m_ClientInfo.ProgramId];
                string programPrinter = section.Entries["PrinterName"].GetString(string.Empty);
                foreach (var settings in printerSettings)
                {
                    // A report's own entry wins. For example, ReportName "A" reads
                    // "PrinterName_A", and when that entry is absent the program's "PrinterName"
                    // is used.
                    settings.PrinterName = section.Entries["PrinterName_" + settings.ReportName].GetString(programPrinter);
                    if (string.IsNullOrEmpty(settings.PrinterName))
                    {
                        // Stops at the first report left without a printer; the reports after it
                        // keep whatever PrinterName they had before.
                        return false;
                    }
                }
            }
            // An empty list also gives true.
            return true;
        }
    }
}
