/*
 * Shows a modal dialog in which the user enters a document name and picks a file to attach to an
 * electronic filing, and passes both back through FileName and FilePath once every check passes.
 * The constructor validates its enum arguments. It also builds the list of names already in use
 * from the predefined document names plus the caller's names, and fixes the allowed extensions
 * from the send item type and the send type. OnLoad then resizes the form and rewrites the guide
 * text, the name length limits and the file filter from that stored state. ClickOkButton runs
 * ValidateFormItemValues, whose helpers switch on the stored send type and submission target, and
 * keeps the dialog open on any failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Controls;
using TORMETO.Pay.BusinessEntity.Tool;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// Callers should read FileName and FilePath only after the dialog closes through OK. Both stay
    /// null if it is cancelled, because they are set only in ClickOkButton after validation
    /// succeeds.
    /// </summary>
    public class AttachDocumentAddDialog : TormetoDialog
    {
        /// <summary>
        /// クライアント処理情報をあらわすインスタンスを取得します。
        /// </summary>
        private readonly ClientProcessInfo m_ClientInfo;

        /// <summary>
        /// 添付書類の電子申請種類種別を取得します。
        /// </summary>
        private readonly SendItemType m_SendItemType;

        /// <summary>
        /// 電子申請送信種別を取得します。
        /// </summary>
        private readonly DenshiShinseiSendType m_DenshiShinseiSendType;

        /// <summary>
        /// 提出先媒体を取得します。
        /// </summary>
        /// <remarks>
        /// 電子申請送信種別がマイナンバーの場合のみ使用します。
        /// </remarks>
        private readonly TeishutsuModes m_Teishutsusaki;

        /// <summary>
        /// 添付可能な名称を取得します。
        /// </summary>
        private readonly List<string> m_Names;

        /// <summary>
        /// 添付可能なファイル名を取得します。
        /// </summary>
        private readonly List<string> m_FileNames;

        /// <summary>
        /// 添付可能な拡張子（ドットから始まります）を取得します。
        /// </summary>
        private readonly List<string> m_AllowedExtentions;

        /// <summary>
        /// 添付書類の名称を取得または設定します。
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// 添付書類のファイルパスを取得または設定します。
        /// </summary>
        public string FilePath { get; private set; }

        /// <summary>
        /// 添付書類追加ダイアログクラスの新しいインスタンスを生成します。
        /// </summary>
        /// <param name="clientInfo">クライアント処理情報をあらわすインスタンスを表わす<see cref="ClientProcessInfo"/>。</param>
        /// <param name="sendItemType">添付書類の電子申請種類種別を表わす<see cref="SendItemType"/>。</param>
        /// <param name="denshiShinseiSendType">電子申請送信種類を表わす<see cref="DenshiShinseiSendType"/>。</param>
        /// <param name="teishutsusaki">提出先媒体を表わす<see cref="TeishutsuModes"/>。</param>
        /// <param name="names">添付可能な名称一覧を表わす<see cref="List{T}"/>（T=<see cref="String"/>）。</param>
        /// <param name="fileNames">添付可能なファイル名一覧を表わす<see cref="List{T}"/>(T=<see cref="String"/>）。</param>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="clientInfo"/>がnullの場合にスローされます。</para>
        /// <para><paramref name="names"/>がnullの場合にスローされます。</para>
        /// <para><paramref name="fileNames"/>がnullの場合にスローされます。</para>
        /// </exception>
        /// <exception cref="TormetoArgumentException"><paramref name="sendItemType"/>が規定外の値の場合にスローされます。</exception>
        /// <exception cref="TormetoArgumentException"><paramref name="denshiShinseiSendType"/>が規定外の値の場合にスローされます。</exception>
        /// <exception cref="TormetoArgumentException"><paramref name="teishutsusaki"/>が規定外の値の場合にスローされます。</exception>
        public AttachDocumentAddDialog(ClientProcessInfo clientInfo,
            SendItemType sendItemType,
            DenshiShinseiSendType denshiShinseiSendType,
            TeishutsuModes teishutsusaki,
            List<string> names, List<string> fileNames)
            : this()
        {
            // Checks run in this order: clientInfo first, then the three enum values, then the
            // lists. A bad enum value is therefore reported as TormetoArgumentException even when
            // names or fileNames is also null.
            if (clientInfo == null)
                throw new ArgumentNullException("clientInfo");

            // Only these ten send item types are accepted. Each has a case in
            // GetAllowedExtentions, so that method's default branch cannot be reached through this
            // constructor.
            if (!new[]
            {
                SendItemType.ShoyoShiharaiTodoke,
                SendItemType.GetsugakuHenkouTodoke,
                SendItemType.SanteiKisoTodoke,
                SendItemType.KoyoShutokuTodoke,
                SendItemType.KoyoSoushitsuTodoke,
                SendItemType.ShahoShutokuTodoke,
                SendItemType.ShahoSoushitsuTodoke,
                SendItemType.Shaho70TotatsuTodoke,
                SendItemType.RodoGaisanKakutei,
                SendItemType.RodoZokaGaisan
            }.Contains(sendItemType))
                throw new TormetoArgumentException("想定外のsendItemTypeが指定されました。");

            // Only EGov and Myna pass. This is why the default branches of the later switches on
            // m_DenshiShinseiSendType cannot be reached from a constructed dialog.
            if (!new[]
            {
                DenshiShinseiSendType.EGov,
                DenshiShinseiSendType.Myna
            }.Contains(denshiShinseiSendType))
                throw new TormetoArgumentException("想定外のdenshiShinseiSendTypeが指定されました。");

            // The submission target is validated even for EGov, although neither GetNames nor
            // IsNameDuplicate reads it on the EGov path.
            if (!new[]
            {
                TeishutsuModes.Shaho,
                TeishutsuModes.Kenpo,
                TeishutsuModes.Kikin
            }.Contains(teishutsusaki))
                throw new TormetoArgumentException("想定外のteishutsusakiが指定されました。");

            if (names == null)
                throw new ArgumentNullException("names");

            if (fileNames == null)
                throw new ArgumentNullException("fileNames");

            // m_FileNames keeps the caller's list object itself, while m_Names is a new list built
            // by GetNames.
            m_ClientInfo = clientInfo;
            m_SendItemType = sendItemType;
            m_DenshiShinseiSendType = denshiShinseiSendType;
            m_Teishutsusaki = teishutsusaki;
            // The names already in use are the predefined document names for the procedure,
            // followed by the caller's names. IsNameDuplicate refuses a name that clashes with
            // either group.
            m_Names = GetNames(sendItemType, denshiShinseiSendType, teishutsusaki, names);
            m_FileNames = fileNames;
            // Extensions are stored upper-case with a leading dot. OnLoad strips or prefixes that
            // dot, and ValidateExtension compares against it.
            m_AllowedExtentions = GetAllowedExtentions(sendItemType, denshiShinseiSendType);
        }
        
        /// <summary>
        /// 添付書類追加ダイアログクラスの新しいインスタンスを生成します。
        /// </summary>
        private AttachDocumentAddDialog()
            : base()
        {
            // The public constructor chains here, so the controls exist before the readonly fields
            // are assigned and before OnLoad reads them.
            InitializeComponent();
        }

        /// <summary>
        /// EGov, and Myna for employment procedures or for the Shaho target, use the full E-Gov
        /// name list for the procedure. Myna with the Kenpo target uses only the single CSV
        /// document name. In every branch the predefined names come first and the caller's names
        /// follow, in a new list built by ToList.
        /// </summary>
        private static List<string> GetNames(SendItemType sendItemType, DenshiShinseiSendType denshiShinseiSendType, TeishutsuModes teishutsusaki, List<string> names)
        {
            switch (denshiShinseiSendType)
            {
                case DenshiShinseiSendType.EGov:
                    return EGovDocumentName.GetList(sendItemType).Concat(names).ToList();

                case DenshiShinseiSendType.Myna:
                    if (DenshiShinseiSendTool.IsKoyoProcedure(sendItemType))
                        return EGovDocumentName.GetList(sendItemType).Concat(names).ToList();

                    switch (teishutsusaki)
                    {
                        case TeishutsuModes.Shaho:
                            return EGovDocumentName.GetList(sendItemType).Concat(names).ToList();

                        case TeishutsuModes.Kenpo:
                            return new List<string> { MynaDocumentName.GetForCsv(sendItemType) }.Concat(names).ToList();

                        default:
                            throw new TormetoArgumentException("想定外のteishutsusakiが指定されました。");
                    }

                default:
                    throw new TormetoArgumentException("想定外のdenshiShinseiSendTypeが指定されました。");
            }
        }

        /// <summary>
        /// Shaho procedures allow JPG and PDF, and labour insurance procedures allow only PDF.
        /// Employment procedures allow Word, Excel and PDF through EGov but only PDF through Myna;
        /// for example, KoyoShutokuTodoke with Myna gives [".PDF"].
        /// </summary>
        private static List<string> GetAllowedExtentions(SendItemType sendItemType, DenshiShinseiSendType denshiShinseiSendType)
        {
            switch (sendItemType)
            {
                case SendItemType.ShoyoShiharaiTodoke:
                case SendItemType.GetsugakuHenkouTodoke:
                case SendItemType.SanteiKisoTodoke:
                case SendItemType.ShahoShutokuTodoke:
                case SendItemType.ShahoSoushitsuTodoke:
                case SendItemType.Shaho70TotatsuTodoke:
                    return new List<string> { ".JPG", ".PDF" };

                case SendItemType.KoyoShutokuTodoke:
                case SendItemType.KoyoSoushitsuTodoke:
                    switch (denshiShinseiSendType)
                    {
                        case DenshiShinseiSendType.EGov:
                            return new List<string> { ".DOC", ".XLS", ".XLSX", ".PDF" };

                        case DenshiShinseiSendType.Myna:
                            return new List<string> { ".PDF" };

                        default:
                            throw new TormetoArgumentException("想定外のdenshiShinseiSendTypeが指定されました。");
                    }

                case SendItemType.RodoGaisanKakutei:
                case SendItemType.RodoZokaGaisan:
                    return new List<string> { ".PDF" };

                case SendItemType.None:
                default:
                    throw new TormetoArgumentException("想定外のsendItemTypeが指定されました。");
            }
        }
        
        /// <summary>
        /// ダイアログを開いた時に生じるイベントを処理します。
        /// </summary>
        /// <param name="e">(未使用)イベントデータを格納している<see cref="EventArgs"/>。</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The height changes by FlowLayoutTenpu.Bottom + GuideMain.Top - ButtonCancel.Top.
            // With the designer values, 101 + 12 - 113 = 0, so the form changes size only when the
            // auto-sized panel ends up taller or shorter than its design size.
            Height = FlowLayoutTenpu.Bottom + GuideMain.Top + Height - ButtonCancel.Top;

            // The 80-character limit is set before the Myna block. When the send type is also
            // Myna, the 50-character limit set there replaces it.
            if (m_SendItemType == SendItemType.Shaho70TotatsuTodoke)
            {
                TextName.LimitLength = 0; // 自動計算無し
                TextName.MaxLength = 80; // [フル電子］ 申請書等のファイル名（パスを含みません）は80文字以内にする必要があります。
            }

            // Substring(1) drops the leading dot of each extension. For example, [".JPG", ".PDF"]
            // gives 拡張子が「JPG」「PDF」のファイルのみ指定可能です。, replacing the designer's fixed text.
            GuideMain.Text =
                "添付書類の名称を入力し、添付書類ファイルを指定してください。" + Environment.NewLine
                + "拡張子が" + string.Concat(m_AllowedExtentions.Select(allowedExtension => "「" + allowedExtension.Substring(1) + "」")) + "のファイルのみ指定可能です。";

            if (m_DenshiShinseiSendType == DenshiShinseiSendType.Myna)
            {
                TextName.LimitLength = 0; // 自動計算無し
                TextName.MaxLength = 50; // [マイナンバー］提出ファイルの情報(ヘッダー部6.3:行要素部要素No2.書類名）は、50文字内で入力して下さい
                // This temporary text box, with the same MaxLength and half-width kana allowed, is
                // built only to get its standard status message for TextName. The using block
                // disposes it right after.
                using (var tmp = new TormetoTextBox { MaxLength = TextName.MaxLength, AllowTextFlags = AllowTextFlags.HalfWidthKana })
                {
                    InitializeStatusMessage(TextName, tmp.GetStandardMessage());
                }
            }

            // For [".JPG", ".PDF"] the filter becomes 添付書類(*.JPG,*.PDF)|*.JPG;*.PDF. Commas appear
            // in the display part and semicolons separate the patterns the open-file dialog
            // matches.
            List<string> fileNameExtentions = m_AllowedExtentions.Select(allowedExtension => "*" + allowedExtension).ToList();
            PathSetFile.Filter = "添付書類(" + string.Join(",", fileNameExtentions) + ")|" + string.Join(";", fileNameExtentions);
        }

        /// <summary>
        /// [OK] ボタンの [クリック] イベントを処理します。
        /// </summary>
        protected override void ClickOkButton()
        {
            // base.ClickOkButton runs first. Setting DialogResult back to None on failure keeps
            // the modal dialog open so the user can correct the input.
            base.ClickOkButton();
            
            //Validate処理を行います。
            if (!ValidateFormItemValues())
            {
                DialogResult = DialogResult.None;
                return;
            }

            // FileName receives the document name typed by the user, not the name of the chosen
            // file. FilePath receives the full path.
            FileName = TextName.Text;
            FilePath = PathSetFile.PathText;
        }

        /// <summary>
        /// Checks stop at the first failure: each shows one message with the client caption, moves
        /// focus to the control at fault and returns false. The order is required input, file
        /// existence, the path control's own check, duplicates, extension, and then the Myna file
        /// name length.
        /// </summary>
        private bool ValidateFormItemValues()
        {
            // For Myna the name in TextName is rewritten before any check. It is converted to
            // full-width, then through ConvertValueForMyna, then cut by GetStartSubString with
            // MaxLength * 2, which is 100 for the 50 set in OnLoad. The checks below and FileName
            // all use this rewritten text.
            if (m_DenshiShinseiSendType == DenshiShinseiSendType.Myna)
            {
                TextName.Text = StringTool.GetStartSubString(TORMETO.Pay.BusinessEntity.Shain.FdDataConverter.ConvertValueForMyna(DenshiShinseiDataConverter.ToZenkaku(TextName.Text, null)), TextName.MaxLength * 2); // 切りのいい文字で切る
            }

            string name = TextName.Text;
            string filePath = PathSetFile.PathText;
            bool isNameInputed = IsNameInputed(name);
            bool isFilePathInputed = IsFilePathInputed(filePath);
            // IsNameInputed and IsFilePathInputed also fail on disallowed characters, so one
            // message covers both missing and invalid input. When both fail, a combined message is
            // shown and focus goes to the name.
            if (!isNameInputed && !isFilePathInputed)
            {
                TormetoMessageBox.ShowExclamation(this, ExclamationMessage.GetNotInputItem("書類名とファイル名"), m_ClientInfo.Caption);
                TextName.Focus();
                return false;
            }

            if (!isNameInputed)
            {
                TormetoMessageBox.ShowExclamation(this, ExclamationMessage.GetNotInputItem("書類名"), m_ClientInfo.Caption);
                TextName.Focus();
                return false;
            }

            if (!isFilePathInputed)
            {
                TormetoMessageBox.ShowExclamation(this, ExclamationMessage.GetNotInputItem("ファイル名"), m_ClientInfo.Caption);
                PathSetFile.Focus();
                return false;
            }

            // The file must still exist when OK is pressed. CheckPath then applies the path
            // control's own rules, and its error message is shown as returned.
            if (!System.IO.File.Exists(filePath))
            {
                TormetoMessageBox.ShowExclamation(this, "添付書類のファイルが存在しません。", m_ClientInfo.Caption);
                PathSetFile.Focus();
                return false;
            }

            BusinessResult result = PathSetFile.CheckPath();
            if (result.Status != BusinessStatus.Success)
            {
                TormetoMessageBox.ShowExclamation(this, result.ErrorMessage, m_ClientInfo.Caption);
                PathSetFile.Focus();
                return false;
            }

            // Duplicate file names are judged on the file name part only, so the same file name in
            // a different folder still counts as a duplicate.
            bool isNameDuplicate = IsNameDuplicate(name);
            string fileName = System.IO.Path.GetFileName(filePath);
            bool isFileNameDuplicate = IsFileNameDuplicate(System.IO.Path.GetFileName(filePath));
            // When the name and the file name are both duplicates, their two messages are joined
            // with a line break into one box.
            if (isNameDuplicate && isFileNameDuplicate)
            {
                TormetoMessageBox.ShowExclamation(this, ExclamationMessage.GetItemDuplicate("書類名", name) + Environment.NewLine + ExclamationMessage.GetItemDuplicate("ファイル名", fileName), m_ClientInfo.Caption);
                TextName.Focus();
                return false;
            }

            if (isNameDuplicate)
            {
                TormetoMessageBox.ShowExclamation(this, ExclamationMessage.GetItemDuplicate("書類名", name), m_ClientInfo.Caption);
                TextName.Focus();
                return false;
            }

            if (isFileNameDuplicate)
            {
                TormetoMessageBox.ShowExclamation(this, ExclamationMessage.GetItemDuplicate("ファイル名", fileName), m_ClientInfo.Caption);
                PathSetFile.Focus();
                return false;
            }

            // The extension is checked after the duplicates, so a duplicated file with a wrong
            // extension reports the duplicate first.
            if (!ValidateExtension(filePath))
            {
                TormetoMessageBox.ShowExclamation(this, ExclamationMessage.GetIncorrectTenpuExtension(m_AllowedExtentions), m_ClientInfo.Caption);
                PathSetFile.Focus();
                return false;
            }

            // For Myna the file name without its folder may have at most 45 characters; a
            // 46-character name fails here.
            if (m_DenshiShinseiSendType == DenshiShinseiSendType.Myna)
            {
                int limitLength = 45;
                if (fileName.Length > limitLength)
                {
                    TormetoMessageBox.ShowExclamation(this, ExclamationMessage.GetFileNameLengthOver(limitLength), m_ClientInfo.Caption);
                    PathSetFile.Focus();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 名称が入力されているかどうかを判定します。
        /// </summary>
        /// <param name="name">名称。</param>
        /// <returns>
        /// <para>入力されている場合は true。</para>
        /// <para>入力されていない場合は false。</para>
        /// </returns>
        private bool IsNameInputed(string name)
        {
            // Null or empty is treated as not entered before the send-type-specific character
            // check runs.
            if (string.IsNullOrEmpty(name))
                return false;

            var isValids = new List<string>();
            // EGov uses CheckData, and Myna uses the UTF-8 checker, whose list is passed by ref;
            // only the boolean result is used here. The default branch cannot be reached, because
            // the constructor accepts only these two send types.
            switch (m_DenshiShinseiSendType)
            {
                case DenshiShinseiSendType.EGov:
                    return DenshiShinseiDataChecker.CheckData(name, true, true);

                case DenshiShinseiSendType.Myna:
                    return DenshiShinseiDataChecker.CheckDataUtf8(name, ref isValids);

                default:
                    throw new InvalidOperationException("m_DenshiShinseiSendType");
            }
        }

        /// <summary>
        /// ファイルパスが入力されているかどうかを判定します。
        /// </summary>
        /// <param name="filePath">ファイルパス。</param>
        /// <returns>
        /// <para>入力されている場合は true。</para>
        /// <para>入力されていない場合は false。</para>
        /// </returns>
        private bool IsFilePathInputed(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return false;

            // Only the file name part of the path is checked for allowed characters, using the
            // E-Gov or Myna rules by send type. Folder names are not checked here.
            string fileName = System.IO.Path.GetFileName(filePath);
            switch (m_DenshiShinseiSendType)
            {
                case DenshiShinseiSendType.EGov:
                    return DenshiShinseiDataChecker.CheckFileName(fileName);

                case DenshiShinseiSendType.Myna:
                    return DenshiShinseiDataChecker.CheckFileNameMyna(fileName);

                default:
                    throw new InvalidOperationException("m_DenshiShinseiSendType");
            }
        }

        /// <summary>
        /// 入力された名称が既存添付書類の名称と重複するかどうかを判定します。
        /// </summary>
        /// <param name="name">名称。</param>
        /// <returns>
        /// <para>重複する場合は true。</para>
        /// <para>重複しない場合は false。</para>
        /// </returns>
        private bool IsNameDuplicate(string name)
        {
            // A name counts as a duplicate if it equals an existing name, if GetConfigInfo maps it
            // to an existing name, or if GetConfigInfo maps an existing name to it. So a typed
            // name is refused when any existing entry maps to it, even if the texts differ.
            switch (m_DenshiShinseiSendType)
            {
                case DenshiShinseiSendType.EGov:
                    return m_Names.Exists(target => (target == name
                        || target == EGovDocumentName.GetConfigInfo(name)
                        || EGovDocumentName.GetConfigInfo(target) == name));

                case DenshiShinseiSendType.Myna:
                    if (DenshiShinseiSendTool.IsShahoProcedure(m_SendItemType))
                    {
                        switch (m_Teishutsusaki)
                        {
                            case TeishutsuModes.Shaho:
                                return m_Names.Exists(target => (target == name
                                    || target == EGovDocumentName.GetConfigInfo(name)
                                    || EGovDocumentName.GetConfigInfo(target) == name));

                            // The Kenpo target compares exact text only, matching the single CSV
                            // name that GetNames placed at the head of m_Names.
                            case TeishutsuModes.Kenpo:
                                return m_Names.Exists(target => target == name);

                            default :
                                throw new InvalidOperationException("想定外のm_Teishutsusakiが指定されました。");
                        }
                    }

                    // Employment procedures use the same two-way GetConfigInfo match as EGov. A
                    // Myna procedure that is neither Shaho nor employment reaches the throw below.
                    if (DenshiShinseiSendTool.IsKoyoProcedure(m_SendItemType))
                    {
                        return m_Names.Exists(target => (target == name
                            || target == EGovDocumentName.GetConfigInfo(name) 
                            || EGovDocumentName.GetConfigInfo(target) == name));
                    }

                    throw new InvalidOperationException("想定外のm_SendItemTypeが指定されました。");

                default:
                    throw new InvalidOperationException("想定外のm_DenshiShinseiSendTypeが指定されました。");
            }
        }

        /// <summary>
        /// 入力されたファイル名が既存添付書類のファイル名と重複するかどうかを判定します。
        /// </summary>
        /// <param name="fileName">ファイル名。</param>
        /// <returns>
        /// <para>重複する場合は true。</para>
        /// <para>重複しない場合は false。</para>
        /// </returns>
        private bool IsFileNameDuplicate(string fileName)
        {
            // The comparison goes through StringTool.Equals with the default DatabaseCollationType
            // rather than ==. It is made against each file name in the caller's list.
            return m_FileNames.Exists(target => StringTool.Equals(target, fileName, default(DatabaseCollationType)));
        }

        /// <summary>
        /// 入力された添付書類ファイルの拡張子が正しいかどうかを判定します。
        /// </summary>
        /// <param name="filePath">添付書類ファイルのパス。</param>
        /// <returns>
        /// <para>正しい場合は true。</para>
        /// <para>正しくない場合は false。</para>
        /// </returns>
        private bool ValidateExtension(string filePath)
        {
            // Path.GetExtension returns the extension with its dot, for example ".pdf" for
            // "a.pdf", matching the stored dotted forms. A path with no extension gives an empty
            // string.
            string extension = System.IO.Path.GetExtension(filePath);
            return m_AllowedExtentions.Any(allowedExtension => StringTool.Equals(extension, allowedExtension, default(DatabaseCollationType)));
        }
        
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private IContainer components;

        /// <summary>
        ///  使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、それ以外の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose call, not from a finalizer;
            // base.Dispose handles the rest of the form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.GuideMain = new TORMETO.Controls.TormetoGuideLabel();
            this.FlowLayoutTenpu = new TORMETO.Controls.TormetoFlowLayoutPanel();
            this.TextName = new TORMETO.Controls.TormetoLabeledTextBox();
            this.PathSetFile = new TORMETO.Controls.TormetoPathSet();
            this.FlowLayoutTenpu.SuspendLayout();
            this.SuspendLayout();
            // 
            // ButtonOK
            // 
            this.ButtonOK.Location = new System.Drawing.Point(432, 113);
            this.ButtonOK.Text = "OK(F5)";
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.Location = new System.Drawing.Point(510, 113);
            // 
            // ButtonHelp
            // 
            this.ButtonHelp.Location = new System.Drawing.Point(510, 113);
            // 
            // GuideMain
            // 
            this.GuideMain.BackColor = System.Drawing.Color.Transparent;
            this.GuideMain.ForeColor = System.Drawing.Color.Black;
            this.GuideMain.Location = new System.Drawing.Point(12, 12);
            this.GuideMain.MaxLine = 2;
            this.GuideMain.MaxTextLength = 80;
            this.GuideMain.Name = "GuideMain";
            this.GuideMain.Size = new System.Drawing.Size(505, 32);
            this.GuideMain.TabIndex = 0;
            this.GuideMain.Text = "添付書類の名称を入力し、添付書類ファイルを指定してください。\r\n拡張子が「JPG」「PDF」のファイルの" +
    "み指定可能です。\r\n\r\n\r\n\r\n";
            // 
            // FlowLayoutTenpu
            // 
            this.FlowLayoutTenpu.AutoSize = true;
            this.FlowLayoutTenpu.Controls.Add(this.TextName);
            this.FlowLayoutTenpu.Controls.Add(this.PathSetFile);
            this.FlowLayoutTenpu.Location = new System.Drawing.Point(12, 62);
            this.FlowLayoutTenpu.Margin = new System.Windows.Forms.Padding(0, 18, 0, 0);
            this.FlowLayoutTenpu.Name = "FlowLayoutTenpu";
            this.FlowLayoutTenpu.Size = new System.Drawing.Size(570, 39);
            this.FlowLayoutTenpu.TabIndex = 1;
            // 
            // TextName
            // 
            this.TextName.ClientProcess = null;
            this.FlowLayoutTenpu.SetFlowBreak(this.TextName, true);
            this.TextName.ImeMode = System.Windows.Forms.ImeMode.Hiragana;
            this.TextName.LabelText = "書類名(&N)";
            this.TextName.LimitLength = 100;
            this.TextName.Location = new System.Drawing.Point(0, 0);
            this.TextName.MaxLabelLength = 18;
            this.TextName.MaxTextLength = 74;
            this.TextName.Name = "TextName";
            this.TextName.Size = new System.Drawing.Size(552, 20);
            this.TextName.TabIndex = 0;
            // 
            // PathSetFile
            // 
            this.PathSetFile.ClientProcess = null;
            this.PathSetFile.Filter = "添付書類(*.JPG,*.PDF)|*.JPG;*.PDF";
            this.FlowLayoutTenpu.SetFlowBreak(this.PathSetFile, true);
            this.PathSetFile.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.PathSetFile.InitialDirectory = null;
            this.PathSetFile.InitialFileName = null;
            this.PathSetFile.Location = new System.Drawing.Point(0, 19);
            this.PathSetFile.MaxLabelLength = 18;
            this.PathSetFile.MaxPathLength = 74;
            this.PathSetFile.Name = "PathSetFile";
            this.PathSetFile.PathInputMode = TORMETO.Controls.PathInputMode.OpenFile;
            this.PathSetFile.Size = new System.Drawing.Size(570, 20);
            this.PathSetFile.TabIndex = 1;
            this.PathSetFile.Text = "ファイルパス(&F)";
            // 
            // AttachDocumentAddDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(594, 169);
            this.Controls.Add(this.FlowLayoutTenpu);
            this.Controls.Add(this.GuideMain);
            this.HelpVisible = false;
            this.Name = "TenpuAddDialog";
            this.OkText = "OK";
            this.Text = "添付書類追加";
            this.Controls.SetChildIndex(this.ButtonOK, 0);
            this.Controls.SetChildIndex(this.ButtonCancel, 0);
            this.Controls.SetChildIndex(this.ButtonHelp, 0);
            this.Controls.SetChildIndex(this.GuideMain, 0);
            this.Controls.SetChildIndex(this.FlowLayoutTenpu, 0);
            this.FlowLayoutTenpu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// These controls are created in InitializeComponent. OnLoad replaces the designer's guide
        /// text, the file filter and, for Myna or Shaho70TotatsuTodoke, the name length limits.
        /// </summary>
        private TORMETO.Controls.TormetoGuideLabel GuideMain;
        private TORMETO.Controls.TormetoFlowLayoutPanel FlowLayoutTenpu;
        private TORMETO.Controls.TormetoLabeledTextBox TextName;
        private TORMETO.Controls.TormetoPathSet PathSetFile;

        /// <summary>
        /// Builds the warning texts that ValidateFormItemValues shows in exclamation message boxes.
        /// </summary>
        private static class ExclamationMessage
        {
            public const string NotExistTenpu = "添付書類のファイルが存在しません。";

            /// <summary>
            /// Joins the dotted extensions with か; for example, [".JPG", ".PDF"] gives .JPGか.PDF.
            /// Unlike the guide text, this message keeps the dots.
            /// </summary>
            public static string GetIncorrectTenpuExtension(List<string> allowedExtentions)
            {
                return ("添付書類のファイルの拡張子は" + string.Join("か", allowedExtentions) + "である必要があります。");
            }

            /// <summary>
            /// Used both for empty input and for disallowed characters, because the input checks
            /// return one result for both.
            /// </summary>
            public static string GetNotInputItem(string itemName)
            {
                return itemName + "が未指定、または、使用できない文字が含まれています。";
            }

            /// <summary>
            /// For example, ("書類名", "診断書") gives 書類名 [診断書] は重複するため、使用できません。
            /// </summary>
            public static string GetItemDuplicate(string itemName, string duplicateValue)
            {
                return itemName + " [" + duplicateValue + "] は重複するため、使用できません。";
            }

            /// <summary>
            /// Called with 45 for the Myna file name limit; the number is inserted at {0}.
            /// </summary>
            public static string GetFileNameLengthOver(int limitLength)
            {
                return string.Format("添付書類のファイル名（パスは含みません）は{0}文字以内である必要があります。", limitLength);
            }
        }
    }
}
