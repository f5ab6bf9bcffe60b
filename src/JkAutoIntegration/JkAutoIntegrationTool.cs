/*
 * Helpers for the automatic integration between the Pay side and the Jk side. The class runs a Pay
 * call and a Jk call side by side and pairs their results. It turns failed or blocked results into
 * message boxes, some of them Yes/No boxes linked to help. It builds the text that lists data
 * blocking a deletion, or data that a deletion would also affect. It maps integration master types
 * to display names, and matches department records to org records level by level. The only shared
 * state is a set of constant and readonly strings, which many message methods append as their
 * closing sentence.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClCommon;
using TORMETO.Pay.ClientProxy;
using TORMETO.UITools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    ///     自動連動ツールです。
    /// </summary>
    public static class JkAutoIntegrationTool
    {
        /// <summary>
        /// These three closing sentences are reused by many messages. RunSyncMessage ends OK-only
        /// boxes that tell the user to sync. RunSyncQuestionMessage ends Yes/No boxes that ask
        /// whether to sync now.
        /// </summary>
        private const string RunSyncMessage = "データを同期させてください。";
        private const string RunSyncQuestionMessage = "今すぐデータを同期しますか？";
        /// <summary>
        /// Only ShowDifferentPairMessageBox appends this text. That box offers no choice and points
        /// the user to running the setup instead.
        /// </summary>
        private const string RunInteglationSetUp = "自動連動セットアップを実行してください。";

        /// <summary>
        /// This is the closing Yes/No question for the staff pairing messages.
        /// ShowDifferentPairMessageBoxForStaff and ShowDifferentPairMessageBoxForStaffBatchInput
        /// use it.
        /// </summary>
        private const string RunStaffConnectionQuestionMessage = "今すぐ社員の関連付けを行いますか？";

        #region ExecuteAsync

        /// <summary>
        /// Runs both delegates on the thread pool, so their bodies run off the calling thread and
        /// must not touch UI controls. The method blocks until both results are read. If a delegate
        /// throws, reading Result throws AggregateException. Because Pay is read first, a Pay
        /// failure surfaces even when Jk succeeded, and the Jk result is then discarded.
        /// </summary>
        public static BIPayJkAutoIntegrationResult<Pay, Jk> ExecuteAsync<Pay, Jk>(Func<Pay> payFunc,
            Func<Jk> jkFunc)
            where Pay : BusinessResult
            where Jk : BusinessResult
        {
            // Both tasks are started before either Result is read, so the two calls overlap
            // instead of running one after the other.
            System.Threading.Tasks.Task<Pay> payTask = System.Threading.Tasks.Task.Run(() =>
            {
                return payFunc();
            });

            System.Threading.Tasks.Task<Jk> jkTask = System.Threading.Tasks.Task.Run(() =>
            {
                return jkFunc();
            });

            // Reads the Pay result first, then the Jk result. The two results are handed to
            // BIPayJkAutoIntegrationResult in that order.
            return new BIPayJkAutoIntegrationResult<Pay, Jk>(payTask.Result,
                jkTask.Result);
        }

        /// <summary>
        /// This is the UI overload. It wraps the blocking overload in
        /// PayDelayWaitDialogScope.Execute, passing the owner, the wait message and 2000, and
        /// returns whatever that call returns.
        /// </summary>
        public static BIPayJkAutoIntegrationResult<Pay, Jk> ExecuteAsync<Pay, Jk>(Func<Pay> payFunc,
            Func<Jk> jkFunc, Form owner,
            string waitMessage)
            where Pay : BusinessResult
            where Jk : BusinessResult
        {
            // A null owner raises TormetoArgumentException before either delegate runs.
            if (owner == null)
            {
                throw new TormetoArgumentException(@"ウェイトダイアログのオーナーウィンドウを指定してください。");
            }

            return PayDelayWaitDialogScope.Execute(() =>
            {
                return ExecuteAsync<Pay, Jk>(payFunc, jkFunc);
            }, owner, waitMessage, 2000);
        }

        #endregion ExecuteAsync

        #region 各種判定メソッド

        /// <summary>
        ///     指定した在社情報自動連動の種類が、社員情報自動連動のマスターを対象とするかどうか。
        /// </summary>
        /// <param name="masterType">自動連動マスター種類</param>
        /// <returns>社員マスターから選ばれている場合は true、 部門または役職の場合は false。</returns>
        public static bool IsStaffMasterType(JPIntegrationMasterType masterType)
        {
            // The answer depends only on membership in
            // BEShainInformation.StaffJPIntegrationMasterTypes. Any type outside that set returns
            // false.
            return BEShainInformation.StaffJPIntegrationMasterTypes.Contains(masterType);
        }

        #endregion 各種判定メソッド

        #region エラー表示

        /// <summary>
        /// Classifies a Jk result. Success maps to None. A non-success result whose constraint code
        /// is "614" maps to ExclusiveProcess. Any other non-success result maps to Other. A null
        /// argument throws ArgumentNullException.
        /// </summary>
        public static JkResultFailureType GetJkFailureType(BusinessResult jkResult)
        {
            if (jkResult == null)
            {
                throw new ArgumentNullException(nameof(jkResult), @"'jkResult' が null です。");
            }

            if (jkResult.Status == BusinessStatus.Success)
            {
                return JkResultFailureType.None;
            }

            // Only ErrorCodeInfo.ConstraintCode is inspected, using ordinal string equality
            // against "614".
            if (jkResult.ErrorCodeInfo.ConstraintCode == "614")
            {
                return JkResultFailureType.ExclusiveProcess;
            }

            return JkResultFailureType.Other;
        }

        /// <summary>
        ///     エラーメッセージボックスを表示します。
        /// </summary>
        /// <param name="owner">エラーメッセージボックスのオーナーを表す <see cref="IWin32Window"/></param>
        /// <param name="result">エラーの情報を保持している <see cref="BusinessResult" /></param>
        /// <param name="caption">エラーメッセージボックスのキャプション</param>
        public static void ShowExclamation(IWin32Window owner, BusinessResult result,
            string caption)
        {
            // A successful result shows nothing. Every other status falls through to one of the
            // boxes below.
            if (result.Status == BusinessStatus.Success)
            {
                return;
            }

            // A result that carries an ErrorCode goes to TormetoBusinessErrorBox, which is given
            // the whole result. A result without a code shows its ErrorMessage text as a plain
            // exclamation.
            if (!string.IsNullOrEmpty(result.ErrorCode))
            {
                TormetoBusinessErrorBox.Show(owner, result, caption);
            }
            else
            {
                // Only a JKAutIntegrationResultBase can ask for the help-linked box, through its
                // IsHelpLinkMessageBox flag. Every other code-less result gets the plain box.
                var jkResult = result as JKAutIntegrationResultBase;
                if (jkResult != null && jkResult.IsHelpLinkMessageBox)
                {
                    ShowHelpLinkExclamationMessageBox(owner, jkResult.ErrorMessage, caption);
                    return;
                }
                TormetoMessageBox.ShowExclamation(owner, result.ErrorMessage, caption);
            }
        }

        /// <summary>
        /// Every help-linked box in this class uses the same intro line, link title and help topic.
        /// The topic is written out here, in ShowHelpLinkYesNoExclamationMessageBox and in
        /// ShowDifferentPairMessageBoxForStaff, so a change must be made in all three.
        /// </summary>
        private static void ShowHelpLinkExclamationMessageBox(IWin32Window owner,
            string message, string caption)
        {
            PayHelpLinkedMessageBox.ShowExclamation(owner, message,
            "ヘルプについては下記のリンク先を参照してください。",
            "連動データを同期する場合",
            "z_JinKyu/Jinkyu_SOSA.htm#3",
            caption);
        }

        /// <summary>
        /// Yes/No version of the help-linked box. Yes is the default button. The method returns
        /// true only when the user picks Yes.
        /// </summary>
        private static bool ShowHelpLinkYesNoExclamationMessageBox(IWin32Window owner,
            string message, string caption)
        {
            return PayHelpLinkedMessageBox.Show(owner,
                message,
                "ヘルプについては下記のリンク先を参照してください。",
                "連動データを同期する場合",
                "z_JinKyu/Jinkyu_SOSA.htm#3",
                caption, MessageBoxButtons.YesNo,
                MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) ==
                DialogResult.Yes;
        }

        /// <summary>
        ///     エラーメッセージボックスを表示します。
        /// </summary>
        /// <param name="owner">エラーメッセージボックスのオーナーを表す <see cref="IWin32Window"/></param>
        /// <param name="result">エラーの情報を保持している <see cref="BusinessResult" /></param>
        /// <param name="caption">エラーメッセージボックスのキャプション</param>
        public static void ShowBusinessErrorBox<Pay, Jk>(IWin32Window owner,
            BIPayJkAutoIntegrationResult<Pay, Jk> result, string caption)
            where Pay : BusinessResult
            where Jk : BusinessResult
        {
            // Passing null makes the four-argument overload fall back to its default Pay display,
            // which is ShowExclamation.
            ShowBusinessErrorBox(owner, result, caption, null);
        }

        /// <summary>
        /// Shows up to two boxes in a row: first the Pay error through showPayMessageBox, then the
        /// Jk error. The Jk box is skipped when both error codes end in the same three characters
        /// and those are "002" or "003". For example, codes ending "…002" on both sides show only
        /// the Pay box. That early return happens whatever the Pay status is.
        /// </summary>
        public static void ShowBusinessErrorBox<Pay, Jk>(IWin32Window owner,
            BIPayJkAutoIntegrationResult<Pay, Jk> result, string caption,
            Action<IWin32Window, Pay, string> showPayMessageBox)
            where Pay : BusinessResult
            where Jk : BusinessResult
        {
            // The default handler sends the Pay result through ShowExclamation. That method picks
            // the business error box or the plain box depending on whether an ErrorCode is
            // present.
            if (showPayMessageBox == null)
            {
                showPayMessageBox = (dialogOwner, payResult, dialogCaption) =>
                {
                    ShowExclamation(dialogOwner, result.PayResult, dialogCaption);
                };
            }

            // The Pay box appears only when the Pay status is exactly Error.
            if (result.PayResult.Status == BusinessStatus.Error)
            {
                showPayMessageBox(owner, result.PayResult, caption);
            }

            // The suffix check runs only when both error codes are non-empty. Each code must then
            // be at least three characters long, because Substring takes the last three
            // characters.
            if (!(string.IsNullOrEmpty(result.PayResult.ErrorCode) || string.IsNullOrEmpty(result.JkResult.ErrorCode)))
            {
                var payErrCde = result.PayResult.ErrorCode.Substring(result.PayResult.ErrorCode.Length - 3, 3);
                var jkErrCde = result.JkResult.ErrorCode.Substring(result.JkResult.ErrorCode.Length - 3, 3);
                if (payErrCde == jkErrCde)
                {
                    if ((payErrCde == "002") || (payErrCde == "003"))
                    {
                        //どちらも対象レコードが見つからない場合は、Pay側の
                        //メッセージのみ表示するようにする。
                        return;
                    }
                }
            }

            // A Jk error with no code goes through ShowExclamation, so it can still get the
            // help-linked box.
            if (result.JkResult.Status == BusinessStatus.Error)
            {
                if (string.IsNullOrEmpty(result.JkResult.ErrorCode))
                {
                    JkAutoIntegrationTool.ShowExclamation(owner, result.JkResult, caption);
                }
                else
                {
                    // Prefixes the Jk message with a line saying the error happened in JkAppName.
                    // This changes result.JkResult.ErrorMessage itself, so the prefix stays on
                    // that object after the box closes.
                    result.JkResult.ErrorMessage = result.JkResult.ErrorMessage.Insert(0,
                        JkAutoIntegrationDefine.JkAppName + "でエラーが発生しました。" + Environment.NewLine);
                    TormetoBusinessErrorBox.Show(owner, result.JkResult, caption);
                }
            }
        }

        /// <summary>
        /// Returns true when the deletion may go ahead. The Pay result holds a single
        /// BEReferredInfo, so it is rebuilt as a one-item list result that the shared check
        /// accepts. After the Pay-side check passes, the Jk side can still block the deletion or
        /// ask for confirmation.
        /// </summary>
        public static bool ShowBusinessErrorBoxWithCheckReferred<Pay, Jk>(IWin32Window owner,
            BIPayJkAutoIntegrationResult<Pay, Jk> result, string caption)
            where Pay : BusinessEntityResult<TORMETO.Pay.BusinessEntity.Master.BEReferredInfo>
            where Jk : BusinessEntityResult<BEReferredInfo>
        {
            // Copies the Pay error code, level, message and inner result unchanged. The single
            // Target is wrapped into a list with one element.
            var mergingResult = new BIPayJkAutoIntegrationResult<BusinessEntityResult<List<TORMETO.Pay.BusinessEntity.Master.BEReferredInfo>>, BusinessEntityResult<BEReferredInfo>>(
                new BusinessEntityResult<List<TORMETO.Pay.BusinessEntity.Master.BEReferredInfo>>
                {
                    ErrorCode = result.PayResult.ErrorCode,
                    ErrorLevel = result.PayResult.ErrorLevel,
                    ErrorMessage = result.PayResult.ErrorMessage,
                    InnerResult = result.PayResult.InnerResult,
                    Target = new List<TORMETO.Pay.BusinessEntity.Master.BEReferredInfo>() { result.PayResult.Target }
                }, result.JkResult);

            // A false result means an error box or a Pay-side list of blocking references was
            // already shown, so the caller must stop.
            if (!ShowBusinessErrorBoxWithCheckReferredCommon(owner, mergingResult, caption))
            {
                return false;
            }

            // On the Jk side this either shows the blocking list and returns false, or asks the
            // user to confirm that referring data will also be deleted.
            return ShowCheckReferredMessageDialog(owner, result.JkResult.Target, caption);
        }

        /// <summary>
        /// Staff version of the method above. The Pay result is already a list. The Jk side only
        /// checks blocking references and never asks the confirmation question.
        /// </summary>
        public static bool ShowBusinessErrorBoxWithCheckReferredForStaff<Pay, Jk>(IWin32Window owner,
            BIPayJkAutoIntegrationResult<Pay, Jk> result, string caption)
            where Pay : BusinessEntityResult<List<TORMETO.Pay.BusinessEntity.Master.BEReferredInfo>>
            where Jk : BusinessEntityResult<BEReferredInfo>
        {
            if (!ShowBusinessErrorBoxWithCheckReferredCommon(owner, result, caption))
            {
                return false;
            }

            return ShowCheckReferredMessageDialogCommon(owner, result.JkResult.Target, caption);
        }

        /// <summary>
        /// Returns false after showing either the combined business error or the list of Pay entity
        /// types that block the deletion. It returns true only when neither case applies.
        /// </summary>
        private static bool ShowBusinessErrorBoxWithCheckReferredCommon<Pay, Jk>(IWin32Window owner,
            BIPayJkAutoIntegrationResult<Pay, Jk> result, string caption)
            where Pay : BusinessEntityResult<List<TORMETO.Pay.BusinessEntity.Master.BEReferredInfo>>
            where Jk : BusinessEntityResult<BEReferredInfo>
        {
            // An error status on the combined result is reported through ShowBusinessErrorBox,
            // which can show both the Pay and the Jk boxes.
            if (result.Status == BusinessStatus.Error)
            {
                ShowBusinessErrorBox(owner, result, caption);
                return false;
            }

            var undeletableReferEntityTypeList = new List<BusinessEntityType>();
            // Exists stops at the first entry that has blocking types, so only that entry's types
            // are collected. For entries A{X} and B{Y}, the list shows X alone.
            if (result.PayResult.Target.Exists(beReferredInfo =>
            {
                if ((beReferredInfo.UndeletableReferEntityType != null)
                    && (beReferredInfo.UndeletableReferEntityType.Count > 0))
                {
                    undeletableReferEntityTypeList.AddRange(beReferredInfo.UndeletableReferEntityType);
                    return true;
                }
                return false;
            }))
            {
                var builder = new StringBuilder();
                builder.AppendLine(JkAutoIntegrationDefine.PayAppName + "の以下のデータで使用されているため削除できません。");
                builder.AppendLine();
                // Distinct drops repeated types. Each type is written on its own line: a
                // full-width space followed by the enum's display text from Tool.GetEnumFieldText.
                undeletableReferEntityTypeList.Distinct().ToList().ForEach(entityType =>
                {
                    builder.AppendLine("　" + Tool.GetEnumFieldText(entityType));
                });
                TormetoMessageBox.ShowExclamation(owner, builder.ToString(), caption);
                return false;
            }

            return true;
        }

        #endregion エラー表示

        /// <summary>
        /// All nine staff-related types map to the single name 社員. Company, org, post and pay item
        /// name each have their own name. Any other type throws NotSupportedException.
        /// </summary>
        public static string GetMasterName(JPIntegrationMasterType masterType)
        {
            string resultTable = string.Empty;
            switch (masterType)
            {
                case JPIntegrationMasterType.Comp:
                    resultTable = "会社基本情報";
                    break;
                case JPIntegrationMasterType.Org:
                    resultTable = "部門";
                    break;
                case JPIntegrationMasterType.Post:
                    resultTable = "役職";
                    break;
                case JPIntegrationMasterType.PayItemName:
                    resultTable = "給与体系";
                    break;
                case JPIntegrationMasterType.Staff:
                case JPIntegrationMasterType.StaffWork:
                case JPIntegrationMasterType.FaceImage:
                case JPIntegrationMasterType.StaffBelong:
                case JPIntegrationMasterType.MapImage:
                case JPIntegrationMasterType.StaffAddress:
                case JPIntegrationMasterType.StaffPay:
                case JPIntegrationMasterType.StaffShaho:
                case JPIntegrationMasterType.StaffFamily:
                    resultTable = "社員";
                    break;
                default:
                    throw new NotSupportedException("想定していない自動連動マスター種類が指定されました。");
            }
            return resultTable;
        }

        /// <summary>
        /// Staff subtypes get finer names; for example, StaffPay maps to 社員-給与データ. Everything else,
        /// including FaceImage and MapImage, falls back to GetMasterName, so those two come out as
        /// 社員, and unsupported types still throw.
        /// </summary>
        public static string GetMasterDataName(JPIntegrationMasterType masterType)
        {
            string resultTable;
            switch (masterType)
            {
                case JPIntegrationMasterType.Staff:
                    resultTable = "社員-基本情報";
                    break;
                case JPIntegrationMasterType.StaffWork:
                    resultTable = "社員-就労情報";
                    break;
                case JPIntegrationMasterType.StaffBelong:
                    resultTable = "社員-所属情報";
                    break;
                case JPIntegrationMasterType.StaffAddress:
                    resultTable = "社員-住所";
                    break;
                case JPIntegrationMasterType.StaffPay:
                    resultTable = "社員-給与データ";
                    break;
                case JPIntegrationMasterType.StaffShaho:
                    resultTable = "社員-社会保険・雇用保険";
                    break;
                case JPIntegrationMasterType.StaffFamily:
                    resultTable = "社員-家族";
                    break;
                default:
                    resultTable = GetMasterName(masterType);
                    break;
            }

            return resultTable;
        }

        /// <summary>
        /// Adds separate names for FaceImage and MapImage on top of GetMasterDataName. All other
        /// types are passed through to that method.
        /// </summary>
        public static string GetEachMasterDataName(JPIntegrationMasterType masterType)
        {
            switch (masterType)
            {
                case JPIntegrationMasterType.FaceImage:
                    return "社員-顔写真";
                case JPIntegrationMasterType.MapImage:
                    return "社員-住所地図";
                default:
                    return GetMasterDataName(masterType);
            }
        }

        /// <summary>
        /// Works in two stages. If the Jk side has any blocking references, those are listed and
        /// the method returns false. Otherwise, if there are non-blocking references, the user is
        /// asked to confirm and the answer is returned. With neither kind of reference the method
        /// returns true.
        /// </summary>
        public static bool ShowCheckReferredMessageDialog(IWin32Window owner, BEReferredInfo referredInfo,
            string caption)
        {
            if (!ShowCheckReferredMessageDialogCommon(owner, referredInfo, caption))
            {
                return false;
            }

            // Each string in the list is parsed by name into ReferEntityType. A string that is not
            // a member name makes Enum.Parse throw.
            Func<string, ReferEntityType> toReferEntityType =
                entityTypeText => (ReferEntityType)Enum.Parse(typeof(ReferEntityType), entityTypeText);

            if ((referredInfo.NotUndeletableReferEntityTypeList != null)
                && (referredInfo.NotUndeletableReferEntityTypeList.Count > 0))
            {
                List<ReferEntityType> referEntityTypeList = referredInfo.NotUndeletableReferEntityTypeList
                    .ConvertAll(entity => toReferEntityType(entity));
                return TormetoMessageBox.ShowQuestion(owner, GetConfirmEraseMessage(referEntityTypeList), caption, false);
            }

            return true;
        }

        /// <summary>
        /// Shows the Jk blocking references as a list and returns false. It returns true when
        /// UndeletableReferEntityTypeList is null or empty.
        /// </summary>
        private static bool ShowCheckReferredMessageDialogCommon(IWin32Window owner, BEReferredInfo referredInfo,
            string caption)
        {
            Func<string, ReferEntityType> toReferEntityType =
                entityTypeText => (ReferEntityType)Enum.Parse(typeof(ReferEntityType), entityTypeText);

            if ((referredInfo.UndeletableReferEntityTypeList != null)
                && (referredInfo.UndeletableReferEntityTypeList.Count > 0))
            {
                var builder = new StringBuilder();
                builder.AppendLine("人事自動連動が有効ですが、" + JkAutoIntegrationDefine.JkAppName
                    + "の以下のデータで使用されているため削除できません。");
                builder.AppendLine();
                referredInfo.UndeletableReferEntityTypeList.ForEach(entityType =>
                {
                    builder.AppendLine(" " + Tool.GetEnumFieldText(toReferEntityType(entityType)));
                });
                TormetoMessageBox.ShowExclamation(owner, builder.ToString(), caption);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the confirmation text: a header, one indented line per referring type, and a
        /// final question. An extra line telling the user to review the filter settings in
        /// JkAppName is added only when Filter is among the types.
        /// </summary>
        private static string GetConfirmEraseMessage(List<ReferEntityType> referEntityTypeList)
        {
            var messageBuilder = new StringBuilder();
            messageBuilder.AppendLine("人事自動連動が有効ですが、" + JkAutoIntegrationDefine.JkAppName
                + "の以下のデータで使用されています。");
            messageBuilder.AppendLine("削除を続行した場合、使用されているデータからも削除されます。");
            messageBuilder.AppendLine();
            referEntityTypeList.ForEach(entityType =>
            {
                messageBuilder.AppendLine("　" + Tool.GetEnumFieldText(entityType));
            });
            messageBuilder.AppendLine();
            if (referEntityTypeList.Contains(ReferEntityType.Filter))
            {
                messageBuilder.AppendLine("削除後は" + JkAutoIntegrationDefine.JkAppName
                    + "で絞込条件設定を見直してください。");
            }
            messageBuilder.Append("削除してもよろしいですか？");

            return messageBuilder.ToString();
        }

        /// <summary>
        /// Startup check message. It returns true when the user chooses Yes to sync now.
        /// </summary>
        public static bool ShowStartUpCheckSyncErrorMessageBox(IWin32Window owner,
            string caption)
        {
            string message = "人事自動連動が有効ですが、"
                + JkAutoIntegrationDefine.JkAppName + "と同期できていないデータが存在します。"
                + Environment.NewLine
                + RunSyncQuestionMessage;

            return ShowHelpLinkYesNoExclamationMessageBox(owner, message, caption);
        }

        /// <summary>
        /// Uses the shared sentence about not being able to identify the target data, followed by
        /// the sync-now question. It returns true on Yes.
        /// </summary>
        public static bool ShowPairIsEmptyMessageBox(IWin32Window owner, string caption)
        {
            string message = GetTargetDataNotIdentificationMessage()
                + Environment.NewLine
                + RunSyncQuestionMessage;
            return ShowHelpLinkYesNoExclamationMessageBox(owner, message, caption);
        }

        /// <summary>
        /// Same opening sentence, but the box offers no choice. It closes with the instruction to
        /// run the integration setup.
        /// </summary>
        public static void ShowDifferentPairMessageBox(IWin32Window owner, string caption)
        {
            string message = GetTargetDataNotIdentificationMessage()
                + Environment.NewLine
                + RunInteglationSetUp;
            ShowHelpLinkExclamationMessageBox(owner, message, caption);
        }

        /// <summary>
        /// The message ends with the staff pairing question. The help-linked Yes/No box is called
        /// directly here, with the same arguments as ShowHelpLinkYesNoExclamationMessageBox. It
        /// returns true on Yes.
        /// </summary>
        public static bool ShowDifferentPairMessageBoxForStaff(IWin32Window owner, string caption)
        {
            string message = GetTargetDataNotIdentificationMessage()
                + Environment.NewLine
                + RunStaffConnectionQuestionMessage;
            return PayHelpLinkedMessageBox.Show(owner,
                message,
                "ヘルプについては下記のリンク先を参照してください。",
                "連動データを同期する場合",
                "z_JinKyu/Jinkyu_SOSA.htm#3",
                caption, MessageBoxButtons.YesNo,
                MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) ==
                DialogResult.Yes;
        }

        /// <summary>
        /// Batch-input version. Its wording says that some of the data could not be identified,
        /// rather than the single target.
        /// </summary>
        public static bool ShowDifferentPairMessageBoxForStaffBatchInput(IWin32Window owner, string caption)
        {
            string message = "人事自動連動が有効ですが、対象となる"
                + JkAutoIntegrationDefine.JkAppName + "のデータを正しく識別できないデータが存在します。"
                + Environment.NewLine
                + RunStaffConnectionQuestionMessage;
            return ShowHelpLinkYesNoExclamationMessageBox(owner, message, caption);
        }

        /// <summary>
        /// This is the shared opening sentence for the pair-related messages above.
        /// </summary>
        private static string GetTargetDataNotIdentificationMessage()
        {
            return "人事自動連動が有効ですが、対象となる"
                + JkAutoIntegrationDefine.JkAppName + "のデータを正しく識別できません。";
        }

        /// <summary>
        /// The name parameter is inserted into the text, so it reads "code or &lt;name&gt; differs
        /// from JkAppName". The box then asks whether to sync now.
        /// </summary>
        public static bool ShowDifferentCodeOrNameNotEditMessageBox(IWin32Window owner,
            string caption, string name)
        {
            string message = "人事自動連動が有効ですが、対象データはコードまたは"
                + name + "が" + JkAutoIntegrationDefine.JkAppName + "と異なっているため、"
                + "両製品のデータが正常に関連付けられていない可能性があります。"
                + Environment.NewLine
                + RunSyncQuestionMessage;
            return ShowHelpLinkYesNoExclamationMessageBox(owner, message, caption);
        }

        public static bool ShowNewPairDataErrorMessageBox(IWin32Window owner, string caption)
        {
            string message = "人事自動連動が有効ですが、対象データは"
                + JkAutoIntegrationDefine.JkAppName + "で行われた更新が反映されていません。"
                + Environment.NewLine
                + RunSyncQuestionMessage;
            return ShowHelpLinkYesNoExclamationMessageBox(owner, message, caption);
        }

        /// <summary>
        /// This only shows the help-linked box. It does not stop or roll back anything.
        /// </summary>
        public static void ShowIntegrationErrorOneSideProductMessageBox(IWin32Window owner, string caption)
        {
            string message = "人事自動連動に失敗しました。" + Environment.NewLine
                + RunSyncMessage;
            ShowHelpLinkExclamationMessageBox(owner, message, caption);
        }

        /// <summary>
        /// The text says processing will end, but this method only shows the box. Ending the
        /// process is up to the caller.
        /// </summary>
        public static void ShowIntegrationErrorOneSideProductShutDownMessageBox(IWin32Window owner, string caption)
        {
            string message = "人事自動連動に失敗しました。" + Environment.NewLine
                + "データが同期できていない状態になったため、処理を終了します。" + Environment.NewLine
                + RunSyncMessage;
            ShowHelpLinkExclamationMessageBox(owner, message, caption);
        }

        /// <summary>
        /// The two flags choose the text. If both are false, TormetoArgumentException is thrown
        /// before any box appears. Org alone, staff alone, or both each produce their own message.
        /// The user's answer to the question is returned.
        /// </summary>
        public static bool ShowContinueQuestionMessageBoxForDirectionError(IWin32Window owner,
            string caption, bool isTargetOrg, bool isTargetstaff)
        {
            var messageBuilder = new StringBuilder();
            if (isTargetOrg == false && isTargetstaff == false)
            {
                throw new TORMETO.BaseFramework.TormetoArgumentException("人事→給与の項目が存在しません。");
            }
            else if (isTargetOrg && isTargetstaff == false)
            {
                messageBuilder.AppendLine("人事自動連動が有効なため、部門は受入できません。");
                messageBuilder.Append("それ以外のマスターの受け入れを開始してもよろしいですか？");
            }
            else if (isTargetOrg == false && isTargetstaff)
            {
                messageBuilder.AppendLine("人事自動連動が有効なため、社員の一部項目を、受入できません。");
                messageBuilder.Append("受入を開始してもよろしいですか？");
            }
            else if (isTargetOrg && isTargetstaff)
            {
                messageBuilder.AppendLine("人事自動連動が有効です。");
                messageBuilder.AppendLine("部門は受入できません。");
                messageBuilder.AppendLine("社員の一部項目を、受入できません。");
                messageBuilder.AppendLine("受入を開始してもよろしいですか？");
            }
            return TormetoMessageBox.ShowQuestion(owner, messageBuilder.ToString(), caption, true);
        }

        /// <summary>
        /// Builds the list of masters that cannot be imported, in the order 役職 then 部門, joined with
        /// "、". If both flags are false, the joined part is empty.
        /// </summary>
        public static bool ShowContinueQuestionMessageBoxIsNotJkInstalled(IWin32Window owner,
            string caption, bool isTargetPost, bool isTargetOrg)
        {
            List<string> targetTable = new List<string>();
            if (isTargetPost)
            {
                targetTable.Add("役職");
            }
            if (isTargetOrg)
            {
                targetTable.Add("部門");
            }


            StringBuilder strBuilder = new StringBuilder();
            strBuilder.AppendLine("人事自動連動が有効、かつ、" + JkAutoIntegrationDefine.JkAppName + "がインストールされていないため、"
                + string.Join("、", targetTable) + "は受入できません。");
            strBuilder.AppendLine("それ以外のマスターの受け入れを開始してもよろしいですか？");
            return TormetoMessageBox.ShowQuestion(owner, strBuilder.ToString(), caption, true);
        }

        /// <summary>
        /// OK-only box saying the operation cannot run while automatic integration is enabled.
        /// </summary>
        public static void ShowNotExecuteIntegrationEnableErrorMessageBox(IWin32Window owner, string caption)
        {
            string message = "人事自動連動が有効であるため、実行できません。";
            TormetoMessageBox.ShowExclamation(owner, message, caption);
        }

        /// <summary>
        /// Each master type is appended on its own indented line, using GetMasterDataName. For
        /// example, [Org, StaffPay] adds lines for 部門 and 社員-給与データ. A type that GetMasterName does
        /// not support throws before any box appears.
        /// </summary>
        public static bool ShowDifferentSyncIdErrorMessageBox(IWin32Window owner,
            string caption, List<JPIntegrationMasterType> masterTypeList)
        {
            string message = "人事自動連動が有効ですが、対象データは以下のデータが"
                + JkAutoIntegrationDefine.JkAppName + "と同期できていません。" + Environment.NewLine
                + RunSyncQuestionMessage + Environment.NewLine;
            masterTypeList.ForEach(masterType =>
            {
                string resultTable = GetMasterDataName(masterType);

                message += Environment.NewLine + "　" + resultTable;
            });

            return ShowHelpLinkYesNoExclamationMessageBox(owner, message, caption);
        }

        /// <summary>
        /// Used when a code change is refused because the data is not in sync. It returns true when
        /// the user chooses to sync now.
        /// </summary>
        public static bool ShowDifferentSyncIdErrorMessageBoxForChangeCode(IWin32Window owner,
            string caption)
        {
            string message = "人事自動連動が有効ですが、対象データは"
                + JkAutoIntegrationDefine.JkAppName + "と同期できていないため、コードを変更できません。"
                + Environment.NewLine
                + RunSyncQuestionMessage;

            return ShowHelpLinkYesNoExclamationMessageBox(owner, message, caption);
        }
        /// <summary>
        /// OK-only box. The text tells the user either to install JkAppName or to turn automatic
        /// integration off from the settings menu path given in the message.
        /// </summary>
        public static void ShowNotInstalledMessageBox(IWin32Window owner, string caption)
        {
            string message = "人事自動連動が有効ですが、" + JkAutoIntegrationDefine.JkAppName + "がインストールされていません。"
                + Environment.NewLine + "人事自動連動を行う場合は、" + JkAutoIntegrationDefine.JkAppName + "をインストールしてください。"
                + Environment.NewLine + "人事自動連動を行わない場合は、「随時」-「人事連動」-「人事連動設定」で自動連動を無効にしてください。";
            TormetoMessageBox.ShowExclamation(owner, message, caption);
        }

        /// <summary>
        /// The database name from the Jk side is quoted inside the message. Nothing is changed; the
        /// user is only asked to check the setting.
        /// </summary>
        public static void ShowDifferentMyNumberDBNameMessageBox(IWin32Window owner, string jkMyNumberDBName, string caption)
        {
            string message = "人事自動連動が有効ですが、" + JkAutoIntegrationDefine.JkAppName + "で連動先となっている" +
                "マイナンバー管理ツールの領域 '" + jkMyNumberDBName + "' と異なります。" + Environment.NewLine +
                "連動する領域が正しく設定されているかを確認してください。";
            TormetoMessageBox.ShowExclamation(owner, message, caption);
        }

        /// <summary>
        /// Asks whether to change the database name set on the Jk side. It returns the user's
        /// answer.
        /// </summary>
        public static bool ShowQuestionChangeMyNumberDBName(IWin32Window owner, string jkMyNumberDBName, string caption)
        {
            string message = JkAutoIntegrationDefine.JkAppName + "で連動先に設定されているマイナンバー管理ツールの" +
                "領域 '" + jkMyNumberDBName + "' と異なります。" + Environment.NewLine +
                JkAutoIntegrationDefine.JkAppName + "で設定されているマイナンバー管理ツールの領域を変更してもよろしいですか？";
            return TormetoMessageBox.ShowQuestion(owner, message, caption, true);
        }

        /// <summary>
        /// A null record or an empty DatabaseName gives a single space. Otherwise the label reads
        /// automatic only when AutoFlag is Valid, and manual in every other case.
        /// </summary>
        public static string GetIntegrationModeString(BEJinjiRendo jinjiRendo)
        {
            if (string.IsNullOrEmpty(jinjiRendo?.DatabaseName))
            {
                return @" ";
            }
            else
            {
                if (jinjiRendo.AutoFlag != AutoIntegrationFlag.Valid)
                {
                    return "人事連動：手動";
                }
                else
                {
                    return "人事連動：自動";
                }
            }
        }

        /// <summary>
        /// Same as the overload above, with one extra case. When AutoFlag is Valid but jkInstalled
        /// is false, the label reads 人事連動：無効 instead of automatic.
        /// </summary>
        public static string GetIntegrationModeString(BEJinjiRendo jinjiRendo, bool jkInstalled)
        {
            if (string.IsNullOrEmpty(jinjiRendo?.DatabaseName))
            {
                return @" ";
            }
            else
            {
                if (jinjiRendo.AutoFlag == AutoIntegrationFlag.Valid)
                {
                    if (jkInstalled == false)
                    {
                        return "人事連動：無効";
                    }
                    else
                    {
                        return "人事連動：自動";
                    }
                }
                else
                {
                    return "人事連動：手動";
                }
            }
        }

        /// <summary>
        /// 起動ログインエラー時の会社同期エラーメッセージを表示
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="caption"></param>
        public static void ShowCompSyncErrorMessageBox_ByStartUpError(IWin32Window owner, string caption)
        {
            // The message names the menu path and the command the user should run to sync the
            // data.
            string message = "人事自動連動が有効ですが、"
                + JkAutoIntegrationDefine.JkAppName + "と会社基本情報が同期できていません。";
            message += Environment.NewLine;
            message += "「随時」-「人事連動」-「人事連動設定」を起動し、「ファイル(F)」-「連動データの同期(D)...」から、データを同期させてください。";
            ShowHelpLinkExclamationMessageBox(owner, message, caption);
        }

        /// <summary>
        /// 起動ログインエラー時の会社、部門、社員同期エラーメッセージを表示
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="caption"></param>
        public static void ShowSyncErrorMessageBox_ByStartUpError(IWin32Window owner, string caption)
        {
            // Passes an empty cancel text, so the message ends after saying that unsynced data
            // exists. The box offers no choice.
            ShowSyncErrorMessageBoxCore(owner, caption, string.Empty,
                showSyncDialog: false);
        }

        /// <summary>
        /// 更新ロックエラー時の会社、部門、社員同期エラーメッセージを表示
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="caption"></param>
        public static bool ShowSyncErrorMessageBox_ByLockError(IWin32Window owner, string caption)
        {
            // This version asks whether to sync now, and returns true on Yes.
            return ShowSyncErrorMessageBoxCore(owner, caption, string.Empty,
                showSyncDialog: true);
        }


        /// <summary>
        /// 部門、社員桁数変更エラー時の会社、部門、社員同期エラーメッセージを表示
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="caption"></param>
        public static void ShowSyncErrorMessageBox_ByCodeKetaChangeError(IWin32Window owner, string caption)
        {
            // Adds the reason that department or staff code lengths cannot be changed. The box is
            // OK-only.
            ShowSyncErrorMessageBoxCore(owner, caption, "部門コード桁数または社員コード桁数を変更できません。",
                showSyncDialog: false);
        }

        /// <summary>
        /// 受入時の会社、部門、社員同期エラーメッセージを表示
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="caption"></param>
        public static void ShowSyncErrorMessageBox_InAccepting(IWin32Window owner, string caption)
        {
            // Adds the reason that the import cannot run. The box is OK-only.
            ShowSyncErrorMessageBoxCore(owner, caption, "受入を実行できません。",
                showSyncDialog: false);
        }

        /// <summary>
        /// 実行時の会社、部門、社員同期エラーメッセージを表示
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="caption"></param>
        public static void ShowSyncErrorMessageBox_InActing(IWin32Window owner, string caption)
        {
            // Adds the reason that the operation cannot run. The box is OK-only.
            ShowSyncErrorMessageBoxCore(owner, caption, "実行できません。",
                showSyncDialog: false);
        }


        /// <summary>
        /// 実行時の会社、部門、社員同期エラーメッセージを表示
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="caption"></param>
        public static bool ShowSyncErrorMessageBox_InActingRunSync(IWin32Window owner, string caption)
        {
            // Same reason as ShowSyncErrorMessageBox_InActing, but it asks whether to sync now and
            // returns the answer.
            return ShowSyncErrorMessageBoxCore(owner, caption, "実行できません。",
                showSyncDialog: true);
        }

        /// <summary>
        /// 会社、部門、社員同期エラーメッセージを表示する共通メソッド
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="caption"></param>
        /// <param name="cancelText"></param>
        /// <returns> true：はい false：いいえ</returns>
        private static bool ShowSyncErrorMessageBoxCore(IWin32Window owner, string caption, string cancelText, bool showSyncDialog)
        {
            // With an empty cancelText the sentence ends after saying that unsynced data exists.
            // Otherwise "ため、" and cancelText are appended. For example, "実行できません。" produces
            // "…存在するため、実行できません。".
            string message;
            if (string.IsNullOrEmpty(cancelText))
            {
                message = "人事自動連動が有効ですが、" + JkAutoIntegrationDefine.JkAppName + "と同期できていないデータが存在します。";
            }
            else
            {
                message = "人事自動連動が有効ですが、" + JkAutoIntegrationDefine.JkAppName + "と同期できていないデータが存在するため、" + cancelText;
            }

            // With showSyncDialog set, the method shows a Yes/No box and returns the choice.
            // Without it, an OK-only box is shown and the method always returns false.
            if (showSyncDialog)
            {
                message = message + Environment.NewLine + RunSyncQuestionMessage;
                return ShowHelpLinkYesNoExclamationMessageBox(owner, message, caption);
            }
            else
            {
                message = message + Environment.NewLine + RunSyncMessage;
                ShowHelpLinkExclamationMessageBox(owner, message, caption);

                return false;
            }

        }

        /// <summary>
        /// The dialog is disposed by the using block once ShowDialog returns.
        /// ConflictedInformationMessage is passed to it wrapped in the framework's
        /// ConflictedInformationMessage type.
        /// </summary>
        public static void ShowConflictedClientsDialog(IWin32Window owner,
            List<BEExclusiveProcess> beConflictedClients)
        {
            using (
                var conflictedClientsDialog = new ConflictedClientsDialog(beConflictedClients,
                    new TORMETO.BaseFramework.Menu.ConflictedInformationMessage(ConflictedInformationMessage)))
            {
                conflictedClientsDialog.ShowDialog(owner);
            }
        }

        /// <summary>
        /// This is the text for a sync that finished with every item already matching.
        /// </summary>
        public static readonly string NoIntegrationJPSyncTargetMessage = "同期が正常に終了しました。"
            + Environment.NewLine + "各項目の内容は一致しています。";

        /// <summary>
        /// This text tells the user the conflict can be checked in JkAppName's operating status
        /// screen. It is passed to ConflictedClientsDialog.
        /// </summary>
        public static readonly string ConflictedInformationMessage = JkAutoIntegrationDefine.JkAppName
            + "の「運用状況の確認」で確認することができます。";

        #region 支給コードネーム(人事→給与)

        /// <summary>
        /// Key 1 maps to "BA001". Keys 101 to 150 map to KyuyoShikyu.UserCode[0] to [49], so key
        /// 101 gives UserCode[0] and key 150 gives UserCode[49]. UserCode must have at least 50
        /// entries.
        /// </summary>
        public static Dictionary<short, string> CreateShikyuCodeJkNoDict()
        {

            Dictionary<short, string> result = new Dictionary<short, string>();

            result.Add(1, "BA001");

            var userCode = TORMETO.Pay.BusinessEntity.Master.MDKoumoku.KyuyoShikyu.UserCode;
            for (short i = 101, j = 0; i <= 150 && j < 50; i++, j++)
            {
                result.Add(i, userCode[j]);
            }

            return result;
        }

        /// <summary>
        /// Keys 101 to 130 map to KyuyoKojo.UserCode[0] to [29]; there is no fixed extra entry.
        /// UserCode must have at least 30 entries.
        /// </summary>
        public static Dictionary<short, string> CreateKojoCodeJkNoDict()
        {

            Dictionary<short, string> result = new Dictionary<short, string>();

            var userCode = TORMETO.Pay.BusinessEntity.Master.MDKoumoku.KyuyoKojo.UserCode;
            for (short i = 101, j = 0; i <= 130 && j < 30; i++, j++)
            {
                result.Add(i, userCode[j]);
            }

            return result;
        }


        #endregion 支給コードネーム(人事→給与)

        /// <summary>
        /// Matches departments to orgs one level at a time, from 1 to 10. Level 1 matches on code
        /// alone. Deeper levels match on code, but only among orgs whose ParentOldId equals the
        /// OldId of the org already matched to the department's parent. Because shallower levels
        /// are filled first, a parent's match exists before its children are checked. An unmatched
        /// parent drops its whole subtree, and levels above 10 are never looked at.
        /// </summary>
        public static Dictionary<int, BEJPOrg> ToDictionaryBumonIdJPOrg
            (List<BEBumon> bumonList, List<BEJPOrg> orgParallelList)
        {
            // bumon.ID -> org のDict
            var resultDict = new Dictionary<int, BEJPOrg>();

            // Either list being null gives an empty dictionary rather than an exception.
            if (bumonList == null || orgParallelList == null)
            {
                return resultDict;
            }

            // 部門の並列居を取得(受入時に有効になっているものが対象となるための処理)
            var bumonParallelList = BEBumon.GetParallel(bumonList).Distinct().ToList();
            // 親取得高速化のためのDict
            var bumonDict = bumonParallelList.ToDictionary(bumon => bumon.Id);

            short level;
            // レベルの浅い順に比較
            for (level = 1; level <= 10; level++)
            {
                // Both lists are cut to the current level, so each department is matched only
                // against orgs of the same depth.
                var bumonLevelList = bumonParallelList.FindAll(bumon => bumon.Level == level);
                var orgLevelList = orgParallelList.FindAll(org => org.Level == level);

                if (level == 1)
                {
                    bumonLevelList.ForEach(target =>
                    {
                        // Find returns the first org with an equal code. If codes repeat at level
                        // 1, later orgs are ignored. The static Equals also handles null codes.
                        var org = orgLevelList.Find(org1 => Equals(org1.Code, target.Code));
                        if (org != null)
                        {
                            // Dictionary.Add throws if the same department Id is added twice.
                            resultDict.Add(target.Id, org);
                        }
                    });
                }
                else
                {
                    foreach (var target in bumonLevelList)
                    {
                        List<BEJPOrg> matchedOrgList = null;

                        // A department whose ParentId is 1 is matched against orgs whose
                        // ParentOldId is 0. No parent lookup is done in that case.
                        if (target.ParentId == 1)
                        {
                            matchedOrgList = orgLevelList.FindAll(org => org.ParentOldId == 0);
                        }
                        else
                        {
                            BEJPOrg parentOrg;
                            // The indexer throws KeyNotFoundException if the parent Id is missing
                            // from the parallel department list.
                            BEBumon parent = bumonDict[target.ParentId];
                            // If the parent department found no org, this department is skipped.
                            // That is how an unmatched subtree drops out.
                            if (resultDict.TryGetValue(parent.Id, out parentOrg) == false)
                            {
                                continue;
                            }

                            // Only children of the org matched to the parent are considered. This
                            // keeps equal codes under different parents apart.
                            matchedOrgList = orgLevelList.FindAll(org => org.ParentOldId == parentOrg.OldId);
                        }

                        if (matchedOrgList != null)
                        {
                            // Among the candidate orgs, the first one with an equal code is taken.
                            var org = matchedOrgList.Find(orgItem => Equals(orgItem.Code, target.Code));
                            if (org != null)
                            {
                                resultDict.Add(target.Id, org);
                            }
                        }
                    }
                }
            }

            return resultDict;
        }

        /// <summary>
        /// Reverse of ToDictionaryBumonIdJPOrg, keyed by org OldId. The org list is also indexed by
        /// OldId for parent lookups, and that ToDictionary throws if an OldId repeats. Orgs whose
        /// ParentOldId is -1 are matched against departments whose ParentId is 1. Otherwise only
        /// departments under the department matched to the org's parent are considered.
        /// </summary>
        public static Dictionary<int, BEBumon> ToDictionaryOrgIdBumon
            (List<BEBumon> bumonList, List<BEJPOrg> orgParallelList)
        {
            // org.OldId -> bumon のDict
            var resultDict = new Dictionary<int, BEBumon>();

            if (bumonList == null || orgParallelList == null)
            {
                return resultDict;
            }

            // 部門の並列居を取得(受入時に有効になっているものが対象となるための処理)
            var bumonParallelList = BEBumon.GetParallel(bumonList).Distinct().ToList();
            // org.OldId -> org のDict
            var orgDict = orgParallelList.ToDictionary(org => org.OldId);

            short level;
            for (level = 1; level <= 10; level++)
            {
                var bumonLevelList = bumonParallelList.FindAll(bumon => bumon.Level == level);
                var orgLevelList = orgParallelList.FindAll(org => org.Level == level);

                if (level == 1)
                {
                    // At level 1, each org takes the first department at that level with an equal
                    // code.
                    orgLevelList.ForEach(target =>
                    {
                        var bumon = bumonLevelList.Find(bumon1 => Equals(bumon1.Code, target.Code));
                        if (bumon != null)
                        {
                            resultDict.Add(target.OldId, bumon);
                        }
                    });
                }
                else
                {
                    foreach (var target in orgLevelList)
                    {
                        List<BEBumon> matchedBumonList = null;

                        // This is the top-level case: orgs with ParentOldId -1 are paired with
                        // departments whose ParentId is 1.
                        if (target.ParentOldId == -1)
                        {
                            matchedBumonList = bumonLevelList.FindAll(bumon => bumon.ParentId == 1);
                        }
                        else
                        {
                            BEBumon parentBumon;
                            // The indexer throws KeyNotFoundException if the parent OldId is not
                            // in orgParallelList.
                            BEJPOrg parent = orgDict[target.ParentOldId];
                            // An org whose parent org found no department is skipped, along with
                            // its descendants.
                            if (resultDict.TryGetValue(parent.OldId, out parentBumon) == false)
                            {
                                continue;
                            }

                            matchedBumonList = bumonLevelList.FindAll(bumon => bumon.ParentId == parentBumon.Id);
                        }

                        if (matchedBumonList != null)
                        {
                            var bumon = matchedBumonList.Find(bumon1 => Equals(bumon1.Code, target.Code));
                            if (bumon != null)
                            {
                                // Dictionary.Add throws if an OldId is added twice.
                                resultDict.Add(target.OldId, bumon);
                            }
                        }
                    }
                }
            }

            return resultDict;
        }

        /// <summary>
        /// Returns the latest start date that is not after targetDate. If the list is empty, or no
        /// date qualifies, targetDate itself is returned. For example, with starts 100, 200 and 300
        /// and a target of 250, the result is 200; with a target of 50, the result is 50.
        /// </summary>
        public static IntDate FindContainsDate(List<IntDate> startDateList, IntDate targetDate)
        {
            if (startDateList.Count() == 0)
            {
                return targetDate;
            }

            // Sort reorders the caller's list in place. The result itself comes from Max over the
            // filtered dates.
            startDateList.Sort();
            var beforeDateList = startDateList.Where(startDate => startDate <= targetDate);

            if (beforeDateList.Count() == 0)
            {
                return targetDate;
            }

            return beforeDateList.Max();
        }

        /// <summary>
        /// Keeps only mutual pairs and returns MasterId → PairMasterId from the key side. For
        /// example, K{MasterId 5, Pair 9} with V{MasterId 9, Pair 5} yields 5→9. If V's pair were 6
        /// instead, the entry is dropped. A repeated MasterId in either list makes ToDictionary
        /// throw.
        /// </summary>
        public static Dictionary<int, int> ToDictionaryCrossId(IEnumerable<BEJPMasterSync> keyMasterSyncList,
            IEnumerable<BEJPMasterSync> valueMasterSyncList)
        {
            // 比較対象を辞書へ。
            var target2Dict = valueMasterSyncList.ToDictionary(masterSync => masterSync.MasterId);

            // One variable is shared by every predicate call. This works because ToDictionary runs
            // the Where immediately, and each lookup's value is read in the same call that wrote
            // it.
            BEJPMasterSync valueMasterSync = null;
            return keyMasterSyncList.Where(keyMasterSync => target2Dict.TryGetValue(keyMasterSync.PairMasterId, out valueMasterSync)
                        && (valueMasterSync.PairMasterId == keyMasterSync.MasterId))
                .ToDictionary(keyMasterSync => keyMasterSync.MasterId,
                      keyMasterSync => keyMasterSync.PairMasterId);
        }

        /// <summary>
        /// 自動連動対象品目の情報を受け取り、更新状況を判定する。
        /// </summary>
        /// <param name="payMasterSync">給与品目情報</param>
        /// <param name="jkMasterSync">人事品目情報</param>
        /// <returns></returns>
        public static JPUpdateState CompareUpdateTime(BEJPMasterSync payMasterSync, BEJPMasterSync jkMasterSync)
        {
            // A missing side counts as older: a null Pay entry gives JkLatest, and a null Jk entry
            // gives PayLatest. If both are null the result is JkLatest, because Pay is checked
            // first.
            if (payMasterSync == null)
            {
                return JPUpdateState.JkLatest;
            }

            if (jkMasterSync == null)
            {
                return JPUpdateState.PayLatest;
            }

            // A negative comparison means Pay's UpdateTime is earlier, so Jk is latest. A positive
            // one means Pay is latest. Equal times give None.
            int updateState = payMasterSync.UpdateTime.CompareTo(jkMasterSync.UpdateTime);

            if (updateState < 0)
            {
                return JPUpdateState.JkLatest;
            }
            else if (updateState > 0)
            {
                return JPUpdateState.PayLatest;
            }
            else
            {
                return JPUpdateState.None;
            }
        }
    }
}
