/*
 * Builds the range text for a selection of PayKikanInfo periods: the first and last period joined
 * by "～", with "(個別)" appended when the selection is not one unbroken run. Fourteen flags, set by
 * either Refresh overload, decide which optional periods exist. The parameterless constructor
 * leaves them all false, so only Tonen Kyuyo 1 to 12 and Tonen Shoyo 1 to 6 count until Refresh is
 * called. Each formatting call rebuilds an ordered master list from the flags and sorts the
 * selection with PayKikanInfoComparer. It then takes the first and last entries and checks that
 * their master-list positions rise by exactly one at each step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools
{
	public class PayKikanStringCreater : TORMETO.BaseFramework.BusinessEntityBase
	{
		/// <summary>
		/// Returned instead of a range when the caller asks for it and the whole Tonen set is
		/// selected.
		/// </summary>
		private const String AllKikan = "当年全範囲";
		private const String Kobetsu = "(個別)";
		private const String Kyuyo = "(給与)";
		private const String Shoyo = "(賞与)";
		/// <summary>
		/// Returned for an empty selection, and in GetKikanString for a list that mixes Kyuyo and
		/// Shoyo.
		/// </summary>
		private const String None = "指定なし";
		/// <summary>
		/// Format1 takes first, last and the suffix. The "2" variants add a "(給与)" or "(賞与)" tag
		/// after each end, and the nendo variants have no suffix slot.
		/// </summary>
		private const String KikanFormat1 = "{0}～{1}{2}";
		private const String KikanFormat2 = "{0}{1}～{2}{3}{4}";
		private const String KikanFormatForNendo1 = "{0} ～ {1}";
		private const String KikanFormatForNendo2 = "{0}{1} ～ {2}{3}";

		/// <summary>
		/// Tonen flags for Kaisu 13 and 14 to 18. Tonen Kyuyo 1 to 12 and Shoyo 1 to 6 need no
		/// flag.
		/// </summary>
		private Boolean m_Kyuyo13 = false;
		private Boolean m_KyuyoIchiji1 = false;
		private Boolean m_KyuyoIchiji2 = false;
		private Boolean m_KyuyoIchiji3 = false;
		private Boolean m_KyuyoIchiji4 = false;
		private Boolean m_KyuyoIchiji5 = false;
		/// <summary>
		/// 1_12Zennen and Shoyo1_6Zennen are set together, and only when Zennen periods are enabled
		/// at all.
		/// </summary>
		private Boolean m_Kyuyo1_12Zennen = false;
		private Boolean m_Kyuyo13Zennen = false;
		private Boolean m_KyuyoIchiji1Zennen = false;
		private Boolean m_KyuyoIchiji2Zennen = false;
		private Boolean m_KyuyoIchiji3Zennen = false;
		private Boolean m_KyuyoIchiji4Zennen = false;
		private Boolean m_KyuyoIchiji5Zennen = false;
		private Boolean m_Shoyo1_6Zennen = false;

		public PayKikanStringCreater()
		{
		}
		/// <summary>
		/// 会社情報を指定して初期化します。
		/// </summary>
		/// <param name="kaisha"></param>
		/// <param name="zennenKaisha"></param>
		public PayKikanStringCreater(BEKaisha kaisha, BEKaisha zennenKaisha)
		{
			// kaisha is dereferenced in Refresh, so a null kaisha throws NullReferenceException,
			// while zennenKaisha may be null.
			this.Refresh(kaisha, zennenKaisha);
		}
		/// <summary>
		/// KikanDisplayType を指定して初期化します。
		/// </summary>
		/// <param name="kikanDisplayType"></param>
		/// <param name="displayZennen"></param>
		public PayKikanStringCreater(KikanDisplayType kikanDisplayType, Boolean displayZennen)
		{
			this.Refresh(kikanDisplayType, displayZennen);
		}

		/// <summary>
		/// 作成に必要なデータを更新します。
		/// </summary>
		/// <param name="kaisha"></param>
		/// <param name="zennenKaisha"></param>
		public void Refresh(BEKaisha kaisha, BEKaisha zennenKaisha)
		{
			// IchijiShiyoKubun needs at least five entries; indexes 0 to 4 become Ichiji1 to
			// Ichiji5.
			this.m_Kyuyo13 = kaisha.Kyuyo13Kai;
			this.m_KyuyoIchiji1 = kaisha.IchijiShiyoKubun[0];
			this.m_KyuyoIchiji2 = kaisha.IchijiShiyoKubun[1];
			this.m_KyuyoIchiji3 = kaisha.IchijiShiyoKubun[2];
			this.m_KyuyoIchiji4 = kaisha.IchijiShiyoKubun[3];
			this.m_KyuyoIchiji5 = kaisha.IchijiShiyoKubun[4];
			if (zennenKaisha != null)
			{
				// A present zennenKaisha turns on the fixed Zennen periods and copies its own
				// optional flags. A null one clears every Zennen flag, so values from an earlier
				// Refresh do not remain.
				this.m_Kyuyo1_12Zennen = true;
				this.m_Kyuyo13Zennen = zennenKaisha.Kyuyo13Kai;
				this.m_KyuyoIchiji1Zennen = zennenKaisha.IchijiShiyoKubun[0];
				this.m_KyuyoIchiji2Zennen = zennenKaisha.IchijiShiyoKubun[1];
				this.m_KyuyoIchiji3Zennen = zennenKaisha.IchijiShiyoKubun[2];
				this.m_KyuyoIchiji4Zennen = zennenKaisha.IchijiShiyoKubun[3];
				this.m_KyuyoIchiji5Zennen = zennenKaisha.IchijiShiyoKubun[4];
				this.m_Shoyo1_6Zennen = true;
			}
			else
			{
				this.m_Kyuyo1_12Zennen = false;
				this.m_Kyuyo13Zennen = false;
				this.m_KyuyoIchiji1Zennen = false;
				this.m_KyuyoIchiji2Zennen = false;
				this.m_KyuyoIchiji3Zennen = false;
				this.m_KyuyoIchiji4Zennen = false;
				this.m_KyuyoIchiji5Zennen = false;
				this.m_Shoyo1_6Zennen = false;
			}
		}

		/// <summary>
		/// 作成に必要なデータを更新します。
		/// </summary>
		/// <param name="kikanDisplayType"></param>
		/// <param name="displayZennen"></param>
		public void Refresh(KikanDisplayType kikanDisplayType, Boolean displayZennen)
		{
			// A flag is set only when every bit of its KikanDisplayType member is present in the
			// argument.
			this.m_Kyuyo13 = (kikanDisplayType & KikanDisplayType.Kyuyo13) == KikanDisplayType.Kyuyo13;
			this.m_KyuyoIchiji1 = (kikanDisplayType & KikanDisplayType.KyuyoIchiji1) == KikanDisplayType.KyuyoIchiji1;
			this.m_KyuyoIchiji2 = (kikanDisplayType & KikanDisplayType.KyuyoIchiji2) == KikanDisplayType.KyuyoIchiji2;
			this.m_KyuyoIchiji3 = (kikanDisplayType & KikanDisplayType.KyuyoIchiji3) == KikanDisplayType.KyuyoIchiji3;
			this.m_KyuyoIchiji4 = (kikanDisplayType & KikanDisplayType.KyuyoIchiji4) == KikanDisplayType.KyuyoIchiji4;
			this.m_KyuyoIchiji5 = (kikanDisplayType & KikanDisplayType.KyuyoIchiji5) == KikanDisplayType.KyuyoIchiji5;
			// With displayZennen false every Zennen flag is cleared, even if the matching bits are
			// set.
			if (displayZennen == true)
			{
				this.m_Kyuyo1_12Zennen = true;
				this.m_Kyuyo13Zennen = (kikanDisplayType & KikanDisplayType.Kyuyo13Zennen) == KikanDisplayType.Kyuyo13Zennen;
				this.m_KyuyoIchiji1Zennen = (kikanDisplayType & KikanDisplayType.KyuyoIchiji1Zennen) == KikanDisplayType.KyuyoIchiji1Zennen;
				this.m_KyuyoIchiji2Zennen = (kikanDisplayType & KikanDisplayType.KyuyoIchiji2Zennen) == KikanDisplayType.KyuyoIchiji2Zennen;
				this.m_KyuyoIchiji3Zennen = (kikanDisplayType & KikanDisplayType.KyuyoIchiji3Zennen) == KikanDisplayType.KyuyoIchiji3Zennen;
				this.m_KyuyoIchiji4Zennen = (kikanDisplayType & KikanDisplayType.KyuyoIchiji4Zennen) == KikanDisplayType.KyuyoIchiji4Zennen;
				this.m_KyuyoIchiji5Zennen = (kikanDisplayType & KikanDisplayType.KyuyoIchiji5Zennen) == KikanDisplayType.KyuyoIchiji5Zennen;
				this.m_Shoyo1_6Zennen = true;
			}
			else
			{
				this.m_Kyuyo1_12Zennen = false;
				this.m_Kyuyo13Zennen = false;
				this.m_KyuyoIchiji1Zennen = false;
				this.m_KyuyoIchiji2Zennen = false;
				this.m_KyuyoIchiji3Zennen = false;
				this.m_KyuyoIchiji4Zennen = false;
				this.m_KyuyoIchiji5Zennen = false;
				this.m_Shoyo1_6Zennen = false;
			}
		}
		/// <summary>
		///  給与賞与が混じることのない期間情報リストから期間の表示文字列を取得します。
		/// </summary>
		/// <param name="selectedKikanInfos"></param>
		/// <param name="kyuSho"></param>
		/// <param name="isViewTonenZenhaniString"></param>
		/// <returns></returns>
		public String GetKikanString(
						List<PayKikanInfo> selectedKikanInfos
						, KyuSho kyuSho
						, Boolean isViewTonenZenhaniString
						)
		{
			// Uses DisplayString wording. In this mode nendo is neither range-checked nor used, so
			// 0 is accepted.
			return this.GetKikanString(selectedKikanInfos, kyuSho
											, true, isViewTonenZenhaniString
											, 0, TORMETO.BaseFramework.KoyomiMode.Wareki);
		}
		/// <summary>
		/// 給与賞与が混じることのない期間情報リストから期間の表示文字列を取得します。
		/// </summary>
		/// <param name="selectedKikanInfos"></param>
		/// <param name="kyuSho"></param>
		/// <param name="nendo"></param>
		/// <param name="koyomi"></param>
		/// <returns></returns>
		public String GetKikanString(
						List<PayKikanInfo> selectedKikanInfos
						, KyuSho kyuSho
						, Int16 nendo
						, TORMETO.BaseFramework.KoyomiMode koyomi
						)
		{
			// Uses era text from GetDisplayString. "当年全範囲" and the "(個別)" suffix never appear in
			// this mode.
			return this.GetKikanString(selectedKikanInfos, kyuSho
											, false, false
											, nendo, koyomi);
		}

		private String GetKikanString(
						List<PayKikanInfo> selectedKikanInfos
						, KyuSho kyuSho
						, Boolean isZennenTonenString
						, Boolean isViewTonenZenhaniString
						, Int16 nendo
						, TORMETO.BaseFramework.KoyomiMode koyomi
						)
		{
			// Only the nendo mode checks the year. Outside 1000 to 9999 it returns an empty string
			// rather than "指定なし".
			if (isZennenTonenString == false)
			{
				if (nendo < 1000 || 9999 < nendo)
				{
					return String.Empty;
				}
			}

			// The branch is chosen from the list contents. TrueForAll is true for an empty list,
			// so an empty selection enters here and ends at None.
			if (selectedKikanInfos.TrueForAll(be => be.KyuSho == KyuSho.Kyuyo))
			{
				// 当年の全範囲
				List<PayKikanInfo> kyuyoTonenAllKikanInfos = new List<PayKikanInfo>();
				for (short i = 1; i <= 12; i++)
				{
					kyuyoTonenAllKikanInfos.Add(new PayKikanInfo
					{
						KyuSho = KyuSho.Kyuyo,
						ZennenTonen = ZennenTonen.Tonen,
						Kaisu = i
					});
				}
				// The Tonen master list holds Kaisu 1 to 12, then 13 if enabled, then each enabled
				// count from 14 to 18, in that order.
				if (m_Kyuyo13 == true)
				{
					Int16 kaisu = 13;
					kyuyoTonenAllKikanInfos.Add(new PayKikanInfo
					{
						KyuSho = KyuSho.Kyuyo,
						ZennenTonen = ZennenTonen.Tonen,
						Kaisu = kaisu
					});
				}
				Boolean[] kyuyoIchiji =
				{
					m_KyuyoIchiji1,m_KyuyoIchiji2,m_KyuyoIchiji3,m_KyuyoIchiji4,m_KyuyoIchiji5
				};
				for (short i = 14; i <= 18; i++)
				{
					if (kyuyoIchiji[i - 14] == true)
					{
						kyuyoTonenAllKikanInfos.Add(new PayKikanInfo
						{
							KyuSho = KyuSho.Kyuyo,
							ZennenTonen = ZennenTonen.Tonen,
							Kaisu = i
						});
					}
				}
				if (isZennenTonenString)
				{
					if (isViewTonenZenhaniString)
					{
						// Matches the whole set by count plus membership on KyuSho, ZennenTonen
						// and Kaisu, so the order of the selection does not matter.
						if (selectedKikanInfos.Count == kyuyoTonenAllKikanInfos.Count
							&& selectedKikanInfos.All(info1 => kyuyoTonenAllKikanInfos.Exists(info2 => info1.KyuSho == info2.KyuSho && info1.ZennenTonen == info2.ZennenTonen && info1.Kaisu == info2.Kaisu)))
						{
							return AllKikan;
						}

					}
				}
				// Zennen periods are listed first and the Tonen list is appended after them, so
				// the last Zennen entry sits directly before Tonen 1.
				List<PayKikanInfo> kyuyoZennenAllKikanInfos = new List<PayKikanInfo>();
				if (m_Kyuyo1_12Zennen == true)
				{
					for (short i = 1; i <= 12; i++)
					{
						kyuyoZennenAllKikanInfos.Add(new PayKikanInfo
						{
							KyuSho = KyuSho.Kyuyo,
							ZennenTonen = ZennenTonen.Zennen,
							Kaisu = i,
						});
					}
				}
				if (m_Kyuyo13Zennen == true)
				{
					Int16 kaisu = 13;
					kyuyoZennenAllKikanInfos.Add(new PayKikanInfo
					{
						KyuSho = KyuSho.Kyuyo,
						ZennenTonen = ZennenTonen.Zennen,
						Kaisu = kaisu,
					});
				}
				Boolean[] kyuyoIchijiZennen =
				{
					m_KyuyoIchiji1Zennen,m_KyuyoIchiji2Zennen,m_KyuyoIchiji3Zennen,m_KyuyoIchiji4Zennen,m_KyuyoIchiji5Zennen
				};
				for (short i = 14; i <= 18; i++)
				{
					if (kyuyoIchijiZennen[i - 14] == true)
					{
						kyuyoZennenAllKikanInfos.Add(new PayKikanInfo
						{
							KyuSho = KyuSho.Kyuyo,
							ZennenTonen = ZennenTonen.Zennen,
							Kaisu = i
						});
					}
				}
				kyuyoZennenAllKikanInfos.AddRange(kyuyoTonenAllKikanInfos);

				if (selectedKikanInfos.Count > 0)
				{
					Boolean isAllKobetsu = true;
					PayKikanInfo first = null;
					PayKikanInfo last = null;
					Int32 count = 0;
					Int32 prevIndex = -1;
					// first and last are taken from the order PayKikanInfoComparer gives, and
					// adjacency is judged in that same order.
					foreach (PayKikanInfo info in selectedKikanInfos.OrderBy(be => be, new PayKikanInfoComparer()))
					{
						if (count == 0)
						{
							first = info;
						}
						if (count == selectedKikanInfos.Count - 1)
						{
							last = info;
						}
						// FindIndex returns -1 for an entry absent from the master list, such as a
						// Kaisu whose flag is off.
						Int32 index = kyuyoZennenAllKikanInfos.FindIndex(i =>
							i.KyuSho == info.KyuSho
							&& i.ZennenTonen == info.ZennenTonen
							&& i.Kaisu == info.Kaisu);
						// Take Kaisu 13 off, Ichiji1 on and no Zennen periods. Tonen 12 and Tonen
						// 14 sit at indexes 11 and 12, so they count as unbroken. Tonen 3 and
						// Tonen 5 sit at 2 and 4, which clears isAllKobetsu.
						if (count > 0)
						{
							if (isAllKobetsu == true
								&& prevIndex != index - 1)
							{
								isAllKobetsu = false;
							}
						}
						count++;
						prevIndex = index;
					}
					if (isZennenTonenString)
					{
						// True means an unbroken run and gives no suffix. Tonen 3 and 5 give "当年
						// 3回目～当年 5回目(個別)".
						String kobetsu = isAllKobetsu ? String.Empty : Kobetsu;
						String result = String.Format(KikanFormat1, first.DisplayString, last.DisplayString, kobetsu);
						return result;
					}
					else
					{
						return String.Format(KikanFormatForNendo1,
									first.GetDisplayString(nendo, koyomi),
									last.GetDisplayString(nendo, koyomi));
					}
				}
			}
			else if (selectedKikanInfos.TrueForAll(be => be.KyuSho == KyuSho.Shoyo))
			{
				// 当年の全範囲
				List<PayKikanInfo> shoyoTonenAllKikanInfos = new List<PayKikanInfo>();
				// Shoyo has no optional counts, so the Tonen master list is always 1 to 6 and the
				// whole-set test needs all six.
				for (short i = 1; i <= 6; i++)
				{
					shoyoTonenAllKikanInfos.Add(new PayKikanInfo
					{
						KyuSho = KyuSho.Shoyo,
						ZennenTonen = ZennenTonen.Tonen,
						Kaisu = i
					});
				}
				if (isZennenTonenString)
				{
					if (isViewTonenZenhaniString)
					{
						if (selectedKikanInfos.Count == shoyoTonenAllKikanInfos.Count
							&& selectedKikanInfos.All(info1 => shoyoTonenAllKikanInfos.Exists(info2 => info1.KyuSho == info2.KyuSho && info1.ZennenTonen == info2.ZennenTonen && info1.Kaisu == info2.Kaisu)))
						{
							return AllKikan;
						}
					}
				}

				List<PayKikanInfo> shoyoZennenAllKikanInfos = new List<PayKikanInfo>();
				// When enabled, Zennen Shoyo 1 to 6 come before Tonen 1 to 6, so Zennen 6 and
				// Tonen 1 are adjacent.
				if (m_Shoyo1_6Zennen == true)
				{
					for (short i = 1; i <= 6; i++)
					{
						shoyoZennenAllKikanInfos.Add(new PayKikanInfo
						{
							KyuSho = KyuSho.Shoyo,
							ZennenTonen = ZennenTonen.Zennen,
							Kaisu = i
						});
					}
				}
				shoyoZennenAllKikanInfos.AddRange(shoyoTonenAllKikanInfos);
				if (selectedKikanInfos.Count > 0)
				{
					Boolean isAllKobetsu = true;
					PayKikanInfo first = null;
					PayKikanInfo last = null;
					Int32 count = 0;
					Int32 prevIndex = -1;
					foreach (PayKikanInfo info in selectedKikanInfos.OrderBy(be => be, new PayKikanInfoComparer()))
					{
						if (count == 0)
						{
							first = info;
						}
						if (count == selectedKikanInfos.Count - 1)
						{
							last = info;
						}
						Int32 index =
							shoyoZennenAllKikanInfos.FindIndex(i =>
										i.KyuSho == info.KyuSho
										&& i.ZennenTonen == info.ZennenTonen
										&& i.Kaisu == info.Kaisu);
						// Same adjacency rule as in the Kyuyo branch, measured against the Shoyo
						// master list.
						if (count > 0)
						{
							if (isAllKobetsu == true
								&& prevIndex != index - 1)
							{
								isAllKobetsu = false;
							}
						}
						count++;
						prevIndex = index;
					}
					if (isZennenTonenString)
					{
						String kobetsu = isAllKobetsu ? String.Empty : Kobetsu;
						String result = String.Format(KikanFormat1, first.DisplayString, last.DisplayString, kobetsu);
						return result;
					}
					else
					{
						// Nendo mode adds spaces around "～" and never adds the suffix.
						return String.Format(KikanFormatForNendo1,
									first.GetDisplayString(nendo, koyomi),
									last.GetDisplayString(nendo, koyomi));
					}
				}
			}
			// Reached for an empty selection or for a list mixing Kyuyo and Shoyo.
			return None;
		}
		/// <summary>
		/// 給与賞与がいりまじる期間情報リストから「XXXX(給与)～XXXX(賞与)[(個別)]」の形式で、
		/// 期間の表示文字列を取得します。
		/// </summary>
		/// <param name="selectedKyuyoKikanInfos"></param>
		/// <param name="selectedShoyoKikanInfos"></param>
		/// <returns></returns>
		public String GetKyuShoKikanString(List<PayKikanInfo> selectedKyuyoKikanInfos, List<PayKikanInfo> selectedShoyoKikanInfos)
		{
			return this.GetKyuShoKikanString(selectedKyuyoKikanInfos, selectedShoyoKikanInfos
													, true
													, 0, TORMETO.BaseFramework.KoyomiMode.Wareki);
		}
		/// <summary>
		/// 給与賞与がいりまじる期間情報リストから「XXXX(給与)～XXXX(賞与)[(個別)]」の形式で、
		/// 期間の表示文字列を取得します。
		/// </summary>
		/// <param name="selectedKyuyoKikanInfos"></param>
		/// <param name="selectedShoyoKikanInfos"></param>
		/// <param name="nendo"></param>
		/// <param name="koyomi"></param>
		/// <returns></returns>
		public String GetKyuShoKikanString(List<PayKikanInfo> selectedKyuyoKikanInfos, List<PayKikanInfo> selectedShoyoKikanInfos
													, Int16 nendo, TORMETO.BaseFramework.KoyomiMode koyomi)
		{
			return this.GetKyuShoKikanString(selectedKyuyoKikanInfos, selectedShoyoKikanInfos
											, false
											, nendo, koyomi);
		}

		private String GetKyuShoKikanString(List<PayKikanInfo> selectedKyuyoKikanInfos, List<PayKikanInfo> selectedShoyoKikanInfos
													, Boolean isZennenTonenString
													, Int16 nendo, TORMETO.BaseFramework.KoyomiMode koyomi)
		{
			// Same year check as GetKikanString, applied only in nendo mode.
			if (isZennenTonenString == false)
			{
				if (nendo < 1000 || 9999 < nendo)
				{
					return String.Empty;
				}
			}

			// Union merges both lists and drops entries that are equal under
			// EqualityComparer.Default. The merged list is then sorted as one sequence below.
			List<PayKikanInfo> selectedInfos = new List<PayKikanInfo>(selectedKyuyoKikanInfos.Union(selectedShoyoKikanInfos));
			// The master order here is Tonen Kyuyo, Zennen Kyuyo, Tonen Shoyo, Zennen Shoyo. This
			// differs from GetKikanString, where Zennen comes first.
			List<PayKikanInfo> allKikanInfos = new List<PayKikanInfo>();
			for (Int16 i = 1; i <= 12; i++)
			{
				allKikanInfos.Add(new PayKikanInfo
				{
					KyuSho = KyuSho.Kyuyo,
					ZennenTonen = ZennenTonen.Tonen,
					Kaisu = i
				});
			}
			if (m_Kyuyo13 == true)
			{
				Int16 kaisu = 13;
				allKikanInfos.Add(new PayKikanInfo
				{
					KyuSho = KyuSho.Kyuyo,
					ZennenTonen = ZennenTonen.Tonen,
					Kaisu = kaisu
				});
			}
			Boolean[] kyuyoIchiji =
			{
				m_KyuyoIchiji1,m_KyuyoIchiji2,m_KyuyoIchiji3,m_KyuyoIchiji4,m_KyuyoIchiji5
			};
			for (Int16 i = 14; i <= 18; i++)
			{
				if (kyuyoIchiji[i - 14] == true)
				{
					allKikanInfos.Add(new PayKikanInfo
					{
						KyuSho = KyuSho.Kyuyo,
						ZennenTonen = ZennenTonen.Tonen,
						Kaisu = i
					});
				}
			}
			if (m_Kyuyo1_12Zennen == true)
			{
				for (Int16 i = 1; i <= 12; i++)
				{
					allKikanInfos.Add(new PayKikanInfo
					{
						KyuSho = KyuSho.Kyuyo,
						ZennenTonen = ZennenTonen.Zennen,
						Kaisu = i
					});
				}
			}
			if (m_Kyuyo13Zennen == true)
			{
				Int16 kaisu = 13;
				allKikanInfos.Add(new PayKikanInfo
				{
					KyuSho = KyuSho.Kyuyo,
					ZennenTonen = ZennenTonen.Zennen,
					Kaisu = kaisu
				});
			}
			Boolean[] kyuyoIchijiZennen =
			{
				m_KyuyoIchiji1Zennen,m_KyuyoIchiji2Zennen,m_KyuyoIchiji3Zennen,m_KyuyoIchiji4Zennen,m_KyuyoIchiji5Zennen
			};
			for (Int16 i = 14; i <= 18; i++)
			{
				if (kyuyoIchijiZennen[i - 14] == true)
				{
					allKikanInfos.Add(new PayKikanInfo
					{
						KyuSho = KyuSho.Kyuyo,
						ZennenTonen = ZennenTonen.Zennen,
						Kaisu = i
					});
				}
			}
			// Tonen Shoyo 1 directly follows the last Zennen Kyuyo entry, or the last Tonen Kyuyo
			// entry when Zennen is off, so those two are adjacent.
			for (Int16 i = 1; i <= 6; i++)
			{
				allKikanInfos.Add(new PayKikanInfo
				{
					KyuSho = KyuSho.Shoyo,
					ZennenTonen = ZennenTonen.Tonen,
					Kaisu = i
				});
			}
			if (m_Shoyo1_6Zennen == true)
			{
				for (Int16 i = 1; i <= 6; i++)
				{
					allKikanInfos.Add(new PayKikanInfo
					{
						KyuSho = KyuSho.Shoyo,
						ZennenTonen = ZennenTonen.Zennen,
						Kaisu = i
					});
				}
			}
			if (selectedInfos.Count > 0)
			{
				Boolean isAllKobetsu = true;
				PayKikanInfo first = null;
				PayKikanInfo last = null;
				Int32 count = 0;
				Int32 prevIndex = -1;
				// first and last come from the comparer's order, and the KyuSho of each decides
				// its "(給与)" or "(賞与)" tag.
				foreach (PayKikanInfo info in selectedInfos.OrderBy(be => be, new PayKikanInfoComparer()))
				{
					if (count == 0)
					{
						first = info;
					}
					if (count == selectedInfos.Count - 1)
					{
						last = info;
					}
					// Entries absent from the master list get -1.
					var index = allKikanInfos.FindIndex(i =>
									i.KyuSho == info.KyuSho
									&& i.ZennenTonen == info.ZennenTonen
									&& i.Kaisu == info.Kaisu);
					if (count > 0)
					{
						if (isAllKobetsu == true
							&& prevIndex != index - 1)
						{
							isAllKobetsu = false;
						}
					}
					count++;
					prevIndex = index;
				}
				if (isZennenTonenString)
				{
					String kobetsu = isAllKobetsu ? String.Empty : Kobetsu;
					// Tonen Kyuyo 1 and Tonen Shoyo 2 selected alone give "当年 1回目(給与)～当年
					// 2回目(賞与)(個別)".
					String result = String.Format(KikanFormat2,
						first.DisplayString, first.KyuSho == KyuSho.Kyuyo ? Kyuyo : Shoyo,
						last.DisplayString, last.KyuSho == KyuSho.Kyuyo ? Kyuyo : Shoyo, kobetsu);
					return result;
				}
				else
				{
					return String.Format(KikanFormatForNendo2,
								first.GetDisplayString(nendo, koyomi), first.KyuSho == KyuSho.Kyuyo ? Kyuyo : Shoyo,
								last.GetDisplayString(nendo, koyomi), last.KyuSho == KyuSho.Kyuyo ? Kyuyo : Shoyo);
				}
			}
			// An empty merged selection gives None.
			return None;

		}
	}
}
