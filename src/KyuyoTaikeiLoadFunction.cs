/*
 * Loads BEKyuyoTaikei master records through the IMasterLoad Begin/End pair, either with one full
 * CPKyuyoTaikei query or with an incremental path that reuses a per-instance cache keyed by
 * structure Id. BeginLoad picks the path, and EndLoad must then be called on the same instance
 * with the returned IAsyncResult to collect the list into LoadedEntity. The incremental path
 * always fetches the base records first. It compares each one with the cache by UpdateTime and by
 * which requested parts are still null. It then starts concurrent queries only for the missing
 * parts and merges the answers back into the cached objects. GetCondition builds the search
 * condition that both paths use and lets DemandCondition subscribers adjust it first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Pay.ClTools;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClCommon;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools
{
	/// <summary>
	/// 給与体系を読み込む為のクラスです。
	/// </summary>
	public class KyuyoTaikeiLoadFunction : IMasterLoad
	{
		/// <summary>
		/// 必要最小限の読み込みを行うメソッド
		/// </summary>
		private Func<BusinessEntityResult<List<BEKyuyoTaikei>>> m_BeginLoadFunc;

		/// <summary>
		/// 給与体系のキャッシュ
		/// </summary>
		private Dictionary<int, BEKyuyoTaikei> m_dicKyuyoTaikei = new Dictionary<int, BEKyuyoTaikei>();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="flags">取得する内容</param>
		/// <param name="isZennen">前年しか読まないならtrue</param>
		/// <param name="isMinimizeLoad">必要最小限の給与体系のみを読み込むならtrue</param>
		/// <param name="lastKyuyoTaikeiList">最後に取得した給与体系一覧</param>
		public KyuyoTaikeiLoadFunction(KyuyoTaikeiAcquireFlags flags, bool isZennen, bool isMinimizeLoad
			, List<BEKyuyoTaikei> lastKyuyoTaikeiList)
		{
			// The flags decide which parts each load requests, and the incremental path tests them
			// bit by bit; outside subclasses these settings cannot change after construction
			// because the setters are protected.
			this.KyuyoTaikeiAcquireFlags = flags;
			this.IsMinimizeLoad = isMinimizeLoad;
			this.IsZennen = isZennen;
			this.CpKyuyoTaikei = CPKyuyoTaikeiFactory.Create();

			// The constructor is the only place besides the incremental path that fills
			// m_dicKyuyoTaikei, and EndLoad never fills it. BeginLoad takes the incremental path
			// only when the cache is non-empty, so passing null or an empty list makes every load
			// run the full query.
			if (lastKyuyoTaikeiList != null)
			{
				lastKyuyoTaikeiList.ForEach((entity) =>
				{
					BEKyuyoTaikei cloned = entity.Clone();
					// Each entry is keyed by its TaikeiKihon.Id and stores the result of Clone
					// rather than the caller's object; two entries with the same Id make
					// Dictionary.Add throw ArgumentException.
					this.m_dicKyuyoTaikei.Add(cloned.TaikeiKihon.Id, cloned);
				});
			}
		}

		#region プロパティ
		/// <summary>
		/// 前年かどうかを取得または設定します。
		/// </summary>
		public bool IsZennen
		{
			get;
			protected set;
		}

		/// <summary>
		/// 前回と同じ給与体系ならば、不足分の情報のみ取得し、
		/// 読み直した給与体系の情報をキャッシュと統合するかどうかを取得または設定します。
		/// </summary>
		public bool IsMinimizeLoad
		{
			get;
			protected set;
		}

		/// <summary>
		/// 給与体系から取得する内容を取得または設定します。
		/// </summary>
		public KyuyoTaikeiAcquireFlags KyuyoTaikeiAcquireFlags
		{
			get;
			protected set;
		}

		/// <summary>
		/// CP給与体系を取得または設定します。
		/// </summary>
		protected CPKyuyoTaikei CpKyuyoTaikei
		{
			get;
			set;
		}
		#endregion

		#region IMasterLoad メンバ

		#region メソッド
		/// <summary>
		/// 必要最小限の読み込み方法を作成します。
		/// </summary>
		/// <param name="callerId">起動元</param>
		/// <param name="state">遷移段階</param>
		/// <returns>給与体系テーブルを検索するメソッド</returns>
		private Func<TORMETO.BaseFramework.BusinessEntityResult<List<BEKyuyoTaikei>>> CreateMinimizeLoadFunction(string callerId, LoadMasterState state)
		{
			// The condition is built here, on the caller's thread, so DemandCondition handlers run
			// before the delegate is queued, and the closure captures their changes.
			BEKyuyoTaikeiCondition condition = (BEKyuyoTaikeiCondition)this.GetCondition(state);
			return () =>
			{
				BusinessEntityResult<List<BEKyuyoTaikei>> result = new BusinessEntityResult<List<BEKyuyoTaikei>>();
				
				/* 給与体系基本を取得 */
				CPTaikeiKihon cpTaikeiKihon = CPTaikeiKihonFactory.Create();
				var taikeiKihonCondition = condition.ToTaikeiKihonCondition();
				// The base records are always fetched, because their UpdateTime values decide what
				// the cache can still serve.
				BusinessEntityResult<List<BETaikeiKihon>> taikeiKihonResult = cpTaikeiKihon.Find(callerId, taikeiKihonCondition);
				// A failed base query ends the load with its error before the cache is touched.
				if (taikeiKihonResult.Status == BusinessStatus.Error)
				{
					result.SetErrorInfo(taikeiKihonResult.ErrorCode, taikeiKihonResult.ErrorMessage);
					return result;
				}

				/* キャッシュと比較して必要なものをリストアップしておく */
				List<BETaikeiKihon> actList = taikeiKihonResult.Target;
				// hashSetAll collects every Id that needs any refetch and later drives the merge
				// loop; each other set lists the Ids for one part query.
				HashSet<int> hashSetAll = new HashSet<int>();
				HashSet<int> hashSetKeisanshiki = new HashSet<int>();
				HashSet<int> hashSetKeisanTable = new HashSet<int>();
				HashSet<int> hashSetKoumoku = new HashSet<int>();
				HashSet<int> hashSetKoumokuTanka = new HashSet<int>();
				HashSet<int> hashSetMeisaisho = new HashSet<int>();
				actList.ForEach(nowKihon =>
				{
					int kyuyoTaikeiId = nowKihon.Id;
					BEKyuyoTaikei cacheKyuyoTaikei = null;
					// An Id missing from the cache gets a fresh entry that holds only the base
					// record and is queued for every part; each part query still starts only if
					// its flag was requested.
					if (!m_dicKyuyoTaikei.TryGetValue(kyuyoTaikeiId, out cacheKyuyoTaikei))
					{
						hashSetAll.Add(kyuyoTaikeiId);
						hashSetKeisanshiki.Add(kyuyoTaikeiId);
						hashSetKeisanTable.Add(kyuyoTaikeiId);
						hashSetKoumoku.Add(kyuyoTaikeiId);
						hashSetKoumokuTanka.Add(kyuyoTaikeiId);
						hashSetMeisaisho.Add(kyuyoTaikeiId);
						m_dicKyuyoTaikei.Add(kyuyoTaikeiId, new BEKyuyoTaikei() { TaikeiKihon = nowKihon });
					}
					else
					{
						BETaikeiKihon cacheKihon = cacheKyuyoTaikei.TaikeiKihon;
						// A changed UpdateTime means the cached parts may be stale, so the new
						// base record replaces the cached one and every part is queued again.
						if (nowKihon.UpdateTime != cacheKihon.UpdateTime)
						{
							hashSetAll.Add(kyuyoTaikeiId);
							hashSetKeisanshiki.Add(kyuyoTaikeiId);
							hashSetKeisanTable.Add(kyuyoTaikeiId);
							hashSetKoumoku.Add(kyuyoTaikeiId);
							hashSetKoumokuTanka.Add(kyuyoTaikeiId);
							hashSetMeisaisho.Add(kyuyoTaikeiId);
							this.m_dicKyuyoTaikei[kyuyoTaikeiId].TaikeiKihon = nowKihon;
						}
						else
						{
							/* 給与体系基本は変更なかった */
							if (this.KyuyoTaikeiAcquireFlags == (this.KyuyoTaikeiAcquireFlags | KyuyoTaikeiAcquireFlags.Keisanshiki) && this.m_dicKyuyoTaikei[kyuyoTaikeiId].Keisanshikis == null)
							{
								hashSetAll.Add(kyuyoTaikeiId);
								hashSetKeisanshiki.Add(kyuyoTaikeiId);
							}
							// The test flags == (flags | X) holds only when every bit of X is set
							// in flags. Example: with flags = Keisanshiki | Koumoku, an unchanged
							// entry with Keisanshikis null and TaikeiKoumoku.Koumokus set lands in
							// hashSetAll and hashSetKeisanshiki only, so later only the
							// Keisanshiki find starts.
							if (this.KyuyoTaikeiAcquireFlags == (this.KyuyoTaikeiAcquireFlags | KyuyoTaikeiAcquireFlags.KeisanTable) && this.m_dicKyuyoTaikei[kyuyoTaikeiId].KeisanTables == null)
							{
								hashSetAll.Add(kyuyoTaikeiId);
								hashSetKeisanTable.Add(kyuyoTaikeiId);
							}
							if (this.KyuyoTaikeiAcquireFlags == (this.KyuyoTaikeiAcquireFlags | KyuyoTaikeiAcquireFlags.Koumoku))
							{
								// A missing TaikeiKoumoku object counts as missing items as well.
								if (this.m_dicKyuyoTaikei[kyuyoTaikeiId].TaikeiKoumoku == null ||
									this.m_dicKyuyoTaikei[kyuyoTaikeiId].TaikeiKoumoku.Koumokus == null)
								{
									hashSetAll.Add(kyuyoTaikeiId);
									hashSetKoumoku.Add(kyuyoTaikeiId);
								}
							}
							if (this.KyuyoTaikeiAcquireFlags == (this.KyuyoTaikeiAcquireFlags | KyuyoTaikeiAcquireFlags.KoumokuTanka))
							{
								if (this.m_dicKyuyoTaikei[kyuyoTaikeiId].TaikeiKoumoku == null ||
									this.m_dicKyuyoTaikei[kyuyoTaikeiId].TaikeiKoumoku.KoumokuTankas == null)
								{
									hashSetAll.Add(kyuyoTaikeiId);
									hashSetKoumokuTanka.Add(kyuyoTaikeiId);
									// Dropping the Id from the item set keeps it from being listed
									// twice when the unit-price Ids are appended to the item
									// condition by the AddRange below.
									hashSetKoumoku.Remove(kyuyoTaikeiId);
								}
							}
							if (this.KyuyoTaikeiAcquireFlags == (this.KyuyoTaikeiAcquireFlags | KyuyoTaikeiAcquireFlags.MeisaishoLayout)
								|| this.KyuyoTaikeiAcquireFlags == (this.KyuyoTaikeiAcquireFlags | KyuyoTaikeiAcquireFlags.MeisaishoStructure))
							{
								// Both statement flags share one cached field, so a layout that is
								// present counts as loaded for either flag.
								if (this.m_dicKyuyoTaikei[kyuyoTaikeiId].TaikeiMeisaishoLayout == null)
								{
									hashSetAll.Add(kyuyoTaikeiId);
									hashSetMeisaisho.Add(kyuyoTaikeiId);
								}
							}
						}
					}
				});

				// When nothing needs a refetch, the cached objects are returned in base-query
				// order and no part query is started.
				if (hashSetAll.Count == 0)
				{
					/* 新しく取得する給与体系はなかった */
					result.Target = actList.Select(kihon => this.m_dicKyuyoTaikei[kihon.Id]).ToList();
					return result;
				}

				/* Beginメソッドを呼ぶ */
				CPKeisanshiki cpKeisanshiki = null;
				CPKeisanTable cpKeisanTable = null;
				CPTaikeiKoumoku cpTaikeiKoumoku = null;
				CPTaikeiMeisaishoLayout cpMeisaishoLayout = null;
				BETaikeiKoumokuCondition koumokuCondition = null;
				IAsyncResult keisanshikiAR = null;
				IAsyncResult keisanTableAR = null;
				IAsyncResult koumokuAR = null;
				IAsyncResult meisaishoAR = null;
				BETaikeiMeisaishoLayoutCondition meisaishoCondition = null;
				// Every needed part query is started before any is ended, so the queries run
				// concurrently; each one asks only for the Ids in its own set, combined with OR.
				if (this.KyuyoTaikeiAcquireFlags == (this.KyuyoTaikeiAcquireFlags | KyuyoTaikeiAcquireFlags.Keisanshiki) && hashSetKeisanshiki.Count > 0)
				{
					cpKeisanshiki = CPKeisanshikiFactory.Create();
					BEKeisanshikiCondition keisanshikiCondition = new BEKeisanshikiCondition()
					{
						KyuyoTaikeiIdCollection = hashSetKeisanshiki.ToList(),
						KyuyoTaikeiIdOperator = WhereQueryOperator.Or,
						ByCache = true
					};
					keisanshikiAR = cpKeisanshiki.BeginFind(
						callerId, keisanshikiCondition, null, null
					);
				}
				if (this.KyuyoTaikeiAcquireFlags == (this.KyuyoTaikeiAcquireFlags | KyuyoTaikeiAcquireFlags.KeisanTable) && hashSetKeisanTable.Count > 0)
				{
					cpKeisanTable = CPKeisanTableFactory.Create();
					BEKeisanTableCondition keisanTableCondition = new BEKeisanTableCondition()
					{
						KyuyoTaikeiIdCollection = hashSetKeisanTable.ToList(),
						KyuyoTaikeiIdOperator = WhereQueryOperator.Or,
						ByCache = true
					};
					keisanTableAR = cpKeisanTable.BeginFind(
						callerId, keisanTableCondition, null, null
					);
				}
				// The item condition is only prepared here and not yet started, because a
				// unit-price request may extend it into one combined query.
				if (this.KyuyoTaikeiAcquireFlags == (this.KyuyoTaikeiAcquireFlags | KyuyoTaikeiAcquireFlags.Koumoku) && hashSetKoumoku.Count > 0)
				{
					cpTaikeiKoumoku = CPTaikeiKoumokuFactory.Create();
					koumokuCondition = new BETaikeiKoumokuCondition()
					{
						KyuyoTaikeiIdCollection = hashSetKoumoku.ToList(),
						KyuyoTaikeiIdOperator = WhereQueryOperator.Or,
						IsGetKoumokuTanka = false,
						ByCache = true
					};
				}
				if (this.KyuyoTaikeiAcquireFlags == (this.KyuyoTaikeiAcquireFlags | KyuyoTaikeiAcquireFlags.KoumokuTanka)
					&& hashSetKoumokuTanka.Count > 0)
				{
					// Items and unit prices share one proxy and one query. When both are needed,
					// the unit-price Ids are appended and IsGetKoumokuTanka is switched on for the
					// whole request.
					if (cpTaikeiKoumoku == null)
					{
						cpTaikeiKoumoku = CPTaikeiKoumokuFactory.Create();
					}
					if (koumokuCondition == null)
					{
						koumokuCondition = new BETaikeiKoumokuCondition()
						{
							KyuyoTaikeiIdCollection = hashSetKoumokuTanka.ToList(),
							KyuyoTaikeiIdOperator = WhereQueryOperator.Or,
							IsGetKoumokuTanka = true,
							ByCache = true
						};
					}
					else
					{
						koumokuCondition.KyuyoTaikeiIdCollection.AddRange(
							hashSetKoumokuTanka.ToList());
						koumokuCondition.IsGetKoumokuTanka = true;
					}
				}
				if (cpTaikeiKoumoku != null)
				{
					koumokuAR = cpTaikeiKoumoku.BeginFind(
						callerId, koumokuCondition, null, null
					);
				}
				// The two statement flags select different MeisaishoKubun lists. When both are
				// set, the second block widens the existing condition to all five kinds, so one
				// query serves both.
				if (this.KyuyoTaikeiAcquireFlags == (this.KyuyoTaikeiAcquireFlags | KyuyoTaikeiAcquireFlags.MeisaishoLayout))
				{
					cpMeisaishoLayout = CPTaikeiMeisaishoLayoutFactory.Create();
					meisaishoCondition = new BETaikeiMeisaishoLayoutCondition()
					{
						KyuyoTaikeiIdCollection = hashSetMeisaisho.ToList(),
						KyuyoTaikeiIdOperator = WhereQueryOperator.Or,
						MeisaishoKubunCollection = new List<MeisaishoKubun>()
						{
							MeisaishoKubun.Shiwake,
							MeisaishoKubun.ToFile,
							MeisaishoKubun.Seikyu
						},
						ByCache = true
					};
				}
				if (this.KyuyoTaikeiAcquireFlags == (this.KyuyoTaikeiAcquireFlags | KyuyoTaikeiAcquireFlags.MeisaishoStructure))
				{
					if (cpMeisaishoLayout == null)
					{
						cpMeisaishoLayout = CPTaikeiMeisaishoLayoutFactory.Create();
					}
					if (meisaishoCondition == null)
					{
						meisaishoCondition = new BETaikeiMeisaishoLayoutCondition()
						{
							KyuyoTaikeiIdCollection = hashSetMeisaisho.ToList(),
							KyuyoTaikeiIdOperator = WhereQueryOperator.Or,
							MeisaishoKubunCollection = new List<MeisaishoKubun>()
							{
								MeisaishoKubun.Denkagaku,
								MeisaishoKubun.Chingin
							},
							ByCache = true
						};
					}
					else
					{
						meisaishoCondition.MeisaishoKubunCollection = new List<MeisaishoKubun>()
						{
							MeisaishoKubun.Shiwake,
							MeisaishoKubun.ToFile,
							MeisaishoKubun.Seikyu,
							MeisaishoKubun.Denkagaku,
							MeisaishoKubun.Chingin
						};
					}
				}
				if (meisaishoCondition != null)
				{
					meisaishoAR = cpMeisaishoLayout.BeginFind(
						callerId, meisaishoCondition, null, null
					);
				}

				/* Endメソッドを呼ぶ */
				BusinessEntityResult<List<BEKeisanshiki>> keisanshikiResult = null;
				BusinessEntityResult<List<BEKeisanTable>> keisanTableResult = null;
				BusinessEntityResult<List<BETaikeiKoumoku>> koumokuResult = null;
				BusinessEntityResult<List<BETaikeiMeisaishoLayout>> meisaishoResult = null;
				// Each EndFind blocks until its query finishes, and the null checks skip queries
				// that were never started.
				if (keisanshikiAR != null)
				{
					keisanshikiResult = cpKeisanshiki.EndFind(keisanshikiAR);
				}
				if (keisanTableAR != null)
				{
					keisanTableResult = cpKeisanTable.EndFind(keisanTableAR);
				}
				if (koumokuAR != null)
				{
					koumokuResult = cpTaikeiKoumoku.EndFind(koumokuAR);
				}
				if (meisaishoAR != null)
				{
					meisaishoResult = cpMeisaishoLayout.EndFind(meisaishoAR);
				}

				/* 辞書を作る */
				Dictionary<int, List<BEKeisanshiki>> dicKeisanshiki = new Dictionary<int, List<BEKeisanshiki>>();
				Dictionary<int, List<BEKeisanTable>> dicKeisanTable = new Dictionary<int, List<BEKeisanTable>>();
				Dictionary<int, BETaikeiKoumoku> dicKoumoku = new Dictionary<int, BETaikeiKoumoku>();
				Dictionary<int, BETaikeiMeisaishoLayout> dicMeisaisho = new Dictionary<int, BETaikeiMeisaishoLayout>();
				// Formulas and tables are grouped into one list per KyuyoTaikeiId. Results are
				// checked in this fixed order, and the first failure returns its error while
				// leaving in place any base records already written to the cache.
				if (keisanshikiResult != null)
				{
					if (keisanshikiResult.Status == BusinessStatus.Success)
					{
						keisanshikiResult.Target.ForEach(entity =>
						{
							List<BEKeisanshiki> list = null;
							if (dicKeisanshiki.TryGetValue(entity.KyuyoTaikeiId, out list))
							{
								list.Add(entity);
							}
							else
							{
								list = new List<BEKeisanshiki>() { entity };
								dicKeisanshiki[entity.KyuyoTaikeiId] = list;
							}
						});
					}
					else
					{
						result.SetErrorInfo(keisanshikiResult.ErrorCode, keisanshikiResult.ErrorMessage);
						return result;
					}
				}
				if (keisanTableResult != null)
				{
					if (keisanTableResult.Status == BusinessStatus.Success)
					{
						keisanTableResult.Target.ForEach(entity =>
						{
							List<BEKeisanTable> list = null;
							if (dicKeisanTable.TryGetValue(entity.KyuyoTaikeiId, out list))
							{
								list.Add(entity);
							}
							else
							{
								list = new List<BEKeisanTable>() { entity };
								dicKeisanTable[entity.KyuyoTaikeiId] = list;
							}
						});
					}
					else
					{
						result.SetErrorInfo(keisanTableResult.ErrorCode, keisanTableResult.ErrorMessage);
						return result;
					}
				}
				if (koumokuResult != null)
				{
					if (koumokuResult.Status == BusinessStatus.Success)
					{
						// Items and layouts are expected once per Id; ToDictionary throws
						// ArgumentException if a result holds two rows with the same
						// KyuyoTaikeiId.
						dicKoumoku = koumokuResult.Target.ToDictionary(entity => entity.KyuyoTaikeiId);
					}
					else
					{
						result.SetErrorInfo(koumokuResult.ErrorCode, koumokuResult.ErrorMessage);
						return result;
					}
				}
				if (meisaishoResult != null)
				{
					if (meisaishoResult.Status == BusinessStatus.Success)
					{
						dicMeisaisho = meisaishoResult.Target.ToDictionary(entity => entity.KyuyoTaikeiId);
					}
					else
					{
						result.SetErrorInfo(meisaishoResult.ErrorCode, meisaishoResult.ErrorMessage);
						return result;
					}
				}

				/* キャッシュにセットする */
				foreach (var kyuyoTaikeiId in hashSetAll)
				{
					// Only Ids in hashSetAll are updated, and fetched parts replace the cached
					// ones. A requested part that returned no rows becomes an empty list or empty
					// object, so the null checks above treat it as loaded next time instead of
					// querying it again.
					List<BEKeisanshiki> keisanshikis = null;
					List<BEKeisanTable> keisanTables = null;
					BETaikeiKoumoku koumoku = null;
					BETaikeiMeisaishoLayout meisaishoLayout = null;
					if (dicKeisanshiki.TryGetValue(kyuyoTaikeiId, out keisanshikis))
					{
						m_dicKyuyoTaikei[kyuyoTaikeiId].Keisanshikis = keisanshikis;
					}
					else
					{
						if (this.KyuyoTaikeiAcquireFlags == (this.KyuyoTaikeiAcquireFlags | KyuyoTaikeiAcquireFlags.Keisanshiki) &&
							m_dicKyuyoTaikei[kyuyoTaikeiId].Keisanshikis == null)
						{
							m_dicKyuyoTaikei[kyuyoTaikeiId].Keisanshikis = new List<BEKeisanshiki>();
						}
					}
					if (dicKeisanTable.TryGetValue(kyuyoTaikeiId, out keisanTables))
					{
						m_dicKyuyoTaikei[kyuyoTaikeiId].KeisanTables = keisanTables;
					}
					else
					{
						if (this.KyuyoTaikeiAcquireFlags == (this.KyuyoTaikeiAcquireFlags | KyuyoTaikeiAcquireFlags.KeisanTable) &&
							m_dicKyuyoTaikei[kyuyoTaikeiId].KeisanTables == null)
						{
							m_dicKyuyoTaikei[kyuyoTaikeiId].KeisanTables = new List<BEKeisanTable>();
						}
					}
					if (dicKoumoku.TryGetValue(kyuyoTaikeiId, out koumoku))
					{
						m_dicKyuyoTaikei[kyuyoTaikeiId].TaikeiKoumoku = koumoku;
					}
					else
					{
						if (this.KyuyoTaikeiAcquireFlags == (this.KyuyoTaikeiAcquireFlags | KyuyoTaikeiAcquireFlags.Koumoku)
							|| this.KyuyoTaikeiAcquireFlags == (this.KyuyoTaikeiAcquireFlags | KyuyoTaikeiAcquireFlags.KoumokuTanka))
						{
							if (m_dicKyuyoTaikei[kyuyoTaikeiId].TaikeiKoumoku == null)
							{
								m_dicKyuyoTaikei[kyuyoTaikeiId].TaikeiKoumoku = new BETaikeiKoumoku();
							}
						}
					}
					if (dicMeisaisho.TryGetValue(kyuyoTaikeiId, out meisaishoLayout))
					{
						m_dicKyuyoTaikei[kyuyoTaikeiId].TaikeiMeisaishoLayout = meisaishoLayout;
					}
					else
					{
						if (this.KyuyoTaikeiAcquireFlags == (this.KyuyoTaikeiAcquireFlags | KyuyoTaikeiAcquireFlags.MeisaishoLayout)
							|| this.KyuyoTaikeiAcquireFlags == (this.KyuyoTaikeiAcquireFlags | KyuyoTaikeiAcquireFlags.MeisaishoStructure))
						{
							if (m_dicKyuyoTaikei[kyuyoTaikeiId].TaikeiMeisaishoLayout == null)
							{
								m_dicKyuyoTaikei[kyuyoTaikeiId].TaikeiMeisaishoLayout = new BETaikeiMeisaishoLayout();
							}
						}
					}
				}

				/* キャッシュを返す */
				result.Target = actList.Select(kihon => this.m_dicKyuyoTaikei[kihon.Id]).ToList();
				return result;
			};
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// 読み込むマスタの種類を取得します。
		/// </summary>
		/// <value>給与体系</value>
		public virtual LoadMasterType LoadMasterType
		{
			get { return ClTools.LoadMasterType.KyuyoTaikei; }
		}

		/// <summary>
		/// 読み込んだエンティティを取得または設定します。
		/// </summary>
		public object LoadedEntity
		{
			get;
			protected set;
		}

		#endregion

		#region イベント
		/// <summary>
		/// 検索条件を要求するイベント
		/// </summary>
		public event EventHandler<DemandConditionEventArgs> DemandCondition;
		#endregion

		/// <summary>
		/// 隠れ条件の設定を可能にした検索条件を遷移段階に合わせて作成します。
		/// </summary>
		/// <param name="state">遷移段階</param>
		/// <returns>検索条件</returns>
		public object GetCondition(TORMETO.Pay.ClCommon.LoadMasterState state)
		{
			// Handlers receive this object in e.Condition and must change it in place, because the
			// local variable is what gets returned; replacing e.Condition has no effect.
			BEKyuyoTaikeiCondition condition = new BEKyuyoTaikeiCondition()
			{
				KyuyoTaikeiAcquireFlags = this.KyuyoTaikeiAcquireFlags,
				OrderBy = BEKyuyoTaikeiCondition.OrderByType.IdByAsc,
				ByCache = true,
				IsZennen = this.IsZennen
			};
			if (this.DemandCondition != null)
			{
				DemandConditionEventArgs e = new DemandConditionEventArgs(LoadMasterType, state)
				{
					Condition = condition
				};
				this.DemandCondition(this, e);
			}
			return condition;
		}

		/// <summary>
		/// 非同期でマスタを読み込むメソッドを呼び出します。
		/// </summary>
		/// <param name="callerId">起動元を特定するＩＤ</param>
		/// <param name="state">遷移段階</param>
		/// <returns>非同期状態を表すオブジェクト</returns>
		public virtual IAsyncResult BeginLoad(string callerId, LoadMasterState state)
		{
			// The incremental path needs both IsMinimizeLoad and a non-empty cache and runs the
			// delegate through BeginInvoke; otherwise a single full proxy query is started.
			if (this.IsMinimizeLoad && this.m_dicKyuyoTaikei.Count > 0)
			{
				m_BeginLoadFunc = CreateMinimizeLoadFunction(callerId, state);
				return this.m_BeginLoadFunc.BeginInvoke(null, null);
			}
			else
			{
				BEKyuyoTaikeiCondition condition = (BEKyuyoTaikeiCondition)this.GetCondition(state);
				return this.CpKyuyoTaikei.BeginFind(callerId, condition, null, null);
			}
		}

		/// <summary>
		/// 非同期でマスタを読み込むメソッドを終了させます。
		/// </summary>
		/// <param name="asysncResult">非同期状態を表すオブジェクト</param>
		/// <returns>業務結果</returns>
		public virtual TORMETO.BaseFramework.BusinessResult EndLoad(IAsyncResult asysncResult)
		{
			BusinessEntityResult<List<BEKyuyoTaikei>> ret = null;
			// This test must pick the End call that matches the Begin call; m_BeginLoadFunc is
			// non-null only after an incremental BeginLoad on this instance.
			if (IsMinimizeLoad && this.m_BeginLoadFunc != null)
			{
				ret = this.m_BeginLoadFunc.EndInvoke(asysncResult);
			}
			else
			{
				ret = this.CpKyuyoTaikei.EndFind(asysncResult);
			}
			// LoadedEntity receives ret.Target whatever the status, so callers check the returned
			// result for errors.
			this.LoadedEntity = ret.Target;
			return ret;
		}
		#endregion
	}
}
