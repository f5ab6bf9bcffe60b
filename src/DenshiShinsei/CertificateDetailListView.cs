using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// 電子証明書の内容（発行先、発行者、有効期間、シリアル番号）を項目と値の一覧で表示します。
    /// </summary>
    public class CertificateDetailListView : ListView
    {
        private const int RowHeight = 18;

        private string m_ProfileEntryPrefix = string.Empty;

        /// <summary>
        /// 一覧を作成します。
        /// </summary>
        public CertificateDetailListView()
        {
            View = View.Details;
            FullRowSelect = true;
            HeaderStyle = ColumnHeaderStyle.Nonclickable;
        }

        /// <summary>
        /// 列を初期化します。
        /// </summary>
        /// <param name="profileEntryPrefix">列幅を保存するプロファイルのエントリ名の接頭辞</param>
        public void InitializeView(string profileEntryPrefix)
        {
            // With a null prefix, the entry names are just "0", "1".
            m_ProfileEntryPrefix = profileEntryPrefix ?? string.Empty;
            Columns.Clear();
            Columns.Add("項目", 120);
            // The content column takes the client width less 124, but never less than 120; a
            // client width of 400 gives 276.
            Columns.Add("内容", Math.Max(120, ClientSize.Width - 124));
        }

        /// <summary>
        /// 電子証明書の内容を表示し、行数に合わせて高さを変えます。
        /// </summary>
        public void SetValues(X509Certificate2 certificate)
        {
            Items.Clear();
            // Passing false reads the subject name; passing true reads the issuer name.
            AddRow("発行先", certificate.GetNameInfo(X509NameType.SimpleName, false));
            AddRow("発行者", certificate.GetNameInfo(X509NameType.SimpleName, true));
            AddRow("有効期間の開始", certificate.NotBefore.ToString("yyyy/MM/dd HH:mm:ss"));
            AddRow("有効期間の終了", certificate.NotAfter.ToString("yyyy/MM/dd HH:mm:ss"));
            AddRow("シリアル番号", certificate.SerialNumber);
            AddRow("拇印", certificate.Thumbprint);
            // Height fits the header plus one 18 px row per item, plus 6; the six rows added above
            // give (6 + 1) * 18 + 6 = 132.
            Height = (Items.Count + 1) * RowHeight + 6;
        }

        /// <summary>
        /// プロファイルに保存された列幅を反映します。
        /// </summary>
        public void LoadColumnWidth(ProfileSettingsIndexer<ProfileEntry> entries)
        {
            for (int i = 0; i < Columns.Count; i++)
            {
                // The entry name is the prefix plus the column index, such as "X0" and "X1", and
                // must match the names SaveColumnWidth writes.
                Columns[i].Width = entries[m_ProfileEntryPrefix + i].GetInt(Columns[i].Width);
            }
        }

        /// <summary>
        /// 列幅をプロファイルに保存します。
        /// </summary>
        public void SaveColumnWidth(ProfileSettingsIndexer<ProfileEntry> entries)
        {
            for (int i = 0; i < Columns.Count; i++)
            {
                entries[m_ProfileEntryPrefix + i].SetInt(Columns[i].Width);
            }
        }

        private void AddRow(string name, string value)
        {
            Items.Add(new ListViewItem(new[] { name, value }));
        }
    }
}
