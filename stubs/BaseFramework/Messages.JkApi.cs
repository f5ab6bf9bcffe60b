// Stand-in for the message texts of TORMETO.BaseFramework (ErrorMessageConstraint) that the sessionless (API)
// Jk auto-integration controller returns with its error codes, and for the members of Pay's entities
// (TORMETO.Pay.BusinessEntity.Master / .Shain) that it reads: the referred entity of a Pay master's reference info and
// the sync id of a staff image.
using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
    public static partial class ErrorMessageConstraint
    {
        /// <summary>人事で実行中のプログラムがあるため連動できないときのメッセージ。</summary>
        public static string GetJkAutoIntegrationExclusiveProcessJkMessage(List<string> programs)
        {
            return "人事で次のプログラムが実行中のため、自動連動できません。" + Environment.NewLine + string.Join(Environment.NewLine, programs);
        }

        /// <summary>コードの桁数が人事と一致しないときのメッセージ。</summary>
        public static string GetJkAutoIntegrationSyncFailCodeDigitMessage()
        {
            return "コードの桁数が人事と一致していないため、自動連動できません。";
        }

        /// <summary>会社基本情報が人事と同期していないときのメッセージ。</summary>
        public static string GetJkAutoIntegrationSyncFailCompMessage()
        {
            return "会社基本情報が人事と同期していないため、自動連動できません。";
        }

        /// <summary>人事のデータが他で使用中のときのメッセージ。</summary>
        public static string GetJkAutoIntegrationLockJkMessage()
        {
            return "人事のデータを他のユーザーが使用中のため、自動連動できません。";
        }

        /// <summary>データが人事と同期していないときのメッセージ。</summary>
        public static string GetJkAutoIntegrationSyncFailMessage()
        {
            return "データが人事と同期していないため、自動連動できません。";
        }

        /// <summary>給与側で削除できない参照があるときのメッセージ。</summary>
        public static string GetJkAutoIntegrationReferredPayMessage(string referredEntity, List<string> referrers)
        {
            return referredEntity + "は" + string.Join("、", referrers) + "で使用されているため、削除できません。";
        }

        /// <summary>人事側で削除できない参照があるときのメッセージ。</summary>
        public static string GetJkAutoIntegrationReferredJkMessage(string referredEntity, List<string> referrers)
        {
            return referredEntity + "は人事の" + string.Join("、", referrers) + "で使用されているため、削除できません。";
        }
    }
}

namespace TORMETO.Pay.BusinessEntity.Master
{
    public partial class BEReferredInfo
    {
        /// <summary>参照されているエンティティの種類。</summary>
        public BusinessEntityType ReferredEntityType { get; set; }
    }
}

namespace TORMETO.Pay.BusinessEntity.Shain
{
    public partial class BEShainImage
    {
        /// <summary>人事と同期する同期ID。</summary>
        public Guid JPMasterSyncId { get; set; }
    }
}
