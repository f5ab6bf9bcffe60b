/*
 * Reads an e-Gov status-check response XML and turns it into application item records and an error
 * report. RetrieveApplData walks the DataRoot/ApplData/Apply nodes and appends one BEEGovApplyItem
 * per node. The error properties expose an embedded Base64 file and a timestamped .htm name built
 * from the send number.
 */
using TORMETO.BaseFramework;
using System;
using System.Collections.Generic;
using System.Xml;

namespace TORMETO.Pay.ClTools.DenshiShinsei {
    /// <summary>
    /// e-govからの状態確認応答ファイルを扱います
    /// </summary>
    internal class EGovApplyItemListXmlDocument : EGovXmlDocument {
        /// <summary>
        /// エラーファイル名
        /// </summary>
        public override string ErrorFileName {
            get {
                // The name joins the SendNumber node to the current local time down to the second,
                // so reads made in different seconds give different names.
                return "申請案件_" + GetString("DataRoot/ApplData/SendNumber") + "_"
                    + DateTimeExtension.ToSeirekiString(DateTime.Now, "yyyyMMddHHmmss") + ".htm";
            }
        }

        /// <summary>
        /// エラーファイル(byte[])
        /// </summary>
        public override byte[] ErrorFile {
            get {
                string str = GetString("DataRoot/ApplData/ErrorFile");
                // An empty or absent ErrorFile node falls back to the base class value instead of
                // being decoded.
                if (!string.IsNullOrEmpty(str)) {
                    return Convert.FromBase64String(str);
                } else {
                    return base.ErrorFile;
                }
            }
        }
        
        ///<summary>
        ///申請案件情報取得を取得し、リストに格納します。
        ///</summary>
        ///<param name="applData">申請案件情報取得のリストを返すリスト</param>
        public override void RetrieveApplData<T>(T applData) {
            // The caller passes the list to fill. Items are appended, so entries already in the
            // list are kept.
            var be = applData as List<BEEGovApplyItem>;
            XmlNodeList nl = Document.SelectNodes("DataRoot/ApplData/Apply");
            foreach (XmlNode node in nl) {
                var item = new BEEGovApplyItem();
                item.ProcName = EGovProcedureName.GetPropertyProcName(
                    GetString(node, "ProcName"));
                item.Status = GetString(node, "Status");
                item.ArriveID = GetString(node, "ArriveID");
                item.CommentCountNotRead = GetInt(node, "CommentCountNotRead");
                item.CommentCount = GetInt(node, "CommentCount");
                item.DocCountNotDownload = GetInt(node, "DocCountNotDownload");
                item.DocCount = GetInt(node, "DocCount");
                be.Add(item);
            }
        }
    }
}
