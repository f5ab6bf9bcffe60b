/*
 * Data carriers for an electronic-application flow. They cover parameters for the send step and
 * for the application dialog, attachment file data, and per-application result rows. They also
 * hold comment and official-document records that merge separately fetched header and body
 * responses. BEEGovDenshiShinsei copies a fixed set of Shinsei* and Renraku* fields from one of
 * two source settings objects, then resolves a submission-destination ID to a display name through
 * a lookup dictionary chosen by SendItemType. BEEGovComment and BEEGovOfficialDocument are built
 * only through internal constructors that take a header (metadata) and a body (binary data).
 * BEEGovApplyItem.ProcShortName is recomputed from ProcName through EGovProcedureName on every
 * read.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using System;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    #region 申請送信パラメータ

    /// <summary>
    /// 送信にわたす情報
    /// </summary>
    public class BEDenshiShinseiApply
    {
        /// <summary>
        /// 通し番号
        /// </summary>
        public string SendNumber { get; set; }
        /// <summary>
        /// 送信日
        /// </summary>
        public DateTime SendDate { get; set; }
    }



    #endregion

    #region ダイアログ表示用パラメータ

    /// <summary>
    /// 申請ダイアログ表示のために、VIEWにわたす情報
    /// </summary>
    public class BEDenshiShinseiApplyCondition
    {
        /// <summary>
        /// 送信形式
        /// </summary>
        public TeishutsuModes TeishutsuModes { get; set; }

        /// <summary>
        /// 送信項目
        /// </summary>
        public SendItemType SendItemType { get; set; }

        /// <summary>
        /// 会社情報
        /// </summary>
        public BEKaisha Kaisha { get; set; }

        /// <summary>
        /// 社会保険情報
        /// </summary>
        public BEShakaiHoken ShakaiHoken { get; set; }

        /// <summary>
        /// 雇用保険情報
        /// <para></para>
        /// 本店所在地コードを使用したいため、会社情報とは別に取得しておく必要がある。
        /// </summary>
        public BEKoyoHoken KoyoHoken { get; set; }

        /// <summary>
        /// 一連番号
        /// </summary>
        public string SerialNumber { get; set; }
        /// <summary>
        /// 作成年月日
        /// </summary>
        public IntDate CreationDate { get; set; }
        /// <summary>
        /// データ件数
        /// </summary>
        public int DataCount { get; set; }
        /// <summary>
        /// 備考
        /// </summary>
        public string Biko { get; set; }
        /// <summary>
        /// 添付書類情報
        /// </summary>
        public List<BEDenshiShinseiAttachDocument> AttachDocumentList { get; set; } = new List<BEDenshiShinseiAttachDocument>();
        /// <summary>
        /// 提出予定日
        /// </summary>
        public IntDate SubmissionDate { get; set; }
        /// <summary>
        /// 紙で届出をしたかどうか
        /// </summary>
        public bool IsNotifiedByPaper { get; set; }
        /// <summary>
        /// 添付書類のフラグ、集合
        /// </summary>
        public AttachDocumentFlags AttachDocumentFlags { get; set; }

        /// <summary>
        /// 社会保険CSVデータ
        /// </summary>
        public string CsvData { get; set; }

        /// <summary>
        /// 70歳到達を手続きできる社員の情報リスト
        /// </summary>
        public List<BEDenshiShinseiApplyTurn70ShainCondition> Turn70ShainConditionList { get; set; } = new List<BEDenshiShinseiApplyTurn70ShainCondition>();
        /// <summary>
        /// 申請担当者
        /// </summary>
        public string RemitterNameKana { get; set; }

        /// <summary>
        /// 基礎賃金届出情報
        /// </summary>
        public BEKisoChinginShinkokushoSetting KisoChinginShinkokushoSetting { get; set; }
    }

    /// <summary>
    /// 添付書類情報
    /// </summary>
    public class BEDenshiShinseiAttachDocument
    {
        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// 書類名
        /// </summary>
        public string DocumentName { get; set; }
        /// <summary>
        /// ファイルの中身
        /// </summary>
        public byte[] Data { get; set; }
    }

    /// <summary>
    /// 画面表示に使う70歳の情報
    /// </summary>
    public class BEDenshiShinseiApplyTurn70ShainCondition
    {
        /// <summary>
        /// None of these properties has an initializer, so the reference-typed ones stay null until
        /// the code that fills BEDenshiShinseiApplyCondition.Turn70ShainConditionList sets them.
        /// </summary>
        public BEShain Shain { get; set; }
        public BEShainShaho ShainShaho { get; set; }
        public BEShikakuSoshitsu ShikakuSoshitsu { get; set; }
        public IntDate Turn70Date { get; set; }
        /// <summary>
        /// Held as a plain string; nothing in this class checks its format or length.
        /// </summary>
        public string MyNumber { get; set; }
    }
    #endregion

    /// <summary>
    /// ZIPに格納するためのデータを扱うエンティティ
    /// </summary>
    public class BEEGovApplyData
    {
        /// <summary>
        /// 【アークステージ使用】電子申請uせおフォルダ内に作成するフォルダ名
        /// </summary>
        public string FolderName { get; }

        /// <summary>
        /// 【アークステージ使用】zipに格納するファイルデータリスト
        /// </summary>
        public List<BEDenshiShinseiAttachDocument> FileDataList { get; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="folderName">【アークステージ使用】電子申請uせおフォルダ内に作成するフォルダ名</param>
        /// <param name="attachDocumentList">【アークステージ使用】zipに格納するファイルデータリスト</param>
        public BEEGovApplyData(string folderName, List<BEDenshiShinseiAttachDocument> attachDocumentList)
        {
            // Both properties are get-only, so folder name and file list are fixed once the
            // constructor runs.
            FolderName = folderName;
            // The caller's list reference is stored, not copied, so items added to or removed from
            // that list later also appear in FileDataList. A null argument is stored as null.
            FileDataList = attachDocumentList;
        }
    }

    /// <summary>
    /// 申請データの送信結果
    /// </summary>
    public class BEEGovApplyItem
    {
        /// <summary>
        /// 手続名
        /// </summary>
        public string ProcName { get; set; }
        /// <summary>
        /// 短縮した手続名
        /// </summary>
        public string ProcShortName { get => EGovProcedureName.GetPropertyProcShortName(ProcName); }
        /// <summary>
        /// ステータス
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// 到達番号
        /// </summary>
        public string ArriveID { get; set; }
        /// <summary>
        /// 未読コメント件数
        /// </summary>
        public int CommentCountNotRead { get; set; }
        /// <summary>
        /// コメント件数
        /// </summary>
        public int CommentCount { get; set; }

        /// <summary>
        /// 未ダウンロード文書数
        /// </summary>
        public int DocCountNotDownload { get; set; }
        /// <summary>
        /// 文書数
        /// </summary>
        public int DocCount { get; set; }
    }

    /// <summary>
    /// コメント
    /// </summary>
    public class BEEGovComment
    {
        /// <summary>
        /// 到達番号
        /// </summary>
        public string ArriveID { get; set; }
        /// <summary>
        /// 通知実施番号
        /// </summary>
        public string NoticeSubID { get; set; }
        /// <summary>
        /// 文書名
        /// </summary>
        public string DocTitle { get; set; }
        /// <summary>
        /// 正本発行日
        /// </summary>
        public DateTime IssueDate { get; set; }
        /// <summary>
        /// 既読／未読
        /// 空：未読 1:既読
        /// </summary>
        public string Reading { get; set; }
        /// <summary>
        /// コメント本体情報取得で取得されるデータ
        /// </summary>
        public byte[] FileData { get; set; }


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="header">コメントヘッダ情報取得の戻り値</param>
        /// <param name="body">コメント本体情報取得の戻り値</param>
        internal BEEGovComment(BEEGovCommentHeader header, BEEGovCommentBody body)
        {
            // All metadata comes from the header, so header must be non-null or this line throws
            // NullReferenceException.
            ArriveID = header.ArriveID;
            NoticeSubID = header.NoticeSubID;
            DocTitle = header.DocTitle;
            IssueDate = header.IssueDate;
            // Reading is copied verbatim; per the property doc an empty value means unread and "1"
            // means read, and no other value is mapped.
            Reading = header.Reading;
            // Only FileData is taken from the body; the body's own ArriveID and NoticeSubID are
            // not read or compared with the header's. The body is dereferenced directly, so it
            // must be non-null here, unlike the official-document constructor.
            FileData = body.FileData;
        }
    }

    /// <summary>
    /// コメント本体情報取得のレスポンス
    /// </summary>
    internal class BEEGovCommentBody
    {
        /// <summary>
        /// 到達番号
        /// </summary>
        public string ArriveID { get; set; }

        /// <summary>
        /// 通知実施番号
        /// </summary>
        public string NoticeSubID { get; set; }
        /// <summary>
        /// コメントのバイナリ
        /// </summary>
        public byte[] FileData { get; set; }
    }

    /// <summary>
    /// コメントヘッダ情報取得のレスポンス
    /// </summary>
    internal class BEEGovCommentHeader
    {
        /// <summary>
        /// 文書名
        /// </summary>
        public string DocTitle { get; set; }

        /// <summary>
        /// 正本発行日
        /// </summary>
        public DateTime IssueDate { get; set; }

        /// <summary>
        /// 既読／未読
        /// 空：未読 1:既読
        /// </summary>
        public string Reading { get; set; }

        /// <summary>
        /// 到達番号
        /// </summary>
        public string ArriveID { get; set; }

        /// <summary>
        /// 通知実施番号
        /// </summary>
        public string NoticeSubID { get; set; }
    }

    /// <summary>
    /// PCAが設定している申請書情報
    /// </summary>
    internal class BEEGovDenshiShinsei
    {
        /// <summary>
        /// Every property in this class is get-only and set only in the two constructors. Both
        /// constructors copy the same Shinsei* and Renraku* fields one-to-one from their source
        /// object, without trimming or validation.
        /// </summary>
        public string ShinseiSei { get; }

        public string ShinseiMei { get; }

        public string ShinseiSeiKana { get; }

        public string ShinseiMeiKana { get; }

        public string ShinseiHojinName { get; }

        public string ShinseiHojinKana { get; }

        public string ShinseiZip { get; }

        public string ShinseiAddress1 { get; }

        public string ShinseiAddress2 { get; }

        public string ShinseiAddress1Kana { get; }

        public string ShinseiAddress2Kana { get; }

        public string ShinseiTel { get; }

        public string ShinseiFax { get; }

        public string ShinseiYakushoku { get; }

        public string ShinseiBumon { get; }

        public string ShinseiBumonKana { get; }

        public string ShinseiMailAddress { get; }

        /// <summary>
        /// The Renraku* group mirrors the Shinsei* group field for field and is copied the same way
        /// in both constructors.
        /// </summary>
        public string RenrakuSei { get; }

        public string RenrakuMei { get; }

        public string RenrakuSeiKana { get; }

        public string RenrakuMeiKana { get; }

        public string RenrakuHojinName { get; }

        public string RenrakuHojinKana { get; }

        public string RenrakuZip { get; }

        public string RenrakuAddress1 { get; }

        public string RenrakuAddress2 { get; }

        public string RenrakuAddress1Kana { get; }

        public string RenrakuAddress2Kana { get; }

        public string RenrakuTel { get; }

        public string RenrakuFax { get; }

        public string RenrakuYakushoku { get; }

        public string RenrakuBumon { get; }

        public string RenrakuBumonKana { get; }

        public string RenrakuMailAddress { get; }

        /// <summary>
        /// In the social-insurance constructor this comes straight from the source. In the other
        /// constructor it is chosen by SendItemType.
        /// </summary>
        public string TeishutusakiId { get; }

        /// <summary>
        /// Stays null whenever the destination lookup finds nothing for TeishutusakiId, so readers
        /// must handle a missing name.
        /// </summary>
        public string TeishutusakiName { get; }

        /// <summary>
        /// Builds the record from social-insurance settings. The destination is always looked up in
        /// EGovPensionOfficeDictionary, whatever send type is in use.
        /// </summary>
        public BEEGovDenshiShinsei(BEShakaiHokenDenshiShinsei denshiShinsei)
        {
            // Plain field-by-field copy; source values, including null, pass through unchanged.
            this.ShinseiSei = denshiShinsei.ShinseiSei;
            this.ShinseiMei = denshiShinsei.ShinseiMei;
            this.ShinseiSeiKana = denshiShinsei.ShinseiSeiKana;
            this.ShinseiMeiKana = denshiShinsei.ShinseiMeiKana;
            this.ShinseiHojinName = denshiShinsei.ShinseiHojinName;
            this.ShinseiHojinKana = denshiShinsei.ShinseiHojinKana;
            this.ShinseiZip = denshiShinsei.ShinseiZip;
            this.ShinseiAddress1 = denshiShinsei.ShinseiAddress1;
            this.ShinseiAddress2 = denshiShinsei.ShinseiAddress2;
            this.ShinseiAddress1Kana = denshiShinsei.ShinseiAddress1Kana;
            this.ShinseiAddress2Kana = denshiShinsei.ShinseiAddress2Kana;
            this.ShinseiTel = denshiShinsei.ShinseiTel;
            this.ShinseiFax = denshiShinsei.ShinseiFax;
            this.ShinseiYakushoku = denshiShinsei.ShinseiYakushoku;
            this.ShinseiBumon = denshiShinsei.ShinseiBumon;
            this.ShinseiBumonKana = denshiShinsei.ShinseiBumonKana;
            this.ShinseiMailAddress = denshiShinsei.ShinseiMailAddress;
            this.RenrakuSei = denshiShinsei.RenrakuSei;
            this.RenrakuMei = denshiShinsei.RenrakuMei;
            this.RenrakuSeiKana = denshiShinsei.RenrakuSeiKana;
            this.RenrakuMeiKana = denshiShinsei.RenrakuMeiKana;
            this.RenrakuHojinName = denshiShinsei.RenrakuHojinName;
            this.RenrakuHojinKana = denshiShinsei.RenrakuHojinKana;
            this.RenrakuZip = denshiShinsei.RenrakuZip;
            this.RenrakuAddress1 = denshiShinsei.RenrakuAddress1;
            this.RenrakuAddress2 = denshiShinsei.RenrakuAddress2;
            this.RenrakuAddress1Kana = denshiShinsei.RenrakuAddress1Kana;
            this.RenrakuAddress2Kana = denshiShinsei.RenrakuAddress2Kana;
            this.RenrakuTel = denshiShinsei.RenrakuTel;
            this.RenrakuFax = denshiShinsei.RenrakuFax;
            this.RenrakuYakushoku = denshiShinsei.RenrakuYakushoku;
            this.RenrakuBumon = denshiShinsei.RenrakuBumon;
            this.RenrakuBumonKana = denshiShinsei.RenrakuBumonKana;
            this.RenrakuMailAddress = denshiShinsei.RenrakuMailAddress;
            // The ID is copied even when the dictionary cannot resolve it, so TeishutusakiId may
            // be set while TeishutusakiName is null.
            this.TeishutusakiId = denshiShinsei.TeishutusakiId;
            // 担当機関コードから機関名を取得できなかったら空
            BEEGovSubmissionDest item = new EGovPensionOfficeDictionary().SearchById(denshiShinsei.TeishutusakiId);
            // SearchById is treated as returning null for an unknown ID; in that case the name is
            // left unset instead of failing.
            if (item != null)
            {
                // The name is joined as prefecture, comma, office name. For example, Pref "A" and
                // Name "B" give "A,B".
                this.TeishutusakiName = item.Pref + "," + item.Name;
            }
        }

        /// <summary>
        /// Builds the record from employment/labour-insurance settings. The third argument is read
        /// only for SendItemType.RodoZokaGaisan and is ignored for every other accepted type.
        /// </summary>
        public BEEGovDenshiShinsei(BEKoyoHokenDenshiShinsei denshiShinsei, SendItemType sendItemType, string kisoChinginShinkokushoSettingTeishutusakiId)
        {
            // Same verbatim copy as the social-insurance constructor, taking values from the
            // employment-insurance settings object instead.
            this.ShinseiSei = denshiShinsei.ShinseiSei;
            this.ShinseiMei = denshiShinsei.ShinseiMei;
            this.ShinseiSeiKana = denshiShinsei.ShinseiSeiKana;
            this.ShinseiMeiKana = denshiShinsei.ShinseiMeiKana;
            this.ShinseiHojinName = denshiShinsei.ShinseiHojinName;
            this.ShinseiHojinKana = denshiShinsei.ShinseiHojinKana;
            this.ShinseiZip = denshiShinsei.ShinseiZip;
            this.ShinseiAddress1 = denshiShinsei.ShinseiAddress1;
            this.ShinseiAddress2 = denshiShinsei.ShinseiAddress2;
            this.ShinseiAddress1Kana = denshiShinsei.ShinseiAddress1Kana;
            this.ShinseiAddress2Kana = denshiShinsei.ShinseiAddress2Kana;
            this.ShinseiTel = denshiShinsei.ShinseiTel;
            this.ShinseiFax = denshiShinsei.ShinseiFax;
            this.ShinseiYakushoku = denshiShinsei.ShinseiYakushoku;
            this.ShinseiBumon = denshiShinsei.ShinseiBumon;
            this.ShinseiBumonKana = denshiShinsei.ShinseiBumonKana;
            this.ShinseiMailAddress = denshiShinsei.ShinseiMailAddress;
            this.RenrakuSei = denshiShinsei.RenrakuSei;
            this.RenrakuMei = denshiShinsei.RenrakuMei;
            this.RenrakuSeiKana = denshiShinsei.RenrakuSeiKana;
            this.RenrakuMeiKana = denshiShinsei.RenrakuMeiKana;
            this.RenrakuHojinName = denshiShinsei.RenrakuHojinName;
            this.RenrakuHojinKana = denshiShinsei.RenrakuHojinKana;
            this.RenrakuZip = denshiShinsei.RenrakuZip;
            this.RenrakuAddress1 = denshiShinsei.RenrakuAddress1;
            this.RenrakuAddress2 = denshiShinsei.RenrakuAddress2;
            this.RenrakuAddress1Kana = denshiShinsei.RenrakuAddress1Kana;
            this.RenrakuAddress2Kana = denshiShinsei.RenrakuAddress2Kana;
            this.RenrakuTel = denshiShinsei.RenrakuTel;
            this.RenrakuFax = denshiShinsei.RenrakuFax;
            this.RenrakuYakushoku = denshiShinsei.RenrakuYakushoku;
            this.RenrakuBumon = denshiShinsei.RenrakuBumon;
            this.RenrakuBumonKana = denshiShinsei.RenrakuBumonKana;
            this.RenrakuMailAddress = denshiShinsei.RenrakuMailAddress;

            // 種類によって処理を分岐する
            EGovSubmissionDestDictionaryBase dic;
            // Only the four types listed here are accepted. Any other value, including every
            // social-insurance type, throws after the contact fields have already been copied, so
            // no object is produced.
            switch (sendItemType)
            {
                case SendItemType.KoyoShutokuTodoke:
                case SendItemType.KoyoSoushitsuTodoke:
                    // Both employment-insurance notifications take their destination from
                    // AnteishoId and look it up in the employment-security office dictionary.
                    this.TeishutusakiId = denshiShinsei.AnteishoId;
                    dic = new EGovEmploymentSecurityOfficeDictionary();
                    break;
                case SendItemType.RodoGaisanKakutei:
                    // The annual labour-insurance declaration takes its destination from
                    // RodokyokuId in the stored settings.
                    this.TeishutusakiId = denshiShinsei.RodokyokuId;
                    dic = new EGovLaborBureauAndInspectionOfficeDictionary();
                    break;
                case SendItemType.RodoZokaGaisan:
                    // The increase declaration does not use an ID from the settings object. It
                    // uses the ID passed in by the caller, yet searches the same dictionary as
                    // RodoGaisanKakutei.
                    this.TeishutusakiId = kisoChinginShinkokushoSettingTeishutusakiId;
                    dic = new EGovLaborBureauAndInspectionOfficeDictionary();
                    break;
                default:
                    throw new TormetoArgumentException("想定外のsendItemTypeが指定されました。");
            }

            // 担当機関コードから機関名を取得できなかったら空
            BEEGovSubmissionDest item = dic.SearchById(this.TeishutusakiId);
            // An unknown ID leaves TeishutusakiName null, as in the other constructor.
            if (item != null)
            {
                // The display format depends on the same SendItemType that chose the dictionary,
                // so these cases must stay aligned with the first switch.
                switch (sendItemType)
                {
                    case SendItemType.KoyoShutokuTodoke:
                    case SendItemType.KoyoSoushitsuTodoke:
                        // Employment-security offices use the same "Pref,Name" form as pension
                        // offices.
                        this.TeishutusakiName = item.Pref + "," + item.Name;
                        break;
                    case SendItemType.RodoGaisanKakutei:
                        // For the annual declaration only the dictionary's Name is used; the
                        // prefecture is not prepended.
                        this.TeishutusakiName = item.Name;
                        break;
                    case SendItemType.RodoZokaGaisan:
                        this.TeishutusakiName = item.Name.Replace("労働局　", "労働局,");
                        break;
                    default:
                        throw new TormetoArgumentException("想定外のsendItemTypeが指定されました。");
                }
            }
        }
    }


    /// <summary>
    /// 公文書情報
    /// </summary>
    public class BEEGovOfficialDocument
    {
        /// <summary>
        /// 到達番号
        /// </summary>
        public string ArriveID { get; set; }
        /// <summary>
        /// 通知実施番号
        /// </summary>
        public string NoticeSubID { get; set; }
        /// <summary>
        /// 文書名
        /// </summary>
        public string DocTitle { get; set; }
        /// <summary>
        /// 許可日
        /// </summary>
        public DateTime AllowedDate { get; set; }
        /// <summary>
        /// DL期限
        /// </summary>
        public DateTime DownloadExpiredDate { get; set; }
        /// <summary>
        /// DL日
        /// </summary>
        public DateTime DownloadDate { get; set; }
        /// <summary>
        /// DL実施／未ダウンロードフラグ
        /// </summary>
        public ExpiredDateFlag ExpiredDateFlag { get; set; }
        /// <summary>
        /// 公文書本体情報取得で取得されるデータ
        /// </summary>
        public byte[] FileData { get; set; }

        #region GetFileの戻り値として使用するプロパティ

        /// <summary>
        /// フォルダ名
        /// </summary>
        public string FolderName { get => string.Format("到達番号{0}", this.ArriveID); }
        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName { get => this.DocTitle + ".zip"; }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="header">公文書ヘッダ情報取得の戻り値</param>
        /// <param name="body">公文書本体情報取得の戻り値</param>
        internal BEEGovOfficialDocument(BEEGovOfficialDocumentHeader header, BEEGovOfficialDocumentBody body)
        {
            // Metadata, dates and the download flag all come from the header, which must be
            // non-null.
            this.ArriveID = header.ArriveID;
            this.NoticeSubID = header.NoticeSubID;
            this.DocTitle = header.DocTitle;
            this.AllowedDate = header.AllowedDate;
            this.DownloadExpiredDate = header.DownloadExpiredDate;
            this.DownloadDate = header.DownloadDate;
            this.ExpiredDateFlag = header.ExpiredDateFlag;
            // The null-conditional operator lets a document be built without a body, leaving
            // FileData null. The header-only data can still be shown, including FolderName ("到達番号"
            // plus ArriveID) and FileName (DocTitle plus ".zip").
            this.FileData = body?.FileData;
        }
    }

    /// <summary>
    /// 公文書本体情報取得のレスポンス
    /// </summary>
    internal class BEEGovOfficialDocumentBody
    {
        /// <summary>
        /// 到達番号
        /// </summary>
        public string ArriveID { get; set; }

        /// <summary>
        /// 通知実施番号
        /// </summary>
        public string NoticeSubID { get; set; }
        /// <summary>
        /// 公文書のバイナリ
        /// </summary>
        public byte[] FileData { get; set; }
    }

    /// <summary>
    /// 公文書ヘッダ情報取得のレスポンス
    /// </summary>
    internal class BEEGovOfficialDocumentHeader
    {
        /// <summary>
        /// 文書名
        /// </summary>
        public string DocTitle { get; set; }
        /// <summary>
        /// 許可日
        /// </summary>
        public DateTime AllowedDate { get; set; }
        /// <summary>
        /// DL期限
        /// </summary>
        public DateTime DownloadExpiredDate { get; set; }
        /// <summary>
        /// DL日
        /// </summary>
        public DateTime DownloadDate { get; set; }
        /// <summary>
        /// DL実施／未ダウンロードフラグ
        /// </summary>
        public ExpiredDateFlag ExpiredDateFlag { get; set; }
        /// <summary>
        /// 到達番号
        /// </summary>
        public string ArriveID { get; set; }
        /// <summary>
        /// 通知実施番号
        /// </summary>
        public string NoticeSubID { get; set; }
    }
}
