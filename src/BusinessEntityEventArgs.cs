using System;

namespace TORMETO.Pay.ClTools
{
	/// <summary>
	/// 業務エンティティを対象とするイベントの引数
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class BusinessEntityEventArgs<T> : EventArgs
	{
		/// <param name="target"></param>
		public BusinessEntityEventArgs(T target)
		{
			// Target can only be set here, so it stays fixed for the life of the argument, while
			// RelationalData stays writable by handlers.
			this.Target = target;
		}

		/// <summary>
		/// 対象
		/// </summary>
		public T Target { get; private set; }

		/// <summary>
		/// 関連データ
		/// </summary>
		public object RelationalData { get; set; }
	}

	/// <summary>
	/// コードと名称を持つイベントの引数
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class BusinessEntityCodeAndNameEventArgs<T> : BusinessEntityEventArgs<T>
	{
		/// <param name="target"></param>
		public BusinessEntityCodeAndNameEventArgs(T target) : base(target)
		{
		}

		/// <summary>
		/// コード
		/// </summary>
		public string Code { get; set; }

		/// <summary>
		/// 名称
		/// </summary>
		public string Name { get; set; }
	}

	/// <summary>
	/// IDを持つイベントの引数
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class BusinessEntityIdEventArgs<T> : BusinessEntityEventArgs<T>
	{
		/// <param name="target"></param>
		public BusinessEntityIdEventArgs(T target) : base(target)
		{
		}

		/// <summary>
		/// ID
		/// </summary>
		public int Id { get; set; }
	}

	/// <summary>
	/// メッセージを持つイベントの引数
	/// </summary>
	public class MessageEventArgs : EventArgs
	{
		/// <summary>
		/// The message-and-count subclass calls this parameterless constructor implicitly, so it
		/// has to stay.
		/// </summary>
		public MessageEventArgs()
		{
		}

		/// <summary>
		/// メッセージ
		/// </summary>
		public string Message { get; set; }

		/// <summary>
		/// 関連データ
		/// </summary>
		public object RelationalData { get; set; }
	}

	/// <summary>
	/// メッセージと成功件数・削除件数を持つイベントの引数
	/// </summary>
	public class MessageAndSuccessedDeletedCountEventArgs : MessageEventArgs
	{
		/// <param name="successedCount"></param>
		/// <param name="deletedCount"></param>
		public MessageAndSuccessedDeletedCountEventArgs(int successedCount, int deletedCount)
		{
			// Both counts can only be set here; the inherited Message and RelationalData can still
			// be set afterwards.
			this.SuccessedCount = successedCount;
			this.DeletedCount = deletedCount;
		}

		/// <summary>
		/// 成功件数
		/// </summary>
		public int SuccessedCount { get; private set; }

		/// <summary>
		/// 削除件数
		/// </summary>
		public int DeletedCount { get; private set; }
	}
}
