// Stand-in for the calculation engines of TORMETO.Pay.CalcTools (the Pay program's payroll calculation library):
// age by the Japanese rule and the dependant count of the monthly withholding table.
using System;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.CalcTools
{
    /// <summary>年齢計算。</summary>
    public static partial class AgeCalcEngine
    {
        /// <summary>
        /// 基準日時点の年齢を計算します。
        /// </summary>
        /// <param name="kijunbi">基準日</param>
        /// <param name="birthday">生年月日</param>
        /// <param name="isLegal">真のとき、年齢計算ニ関スル法律に従い誕生日の前日に加齢します。</param>
        public static int Calculate(IntDate kijunbi, IntDate birthday, bool isLegal)
        {
            DateTime kijun = kijunbi.ToDateTime();
            if (isLegal)
            {
                kijun = kijun.AddDays(1);
            }
            DateTime birth = birthday.ToDateTime();
            int age = kijun.Year - birth.Year;
            if (kijun.Month < birth.Month || (kijun.Month == birth.Month && kijun.Day < birth.Day))
            {
                age--;
            }
            return age;
        }
    }

    /// <summary>月次の扶養人数計算。</summary>
    public partial class GetsujiFuyouCalcEngine
    {
        /// <summary>
        /// 月次扶養計算フラグにかかわらず、源泉徴収税額表の扶養親族等の数を計算します。
        /// 年少扶養を除く扶養親族に、障害者・同居特別障害者（本人分を含む）を一人ずつ加えます。
        /// </summary>
        public short CalculateIgnoreGetsujiFuyouCalcFlag(BEShainInformation shainInformation)
        {
            BEShainNencho nencho = shainInformation.ShainNencho;
            int count = nencho.FuyouIppan + nencho.FuyouTokutei + nencho.FuyouDokyo + nencho.FuyouSonota
                + nencho.FuyouShogai + nencho.FuyouTokuShogai + nencho.FuyouDokyoShogai;
            if (nencho.HaigushaShogaiKubun != HaigushaShogaiKubunType.nashi)
            {
                count++;
            }
            return (short)count;
        }
    }
}
