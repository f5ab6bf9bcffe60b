/*
 * Holds one display row of the check-in preview: the master label, item, operation, and before and
 * after text. Each text column except Master starts as "-" until a converter fills it, and
 * CopyRowText joins the five text columns with tabs for copying.
 */
using System.Linq;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSyncDialog.CheckInAdvance
{
    public class CheckInAdvanceRowData
    {
        public JPIntegrationMasterType MasterType { get; private set; }

        private const string NoSetting = "-";

        public string Master { get; set; }

        public bool HideMaster { get; set; }

        public string ItemName { get; set; } = NoSetting;

        public string Operation { get; set; } = NoSetting;

        public string Before { get; set; } = NoSetting;

        public string After { get; set; } = NoSetting;

        public System.Drawing.StringAlignment AlignmentValue { get; set; }

        public bool IsDelete { get; set; } = false;

        public bool IsOld { get; set; } = false;

        public string CopyRowText
        {
            get
            {
                // For example, Master "A", ItemName "B" and the rest left at their defaults give
                // "A\tB\t-\t-\t-". Master has no default, so a null Master joins as an empty
                // field.
                string[] strs = new string[] { Master, ItemName, Operation, Before, After };
                return string.Join("\t", strs);
            }
        }

        public CheckInAdvanceRowData(JPIntegrationMasterType masterType, string masterText)
        {
            this.MasterType = masterType;
            this.Master = masterText;
        }
    }
}
