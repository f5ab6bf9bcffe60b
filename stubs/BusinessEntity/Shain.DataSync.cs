// Stand-in for parts of TORMETO.Pay.BusinessEntity.Shain that the data sync reads and writes: the search
// conditions of staff reserves (by a list of staff and of reserve items) and of staff images (by image types), and the
// copy of a staff's information onto another without its master references (department, post, pay system, pay day),
// and a dependant's name for display (Pay keeps the family name in the first 20 characters and the given name after it).
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.BusinessEntity.Shain
{
    public partial class BEShainReserveCondition
    {
        /// <summary>対象の社員 Id（ShainIdOperator が In のとき）。</summary>
        public List<int> ShainIdCollection { get; set; }
        /// <summary>対象の予約項目（ItemTypeOperator が In のとき）。</summary>
        public List<ItemType> ItemTypeCollection { get; set; }
        public WhereQueryOperator? ItemTypeOperator { get; set; }
    }

    public partial class BEShainImageCondition
    {
        /// <summary>対象の画像の種類（TypeOperator が In のとき）。</summary>
        public List<ShainImageType> TypeCollection { get; set; }
        public WhereQueryOperator? TypeOperator { get; set; }
    }

    public partial class BEShainInformation
    {
        /// <summary>マスターのエンティティ（部門・役職・給与体系・支給日）の参照を除いた値を target に写します（target の参照はそのまま残ります）。</summary>
        public void CopyToWithoutMasterEntity(BEShainInformation target)
        {
            var source = CloneWithoutMasterEntity(true);
            var keep = target.Shain;
            foreach (var property in typeof(BEShainInformation).GetProperties())
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    property.SetValue(target, property.GetValue(source));
                }
            }
            if (keep != null && target.Shain != null)
            {
                target.Shain.Bumon = keep.Bumon;
                target.Shain.Yakushoku = keep.Yakushoku;
                target.Shain.KyuyoTaikei = keep.KyuyoTaikei;
                target.Shain.Sikyubi = keep.Sikyubi;
            }
        }
    }

    public partial class BEShainFuyou
    {
        /// <summary>扶養の氏名（姓20文字＋名）を「姓 名」の表示文字列にします。名（姓）が空なら姓（名）だけを返します。</summary>
        public static string GetFuyouNameString(string name, bool checkMeiEmpty, bool checkSeiEmpty)
        {
            string sei = (name ?? string.Empty).GetStartSubString(20).TrimEnd();
            string mei = (name ?? string.Empty).GetSubString(20, 20).TrimEnd();
            if (checkMeiEmpty && string.IsNullOrEmpty(mei))
            {
                return sei;
            }
            if (checkSeiEmpty && string.IsNullOrEmpty(sei))
            {
                return mei;
            }
            return sei + " " + mei;
        }
    }
}
