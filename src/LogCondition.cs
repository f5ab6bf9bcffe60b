/*
 * Carries the settings of one report or data output so that PayOperationLog can turn them into an
 * operation log entry with a summary and period details. Callers fill the properties. The round,
 * list and date values are read only when the matching checked flag and the period-type choice
 * select them.
 */
using System;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 帳票関係の操作ログ作成に必要な情報を持ちます。
    /// </summary>
    public class LogCondition : ICloneable
    {
        /// <summary>
        /// 出力方法を取得または設定します。
        /// </summary>
        public OutputMethodType OutputMethodType
        {
            get;
            set;
        }

        /// <summary>
        /// 出力先を取得または設定します。
        /// </summary>
        public String OutputDestination
        {
            get;
            set;
        }

        /// <summary>
        /// 帳票名を取得または設定します。
        /// </summary>
        public String OutputChohyoName
        {
            get;
            set;
        }

        /// <summary>
        /// データ種別を取得または設定します。
        /// </summary>
        public String OutputDataType
        {
            get;
            set;
        }

        /// <summary>
        /// Chooses how the period is logged: Shikyukai logs payment rounds, and any other value
        /// logs the payment-date ranges.
        /// </summary>
        public TaishoKikanType TaishoKikanType
        {
            get;
            set;
        }
        /// <summary>
        /// With Shikyukai selected, Number logs the single round ints, and any other value logs the
        /// list strings.
        /// </summary>
        public ShikyukaiShiteiType ShikyukaiShiteiType
        {
            get;
            set;
        }
        /// <summary>
        /// Each checked flag adds one detail line for its side, so setting both gives two.
        /// </summary>
        public bool KyuyoShikyuChecked
        {
            get;
            set;
        }
        public bool ShoyoShikyuChecked
        {
            get;
            set;
        }
        public int KyuyoShikyukai
        {
            get;
            set;
        }
        public int ShoyoShikyukai
        {
            get;
            set;
        }
        public String KyuyoShikyukaiListStr
        {
            get;
            set;
        }
        public String ShoyoShikyukaiListStr
        {
            get;
            set;
        }
        public IntDate KyuyoShikyubiFrom
        {
            get;
            set;
        }
        public IntDate KyuyoShikyubiTo
        {
            get;
            set;
        }
        public IntDate ShoyoShikyubiFrom
        {
            get;
            set;
        }
        public IntDate ShoyoShikyubiTo
        {
            get;
            set;
        }

        /// <summary>
        /// Shallow copy via MemberwiseClone, so any reference-typed property values are shared with
        /// the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
