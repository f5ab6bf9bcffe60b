/*
 * Carries the staff information entity given to the constructor as the event payload, exposed
 * read-only, so handlers receive exactly the reference the sender supplied.
 */
using TORMETO.Pay.BusinessEntity.Shain;
using System;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.StaffConnection
{
    /// <summary>
    /// 社員情報の更新イベント引数
    /// </summary>
     class UpdatedShainEventArgs:EventArgs
    {
        /// <summary>更新対象の社員情報才エブジェクトが入ります。</summary>
        public BEShainInformation Shain { get; }

        /// <summary>コンストラクタ</summary>
        /// <param name="shain">社員情報オブジェクト</param>
        public UpdatedShainEventArgs(BEShainInformation shain)
        {
            Shain = shain;
        }
    }
}
