using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools.DenshiShinseiTool.Record;
using TORMETO.Pay.ClTools.DenshiShinseiTool.Record.KoyoHoken;
using TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// 電子申請で送信する届出のデータ（FD管理レコード、[kanri] の事業所管理レコード、[data] のデータレコードからなる CSV ファイル）
    /// </summary>
    public partial class DenshiShinseiData
    {
        #region フィールド

        /// <summary>
        /// レコードの区切り
        /// </summary>
        private const string RecordDelimiter = "\r\n";

        /// <summary>
        /// 項目の区切り
        /// </summary>
        private const string KoumokuDelimiter = ",";

        /// <summary>
        /// 事業所管理レコードのエラーの見出し
        /// </summary>
        private const string JigyoshoErrorCaption = "届出事業所";

        /// <summary>
        /// データレコードを出力した社員の個人ID
        /// </summary>
        private readonly List<int> m_ShainIdList = new List<int>();

        /// <summary>
        /// 事業所（FD管理レコード・事業所管理レコード）のエラー内容
        /// </summary>
        private readonly List<string> m_JigyoshoErrorList = new List<string>();

        /// <summary>
        /// 社員ごとのエラー内容
        /// </summary>
        private readonly List<string> m_ShainErrorList = new List<string>();

        #endregion フィールド

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sendItemType">送信項目</param>
        /// <param name="serialNumber">一連番号（FD通番）</param>
        private DenshiShinseiData(SendItemType sendItemType, int serialNumber)
        {
            // The constructor is private, so instances come only from the Create methods.
            SendItemType = sendItemType;
            SerialNumber = serialNumber;
        }

        #endregion コンストラクタ

        #region プロパティ

        /// <summary>
        /// 送信項目
        /// </summary>
        public SendItemType SendItemType { get; }

        /// <summary>
        /// 一連番号（FD通番）
        /// </summary>
        public int SerialNumber { get; }

        /// <summary>
        /// データ件数（データレコードを出力した社員の数）
        /// </summary>
        public int DataCount
        {
            // This is zero after an office error, because the ID list is cleared then.
            get { return m_ShainIdList.Count; }
        }

        /// <summary>
        /// CSV データ（エラーで作成できない場合は空）
        /// </summary>
        public string Data { get; private set; } = string.Empty;

        /// <summary>
        /// データレコードを出力した社員の個人ID
        /// </summary>
        public IReadOnlyList<int> ShainIdList
        {
            get { return m_ShainIdList; }
        }

        /// <summary>
        /// エラー内容（事業所または社員ごとの見出しと、字下げしたエラーメッセージ）
        /// </summary>
        public IReadOnlyList<string> ErrorList
        {
            get
            {
                // A new list is built on each call. Office errors come first under one caption,
                // each indented. Employee errors are added unchanged.
                var errorList = new List<string>();
                if (HasJigyoshoError)
                {
                    errorList.Add(JigyoshoErrorCaption);
                    errorList.AddRange(m_JigyoshoErrorList.Select(error => RecordTool.ErrorLogIndent + error));
                }
                errorList.AddRange(m_ShainErrorList);
                return errorList;
            }
        }

        /// <summary>
        /// 事業所にエラーがあるかどうか
        /// </summary>
        private bool HasJigyoshoError
        {
            get { return 0 < m_JigyoshoErrorList.Count; }
        }

        #endregion プロパティ

        #region パブリックメソッド

        /// <summary>
        /// 社会保険の資格取得届のデータを作成します。
        /// </summary>
        /// <param name="condition">資格取得の条件</param>
        /// <param name="createDate">作成年月日</param>
        /// <returns>届出のデータ</returns>
        public static DenshiShinseiData CreateShahoShutoku(DenshiShinseiShikakuShutokuCondition condition, IntDate createDate)
        {
            var sendItemType = SendItemType.ShahoShutokuTodoke;
            var teishutsuMode = condition.TeishutuMode;
            // Select is deferred, so the lookups and delegates below run only when SetData
            // enumerates the list. The check and the data build stay separate so that data is
            // produced only for employees who pass.
            var dataRecordList = condition.ShikakuShutokuShainList.Select(shutokuShain =>
            {
                var shainId = shutokuShain.Shain.Id;
                var myNumber = GetMyNumber(condition, shainId);
                var isAge70Hiyosha = IsAge70Hiyosha(condition, shainId);
                var koyuKoumoku = GetKoyuKoumoku(condition, shainId);
                // The delegates capture the values looked up just above, so the check and the data
                // build use the same inputs.
                return new DataRecord(shainId,
                    () => ShakaiHoken_ShikakuShutokuDataRecord.ErrorCheck(teishutsuMode, condition.ShakaiHoken, shutokuShain, koyuKoumoku, myNumber, isAge70Hiyosha),
                    () => ShakaiHoken_ShikakuShutokuDataRecord.GetDataList(teishutsuMode, condition.ShakaiHoken, shutokuShain, koyuKoumoku, myNumber, isAge70Hiyosha));
            });
            return CreateShaho(sendItemType, condition, createDate, dataRecordList);
        }

        /// <summary>
        /// 社会保険の資格喪失届のデータを作成します。
        /// </summary>
        /// <param name="condition">資格喪失の条件</param>
        /// <param name="createDate">作成年月日</param>
        /// <returns>届出のデータ</returns>
        public static DenshiShinseiData CreateShahoSoshitsu(DenshiShinseiShikakuSoshitsuCondition condition, IntDate createDate)
        {
            var sendItemType = SendItemType.ShahoSoushitsuTodoke;
            var teishutsuMode = condition.TeishutuMode;
            var dataRecordList = condition.ShikakuSoshitsuShain.Select(soshitsuShain =>
            {
                var shainId = soshitsuShain.Shain.Id;
                var myNumber = GetMyNumber(condition, shainId);
                var isAge70Hiyosha = IsAge70Hiyosha(condition, shainId);
                var koyuKoumoku = GetKoyuKoumoku(condition, shainId);
                return new DataRecord(shainId,
                    () => ShakaiHoken_ShikakuSoshitsuDataRecord.ErrorCheck(teishutsuMode, condition.ShakaiHoken, soshitsuShain, koyuKoumoku, myNumber, isAge70Hiyosha),
                    () => ShakaiHoken_ShikakuSoshitsuDataRecord.GetDataList(teishutsuMode, condition.ShakaiHoken, soshitsuShain, koyuKoumoku, myNumber, isAge70Hiyosha));
            });
            return CreateShaho(sendItemType, condition, createDate, dataRecordList);
        }

        /// <summary>
        /// 厚生年金保険70歳以上被用者該当届（70歳到達時）のデータを作成します。
        /// 届書は社員ごとに申請書で送るため CSV データはなく、チェックを通った社員を数えます。
        /// </summary>
        /// <param name="condition">70歳に到達する社員の条件</param>
        /// <returns>届出のデータ</returns>
        public static DenshiShinseiData CreateShaho70Totatsu(DenshiShinseiShikakuSoshitsuCondition condition)
        {
            // No CSV is built here. The result only carries the errors and the IDs of employees
            // who passed the check.
            var result = new DenshiShinseiData(SendItemType.Shaho70TotatsuTodoke, condition.FdNum);
            var usableCharactorCodeType = GetUsableCharactorCodeType(condition.DenshiShinseiCheckDataMode);

            result.m_JigyoshoErrorList.AddRange(ShakaiHoken_Turn70DataRecord.ErrorCheckJigyosho(condition.ShakaiHoken, usableCharactorCodeType));
            foreach (var soshitsuShain in condition.ShikakuSoshitsuShain)
            {
                var shainId = soshitsuShain.Shain.Id;
                // The 70th-year date is passed to the check. It is empty when the birthday is
                // empty.
                var errorList = ShakaiHoken_Turn70DataRecord.ErrorCheck(soshitsuShain, GetMyNumber(condition, shainId), GetTurn70Date(soshitsuShain.Shain.Birthday));
                if (0 < errorList.Count)
                {
                    result.m_ShainErrorList.AddRange(errorList);
                    continue;
                }
                result.m_ShainIdList.Add(shainId);
            }
            // This follows the same rule as SetData. An office error leaves no employees counted,
            // and Data always stays empty for this filing.
            if (result.HasJigyoshoError)
            {
                result.m_ShainIdList.Clear();
            }
            return result;
        }

        /// <summary>
        /// 雇用保険の資格取得届（10101）のデータを作成します。
        /// </summary>
        /// <param name="fdNum">FD通番</param>
        /// <param name="createDate">作成年月日</param>
        /// <param name="shakaiHoken">社会保険の登録</param>
        /// <param name="koyoHoken">雇用保険の登録</param>
        /// <param name="shikakuShutokuShainList">資格取得する社員</param>
        /// <param name="myNumberDict">KEY：個人ID、VALUE：マイナンバー</param>
        /// <param name="renkishikiKoumokuVersion">連記式項目バージョン</param>
        /// <param name="checkDataMode">電子申請用チェックデータモード</param>
        /// <returns>届出のデータ</returns>
        public static DenshiShinseiData CreateKoyoShutoku(short fdNum, IntDate createDate, BEShakaiHoken shakaiHoken, BEKoyoHoken koyoHoken,
            List<BEShikakuShutokuShain> shikakuShutokuShainList, Dictionary<int, string> myNumberDict, string renkishikiKoumokuVersion, ShahoDenshiShinseiCheckDataMode checkDataMode)
        {
            // Extra checks run for every mode except None.
            var additionalChecks = checkDataMode != ShahoDenshiShinseiCheckDataMode.None;
            var usableCharactorCodeType = GetUsableCharactorCodeType(checkDataMode);
            // The My Number is used only to build the data, not in the error check.
            var dataRecordList = shikakuShutokuShainList.Select(shutokuShain =>
            {
                var shainId = shutokuShain.Shain.Id;
                var myNumber = GetMyNumber(myNumberDict, shainId);
                return new DataRecord(shainId,
                    () => ShikakuShutokuDataRecord.ErrorCheck(shutokuShain, koyoHoken, additionalChecks, usableCharactorCodeType),
                    () => ShikakuShutokuDataRecord.GetDataList(shutokuShain, myNumber, koyoHoken, usableCharactorCodeType));
            });
            return CreateKoyo(SendItemType.KoyoShutokuTodoke, fdNum, createDate, shakaiHoken, koyoHoken, renkishikiKoumokuVersion, checkDataMode,
                ShikakuShutokuDataRecord.KoumokuList, dataRecordList);
        }

        /// <summary>
        /// 雇用保険の資格喪失届（10191）のデータを作成します。
        /// </summary>
        /// <param name="fdNum">FD通番</param>
        /// <param name="createDate">作成年月日</param>
        /// <param name="shakaiHoken">社会保険の登録</param>
        /// <param name="koyoHoken">雇用保険の登録</param>
        /// <param name="shikakuSoshitsuShainList">資格喪失する社員</param>
        /// <param name="myNumberDict">KEY：個人ID、VALUE：マイナンバー</param>
        /// <param name="renkishikiKoumokuVersion">連記式項目バージョン</param>
        /// <param name="checkDataMode">電子申請用チェックデータモード</param>
        /// <returns>届出のデータ</returns>
        public static DenshiShinseiData CreateKoyoSoshitsu(short fdNum, IntDate createDate, BEShakaiHoken shakaiHoken, BEKoyoHoken koyoHoken,
            List<BEShikakuSoshitsuShain> shikakuSoshitsuShainList, Dictionary<int, string> myNumberDict, string renkishikiKoumokuVersion, ShahoDenshiShinseiCheckDataMode checkDataMode)
        {
            var additionalChecks = checkDataMode != ShahoDenshiShinseiCheckDataMode.None;
            var usableCharactorCodeType = GetUsableCharactorCodeType(checkDataMode);
            var dataRecordList = shikakuSoshitsuShainList.Select(soshitsuShain =>
            {
                var shainId = soshitsuShain.Shain.Id;
                var myNumber = GetMyNumber(myNumberDict, shainId);
                return new DataRecord(shainId,
                    () => ShikakuSoshitsuDataRecord.ErrorCheck(soshitsuShain, koyoHoken, additionalChecks, usableCharactorCodeType),
                    () => ShikakuSoshitsuDataRecord.GetDataList(soshitsuShain, myNumber, koyoHoken, usableCharactorCodeType));
            });
            return CreateKoyo(SendItemType.KoyoSoushitsuTodoke, fdNum, createDate, shakaiHoken, koyoHoken, renkishikiKoumokuVersion, checkDataMode,
                ShikakuSoshitsuDataRecord.KoumokuList, dataRecordList);
        }

        #endregion パブリックメソッド

        #region プライベートメソッド

        /// <summary>
        /// 社会保険の届出（年金事務所・健保組合・厚生年金基金）のデータを作成します。
        /// </summary>
        private static DenshiShinseiData CreateShaho(SendItemType sendItemType, DenshiShinseiConditionBase condition, IntDate createDate, IEnumerable<DataRecord> dataRecordList)
        {
            var result = new DenshiShinseiData(sendItemType, condition.FdNum);
            var shakaiHoken = condition.ShakaiHoken;
            var additionalChecks = condition.DenshiShinseiCheckDataMode != ShahoDenshiShinseiCheckDataMode.None;
            var usableCharactorCodeType = GetUsableCharactorCodeType(condition.DenshiShinseiCheckDataMode);

            List<string> fdKanriRecord;
            List<string> jigyoshoInformation;
            // Each submission target has its own FD management and office record formats. An
            // unknown target throws before any record is built.
            switch (condition.TeishutuMode)
            {
                case TeishutsuModes.Shaho:
                    result.m_JigyoshoErrorList.AddRange(ShakaiHoken_FdKanriRecord_NenKin.ErrorCheck(shakaiHoken));
                    result.m_JigyoshoErrorList.AddRange(ShakaiHoken_JigyoshoKanriRecord_JigyoshoInformation_Nenkin.ErrorCheck(shakaiHoken, additionalChecks, usableCharactorCodeType));
                    fdKanriRecord = ShakaiHoken_FdKanriRecord_NenKin.GetDataList(condition.FdNum, createDate, shakaiHoken);
                    jigyoshoInformation = ShakaiHoken_JigyoshoKanriRecord_JigyoshoInformation_Nenkin.GetDataList(shakaiHoken, usableCharactorCodeType);
                    break;
                case TeishutsuModes.Kenpo:
                    result.m_JigyoshoErrorList.AddRange(ShakaiHoken_FdKanriRecord_KenkoHoken.ErrorCheck(shakaiHoken, sendItemType));
                    result.m_JigyoshoErrorList.AddRange(ShakaiHoken_JigyoshoKanriRecord_JigyoshoInformation_KenkoHoken.ErrorCheck(shakaiHoken, additionalChecks, usableCharactorCodeType));
                    fdKanriRecord = ShakaiHoken_FdKanriRecord_KenkoHoken.GetDataList(condition.FdNum, createDate, shakaiHoken, sendItemType);
                    jigyoshoInformation = ShakaiHoken_JigyoshoKanriRecord_JigyoshoInformation_KenkoHoken.GetDataList(shakaiHoken, usableCharactorCodeType);
                    break;
                case TeishutsuModes.Kikin:
                    result.m_JigyoshoErrorList.AddRange(ShakaiHoken_FdKanriRecord_KoseiNenkinKikin.ErrorCheck(shakaiHoken, sendItemType));
                    result.m_JigyoshoErrorList.AddRange(ShakaiHoken_JigyoshoKanriRecord_JigyoshoInformation_KoseiNenkinKikin.ErrorCheck(shakaiHoken, additionalChecks, usableCharactorCodeType));
                    fdKanriRecord = ShakaiHoken_FdKanriRecord_KoseiNenkinKikin.GetDataList(condition.FdNum, createDate, shakaiHoken, sendItemType);
                    jigyoshoInformation = ShakaiHoken_JigyoshoKanriRecord_JigyoshoInformation_KoseiNenkinKikin.GetDataList(shakaiHoken, usableCharactorCodeType);
                    break;
                default:
                    throw new TormetoArgumentException("想定外の提出先が指定されました。");
            }
            // The count-information errors come after the target-specific office errors, which
            // keeps that order in ErrorList.
            result.m_JigyoshoErrorList.AddRange(ShakaiHoken_JigyoshoKanriRecord_JigyoshoCountInformation.ErrorCheck());

            // In the single office record, the count items come before the office information
            // items.
            var jigyoshoKanriRecord = ShakaiHoken_JigyoshoKanriRecord_JigyoshoCountInformation.GetDataList(shakaiHoken, usableCharactorCodeType);
            jigyoshoKanriRecord.AddRange(jigyoshoInformation);

            // Social insurance filings have no header lines, so an empty header list is passed.
            result.SetData(
                new List<List<string>> { fdKanriRecord },
                new List<List<string>> { jigyoshoKanriRecord },
                new List<List<string>>(),
                dataRecordList);
            return result;
        }

        /// <summary>
        /// 雇用保険の届出（連記式）のデータを作成します。各レコードの前に項目名の行を置きます。
        /// </summary>
        private static DenshiShinseiData CreateKoyo(SendItemType sendItemType, short fdNum, IntDate createDate, BEShakaiHoken shakaiHoken, BEKoyoHoken koyoHoken,
            string renkishikiKoumokuVersion, ShahoDenshiShinseiCheckDataMode checkDataMode, List<string> dataKoumokuList, IEnumerable<DataRecord> dataRecordList)
        {
            var result = new DenshiShinseiData(sendItemType, fdNum);
            var additionalChecks = checkDataMode != ShahoDenshiShinseiCheckDataMode.None;
            var usableCharactorCodeType = GetUsableCharactorCodeType(checkDataMode);

            // The FD management and count checks need no data. Only the office information check
            // looks at the registrations.
            result.m_JigyoshoErrorList.AddRange(FDKanriRecord.ErrorCheck());
            result.m_JigyoshoErrorList.AddRange(JigyoshoKanriRecord_JigyoshoCountInformation.ErrorCheck());
            result.m_JigyoshoErrorList.AddRange(JigyoshoKanriRecord_JigyoshoInformation.ErrorCheck(shakaiHoken, koyoHoken, additionalChecks, usableCharactorCodeType));

            // Header items are ordered like the record: count items first, then office information
            // items.
            var jigyoshoKoumokuList = JigyoshoKanriRecord_JigyoshoCountInformation.KoumokuList;
            jigyoshoKoumokuList.AddRange(JigyoshoKanriRecord_JigyoshoInformation.KoumokuList);
            var jigyoshoKanriRecord = JigyoshoKanriRecord_JigyoshoCountInformation.GetDataList(koyoHoken, usableCharactorCodeType);
            jigyoshoKanriRecord.AddRange(JigyoshoKanriRecord_JigyoshoInformation.GetDataList(shakaiHoken, koyoHoken, usableCharactorCodeType));

            // In employment insurance filings, each record is preceded by its own header line.
            result.SetData(
                new List<List<string>> { FDKanriRecord.KoumokuList, FDKanriRecord.GetDataList(fdNum, createDate, shakaiHoken, koyoHoken, renkishikiKoumokuVersion) },
                new List<List<string>> { jigyoshoKoumokuList, jigyoshoKanriRecord },
                new List<List<string>> { dataKoumokuList },
                dataRecordList);
            return result;
        }

        /// <summary>
        /// 社員ごとにエラーを確認し、エラーのない社員のデータレコードで CSV データを組み立てます。
        /// 事業所にエラーがある場合は CSV データを作成しません。
        /// </summary>
        private void SetData(List<List<string>> fdKanriRecordList, List<List<string>> jigyoshoKanriRecordList, List<List<string>> dataHeaderList, IEnumerable<DataRecord> dataRecordList)
        {
            var dataLines = new List<string>();
            // dataRecordList is a deferred Select, so the per-employee lambdas run here.
            // GetDataList runs only for employees whose ErrorCheck returned no errors.
            foreach (var dataRecord in dataRecordList)
            {
                var errorList = dataRecord.ErrorCheck();
                if (0 < errorList.Count)
                {
                    m_ShainErrorList.AddRange(errorList);
                    continue;
                }
                m_ShainIdList.Add(dataRecord.ShainId);
                dataLines.Add(ToLine(dataRecord.GetDataList()));
            }
            // An office error discards every employee's data, even records that passed their own
            // check. Employee errors are still collected first, so ErrorList reports both kinds.
            // DataCount becomes 0 and Data stays empty.
            if (HasJigyoshoError)
            {
                m_ShainIdList.Clear();
                return;
            }
            // If no employee passes, Data stays empty even without an office error.
            if (m_ShainIdList.Count == 0)
            {
                return;
            }

            // The line order is: FD management lines, the office identifier line, office lines,
            // the data identifier line, header lines, then data lines. Every line ends with CRLF,
            // the last one included. A social insurance filing with two valid employees has 1 + 1
            // + 1 + 1 + 0 + 2 = 6 lines.
            var lines = new List<string>();
            lines.AddRange(fdKanriRecordList.Select(ToLine));
            lines.Add(RecordTool.JigyoshoShikibetsuHugo);
            lines.AddRange(jigyoshoKanriRecordList.Select(ToLine));
            lines.Add(RecordTool.DataShikibetsuHugo);
            lines.AddRange(dataHeaderList.Select(ToLine));
            lines.AddRange(dataLines);
            Data = string.Join(RecordDelimiter, lines) + RecordDelimiter;
        }

        /// <summary>
        /// 項目のリストを1行にします。
        /// </summary>
        private static string ToLine(List<string> koumokuList)
        {
            return string.Join(KoumokuDelimiter, koumokuList);
        }

        /// <summary>
        /// 電子申請用チェックデータモードから出力する文字コード区分を取得します。
        /// </summary>
        private static FdUsableCharactorCodeType GetUsableCharactorCodeType(ShahoDenshiShinseiCheckDataMode checkDataMode)
        {
            // Only Myna selects the Myna character set. None and every other mode select EGov.
            return checkDataMode == ShahoDenshiShinseiCheckDataMode.Myna ? FdUsableCharactorCodeType.Myna : FdUsableCharactorCodeType.EGov;
        }

        /// <summary>
        /// 社員のマイナンバーを取得します（ない場合は空）。
        /// </summary>
        private static string GetMyNumber(DenshiShinseiConditionBase condition, int shainId)
        {
            return GetMyNumber(condition.MyNumberDict, shainId);
        }

        /// <summary>
        /// 社員のマイナンバーを取得します（ない場合は空）。
        /// </summary>
        private static string GetMyNumber(Dictionary<int, string> myNumberDict, int shainId)
        {
            string myNumber;
            // A null dictionary, a missing ID and a null value all give an empty string.
            if (myNumberDict == null || !myNumberDict.TryGetValue(shainId, out myNumber))
            {
                return string.Empty;
            }
            return myNumber ?? string.Empty;
        }

        /// <summary>
        /// 70歳以上被用者かどうか
        /// </summary>
        private static bool IsAge70Hiyosha(DenshiShinseiConditionBase condition, int shainId)
        {
            // A null list means no employee counts as 70 or over.
            return condition.Age70HiyoShaShainIdList != null && condition.Age70HiyoShaShainIdList.Contains(shainId);
        }

        /// <summary>
        /// 社員の電子媒体固有項目を取得します（ない場合は null）。
        /// </summary>
        private static BEShahoFdKoyukoumoku GetKoyuKoumoku(DenshiShinseiConditionBase condition, int shainId)
        {
            // A null list or no match gives null. If an employee ID appears more than once, the
            // first entry is used.
            return condition.ShahoFdKoyuKoumokuList?.Find(koyuKoumoku => koyuKoumoku.ShainId == shainId);
        }

        /// <summary>
        /// 70歳に到達する日（70歳の誕生日の前日）を取得します。
        /// </summary>
        private static IntDate GetTurn70Date(IntDate birthday)
        {
            // An empty birthday gives an empty date rather than adding years to an empty value.
            if (birthday.IsEmpty())
            {
                return IntDate.Empty;
            }
            // This is the day before the 70th birthday. Someone born on the 1st of a month reaches
            // it on the last day of the previous month, 70 years later.
            return birthday.AddYears(70).AddDays(-1);
        }

        #endregion プライベートメソッド

        #region 内部クラス

        /// <summary>
        /// 社員1人分のデータレコード
        /// </summary>
        private class DataRecord
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public DataRecord(int shainId, Func<List<string>> errorCheck, Func<List<string>> getDataList)
            {
                ShainId = shainId;
                ErrorCheck = errorCheck;
                GetDataList = getDataList;
            }

            /// <summary>
            /// 個人ID
            /// </summary>
            public int ShainId { get; }

            /// <summary>
            /// エラー確認
            /// </summary>
            public Func<List<string>> ErrorCheck { get; }

            /// <summary>
            /// データの取得
            /// </summary>
            public Func<List<string>> GetDataList { get; }
        }

        #endregion 内部クラス
    }
}
