/*
 * Turns one employee's sync information into the flat list of rows shown in the check-in preview
 * dialog. ConvertToRowDataList walks the employee master types in a fixed order and skips types
 * that are absent from the unsynced dictionary or marked None. It sends each remaining type to a
 * converter: the common one for field changes, the image one for picture masters, or the pay one
 * for each pay period. Each modified item becomes one row, with its before and after text picked
 * by sync direction, and some items are hidden or have their direction forced. Within each group,
 * only the first row keeps its master label visible.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Rendo;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSyncDialog.CheckInAdvance
{
    public static class CheckInAdvanceRowDataConverter
    {
        /// <summary>
        /// 渡された社員同期情報から、社員更新連動の結果画面に表示する情報に変換する。
        /// </summary>
        /// <param name="syncInfo"></param>
        /// <param name="koyomi"></param>
        /// <returns></returns>
        public static List<CheckInAdvanceRowData> ConvertToRowDataList(BESyncInfo<BEShainInformation, BEJPStaff> syncInfo, KoyomiMode koyomi)
        {
            List<CheckInAdvanceRowData> rowData = new List<CheckInAdvanceRowData>();

            // Computed once and reused as the label of every row for this employee, and extended
            // per member for family rows. It is empty when both entities are null.
            var shainCodeAndNameText = GetShainCodeAndName(syncInfo);

            // Output order follows StaffJPIntegrationMasterTypes rather than dictionary order, so
            // rows come out grouped by master type in that fixed sequence.
            foreach (var masterType in BEShainInformation.StaffJPIntegrationMasterTypes)
            {
                BESyncContent content;
                var convertTargets = new List<CheckInAdvanceRowData>();

                if (!syncInfo.UnsyncContentDict.ContainsKey(masterType))
                {
                    // 検知していないマスターは飛ばす
                    continue;
                }

                content = syncInfo.UnsyncContentDict[masterType];

                // None means there is no difference to show. The converters add nothing for None,
                // so this filter is what keeps such masters out of the list entirely.
                if (content.OperationType == SyncOperationType.None)
                {
                    continue;
                }

                switch (masterType)
                {
                    case JPIntegrationMasterType.Staff:
                    case JPIntegrationMasterType.StaffAddress:
                    case JPIntegrationMasterType.StaffWork:
                    case JPIntegrationMasterType.StaffShaho:
                        // ［社員基本］［住所＿給与］［住所＿退職金］［通勤］
                        convertTargets.AddRange(ConvertToRowDataListCore(content, content.MasterType, shainCodeAndNameText, content.IsModifingFromOldToNew));
                        // Only the first row of this master keeps its label. For example, three
                        // changed Staff fields give rows with HideMaster false, true and true.
                        SetHideMaster(convertTargets);
                        break;

                    case JPIntegrationMasterType.FaceImage:
                    case JPIntegrationMasterType.MapImage:
                        // ［社員画像］［個人番号］
                        convertTargets.AddRange(ConvertToRowDataListCore_Image(content, content.MasterType, shainCodeAndNameText, content.IsModifingFromOldToNew));
                        SetHideMaster(convertTargets);
                        break;

                    // StaffPay gets its top-level field rows first and then the rows of each pay
                    // period, all in one group, so SetHideMaster hides the label from the second
                    // row onward across periods too.
                    case JPIntegrationMasterType.StaffPay:
                        // ［社員給与情報］
                        convertTargets.AddRange(ConvertToRowDataListCore(content, content.MasterType, shainCodeAndNameText, content.IsModifingFromOldToNew));

                        // 給与期給与情報
                        content.StaffPayContentList.ForEach((staffPayContent) =>
                        {
                            // Each period passes the parent content's MasterType and old-to-new
                            // flag rather than values of its own, so every period row is tagged as
                            // StaffPay.
                            convertTargets.AddRange(ConvertToRowDataListCore_Pay(staffPayContent, content.MasterType, shainCodeAndNameText, content.IsModifingFromOldToNew, koyomi));
                        });

                        SetHideMaster(convertTargets);
                        break;

                    case JPIntegrationMasterType.StaffFamily:

                        // Each family member forms its own group. The label appends the member's
                        // name and birth date after "／", and SetHideMaster runs per member, so
                        // every member's first row shows its label.
                        content.StaffFamilyContentList.ForEach((staffFamilyContent) =>
                        {
                            var convertTargetName = shainCodeAndNameText + "／" + GetFamilyNameAndBirthDate(staffFamilyContent, koyomi);

                            // A null HR entity gives false here, so the extra WithoutIntegration
                            // row appears only when the HR entity exists and its flag equals 1.
                            bool hasWithoutIntegration = staffFamilyContent.JkEntity != null && staffFamilyContent.JkEntity.PayNotIntegrationFlag == 1;        // 給与NGオンの場合は「連動対象外」の行も表示する
                            var convertedListBySyncContentStaffFamily = ConvertToRowDataListCore(staffFamilyContent, content.MasterType, convertTargetName, content.IsModifingFromOldToNew, hasWithoutIntegration);

                            SetHideMaster(convertedListBySyncContentStaffFamily);
                            convertTargets.AddRange(convertedListBySyncContentStaffFamily);
                        });

                        break;

                    // StaffBelong is accepted but contributes no rows. Without this case it would
                    // fall to the default and throw.
                    case JPIntegrationMasterType.StaffBelong:
                        break;

                    default:
                        // Any listed type not handled above throws, so a new type added to
                        // StaffJPIntegrationMasterTypes also needs a case here.
                        throw new TormetoException("想定外の社員同期マスターが指定されました。");
                }

                rowData.AddRange(convertTargets);
            }

            return rowData;
        }

        /// <summary>
        /// 再利用可能性が高いため、渡された情報をチェックイン予告ダイアログに表示する共通項目のみに変換して返す
        /// </summary>
        /// <param name="content"></param>
        /// <param name="masterType"></param>
        /// <param name="masterText"></param>
        /// <param name="isOld"></param>
        /// <param name="hasWithoutIntegration">編集対象項目に「連動対象外」も入るかどうか</param>
        /// <returns></returns>
        private static List<CheckInAdvanceRowData> ConvertToRowDataListCore(BESyncContentBase content, JPIntegrationMasterType masterType, string masterText, bool isOld, bool hasWithoutIntegration = false)
        {
            var list = new List<CheckInAdvanceRowData>();

            // Create, Erase and WithoutIntegration each yield one summary row whose item and
            // before/after columns stay "-". Modify yields one row per visible item, optionally
            // preceded by a WithoutIntegration row.
            switch (content.OperationType)
            {
                case SyncOperationType.Create:
                    // Operation is the direction text followed by a suffix. For example, a ToPay
                    // Create gives the pay direction word, a space, and the add suffix.
                    list.Add(new CheckInAdvanceRowData(masterType, masterText) { Operation = ToDirectionString(content.DirectionType) + " 追加" });
                    break;

                case SyncOperationType.WithoutIntegration:
                    // This row has no direction prefix, and IsOld stays false here, unlike the row
                    // added in the Modify path.
                    list.Add(new CheckInAdvanceRowData(masterType, masterText) { Operation = "連動対象外" });
                    break;

                case SyncOperationType.Erase:
                    // Only Erase sets IsDelete, so a deletion row can be told apart from the other
                    // summary rows.
                    list.Add(new CheckInAdvanceRowData(masterType, masterText) { Operation = ToDirectionString(content.DirectionType) + " 削除", IsDelete = true });
                    break;

                case SyncOperationType.Modify:
                    // When requested, the WithoutIntegration row is inserted before the item rows
                    // and carries the same IsOld value they start from.
                    if (hasWithoutIntegration)
                    {
                        list.Add(new CheckInAdvanceRowData(masterType, masterText) { Operation = "連動対象外", IsOld = isOld });
                    }

                    // The query is lazy, and AddRange enumerates it once in ItemList order,
                    // dropping items that IsHideItem rejects. The item name becomes the row's
                    // ItemName unchanged.
                    var convertedListFromItem
                        = from item in content.ItemList
                          where !IsHideItem(content, item)
                          select ConvertToRowDataFromModifyItem(item, masterType, masterText, item.Name, content.DirectionType, isOld);

                    list.AddRange(convertedListFromItem);
                    break;

                case SyncOperationType.None:
                    // ここは通らない
                    break;
            }

            return list;
        }

        /// <summary>
        /// 再利用可能性が高いため、渡された情報をチェックイン予告ダイアログ用に変換して返す
        /// </summary>
        /// <param name="content"></param>
        /// <param name="masterType"></param>
        /// <param name="masterText"></param>
        /// <param name="isOld"></param>
        /// <returns></returns>
        private static List<CheckInAdvanceRowData> ConvertToRowDataListCore_Image(BESyncContentBase content, JPIntegrationMasterType masterType, string masterText, bool isOld)
        {
            var list = new List<CheckInAdvanceRowData>();

            // A Modify collapses to one summary row with the direction prefix and no per-item
            // rows. Any other operation reuses the common converter, called without the
            // WithoutIntegration option.
            if (content.OperationType == SyncOperationType.Modify)
            {
                // 画像同士の差分はここに来る
                list.Add(new CheckInAdvanceRowData(masterType, masterText) { Operation = ToDirectionString(content.DirectionType) + " 修正", IsOld = isOld });
            }
            else
            {
                // 削除やネットワークからのコピーなどは来る可能性がある
                list.AddRange(ConvertToRowDataListCore(content, masterType, masterText, isOld));
            }

            return list;
        }

        /// <summary>
        /// 再利用可能性が高いため、渡された情報をチェックイン予告ダイアログ用の共通項目以外が付与されたものに変換して返す
        /// 共通項目に付与した給与期給与情報はその他の項目にも付帯するため、 <see cref="ConvertToRowDataListCore(BESyncContentBase, JPIntegrationMasterType, string, bool, bool)"/>  とは用途が異なる。
        /// </summary>
        /// <param name="content"></param>
        /// <param name="masterType"></param>
        /// <param name="masterText"></param>
        /// <param name="isOld"></param>
        /// <param name="koyomi"></param>
        /// <returns></returns>
        private static List<CheckInAdvanceRowData> ConvertToRowDataListCore_Pay(BESyncContentStaffPay content, JPIntegrationMasterType masterType, string masterText, bool isOld, KoyomiMode koyomi)
        {
            var list = new List<CheckInAdvanceRowData>();

            // The period start date labels every row of this period, so it is resolved once before
            // the switch.
            var startDate = GetStartDateText(content, koyomi);

            // Unlike the common converter, there is no WithoutIntegration case here, so that
            // operation produces no rows for a pay period.
            switch (content.OperationType)
            {
                case SyncOperationType.Create:
                    // Create and Erase put the start date in ItemName, so a period starting on
                    // date D gives ItemName D together with the period add or delete operation
                    // text.
                    list.Add(new CheckInAdvanceRowData(masterType, masterText) { ItemName = startDate, Operation = ToDirectionString(content.DirectionType) + " 期間追加" });
                    break;

                case SyncOperationType.Erase:
                    list.Add(new CheckInAdvanceRowData(masterType, masterText) { ItemName = startDate, Operation = ToDirectionString(content.DirectionType) + " 期間削除", IsDelete = true });
                    break;

                case SyncOperationType.Modify:
                    var convertedListFromItem
                        = from item in content.ItemList
                          where !IsHideItem(content, item)
                          select ConvertToRowDataFromModifyItem(item, masterType, masterText, startDate + " " + item.Name, content.DirectionType, isOld);

                    list.AddRange(convertedListFromItem);
                    break;

                case SyncOperationType.None:
                    // ここは通らない
                    break;
            }

            return list;
        }

        /// <summary>
        /// 項目編集の操作の場合から変換した行データを取得する
        /// </summary>
        /// <param name="item"></param>
        /// <param name="masterType"></param>
        /// <param name="masterText"></param>
        /// <param name="itemName"></param>
        /// <param name="directionType"></param>
        /// <param name="isOld"></param>
        /// <returns></returns>
        private static CheckInAdvanceRowData ConvertToRowDataFromModifyItem(BESyncItem item, JPIntegrationMasterType masterType, string masterText, string itemName, AutoIntegrationDirectionType directionType, bool isOld)
        {
            // Records whether the item's fixed direction overrode the content's direction, because
            // an override flips the IsOld flag below.
            bool isDirectionReversed = false;

            // Items flagged as pay-to-HR only always display as ToJinkyu. For example, content
            // direction ToPay with isOld false becomes a ToJinkyu row with IsOld true.
            if (IsItemFromPayToJkOnly(item))
            {
                if (directionType != AutoIntegrationDirectionType.ToJinkyu)
                {
                    // このフラグがついている場合は、給与と人事から見た方向は無順方向で固定とする
                    isDirectionReversed = true;
                    directionType = AutoIntegrationDirectionType.ToJinkyu;
                }
            }
            else if (IsItemFromJkToPayOnly())
            {
                // 今現在は逆順方向で固定されている項目がない。
                if (directionType != AutoIntegrationDirectionType.ToPay)
                {
                    isDirectionReversed = true;
                    directionType = AutoIntegrationDirectionType.ToPay;
                }
            }

            // Before shows the destination side's current text and After shows the source side's
            // text. For ToJinkyu, Before is the HR text and After is the pay text; any other
            // direction swaps them.
            return new CheckInAdvanceRowData(masterType, masterText)
            {
                ItemName = itemName,
                Operation = ToDirectionString(directionType) + " 修正",
                Before = (directionType == AutoIntegrationDirectionType.ToJinkyu ? item.JkDisplayText : item.PayDisplayText),
                After = (directionType == AutoIntegrationDirectionType.ToJinkyu ? item.PayDisplayText : item.JkDisplayText),
                AlignmentValue = item.Alignment,
                IsOld = (isDirectionReversed ? !isOld : isOld),
            };
        }

        /// <summary>
        /// 渡されたリストの先頭の項目以外に Hide 属性を設定する
        /// </summary>
        /// <param name="rows"></param>
        private static void SetHideMaster(List<CheckInAdvanceRowData> rows)
        {
            // Starting at index 1 leaves the first row's label visible, and an empty or single-row
            // list is left unchanged. The flag is only ever set to true, never reset.
            for (int index = 1; index < rows.Count; index++)
            {
                rows[index].HideMaster = true;
            }
        }

        /// <summary>
        /// 共通のクラス項目から社員名を取得する
        /// 社員単位の項目が渡された場合は、一方に社員IDのプロパティが無い場合があるため直接設定する
        /// 社員扶養・給与では直接設定を使わない
        /// （渡される項目の内容の制約が多く、注意が必要なため、現時点では慎重に使うようにする）
        /// </summary>
        /// <param name="syncInfo"></param>
        /// <returns></returns>
        private static string GetShainCodeAndName(BESyncInfo<BEShainInformation, BEJPStaff> syncInfo)
        {
            // With neither entity present there is nothing to name, so the label is empty.
            if (syncInfo.PayEntity == null
             && syncInfo.JkEntity == null)
            {
                return string.Empty;
            }

            // 削除、非対象人事の場合に給与側の連動対象外（JPNOTSET）が渡されることがある
            bool usePayEntity = true;

            // The HR entity is used when the pay entity is missing, or when both exist and the
            // Staff master syncs ToPay; otherwise the pay entity is used. Because && binds tighter
            // than ||, the HR-side checks apply only to the second alternative.
            if (syncInfo.PayEntity == null
             || syncInfo.JkEntity != null && syncInfo.UnsyncContentDict.ContainsKey(JPIntegrationMasterType.Staff) && syncInfo.UnsyncContentDict[JPIntegrationMasterType.Staff].DirectionType == AutoIntegrationDirectionType.ToPay)
            {
                usePayEntity = false;
            }

            if (!usePayEntity)
            {
                // The HR label is the code, last name and first name separated by spaces. The pay
                // label below is the code and a single name field.
                return syncInfo.JkEntity.Code + " " + syncInfo.JkEntity.Personal.LastName + " " + syncInfo.JkEntity.Personal.FirstName;
            }
            else
            {
                return syncInfo.PayEntity.Shain.Code + " " + syncInfo.PayEntity.Shain.Name;
            }
        }

        /// <summary>
        /// 共通のクラス項目から家族名・生年月日を取得する
        /// 家族名・生年月日は連動方向から取得するクラスを判断しているため
        /// 社員扶養・給与では直接設定を使わない
        /// 現時点では他に使っていない
        /// </summary>
        /// <param name="contentStaffFamily"></param>
        /// <param name="koyomi"></param>
        /// <returns></returns>
        private static string GetFamilyNameAndBirthDate(BESyncContentStaffFamily contentStaffFamily, KoyomiMode koyomi)
        {
            if (contentStaffFamily.PayEntity == null
             && contentStaffFamily.JkEntity == null)
            {
                return string.Empty;
            }

            // 扶養は給与側の連動対象外（JPNOTSET）が渡されることがある
            bool usePayEntity = true;

            // Same selection rule as the employee label, except that it uses this family content's
            // own DirectionType instead of the Staff master's.
            if (contentStaffFamily.PayEntity == null
             || contentStaffFamily.JkEntity != null && contentStaffFamily.DirectionType == AutoIntegrationDirectionType.ToPay)
            {
                usePayEntity = false;
            }

            string fuyouName = usePayEntity ? BEShainFuyou.GetFuyouNameString(contentStaffFamily.PayEntity.Name, true, true) : BEJPStaffFamily.GetFuyouNameString(contentStaffFamily.JkEntity, true, true);
            string birthdayText = usePayEntity ? contentStaffFamily.PayEntity.Birthday.ToDisplayString(koyomi, IntDateDisplayStyle.YYYYMMDDSpace) : contentStaffFamily.JkEntity.BirthDate.ToDisplayString(koyomi, IntDateDisplayStyle.YYYYMMDDSpace);

            // An empty birth date text drops the parenthesised part. For example, name N with date
            // D gives "N (D)", and without a date just "N".
            if (!string.IsNullOrEmpty(birthdayText))
            {
                return fuyouName + " (" + birthdayText + ")";
            }
            else
            {
                return fuyouName;
            }
        }

        /// <summary>
        /// 期間開始日を取得する
        /// 社員給与を直接指定するため、使用には注意が必要
        /// </summary>
        /// <param name="contentStaffPay"></param>
        /// <param name="koyomi"></param>
        /// <returns></returns>
        private static string GetStartDateText(BESyncContentStaffPay contentStaffPay, KoyomiMode koyomi)
        {
            if (contentStaffPay.PayEntity == null
             && contentStaffPay.JkEntity == null)
            {
                return string.Empty;
            }

            // 給与の期間が渡されることがある
            bool usePayEntity = true;

            // The same entity selection rule as the other label helpers, here applied to the pay
            // period content's own direction.
            if (contentStaffPay.PayEntity == null
             || contentStaffPay.JkEntity != null && contentStaffPay.DirectionType == AutoIntegrationDirectionType.ToPay)
            {
                usePayEntity = false;
            }

            IntDate date = usePayEntity ? contentStaffPay.PayEntity.StartDate : contentStaffPay.JkEntity.StartDate;

            // An empty date shows the no-start-date text rather than leaving the period's item
            // name blank.
            return date.IsEmpty() ? "開始日なし" : date.ToDisplayString(koyomi, IntDateDisplayStyle.YYYYMMDDSpace);
        }

        /// <summary>
        /// 下記フラグが付いている項目且つ、給与から人事にしか連動しないかどうか
        /// 画面ではフラグで判断するが、フラグを変更する可能性は低いためハードコードする
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private static bool IsItemFromPayToJkOnly(BESyncItem item)
        {
            // An item carrying any one of these three flags counts as pay-to-HR only and is forced
            // to the ToJinkyu direction by the row builder.
            return item.SyncItemFlags.HasFlag(SyncItemFlags.KenkoHokenTokyu)
                || item.SyncItemFlags.HasFlag(SyncItemFlags.KoseiNenkinTokyu)
                || item.SyncItemFlags.HasFlag(SyncItemFlags.KaigoHokenTaisho);
        }

        /// <summary>
        /// 下記フラグが付いている項目且つ、人事から給与にしか連動しないかどうか
        /// 2018.06 時点ではこの方向に限って連動しなくしている項目はないのでハードコードする
        /// </summary>
        /// <returns></returns>
        private static bool IsItemFromJkToPayOnly()
        {
            // Takes no item and returns false, so no item is currently treated as HR-to-pay only.
            return false;
        }

        /// <summary>
        /// 画面の仕様に合わせて行を表示しないかどうか判断する
        /// 画面に表示するかしないかのみの判断に留める
        /// </summary>
        /// <param name="content"></param>
        /// <param name="item"></param>
        private static bool IsHideItem(BESyncContentBase content, BESyncItem item)
        {
            // Only the disability-type rule is applied, so an item is shown unless that rule hides
            // it.
            if (IsHideItemCore_ShogaiType(content, item))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// [障害者]の項目がふさわしくない方向かどうか判断し、ふさわしくないなら表示しないようにする。
        /// 扶養情報の<see cref="SyncItemFlags.ShogaiType"/>フラグを持つ項目に対し、給与から見た場合は配偶者・扶養親族の場合は
        /// 給与が {0: """, 1: 障害者, 2: 特別障害者} で人事が { 0 : "" , 1 : "障害者（配偶者を除く。） ", 2 : "障害者である配偶者" } なため、整合性を取る必要がある。
        /// </summary>
        /// <param name="content"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        private static bool IsHideItemCore_ShogaiType(BESyncContentBase content, BESyncItem item)
        {
            // Items without the ShogaiType flag are never hidden by this rule.
            if (!item.SyncItemFlags.HasFlag(SyncItemFlags.ShogaiType))
            {
                return false;
            }

            // Only family content carries the entities checked below, so any other content type
            // shows the item.
            BESyncContentStaffFamily contentStaffFamily = content as BESyncContentStaffFamily;
            if (contentStaffFamily == null)
            {
                return false;
            }

            // The source side's values decide: ToPay reads the HR entity and ToJinkyu reads the
            // pay entity. Any other direction shows the item.
            switch (contentStaffFamily.DirectionType)
            {
                case AutoIntegrationDirectionType.ToPay:
                    if (contentStaffFamily.JkEntity.Spouse != 1)
                    {
                        // 配偶者ではない場合は「障害者（配偶者を除く。）」「なし」で判断できる
                        return contentStaffFamily.JkEntity.SupportDeduction == 0;
                    }
                    else
                    {
                        // For a spouse, the consort deduction value is checked instead, and zero
                        // hides the item.
                        return contentStaffFamily.JkEntity.ConsortDeduction == 0;
                    }

                case AutoIntegrationDirectionType.ToJinkyu:
                    // A FuyouNo of zero takes the spouse branch, and any other number takes the
                    // dependant branch.
                    if (contentStaffFamily.PayEntity.FuyouNo != 0)
                    {
                        // 扶養親族の場合は「障害者」で判断できる
                        return contentStaffFamily.PayEntity.FuyouFlg == FuyouType.ippan;
                    }
                    else
                    {
                        // 配偶者の場合は「障害者」「特別障害者」で判断できる
                        return contentStaffFamily.PayEntity.HaigushaFlg == HaigushaType.Shitsugyo;
                    }

                default:
                    return false;
            }
        }

        /// <summary>
        /// 方向を文字列に変換する
        /// </summary>
        /// <param name="directionType"></param>
        /// <returns></returns>
        private static string ToDirectionString(AutoIntegrationDirectionType directionType)
        {
            // The result prefixes every Operation string. An unknown direction yields an empty
            // prefix, so the operation text then starts with a space.
            switch (directionType)
            {
                case AutoIntegrationDirectionType.ToPay:
                    return "給与";

                case AutoIntegrationDirectionType.ToJinkyu:
                    return "人事";

                default:
                    // ありえない
                    return string.Empty;
            }
        }
    }
}
