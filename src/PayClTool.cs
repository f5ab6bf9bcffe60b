/*
 * Provides stateless static helpers for the pay client: display text for code widths, pay periods
 * and fiscal-year headings, output-type mapping, employee sort comparers, file-name sanitizing,
 * master cache sync lists, a year-end calculation confirmation dialog, surrogate-text validation
 * and log file writing. No method keeps state between calls; each works only on its arguments and
 * on the profile, file or dialog it opens itself. Overload pairs funnel into one shared path: both
 * GetDisplayKikanString overloads into GetDisplayKikanStringCore, and both GetOutputType overloads
 * into the IOutputEngine mapping. ConvertPrintProfile records a version in the user profile before
 * copying, so its copy runs only when a higher version is passed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;
using TORMETO.OutputTools;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.CalcTools;
using TORMETO.Pay.ClCommon;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.Tools;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools {
    /// <summary>
    /// 給与クライアント専用ツールクラスです。
    /// </summary>
    public static class PayClTool {
        #region 定数

        /// <summary>
        /// 表示文字幅の基本余白。
        /// </summary>
        private const int TextLengthBaseMargin = 2;

        #endregion

        #region メソッド

        /// <summary>
        /// コード表示欄の文字幅を取得します。
        /// </summary>
        /// <param name="bumonCodeKeta">部門コードの桁数。</param>
        /// <param name="shainCodeKeta">社員コードの桁数。</param>
        /// <returns>コード表示欄の文字幅。</returns>
        public static float GetDisplayCodeTextWidth(short bumonCodeKeta, short shainCodeKeta) {
            // The width is counted in character units, with the department code counted double and
            // the margin added on both sides; e.g. 3 and 6 digits give 3*2 + 6 + 2 + 2 = 16. The
            // int sum is widened to float on return.
            return bumonCodeKeta * 2 + shainCodeKeta + TextLengthBaseMargin + TextLengthBaseMargin;
        }

        /// <summary>
        /// 給与区分列名に表示する文字列を取得します。
        /// </summary>
        /// <param name="koyomi">暦モード。</param>
        /// <param name="beCondition">給与・賞与明細検索条件。</param>
        /// <returns>給与区分列名に表示する文字列。</returns>
        public static string GetDisplayKikanString(KoyomiMode koyomi, BEGetsujiCondition beCondition) {
            // Unpacks the payment dates, KyuSho and TsukiCode from the condition and delegates, so
            // both condition types produce identical text for the same values.
            return PayClTool.GetDisplayKikanStringCore(koyomi, beCondition.SikyubiCollection
                , beCondition.KyuSho, beCondition.TsukiCode);
        }

        /// <summary>
        /// 給与区分列名に表示する文字列を取得します。
        /// </summary>
        /// <param name="koyomi">暦モード。</param>
        /// <param name="beCondition">給与・賞与明細検索条件。</param>
        /// <returns>給与区分列名に表示する文字列。</returns>
        public static string GetDisplayKikanString(KoyomiMode koyomi, BEGetsujiOrderCondition beCondition) {
            // Same unpacking as the BEGetsujiCondition overload; beCondition and its
            // SikyubiCollection must not be null.
            return PayClTool.GetDisplayKikanStringCore(koyomi, beCondition.SikyubiCollection
                , beCondition.KyuSho, beCondition.TsukiCode);
        }

        /// <summary>
        /// 給与区分列名に表示する文字列を取得します。
        /// </summary>
        /// <param name="koyomi">暦モード。</param>
        /// <param name="sikyubiCollection">支給日リスト。</param>
        /// <param name="kyuSho">給賞区分。</param>
        /// <param name="tsukiCode">月回コード（0 &lt; code &lt; 14）。</param>
        /// <returns>給与区分列名に表示する文字列。</returns>
        private static string GetDisplayKikanStringCore(KoyomiMode koyomi, List<IntDate> sikyubiCollection
            , KyuSho kyuSho, short tsukiCode) {

            var result = string.Empty;
            // With two or more payment dates the text is a range built from the first two entries
            // only, shown in the given koyomi mode; later entries, KyuSho and TsukiCode are
            // ignored in this case.
            if (2 <= sikyubiCollection.Count) {
                result = string.Format("{0} ～ {1}"
                    , sikyubiCollection[0].ToDisplayString(koyomi, IntDateDisplayStyle.KanjiZeroGe2Gr)
                    , sikyubiCollection[1].ToDisplayString(koyomi, IntDateDisplayStyle.KanjiZeroGe2Gr));
            }
            //一時払い
            else if (13 < tsukiCode && kyuSho == KyuSho.Kyuyo) {
                // Only KyuSho.Kyuyo codes above 13 reach here, counted from 14; {0,2} right-aligns
                // the number in two places, so TsukiCode 14 yields " 1回目一時払い".
                result = string.Format("{0,2}回目一時払い", (tsukiCode - 13));
            }
            else {
                // Covers codes up to 13 and every non-Kyuyo code, e.g. TsukiCode 3 with a
                // non-Kyuyo KyuSho gives " 3回目賞与".
                result = string.Format("{0,2}回目{1}", tsukiCode, kyuSho == KyuSho.Kyuyo ? "給与" : "賞与");
            }

            return result;
        }

        /// <summary>
        /// 年度と会社名を合せた文字列を取得します。
        /// </summary>
        /// <param name="beKaisha">会社情報。</param>
        /// <param name="isOutputKaishaName">ナビからの会社を印刷しない場合はfalse</param>
        /// <returns>年度と会社名を合せた文字列。</returns>
        public static string GetNendoKaishaName(BEKaisha beKaisha, bool isOutputKaishaName) {
            // Only the year is set and month and day are 0, so the Kanji display style shows the
            // fiscal year alone.
            var intDate = new IntDate((int)beKaisha.Nendo, 0, 0);
            // A null name formats as an empty string, which leaves a trailing space after the year
            // text.
            var kaishaName = isOutputKaishaName ? beKaisha.Name : null;
            var result = string.Format("{0}度 {1}"
                , intDate.ToDisplayString(beKaisha.Koyomi, IntDateDisplayStyle.Kanji)
                , kaishaName);

            // TrimEnd removes that trailing space when the name is suppressed, and also any
            // trailing whitespace in the company name itself.
            return result.TrimEnd();
        }

        /// <summary>
        /// 印刷条件をプロファイルから印刷条件をコピーして変換します。
        /// </summary>
        /// <param name="clientProcess">クライアントプロセスインターフェース。</param>
        /// <param name="sectionSrc">セクション名。</param>
        /// <param name="sectionsDes">セクションのリスト。<br/>
        /// コピー先のセクション名を指定します。<br/>
        /// 20個まで</param>
        /// <param name="version">コピーを実施したバージョン。</param>
        public static void ConvertPrintProfile(IClientProcess clientProcess, string sectionSrc
            , List<string> sectionsDes, int version) {
            //印刷条件コピーバージョン（どこまで印刷条件のコピーが終わったか）。
            const string printVersion = "PayPrintVersion";

            // Stays 0 when the entry is missing, because GetInt is given 0 as its default, so the
            // first call with any positive version performs the copy.
            var settingVersion = 0;
            using (var settings = ProfileSettings.CreateLocalUserProfile(clientProcess)) {
                settingVersion = settings.Sections[sectionSrc].Entries[printVersion].GetInt(0);
                // The new version is written and saved before the profile is disposed, so later
                // calls passing the same or a lower version skip the copy.
                if (settingVersion < version) {
                    settings.Sections[sectionSrc].Entries[printVersion].SetInt(version);
                    settings.Save();
                }
            }

            // Decided from the value read before the update; the copy starts only after the using
            // block has closed the local profile.
            if (settingVersion < version) {
                new PrintCondition(clientProcess).CopyProfileSettings(sectionSrc, sectionsDes);
            }
        }

        /// <summary>
        /// ファイル名として無効な文字を置き換えて返します。
        /// </summary>
        /// <param name="str">置き換え対象の文字列。</param>
        /// <returns>無効文字を置き換えた文字列。</returns>
        /// <remarks>Windows共通外字のみ置換</remarks>
        public static string ReplaceInvalidChar(string str) {
            // Each character Windows rejects in file names is swapped for its full-width form,
            // e.g. "a/b:c" becomes "a／b：c"; a null str throws at the first Replace.
            return str.Replace('\\', '￥')
                      .Replace('/', '／')
                      .Replace(':', '：')
                      .Replace('*', '＊')
                      .Replace('?', '？')
                      .Replace('"', '”')
                      .Replace('<', '＜')
                      .Replace('>', '＞')
                      .Replace('|', '｜');
        }

        /// <summary>
        /// CFE出力帳票のファイル名として不正な文字列を置換します。
        /// </summary>
        /// <param name="str">置き換え対象の文字列。</param>
        /// <returns>無効文字を置き換えた文字列。</returns>
        /// <remarks>Windows共通外字に加えて '$' を置換します。</remarks>
        public static string ReplaceInvalidCharForEDoc(string str) {
            // Runs the common replacement first, then also swaps '$' for its full-width form.
            return PayClTool.ReplaceInvalidChar(str).Replace('$', '＄');
        }

        /// <summary>
        /// ChaOutputからPayOutputTypeを生成します。
        /// </summary>
        /// <param name="iOutputEngine">IOutputEngine型の帳票を表すエンジン。</param>
        /// <returns>PayOutputType型の帳票の出力先を配すす列挙子。</returns>
        public static PayOutputType GetOutputType(IOutputEngine iOutputEngine) {
            // Maps each OutputType one to one, except that Text and FixedLengthText both become
            // PayOutputType.Text; any other value throws TormetoArgumentException.
            switch (iOutputEngine.DocumentHeader.OutputType) {
                case OutputType.Printer:
                    return PayOutputType.Printer;

                case OutputType.Preview:
                    return PayOutputType.Preview;

                case OutputType.Pdf:
                    return PayOutputType.Pdf;

                case OutputType.Excel:
                    return PayOutputType.Excel;

                case OutputType.Csv:
                    return PayOutputType.Csv;

                case OutputType.EDocument:
                    return PayOutputType.EDocument;

                case OutputType.Text:
                case OutputType.FixedLengthText:
                    return PayOutputType.Text;

                default:
                    throw new TormetoArgumentException();
            }
        }

        /// <summary>
        /// ChaOutputまたはTextFileCreatorからPayOutputTypeを生成します。
        /// </summary>
        /// <param name="outputEngine">OutputEngineクラスのインスタンス。</param>
        /// <param name="textFileCreator">TextFileCreatorクラスのインスタンス。</param>
        /// <returns>PayOutputType型の帳票の出力先を配すす列挙子。</returns>
        /// <remarks>OutputEngineクラスのインスタンスまたはTextFileCreatorクラスのインスタンスどちらか一方が
        ///          非nullであること。</remarks>
        public static PayOutputType GetOutputType(OutputEngine outputEngine, TextFileCreator textFileCreator) {
            // Exactly one argument may be non-null: passing both throws here, and passing neither
            // reaches the throw at the end.
            if (!(outputEngine == null) && !(textFileCreator == null)) {
                throw new TormetoArgumentException();
            }
            if (!(outputEngine == null)) {
                return PayClTool.GetOutputType((IOutputEngine)outputEngine);
            }
            if (!(textFileCreator == null)) {
                // The text file creator goes through the same OutputType mapping as any
                // IOutputEngine.
                return PayClTool.GetOutputType((IOutputEngine)textFileCreator);
            }
            throw new TormetoArgumentException();
        }

        /// <summary>
        /// 社員コードを表示する際に末尾の空白を除去すべきかどうかを判定します。
        /// </summary>
        /// <param name="payOutputType">帳票印刷の出力先を表す列挙子。</param>
        /// <returns>社員コードを表示する際に末尾の空白を除去する場合はTrue。</returns>
        public static bool NeedTrimEndShainDisplayCode(PayOutputType payOutputType) {
            // EDocument, Excel and Csv return true while Printer, Preview, Pdf and Text return
            // false; a value outside these seven throws instead of defaulting.
            switch (payOutputType) {
                case PayOutputType.EDocument:
                case PayOutputType.Excel:
                case PayOutputType.Csv:
                    return true;

                case PayOutputType.Printer:
                case PayOutputType.Preview:
                case PayOutputType.Pdf:
                case PayOutputType.Text:
                    return false;

                default:
                    throw new TormetoArgumentException();
            }
        }

        /// <summary>
        /// ファイルのエンコーディングを判定して返します。
        /// </summary>
        /// <param name="filePath">エンコーディングを判定するファイルのパス。</param>
        /// <returns>判定されたエンコーディング。</returns>
        public static Encoding GetFileEncoding(string filePath) {
            // Only the first 100 bytes are examined; Read may fill fewer for a short file, and the
            // unfilled slots stay zero because a new array is zero-initialized, yet DetectEncoding
            // still receives all 100 bytes.
            var bytes = new byte[100];
            // FileMode.Open throws if the file does not exist; the stream is closed before
            // detection runs.
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read)) {
                stream.Read(bytes, 0, bytes.Length);
            }
            return StringTool.DetectEncoding(bytes);
        }

        /// <summary>
        /// 社員情報クラスを部門の表示順、社員コードの順にソートするCompare関数です。
        /// </summary>
        /// <param name="x">比較する社員情報インスタンス１。</param>
        /// <param name="y">比較する社員情報インスタンス２。</param>
        /// <param name="collation">社員コードの比較の際に用いる文字列の照合順序。</param>
        /// <returns>判定結果。</returns>
        public static int CompareByBumonOrderIdShainCode(BEShainInformation x, BEShainInformation y, DatabaseCollationType collation) {
            // An employee without a department sorts as order id 0.
            var xBumonOrderId = x.Shain.Bumon != null ? x.Shain.Bumon.OrderId : 0;
            var yBumonOrderId = y.Shain.Bumon != null ? y.Shain.Bumon.OrderId : 0;
            // The sign of the difference orders by department first, e.g. order ids 3 and 5 give
            // -2, so x comes before y.
            var sortOrder = xBumonOrderId - yBumonOrderId;

            if (sortOrder == 0) {
                // Ties within one department fall back to the employee code under the given
                // collation.
                sortOrder = StringTool.Compare(x.Shain.Code, y.Shain.Code, collation);
            }
            return sortOrder;
        }

        /// <summary>
        /// 社員情報クラスを社会保険の健康保険証番号の順にソートするCompare関数です。
        /// </summary>
        /// <param name="x">比較する社員情報インスタンス１。</param>
        /// <param name="y">比較する社員情報インスタンス２。</param>
        /// <param name="collation">社員コードの比較の際に用いる文字列の照合順序。</param>
        /// <param name="useHikanyushaNo">未加入者の番号も使用するかどうかを表すフラグ</param>
        /// <returns>判定結果。</returns>
        /// <remarks>10桁を超える値はないものとする。</remarks>
        public static int CompareByKenkoHokenshoNo(BEShainInformation x, BEShainInformation y, DatabaseCollationType collation, bool useHikanyushaNo) {
            // Both keys come from the same helper and are then compared as strings under the given
            // collation.
            var xKenkoHokenshoNo = GetKenkoHokenshoNo(x.ShainShaho, useHikanyushaNo);
            var yKenkoHokenshoNo = GetKenkoHokenshoNo(y.ShainShaho, useHikanyushaNo);

            return StringTool.Compare(xKenkoHokenshoNo, yKenkoHokenshoNo, collation);
        }

        /// <summary>
        /// Returns KenkoHokenshoNo right-aligned to 10 places when shaho data exists and
        /// KenkoHokenKanyu is ShahoKanyu.Kanyu, or useHikanyushaNo is set; otherwise an empty key.
        /// Left padding with spaces lines numbers of different length up by their last digit, e.g.
        /// "123" becomes seven spaces followed by "123".
        /// </summary>
        private static string GetKenkoHokenshoNo(BEShainShaho shainShaho, bool useHikanyushaNo) {
            if (shainShaho != null && (shainShaho.KenkoHokenKanyu == ShahoKanyu.Kanyu || useHikanyushaNo)) {
                return shainShaho.KenkoHokenshoNo.PadLeft(10);
            }

            return string.Empty;
        }

        /// <summary>
        /// 社員情報クラスを社会保険の厚生年金整理番号の順にソートするCompare関数です。
        /// </summary>
        /// <param name="x">比較する社員情報インスタンス１。</param>
        /// <param name="y">比較する社員情報インスタンス２。</param>
        /// <param name="collation">社員コードの比較の際に用いる文字列の照合順序。</param>
        /// <param name="useHikanyushaNo">未加入者の番号も使用するかどうかを表すフラグ</param>
        /// <returns>判定結果。</returns>
        /// <remarks>10桁を超える値はないものとする。</remarks>
        public static int CompareByKoseiNenkinSeiriNo(BEShainInformation x, BEShainInformation y, DatabaseCollationType collation, bool useHikanyushaNo) {
            var xKoseiNenkinSeiriNo = GetKoseiNenkinSeiriNo(x.ShainShaho, useHikanyushaNo);
            var yKoseiNenkinSeiriNo = GetKoseiNenkinSeiriNo(y.ShainShaho, useHikanyushaNo);

            return StringTool.Compare(xKoseiNenkinSeiriNo, yKoseiNenkinSeiriNo, collation);
        }

        /// <summary>
        /// Same rule as GetKenkoHokenshoNo, applied to KoseiNenkinKanyu and KoseiNenkinSeiriNo.
        /// </summary>
        private static string GetKoseiNenkinSeiriNo(BEShainShaho shainShaho, bool useHikanyushaNo) {
            if (shainShaho != null && (shainShaho.KoseiNenkinKanyu == ShahoKanyu.Kanyu || useHikanyushaNo)) {
                return shainShaho.KoseiNenkinSeiriNo.PadLeft(10);
            }

            return string.Empty;
        }

        /// <summary>
        /// マスター同期処理のラムダ式のリストを作成します。
        /// </summary>
        /// <param name="flags">業務コードのフラグ。</param>
        /// <param name="callerId">更新者ID。</param>
        /// <returns>同期処理のラムダ式のリスト。</returns>
        public static List<Func<BusinessResult>> CreateSyncCacheFunctions(LoadMasterFlags flags, String callerId) {
            // Each entry is a deferred call: nothing is synchronized here, and each proxy is
            // created only when its function is invoked, with callerId captured by the lambda.
            var syncFuncs = new List<Func<BusinessResult>>();

            if ((flags & LoadMasterFlags.AreaUser) != 0) {
                syncFuncs.Add(() => { return CPPayAreaUserFactory.Create().SyncCache(callerId); });
            }
            // Either bank flag, or both, adds a single bank sync, so the list never holds two bank
            // entries.
            if ((flags & (LoadMasterFlags.BankAccount | LoadMasterFlags.BankInformation)) != 0) {
                syncFuncs.Add(() => { return CPBankFactory.Create().SyncCache(callerId); });
            }
            if ((flags & LoadMasterFlags.Bumon) != 0) {
                syncFuncs.Add(() => { return CPBumonFactory.Create().SyncCache(callerId); });
            }
            if ((flags & LoadMasterFlags.Hokyu) != 0) {
                syncFuncs.Add(() => { return CPHokyuFactory.Create().SyncCache(callerId); });
            }
            if ((flags & LoadMasterFlags.Kaisha) != 0) {
                syncFuncs.Add(() => { return CPKaishaFactory.Create().SyncCache(callerId); });
            }
            if ((flags & LoadMasterFlags.KoumokuPtn) != 0) {
                syncFuncs.Add(() => { return CPKoumokuPtnFactory.Create().SyncCache(callerId); });
            }
            if ((flags & LoadMasterFlags.KoyoHoken) != 0) {
                syncFuncs.Add(() => { return CPKoyoHokenFactory.Create().SyncCache(callerId); });
            }
            if ((flags & LoadMasterFlags.KubunMokuteki) != 0) {
                syncFuncs.Add(() => { return CPKubunMokutekiFactory.Create().SyncCache(callerId); });
            }
            if ((flags & LoadMasterFlags.KyuyoTaikei) != 0) {
                syncFuncs.Add(() => { return CPKyuyoTaikeiFactory.Create().SyncCache(callerId); });
            }
            if ((flags & LoadMasterFlags.Noufu) != 0) {
                syncFuncs.Add(() => { return CPNoufuFactory.Create().SyncCache(callerId); });
            }
            if ((flags & LoadMasterFlags.ShainInformation) != 0) {
                syncFuncs.Add(() => { return CPShainInformationFactory.Create().SyncCache(callerId); });
            }
            if ((flags & LoadMasterFlags.ShakaiHoken) != 0) {
                syncFuncs.Add(() => { return CPShakaiHokenFactory.Create().SyncCache(callerId); });
            }
            if ((flags & LoadMasterFlags.Shuyaku) != 0) {
                syncFuncs.Add(() => { return CPShuyakuFactory.Create().SyncCache(callerId); });
            }
            if ((flags & LoadMasterFlags.Sikyubi) != 0) {
                syncFuncs.Add(() => { return CPSikyubiFactory.Create().SyncCache(callerId); });
            }
            if ((flags & LoadMasterFlags.TsukinhiHikazei) != 0) {
                syncFuncs.Add(() => { return CPTsukinhiHikazeiFactory.Create().SyncCache(callerId); });
            }
            if ((flags & LoadMasterFlags.Yakushoku) != 0) {
                syncFuncs.Add(() => { return CPYakushokuFactory.Create().SyncCache(callerId); });
            }
            if ((flags & LoadMasterFlags.Yubin) != 0) {
                syncFuncs.Add(() => { return CPYubinFactory.Create().SyncCache(callerId); });
            }

            // Entries follow the fixed order of the checks above, not the bit order of flags;
            // flags with none of these bits give an empty list.
            return syncFuncs;
        }

        /// <summary>
        /// 年末調整計算の継続確認メッセージを表示します。。
        /// </summary>
        /// <param name="owner">親ウィンドウインスタンス。</param>
        /// <param name="addText">必要に応じた連結文字列。</param>
        /// <param name="caption">計算アプリ名( 給与 "" / 賞与 "（賞与計算）")</param>
        /// <param name="continueToConfirm">計算時確認メッセージを表示するかどうか。</param>
        /// <returns>操作続行ならTrue。</returns>
        public static Boolean ShowContinueCalc(IWin32Window owner, String addText, String caption, out Boolean continueToConfirm) {
            // This overload always shows the do-not-show-again option.
            return PayClTool.ShowContinueCalc(owner, addText, caption, out continueToConfirm, true);
        }

        /// <summary>
        /// 年末調整計算の継続確認メッセージを表示します。。
        /// </summary>
        /// <param name="owner">親ウィンドウインスタンス。</param>
        /// <param name="addText">必要に応じた連結文字列。</param>
        /// <param name="caption">計算アプリ名( 給与 "" / 賞与 "（賞与計算）")</param>
        /// <param name="continueToConfirm">計算時確認メッセージを表示するかどうか。</param>
        /// <param name="showOption">確認オプションを表示するかどうか。</param>
        /// <returns>操作続行ならTrue。</returns>
        public static Boolean ShowContinueCalc(IWin32Window owner, String addText, String caption, out Boolean continueToConfirm, Boolean showOption) {
            var messageBox = new TormetoMessageBox(owner);

            // 計算時確認メッセージを初期化。
            continueToConfirm = false;

            // The caller's extra text goes on its own line above the fixed question.
            var message = new StringBuilder();
            message.AppendLine(addText);
            message.Append("年末調整計算を続行しますか？");
            messageBox.Text = message.ToString();
            messageBox.Caption = caption;
            // The checkbox starts unchecked; when showOption is false this method does not set the
            // option at all.
            if (showOption) {
                messageBox.OptionChecked = continueToConfirm;
                messageBox.OptionMessage = "以後、このメッセージを表示しない。(&A)";
            }
            var result = messageBox.ShowQuestion(true);
            // Inverted: ticking the option returns continueToConfirm as false, telling the caller
            // to stop asking; the value is read whether or not the option was shown.
            continueToConfirm = !messageBox.OptionChecked;

            return result;
        }

        /// <summary>
        /// 指定された文字列が、サロゲートペアだけで構成されるかどうかを判定する。
        /// </summary>
        /// <param name="text">判定対象の文字列。</param>
        /// <returns>サロゲートペアだけで構成される場合はTrue、それ以外はFalse。</returns>
        public static Boolean CheckCompleteSurrogatePair(String text) {
            // Walks text elements, so a base character together with its combining marks, or a
            // surrogate pair, forms one element.
            var iterator = StringInfo.GetTextElementEnumerator(text);

            while (iterator.MoveNext()) {
                var str = iterator.GetTextElement();
                // An element containing a combining mark must be at least two chars long; a
                // one-char element is a mark with no base, e.g. text that begins with a combining
                // accent.
                if (Regex.IsMatch(str, @"\p{M}")) {
                    if (str.Length < 2) {
                        return false;
                    }
                }
                else if (StringTool.ExistsSurrogateChar(str) && !StringTool.IsSurrogatePair(str)) {
                    // Any other element that contains a surrogate char but is not accepted by
                    // StringTool.IsSurrogatePair, such as a lone high surrogate, fails the check.
                    return false;
                }
            }

            // Text with no surrogates at all, and empty text, also return true.
            return true;
        }

        /// <summary>
        /// ログ文字列をファイルに出力します。
        /// </summary>
        /// <param name="log">ログに出力する文字列。</param>
        /// <param name="clientInfo">クライアント情報。</param>
        /// <param name="owner">メッセージボックスのオーナー。</param>
        /// <param name="funcName">機能名（ファイル名のサフィックスに使用）</param>
        public static void CreateLog(string log, ClientProcessInfo clientInfo, IWin32Window owner, string funcName = null) {

            // A null or empty log writes nothing and shows no message.
            if (string.IsNullOrEmpty(log)) {
                return;
            }

            var folderPath = PaySetupSettings.GetLogFolderPath(clientInfo.AppId);
            // The folder is not created here; when it is missing the user only gets a warning.
            if (!Directory.Exists(folderPath)) {
                TormetoMessageBox.ShowExclamation(owner, "ログファイルを作成しようとしましたが、ログファイルを出力するフォルダが存在しませんでした。", clientInfo.Caption);
                return;
            }

            // E.g. funcName "Calc" gives the ProgramId followed by "_Calc.txt"; without funcName
            // both the underscore and the suffix are omitted.
            var fileName = $"{clientInfo.ProgramId}{(string.IsNullOrEmpty(funcName) ? string.Empty : "_" + funcName)}.txt";
            var logFilePath = Path.Combine(folderPath, fileName);

            var isSuccess = false;
            // The file is written in Shift-JIS; the text is queued with AddItem before Open and
            // written by WriteLine.
            var writer = new TextFileWriter(logFilePath, TextEncodingType.ShiftJis);
            try {
                writer.AddItem(log);
                writer.Open();
                isSuccess = writer.WriteLine();
            }
            finally {
                // Closed in finally so the writer is released even if writing throws.
                writer.Close();
            }
            // A failed write returns silently without asking the question.
            if (!isSuccess) {
                return;
            }

            var message = new StringBuilder();
            message.AppendLine("ログファイルを作成しました。\r\nログファイルの内容を参照しますか？");
            message.AppendLine();
            message.Append(logFilePath);

            if (TormetoMessageBox.ShowQuestion(owner, message.ToString(), clientInfo.Caption, true)) {
                // Opens the log with the shell's default handler for .txt files when the user
                // answers yes.
                System.Diagnostics.Process.Start(logFilePath);
            }
        }
        #endregion
    }
}
