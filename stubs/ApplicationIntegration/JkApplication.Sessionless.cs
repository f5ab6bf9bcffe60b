// Stand-in for the parts of the HR application "Jk" that the sessionless (API) link reaches (see JkApplication.cs):
// the constraint Jk puts on sessionless callers (a Jk installed as a trial, not registered, refuses them) and the
// sync id of a staff's face or map image, which Jk keeps with the staff when an image written or erased carries one.
using System;
using System.Linq;
using System.Xml.Linq;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.ApplicationIntegration
{
    public partial class JkApplication
    {
        /// <summary>体験版（本登録されていない）としてインストールされているか。</summary>
        public bool Trial { get; set; }
    }

    public sealed partial class JkDataArea
    {
        /// <summary>The application the data area belongs to.</summary>
        internal JkApplication Application { get; set; }

        /// <summary>Sessionless calls are for a registered Jk only.</summary>
        private string CheckSessionlessConstraint()
        {
            if (Application != null && Application.Trial)
            {
                throw new JkError("701", "本登録されていないため、セッションなしの連携は使用できません。");
            }
            return string.Empty;
        }

        /// <summary>The sync id an image carries becomes the staff's sync id of its kind (built-in type 1 = face, 2 = map).</summary>
        private void PutImageSync(XElement staff, XElement stored, XElement image, DateTime time)
        {
            string syncId = JkXml.Str(image, "JPMasterSyncId");
            if (string.IsNullOrEmpty(syncId))
            {
                return;
            }
            var type = JkXml.Int(stored, "BuiltinType") == 1 ? JPIntegrationMasterType.FaceImage : JPIntegrationMasterType.MapImage;
            int staffId = JkXml.Int(staff, "Id");
            var pair = m_Sync.FirstOrDefault(s => JkXml.Int(s, "MasterType") == (int)type && JkXml.Int(s, "MasterId") == staffId);
            PutSync(new XElement("BEIntegrationMasterSync", new XElement("MasterType", (int)type), new XElement("MasterId", staffId),
                new XElement("PairMasterId", JkXml.Int(pair, "PairMasterId")), new XElement("SyncId", syncId), new XElement("UpdateTime", JkXml.Time(time))), false);
        }
    }
}
