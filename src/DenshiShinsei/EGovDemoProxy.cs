/*
 * Stands in for the e-Gov connection by overriding each shown EGovProxy call with fixed or locally
 * built results. Account, login, apply and certificate calls return new result objects and touch
 * nothing; the login result holds the user ID's characters as the access key.
 * FindSendItemListAsync builds ten fixed send items, caches them in m_SendItemList and clears the
 * read marks. The apply, document-header and comment-header lookups then search that cache by send
 * number or arrive ID, so FindSendItemListAsync must run before them. Header lookups load the
 * configured files, or an embedded Base64 payload when none exist, into dictionaries keyed by
 * notice sub-ID, and the matching Get calls read from those dictionaries.
 */
using TORMETO.BaseFramework;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// e-GOV電子申請接続デモ用クラス
    /// </summary>
    internal class EGovDemoProxy : EGovProxy
    {
        /// <summary>
        /// Base64 payload that FindOfficialDocumentHeaderListAsync decodes as the body of its
        /// single fallback document when none of the configured files exists.
        /// </summary>
        private const string OfficialDocumentFileData = "UEsDBBQAAAAIAJ2AbVBGh42itwAAANoAAAAPAAAAb2ZmaWNpYWxfZXgueG1ss7GvyM1RKEstKs7Mz7NVMtQzUFJIzUvOT8nMS7dVCg1x07VQUiguScxLSczJz0u1VcrLV7K3swHp0i0uqcxJLc5ITS1RKKksAMqVpFaU6FcU5ygpZBSlptkq5aelZSZnJubEp1bogYTt7Xi5bFz8nRXCXIOCPf39IPYBBRWAwMbJ3yVSwdPFVgmoAsSGSYAlQzxDfFztnraueTat/dnsHS8Wrni+ZJeNPkQYaoA+SBfICn2gCXYAUEsDBBQAAAAIAFWAbVBqf1EZkwEAAC0JAAAPAAAAb2ZmaWNpYWxfZXgueHNs7VbJasMwED270H8Q6jlRQykkQXaIYzsJuHVJXWiPrq3EBnnBUuLk1n/tj1TykmYhUHooPfg2y5s3C4NGeLSNKdiQnEVposJe9xYCkvhpECUrFb64VqcPR9r1Fd4yOmR8RwkLCeFARCVsKIwqDDnPhggVRdEt7rppvkK9wWCAXp9t5OZewpZpHsPjFA1huubZmoOY8DANJFNMz9ODKAlIwlW4IwwCJGLraE7ijHqcgNjjfqhCw5lIZqV0ellGd50GwgAjlPiCRHeMNyhJMDrkuMxaBkj8zH2wS/qZOTZKAe0lCZKCgp8WZiko2B3rtgne0zwguQrFXH1CKcs8v+yt1jMvCBpdn04c21mo8MayLN0SliIKuCjhvi9kj0YrMT5fjILksMohkiw07BpaXfmWa58fH01nQsNIOpFA/T/8cUSl/WJqY3s+fTydyxmvUm3FxqNr0kmX+3Vw565tlvtQo04akgZZUdPfxfp/0nGLb/EtvsW3+D/D44PnG6P6OGNU32txwauj3hAcfgZK0/eXRxi/AFBLAQIUABQAAAAIAJ2AbVBGh42itwAAANoAAAAPAAAAAAAAAAEAIAAAAAAAAABvZmZpY2lhbF9leC54bWxQSwECFAAUAAAACABVgG1Qan9RGZMBAAAtCQAADwAAAAAAAAABACAAAADkAAAAb2ZmaWNpYWxfZXgueHNsUEsFBgAAAAACAAIAegAAAKQCAAAAAA==";
        /// <summary>
        /// Base64 payload that FindCommentHeaderListAsync decodes as the body of its single
        /// fallback comment when none of the configured files exists.
        /// </summary>
        private const string CommenFileData = "UEsDBBQAAAAIAMyAbVB96x1WvgAAAOIAAAAOAAAAY29tbWVudF9leC54bWyzsa/IzVEoSy0qzszPs1Uy1DNQUkjNS85PycxLt1UKDXHTtVBSKC5JzEtJzMnPS7VVystXsrezAenSLS6pzEktzkhNLVEoqSwAypWkVpToVxTnKClkFKWm2Sol5+fmpuaVxKdW6IFE7e14uWxc/J0VwlyDgj39/SDWAQUVgMDGyd8lUsHTxVYJqALEhkmAJUM8Q3xc7R43bX7cvPBxM5DseNkw6/n8pS8Wrni+ZJeNPkQeapI+SDvILn2gUXYAUEsDBBQAAAAIAFWAbVBqf1EZkwEAAC0JAAAOAAAAY29tbWVudF9leC54c2ztVslqwzAQPbvQfxDqOVFDKSRBdohjOwm4dUldaI+urcQGecFS4uTWf+2PVPKSZiFQeig9+DbLmzcLg0Z4tI0p2JCcRWmiwl73FgKS+GkQJSsVvrhWpw9H2vUV3jI6ZHxHCQsJ4UBEJWwojCoMOc+GCBVF0S3uumm+Qr3BYIBen23k5l7Clmkew+MUDWG65tmag5jwMA0kU0zP04MoCUjCVbgjDAIkYutoTuKMepyA2ON+qELDmUhmpXR6WUZ3nQbCACOU+IJEd4w3KEkwOuS4zFoGSPzMfbBL+pk5NkoB7SUJkoKCnxZmKSjYHeu2Cd7TPCC5CsVcfUIpyzy/7K3WMy8IGl2fThzbWajwxrIs3RKWIgq4KOG+L2SPRisxPl+MguSwyiGSLDTsGlpd+ZZrnx8fTWdCw0g6kUD9P/xxRKX9Ympjez59PJ3LGa9SbcXGo2vSSZf7dXDnrm2W+1CjThqSBllR09/F+n/ScYtv8S2+xbf4P8Pjg+cbo/o4Y1Tfa3HBq6PeEBx+BkrT95dHGL8AUEsBAhQAFAAAAAgAzIBtUH3rHVa+AAAA4gAAAA4AAAAAAAAAAQAgAAAAAAAAAGNvbW1lbnRfZXgueG1sUEsBAhQAFAAAAAgAVYBtUGp/URmTAQAALQkAAA4AAAAAAAAAAQAgAAAA6gAAAGNvbW1lbnRfZXgueHNsUEsFBgAAAAACAAIAeAAAAKkCAAAAAA==";

        /// <summary>
        /// Holds the filtered list from the last FindSendItemListAsync call; it stays null until
        /// that call, and the apply, document-header and comment-header lookups all search it.
        /// </summary>
        private List<BEEGovSendItem> m_SendItemList;

        /// <summary>
        /// Fixed flags: callers can tell this proxy apart because IsDemoMode is true while
        /// IsTestMode stays false.
        /// </summary>
        public override bool IsTestMode
        {
            get { return false; }
        }

        public override bool IsDemoMode
        {
            get { return true; }
        }

        /// <summary>
        /// Returns a fresh BusinessResult without using the user ID or certificate; like every
        /// override here, the value comes from Task.Run with ConfigureAwait(false), so the
        /// continuation does not resume on the caller's synchronization context.
        /// </summary>
        public override async Task<BusinessResult> RegistUserIdAsync(string userId, X509Certificate2 cert)
        {
            return await Task.Run(() =>
            {
                var result = new BusinessResult();
                return result;
            }).ConfigureAwait(false);
        }

        public override async Task<BusinessResult<char[]>> LoginAsync(string userId, X509Certificate2 cert)
        {
            return await Task.Run(() =>
            {
                var result = new BusinessResult<char[]>();
                // The access key handed back is the characters of userId, so "abc" gives
                // {'a','b','c'}; the later calls here receive it as accessKey but never read it.
                result.BusinessValue = userId.ToCharArray();
                return result;
            }).ConfigureAwait(false);
        }

        public override async Task<BusinessEntityResult<BEDenshiShinseiApply>> BatchApplyAsync
            (char[] accessKey, List<BEDenshiShinseiApplyCondition> conditionList, List<X509Certificate2> certList)
        {
            // The same fixed send number comes back on every call, and SendDate is taken when the
            // method starts, before the task is queued.
            var targetBE = new BEDenshiShinseiApply
            {
                SendNumber = ("1234567890ABCDEFGH"),
                SendDate = DateTime.Now
            };

            return await Task.Run(() =>
            {
                var result = new BusinessEntityResult<BEDenshiShinseiApply>();

                result.Target = targetBE;

                return result;
            }).ConfigureAwait(false);
        }

        public override async Task<BusinessEntityResult<List<BEEGovSendItem>>>
            FindSendItemListAsync(char[] accessKey, BEEGovSendItemCondition condition)
        {
            // A fresh list of ten items is built on every call, so RemoveAll below never changes a
            // list returned earlier.
            var beList = GetSendItemDataList();

            //Conditionで絞り込みをする。
            if (condition.SendItemType != SendItemType.None)
            {
                // Keeps only items whose ProcName maps, through EGovProcedureName.GetSendItemType,
                // to the requested type; with None all ten items are returned.
                beList.RemoveAll(be => EGovProcedureName.GetSendItemType(be.ProcName) != condition.SendItemType);
            }

            // The cache keeps only items that passed the filter, so later lookups cannot find
            // filtered-out send numbers. Clearing the read set makes every comment unread again on
            // each listing.
            m_SendItemList = beList;
            m_CompleteComments.Clear();
            return await Task.Run(() =>
            {
                var result = new BusinessEntityResult<List<BEEGovSendItem>>();

                result.Target = beList;

                return result;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Copies only the first apply item of each matching send item into a new BEEGovApplyItem
        /// with a fixed status. The ten send numbers differ, so the result holds one item, or none
        /// for an unknown or filtered-out number.
        /// </summary>
        public override async Task<BusinessEntityWithMessageResult<List<BEEGovApplyItem>>>
            FindApplyItemListAsync(char[] accessKey, string sendNumber, SendItemType sendItemType)
        {
            //送信管理番号では1件しか返らないので、全リストから送信管理番号が一致するデータを返すことにする。
            var beList = m_SendItemList
                .Where(be => be.SendNumber == sendNumber)
                .Select(be => new BEEGovApplyItem
                {
                    ArriveID = be.ApplyItemList[0].ArriveID,
                    CommentCount = be.ApplyItemList[0].CommentCount,
                    CommentCountNotRead = be.ApplyItemList[0].CommentCountNotRead,
                    DocCount = be.ApplyItemList[0].DocCount,
                    DocCountNotDownload = be.ApplyItemList[0].DocCountNotDownload,
                    ProcName = be.ApplyItemList[0].ProcName,
                    Status = "審査終了",
                })
                .ToList();

            // The list is built before the task starts, so a null m_SendItemList fails here
            // instead of inside the returned task.
            return await Task.Run(() =>
            {
                var result = new BusinessEntityWithMessageResult<List<BEEGovApplyItem>>();

                result.Target = beList;

                return result;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Document bodies keyed by notice sub-ID. Every FindOfficialDocumentHeaderListAsync call
        /// rebuilds it, and GetOfficialDocumentAsync reads it.
        /// </summary>
        private Dictionary<string, byte[]> m_OfficialDocumentDict = new Dictionary<string, byte[]>();

        public override async Task<BusinessEntityResult<List<BEEGovOfficialDocumentHeader>>> FindOfficialDocumentHeaderListAsync(char[] accessKey, string arriveId)
        {
            // arriveId must belong to an item in the cached list, because its SendDate sets
            // AllowedDate below; a July 1 12:00 send date gives July 11 12:00.
            var be = m_SendItemList.Find(b => b.ApplyItemList[0].ArriveID == arriveId);
            var list = new List<BEEGovOfficialDocumentHeader>();

            // Clearing drops the bodies listed for an earlier arrive ID, so a sub-ID is valid only
            // for the header list returned most recently.
            m_OfficialDocumentDict.Clear();

            var pathList = EGovApiConfig.Load().OfficialDocumentFilePathList;

            for (var i = 0; i < pathList.Count; i++)
            {
                // Each configured path that exists becomes one document, titled by its file name
                // without extension and read in full into the dictionary.
                if (!File.Exists(pathList[i]))
                {
                    continue;
                }

                // The sub-ID is the path's index, not a running count, so skipped paths leave
                // gaps: with paths [missing, b.pdf], b.pdf gets "1".
                var noticeSubId = i.ToString();

                list.Add(new BEEGovOfficialDocumentHeader
                {
                    ArriveID = arriveId,
                    AllowedDate = be.SendDate.AddDays(10),
                    NoticeSubID = noticeSubId,
                    DocTitle = Path.GetFileNameWithoutExtension(pathList[i]),
                });

                m_OfficialDocumentDict[noticeSubId] = File.ReadAllBytes(pathList[i]);
            }

            // When no configured file exists, one document with sub-ID "1" and title 通知書 is served
            // from the embedded payload instead.
            if (list.Count == 0)
            {
                var noticeSubId1 = "1";

                list.Add(new BEEGovOfficialDocumentHeader
                {
                    ArriveID = arriveId,
                    AllowedDate = be.SendDate.AddDays(10),
                    NoticeSubID = noticeSubId1,
                    DocTitle = "通知書",
                });

                m_OfficialDocumentDict[noticeSubId1] = Convert.FromBase64String(OfficialDocumentFileData);
            }

            return await Task.Run(() =>
            {
                var result = new BusinessEntityResult<List<BEEGovOfficialDocumentHeader>>();
                result.Target = list;
                return result;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// noticeSubID must be a key stored by the latest header listing; otherwise the dictionary
        /// indexer throws KeyNotFoundException. FileData is the same array held in the dictionary.
        /// </summary>
        public override async Task<BusinessEntityResult<BEEGovOfficialDocumentBody>>
            GetOfficialDocumentAsync(char[] accessKey, string arriveId, string noticeSubID)
        {
            var taget = new BEEGovOfficialDocumentBody
            {
                ArriveID = arriveId,
                NoticeSubID = noticeSubID,
                FileData = m_OfficialDocumentDict[noticeSubID],
            };

            return await Task.Run(() =>
            {
                var result = new BusinessEntityResult<BEEGovOfficialDocumentBody>();
                result.Target = taget;
                return result;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the current time as the completion time. Unlike CompleteCommentAsync it records
        /// nothing, so document headers carry no read state.
        /// </summary>
        public override async Task<BusinessResult<DateTime>> CompleteOfficialDocumentAsync(char[] accessKey, string arriveId, string noticeSubID)
        {
            return await Task.Run(() =>
            {
                var result = new BusinessResult<DateTime>();
                result.BusinessValue = DateTime.Now;
                return result;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Comment bodies keyed by notice sub-ID. Every FindCommentHeaderListAsync call rebuilds
        /// it, and GetCommentAsync reads it.
        /// </summary>
        private Dictionary<string, byte[]> m_CommentDict = new Dictionary<string, byte[]>();

        /// <summary>
        /// Pairs of arrive ID and notice sub-ID marked by CompleteCommentAsync. Tuple compares by
        /// value, so a pair created later matches an earlier one. FindSendItemListAsync clears it.
        /// </summary>
        private readonly HashSet<Tuple<string, string>> m_CompleteComments = new HashSet<Tuple<string, string>>();


        /// <summary>
        /// Follows the same steps and preconditions as the document header listing, and adds a
        /// Reading flag: 既読 when the pair is in m_CompleteComments, 未読 otherwise.
        /// </summary>
        public override async Task<BusinessEntityResult<List<BEEGovCommentHeader>>> FindCommentHeaderListAsync(char[] accessKey, string arriveId)
        {
            var be = m_SendItemList.Find(b => b.ApplyItemList[0].ArriveID == arriveId);

            var list = new List<BEEGovCommentHeader>();

            m_CommentDict.Clear();

            var pathList = EGovApiConfig.Load().CommentFilePathList;

            for (var i = 0; i < pathList.Count; i++)
            {
                if (!File.Exists(pathList[i]))
                {
                    continue;
                }

                // Sub-IDs use the same index rule, so gaps appear for missing paths. Read marks
                // are scoped by arrive ID, so completing "0" under 100000000000000000 leaves "0"
                // unread under 200000000000000000.
                var noticeSubId = i.ToString();

                list.Add(new BEEGovCommentHeader
                {
                    ArriveID = arriveId,
                    IssueDate = be.SendDate.AddDays(10),
                    NoticeSubID = (noticeSubId),
                    DocTitle = Path.GetFileNameWithoutExtension(pathList[i]),
                    Reading = (m_CompleteComments.Contains(Tuple.Create(arriveId, noticeSubId)) ? "既読" : "未読"),
                });

                // The body dictionary is keyed by sub-ID alone and is cleared above, so it only
                // serves the arrive ID listed most recently.
                m_CommentDict[noticeSubId] = File.ReadAllBytes(pathList[i]);
            }

            // When no configured file exists, a single comment with sub-ID "1" is served from the
            // embedded payload; its read flag still follows m_CompleteComments.
            if (list.Count == 0)
            {
                var noticeSubId1 = "1";

                list.Add(new BEEGovCommentHeader
                {
                    ArriveID = (arriveId),
                    IssueDate = be.SendDate.AddDays(10),
                    NoticeSubID = (noticeSubId1),
                    DocTitle = "通知書",
                    Reading = (m_CompleteComments.Contains(Tuple.Create(arriveId, noticeSubId1)) ? "既読" : "未読"),
                });

                m_CommentDict[noticeSubId1] = Convert.FromBase64String(CommenFileData);
            }

            return await Task.Run(() =>
            {
                var result = new BusinessEntityResult<List<BEEGovCommentHeader>>();
                result.Target = list;
                return result;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// noticeSubID must be a key stored by the latest comment header listing; otherwise the
        /// indexer throws KeyNotFoundException.
        /// </summary>
        public override async Task<BusinessEntityResult<BEEGovCommentBody>>
            GetCommentAsync(char[] accessKey, string arriveId, string noticeSubID)
        {
            var target = new BEEGovCommentBody
            {
                ArriveID = (arriveId),
                NoticeSubID = (noticeSubID),
                FileData = m_CommentDict[noticeSubID],
            };

            return await Task.Run(() =>
            {
                var result = new BusinessEntityResult<BEEGovCommentBody>();
                result.Target = target;
                return result;
            }).ConfigureAwait(false);
        }

        public override async Task<BusinessResult<DateTime>> CompleteCommentAsync(char[] accessKey, string arriveId, string noticeSubID)
        {
            // Adding a pair that is already there changes nothing. The mark shows on the next
            // FindCommentHeaderListAsync and lasts until FindSendItemListAsync clears it.
            m_CompleteComments.Add(Tuple.Create(arriveId, noticeSubID));

            return await Task.Run(() =>
            {
                var result = new BusinessResult<DateTime>();
                result.BusinessValue = DateTime.Now;
                return result;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Each of the three certificate calls returns a new BusinessResult and leaves its
        /// arguments unused.
        /// </summary>
        public override async Task<BusinessResult> AppendCertificateAsync(string userId, X509Certificate2 appendCert, X509Certificate2 validCert)
        {
            return await Task.Run(() =>
            {
                var result = new BusinessResult();
                return result;
            }).ConfigureAwait(false);
        }

        public override async Task<BusinessResult> UpdateCertificateAsync(string userId, X509Certificate2 oldCert, X509Certificate2 newCert)
        {
            return await Task.Run(() =>
            {
                var result = new BusinessResult();
                return result;
            }).ConfigureAwait(false);
        }

        public override async Task<BusinessResult> DeleteCertificateAsync(string userId, X509Certificate2 deleteCert, X509Certificate2 validCert)
        {
            return await Task.Run(() =>
            {
                var result = new BusinessResult();
                return result;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Builds one item per fixed send number, in array order.
        /// </summary>
        private static List<BEEGovSendItem> GetSendItemDataList()
        {
            var list = new List<BEEGovSendItem>();

            // Every number here must have a matching case in GetSendItemData, or the default case
            // throws while the list is built.
            var sendNumberList = new[]
            {
                "111111111111111111",
                "222222222222222222",
                "333333333333333333",
                "444444444444444444",
                "555555555555555555",
                "666666666666666666",
                "777777777777777777",
                "888888888888888888",
                "999999999999999999",
                "111111111222222222",
            };

            foreach (var sn in sendNumberList)
            {
                list.Add(GetSendItemData(sn));
            }

            return list;
        }

        /// <summary>
        /// Each item gets one apply item with all four counts set to 1, and the switch then fills
        /// in its send date, arrive ID and procedure name.
        /// </summary>
        private static BEEGovSendItem GetSendItemData(string sendNumber)
        {
            var be = new BEEGovSendItem();

            be.SendNumber = (sendNumber);
            be.SupplementaryMessage = (string.Empty);

            be.ApplyItemList.Add(new BEEGovSendApplyItem
            {
                CommentCount = 1,
                CommentCountNotRead = 1,
                DocCount = 1,
                DocCountNotDownload = 1,
            });

            switch (sendNumber)
            {
                case "111111111111111111":
                    // Dates use the current year, so 111111111111111111 is sent July 1 of this
                    // year at 12:00; some dates may therefore fall after today.
                    be.SendDate = new DateTime(DateTime.Now.Year, 7, 1, 12, 0, 0);
                    be.ApplyItemList[0].ArriveID = ("100000000000000000");
                    be.ApplyItemList[0].ProcName = (Tool.GetEnumFieldText(SendItemType.SanteiKisoTodoke));
                    break;

                case "222222222222222222":
                    be.SendDate = new DateTime(DateTime.Now.Year, 10, 1, 12, 0, 0);
                    be.ApplyItemList[0].ArriveID = ("200000000000000000");
                    be.ApplyItemList[0].ProcName = (Tool.GetEnumFieldText(SendItemType.GetsugakuHenkouTodoke));
                    break;

                case "333333333333333333":
                    be.SendDate = new DateTime(DateTime.Now.Year, 12, 10, 12, 0, 0);
                    be.ApplyItemList[0].ArriveID = ("300000000000000000");
                    be.ApplyItemList[0].ProcName = (Tool.GetEnumFieldText(SendItemType.ShoyoShiharaiTodoke));
                    break;

                case "444444444444444444":
                    be.SendDate = new DateTime(DateTime.Now.Year, 4, 1, 12, 0, 0);
                    be.ApplyItemList[0].ArriveID = ("400000000000000000");
                    be.ApplyItemList[0].ProcName = (Tool.GetEnumFieldText(SendItemType.KoyoShutokuTodoke));
                    break;

                case "555555555555555555":
                    be.SendDate = new DateTime(DateTime.Now.Year, 3, 20, 12, 0, 0);
                    be.ApplyItemList[0].ArriveID = ("500000000000000000");
                    be.ApplyItemList[0].ProcName = (Tool.GetEnumFieldText(SendItemType.KoyoSoushitsuTodoke));
                    break;

                case "666666666666666666":
                    be.SendDate = new DateTime(DateTime.Now.Year, 4, 1, 12, 0, 0);
                    be.ApplyItemList[0].ArriveID = ("600000000000000000");
                    be.ApplyItemList[0].ProcName = (Tool.GetEnumFieldText(SendItemType.ShahoShutokuTodoke));
                    break;

                case "777777777777777777":
                    be.SendDate = new DateTime(DateTime.Now.Year, 3, 20, 12, 0, 0);
                    be.ApplyItemList[0].ArriveID = ("700000000000000000");
                    be.ApplyItemList[0].ProcName = (Tool.GetEnumFieldText(SendItemType.ShahoSoushitsuTodoke));
                    break;

                case "888888888888888888":
                    be.SendDate = new DateTime(DateTime.Now.Year, 8, 31, 12, 0, 0);
                    be.ApplyItemList[0].ArriveID = ("800000000000000000");
                    be.ApplyItemList[0].ProcName = (Tool.GetEnumFieldText(SendItemType.Shaho70TotatsuTodoke));
                    break;

                case "999999999999999999":
                    be.SendDate = new DateTime(DateTime.Now.Year, 6, 1, 12, 0, 0);
                    be.ApplyItemList[0].ArriveID = ("900000000000000000");
                    be.ApplyItemList[0].ProcName = (Tool.GetEnumFieldText(SendItemType.RodoGaisanKakutei));
                    break;

                case "111111111222222222":
                    be.SendDate = new DateTime(DateTime.Now.Year, 9, 1, 12, 0, 0);
                    be.ApplyItemList[0].ArriveID = ("111111111000000000");
                    be.ApplyItemList[0].ProcName = (Tool.GetEnumFieldText(SendItemType.RodoZokaGaisan));
                    break;

                // Any send number without a case throws TormetoArgumentException naming the
                // parameter.
                default:
                    throw new TormetoArgumentException("sendNumber");
            }

            return be;
        }
    }
}
