/*
 * Runs a list of IDataLoadHelper objects in two phases, then optionally validates each against a
 * window owner.
 */
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools
{
	/// <summary>
	/// IDataLoadHelperのリストの拡張メソッド用クラス
	/// </summary>
	public static class DataLoadHelperCollectionExtentions
	{
		/// <summary>
		/// IDataLoadHelperのリストに対して、BeginFind, EndFindを実行し、結果を確認する
		/// </summary>
		public static bool RunDataLoad(this List<IDataLoadHelper> helperList, System.Windows.Forms.IWin32Window owner)
		{
			return RunDataLoad(helperList, owner, true);
		}

		/// <summary>
		/// IDataLoadHelperのリストに対して、BeginFind, EndFindを実行する
		/// </summary>
		public static bool RunDataLoad(this List<IDataLoadHelper> helperList, System.Windows.Forms.IWin32Window owner, bool checkResult)
		{
			// Every BeginFind runs before any EndFind is called.
			helperList.ForEach((target) => { target.BeginFind(); });
			helperList.ForEach((target) => { target.EndFind(); });

			// Exists stops at the first failing CheckResult; an empty list returns true.
			if (checkResult && helperList.Exists(target => { return !target.CheckResult(owner); })) {
				return false;
			}
			return true;
		}
	}
}
