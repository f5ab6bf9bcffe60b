/*
 * Maps a notification flag to the send item kind used when building submission data. It also
 * classifies send item kinds as social-insurance or employment-insurance procedures by checking
 * membership in two fixed arrays. The arrays share no members, and RodoGaisanKakutei and
 * RodoZokaGaisan appear in neither, so both checks return false for those kinds.
 */
using System;
using TORMETO.BaseFramework;
using System.Linq;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
	/// <summary>
	/// ASPからの送信データ生成に利用する
	/// </summary>
	public static class DenshiShinseiSendTool
	{
		/// <summary>
		/// 届出プロパティから送信アイテム種類への変換
		/// </summary>
		/// <param name="todokeFlag">届出プロパティ</param>
		/// <returns></returns>
		public static SendItemType ConvertToSendItemType(TodokeFlag todokeFlag)
		{
			// Each of the ten listed flags maps one-to-one. Any other value, including an
			// undefined integer cast to the enum, throws instead of falling back to a default.
			switch (todokeFlag)
			{
				case TodokeFlag.Santei:
					return SendItemType.SanteiKisoTodoke;
				case TodokeFlag.Getsugaku:
					return SendItemType.GetsugakuHenkouTodoke;
				case TodokeFlag.Shoyo:
					return SendItemType.ShoyoShiharaiTodoke;
				case TodokeFlag.KoyoShutoku:
					return SendItemType.KoyoShutokuTodoke;
				case TodokeFlag.KoyoSoshitsu:
					return SendItemType.KoyoSoushitsuTodoke;
				case TodokeFlag.ShahoShutoku:
					return SendItemType.ShahoShutokuTodoke;
				case TodokeFlag.ShahoSoshitsu:
					return SendItemType.ShahoSoushitsuTodoke;
				case TodokeFlag.Shaho70Totatsu:
					return SendItemType.Shaho70TotatsuTodoke;
				case TodokeFlag.RodoGaisanKakutei:
					return SendItemType.RodoGaisanKakutei;
				case TodokeFlag.RodoZokaGaisan:
					return SendItemType.RodoZokaGaisan;
				default:
					throw new TormetoArgumentException("想定外の引数TodokeFlagが指定されました。");
			}
		}

		/// <summary>
		/// 社会保険に関する届書の手続きかどうか
		/// </summary>
		public static bool IsShahoProcedure(SendItemType sendItemType)
		{
			return s_ShahoProcedures.Contains(sendItemType);
		}

		/// <summary>
		/// 雇用保険に関する届書の手続きかどうか
		/// </summary>
		public static bool IsKoyoProcedure(SendItemType sendItemType)
		{
			return s_KoyoProcedures.Contains(sendItemType);
		}

		/// <summary>
		/// Only IsShahoProcedure reads this array, so adding a social-insurance kind here changes
		/// which items that check accepts.
		/// </summary>
		private static SendItemType[] s_ShahoProcedures =
			new SendItemType[]
			{
					SendItemType.SanteiKisoTodoke
				, SendItemType.GetsugakuHenkouTodoke
				, SendItemType.ShoyoShiharaiTodoke
				, SendItemType.ShahoShutokuTodoke
				, SendItemType.ShahoSoushitsuTodoke
				, SendItemType.Shaho70TotatsuTodoke
			};

		/// <summary>
		/// IsKoyoProcedure reads only this array. It holds just the employment-insurance
		/// acquisition and loss notifications.
		/// </summary>
		private static SendItemType[] s_KoyoProcedures =
			new SendItemType[]
			{
					SendItemType.KoyoShutokuTodoke
				, SendItemType.KoyoSoushitsuTodoke
			};
	}
}
