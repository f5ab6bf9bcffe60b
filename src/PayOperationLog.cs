/*
 * Builds operation-log entries for report outputs and submits them through the proxy obtained from
 * CPOperationLogFactory. The Create*Log methods turn a LogCondition, or a method, master name and
 * destination, into a BEOperationLog with a type, a summary and zero to two detail lines made by
 * the CreateLogDetail* helpers. Write and BatchWrite then submit the result. For previews, the
 * CreateOutputLog and CreateListLog builders return null, and Write ignores a null log, so a
 * builder's result can be passed straight to Write.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.ClientProxy;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 給与クライアントの操作ログの出力動作を提供します。
    /// </summary>
    public static class PayOperationLog
    {
        /// <summary>
        /// 操作ログを出力します。
        /// </summary>
        /// <param name="callerId">呼出元帳票・フォーム識別子</param>
        /// <param name="beLog">操作ログ情報</param>
        public static void Write(string callerId, BEOperationLog beLog)
        {
            // A null caller id or log is ignored rather than thrown, which lets the null returned
            // for previews pass through harmlessly.
            if (callerId == null || beLog == null)
            {
                return;
            }
            CPOperationLogFactory.Create().Entry(callerId, beLog);
        }

        /// <summary>
        /// 操作ログを一括出力します。
        /// </summary>
        /// <param name="callerId">呼出元帳票・フォーム識別子</param>
        /// <param name="beLogList">操作ログ情報のリスト</param>
        public static void BatchWrite(string callerId, List<BEOperationLog> beLogList)
        {
            // An empty list is skipped like null, so no call is made when there is nothing to
            // record.
            if (callerId == null || beLogList == null || beLogList.Count < 1)
            {
                return;
            }
            CPOperationLogFactory.Create().BatchEntry(callerId, beLogList);
        }

        /// <summary>
        /// 帳票出力の操作ログを作成します。
        /// </summary>
        /// <param name="condition">操作ログ作成条件</param>
        /// <returns>帳票出力の操作ログ情報</returns>
        public static BEOperationLog CreateOutputLog(LogCondition condition)
        {
            // A null condition throws NullReferenceException here. Previews return before the
            // destination check, so a missing destination is never reported for them.
            if (condition.OutputMethodType == OutputMethodType.Preview)
            {
                // 画面プレビューのログは出力しない
                return null;
            }

            if (condition.OutputDestination == null)
            {
                // Every logged output needs a destination for the summary text.
                throw new TormetoException();
            }

            BEOperationLog log = new BEOperationLog();
            // Printing and print preview share one log type, and the three file formats share
            // another; any method not listed throws.
            switch (condition.OutputMethodType)
            {
                case OutputMethodType.Printer:
                case OutputMethodType.PrintPreview:
                    log.Type = OperationLogType.OutputPrint;
                    break;
                case OutputMethodType.PDF:
                case OutputMethodType.Excel:
                case OutputMethodType.Text:
                    log.Type = OperationLogType.OutputFile;
                    break;
                case OutputMethodType.EmbedDocument:
                    log.Type = OperationLogType.OutputEmbedDocument;
                    break;
                case OutputMethodType.SendMail:
                    log.Type = OperationLogType.OutputSendMail;
                    break;
                default:
                    throw new TormetoException();
            }

            if (condition.OutputChohyoName != null)
            {
                // Example: report name A and destination B give [A]を[B]に出力. Without a name, only
                // the destination appears.
                log.Summary = String.Format("[{0}]を[{1}]に出力", condition.OutputChohyoName, condition.OutputDestination);
            }
            else
            {
                log.Summary = String.Format("[{0}]に出力", condition.OutputDestination);
            }

            // Details follow the period type. Rounds are logged by number or by list string
            // depending on ShikyukaiShiteiType, and any other period type logs the from–to dates.
            // Each checked side adds one detail, Kyuyo before Shoyo.
            if (condition.TaishoKikanType == TaishoKikanType.Shikyukai)
            {
                if (condition.ShikyukaiShiteiType == ShikyukaiShiteiType.Number)
                {
                    if (condition.KyuyoShikyuChecked)
                    {
                        log.Details.Add(CreateLogDetailShikyukai(KyuSho.Kyuyo, condition.KyuyoShikyukai));
                    }
                    if (condition.ShoyoShikyuChecked)
                    {
                        log.Details.Add(CreateLogDetailShikyukai(KyuSho.Shoyo, condition.ShoyoShikyukai));
                    }
                }
                else
                {
                    if (condition.KyuyoShikyuChecked)
                    {
                        log.Details.Add(CreateLogDetailShikyukaiList(KyuSho.Kyuyo, condition.KyuyoShikyukaiListStr));
                    }
                    if (condition.ShoyoShikyuChecked)
                    {
                        log.Details.Add(CreateLogDetailShikyukaiList(KyuSho.Shoyo, condition.ShoyoShikyukaiListStr));
                    }
                }
            }
            else
            {
                if (condition.KyuyoShikyuChecked)
                {
                    log.Details.Add(CreateLogDetailShikyubi(KyuSho.Kyuyo, condition.KyuyoShikyubiFrom, condition.KyuyoShikyubiTo));
                }
                if (condition.ShoyoShikyuChecked)
                {
                    log.Details.Add(CreateLogDetailShikyubi(KyuSho.Shoyo, condition.ShoyoShikyubiFrom, condition.ShoyoShikyubiTo));
                }
            }

            return log;
        }

        /// <summary>
        /// 汎用帳票作成の操作ログを作成します。
        /// </summary>
        /// <param name="condition">操作ログ作成条件</param>
        /// <returns>帳票出力の操作ログ情報</returns>
        public static BEOperationLog CreateHanyoLog(LogCondition condition)
        {
            // Unlike CreateOutputLog, there is no preview check and the type is always
            // OutputHanyo. String.Format renders a null OutputDataType as empty brackets.
            if (condition.OutputDestination == null)
            {
                throw new TormetoException();
            }

            BEOperationLog log = new BEOperationLog();
            log.Type = OperationLogType.OutputHanyo;
            log.Summary = String.Format("[{0}]を[{1}]に作成", condition.OutputDataType, condition.OutputDestination);

            // The detail lines are built exactly as in CreateOutputLog.
            if (condition.TaishoKikanType == TaishoKikanType.Shikyukai)
            {
                if (condition.ShikyukaiShiteiType == ShikyukaiShiteiType.Number)
                {
                    if (condition.KyuyoShikyuChecked)
                    {
                        log.Details.Add(CreateLogDetailShikyukai(KyuSho.Kyuyo, condition.KyuyoShikyukai));
                    }
                    if (condition.ShoyoShikyuChecked)
                    {
                        log.Details.Add(CreateLogDetailShikyukai(KyuSho.Shoyo, condition.ShoyoShikyukai));
                    }
                }
                else
                {
                    if (condition.KyuyoShikyuChecked)
                    {
                        log.Details.Add(CreateLogDetailShikyukaiList(KyuSho.Kyuyo, condition.KyuyoShikyukaiListStr));
                    }
                    if (condition.ShoyoShikyuChecked)
                    {
                        log.Details.Add(CreateLogDetailShikyukaiList(KyuSho.Shoyo, condition.ShoyoShikyukaiListStr));
                    }
                }
            }
            else
            {
                if (condition.KyuyoShikyuChecked)
                {
                    log.Details.Add(CreateLogDetailShikyubi(KyuSho.Kyuyo, condition.KyuyoShikyubiFrom, condition.KyuyoShikyubiTo));
                }
                if (condition.ShoyoShikyuChecked)
                {
                    log.Details.Add(CreateLogDetailShikyubi(KyuSho.Shoyo, condition.ShoyoShikyubiFrom, condition.ShoyoShikyubiTo));
                }
            }

            return log;
        }

        /// <summary>
        /// マスターリストの操作ログを作成します。
        /// </summary>
        /// <param name="outputMethodType">出力方法</param>
        /// <param name="outputMasterType">出力マスタ</param>
        /// <param name="outputDestination">出力先</param>
        /// <returns>帳票出力の操作ログ情報</returns>
        public static BEOperationLog CreateListLog(OutputMethodType outputMethodType, String outputMasterType, String outputDestination)
        {
            // Uses the same preview rule and type mapping as CreateOutputLog, but adds no detail
            // lines.
            if (outputMethodType == OutputMethodType.Preview)
            {
                // 画面プレビューのログは出力しない
                return null;
            }

            if (outputDestination == null)
            {
                throw new TormetoException();
            }

            BEOperationLog log = new BEOperationLog();
            switch (outputMethodType)
            {
                case OutputMethodType.Printer:
                case OutputMethodType.PrintPreview:
                    log.Type = OperationLogType.OutputPrint;
                    break;
                case OutputMethodType.PDF:
                case OutputMethodType.Excel:
                case OutputMethodType.Text:
                    log.Type = OperationLogType.OutputFile;
                    break;
                case OutputMethodType.EmbedDocument:
                    log.Type = OperationLogType.OutputEmbedDocument;
                    break;
                case OutputMethodType.SendMail:
                    log.Type = OperationLogType.OutputSendMail;
                    break;
                default:
                    throw new TormetoException();
            }
            // The summary names the master list where CreateOutputLog names the report.
            log.Summary = String.Format("[{0}]を[{1}]に出力", outputMasterType, outputDestination);

            return log;
        }

        /// <summary>
        /// 支給[給与/賞与]年月回の操作ログ詳細情報を作成します。
        /// </summary>
        /// <param name="kyuSho">対象給賞</param>
        /// <param name="shikyuKai">支給回</param>
        /// <returns>操作ログ詳細情報</returns>
        public static BEOperationLogDetail CreateLogDetailShikyukai(KyuSho kyuSho, int shikyuKai)
        {
            BEOperationLogDetail detail = new BEOperationLogDetail();
            // The label 支給回 is shared by both sides; only NewValue differs.
            detail.ItemName = "支給回";

            // Kyuyo rounds above 13 get the 一時払い prefix and an offset of 13, so 15 becomes 給与 一時払い
            // 2回目 while 13 stays 給与 13回目. Shoyo rounds are shown unchanged.
            if (kyuSho == KyuSho.Kyuyo)
            {
                String shikyuKaiStr = shikyuKai.ToString();
                if (13 < shikyuKai)
                {
                    shikyuKaiStr = String.Format("一時払い {0}", shikyuKai - 13);
                }
                detail.NewValue = String.Format("給与 {0}回目", shikyuKaiStr);
            }
            else
            {
                detail.NewValue = String.Format("賞与 {0}回目", shikyuKai);
            }

            return detail;
        }
        /// <summary>
        /// 支給[給与/賞与]回（リスト形式）の操作ログ詳細情報を作成します。
        /// </summary>
        /// <param name="kyuSho">対象給賞</param>
        /// <param name="shikyukaiListStr">対象支給[給与/賞与]回リスト</param>
        /// <returns>操作ログ詳細情報</returns>
        public static BEOperationLogDetail CreateLogDetailShikyukaiList(KyuSho kyuSho, String shikyukaiListStr)
        {
            BEOperationLogDetail detail = new BEOperationLogDetail();
            detail.ItemName = "支給回";
            // The list string is placed as given after the side label, so a null list yields just
            // the label and a trailing space.
            detail.NewValue = String.Format("{0} {1}"
                , kyuSho == KyuSho.Kyuyo ? "給与" : "賞与"
                , shikyukaiListStr);

            return detail;
        }

        /// <summary>
        /// 支給[給与/賞与]日の操作ログ詳細情報を作成します。
        /// </summary>
        /// <param name="kyuSho">対象給賞</param>
        /// <param name="shikyubiFrom">支給[給与/賞与]日（開始）</param>
        /// <param name="shikyubiTo">支給[給与/賞与]日（終了）</param>
        /// <returns>操作ログ詳細情報</returns>
        public static BEOperationLogDetail CreateLogDetailShikyubi(KyuSho kyuSho, IntDate shikyubiFrom, IntDate shikyubiTo)
        {
            BEOperationLogDetail detail = new BEOperationLogDetail();
            detail.ItemName = "支給日";
            // Both dates are formatted with the same year/month/day pattern and joined with a wave
            // dash after the side label.
            String shikyubiFromStr = shikyubiFrom.ToSeirekiString("yyyy/MM/dd");
            String shikyubiToStr = shikyubiTo.ToSeirekiString("yyyy/MM/dd");
            detail.NewValue = String.Format("{0} {1} ～ {2}"
                , kyuSho == KyuSho.Kyuyo ? "給与" : "賞与"
                , shikyubiFromStr
                , shikyubiToStr);

            return detail;
        }
    }
}
