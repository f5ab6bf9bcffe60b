// Stand-in for the result classes of the maker's framework TORMETO.BaseFramework (BusinessResult and its family):
// the outcome of a business call, its error code, message and level, and the value or entities it carries.
// BusinessStatus has one spelling per meaning (PROJECT.md rule 3).
using System;

namespace TORMETO.BaseFramework
{
    /// <summary>処理結果の状態。</summary>
    public enum BusinessStatus
    {
        /// <summary>正常終了。</summary>
        Success,
        /// <summary>エラー。</summary>
        Error,
        /// <summary>業務エラー（入力や状態の検証による）。</summary>
        Business,
        /// <summary>中断。</summary>
        Aborted,
        /// <summary>例外。</summary>
        Exception,
        /// <summary>データ不正。</summary>
        DataError,
        /// <summary>警告。</summary>
        Warning,
        /// <summary>更新の競合。</summary>
        UpdateConflict,
        /// <summary>操作の取り消し。</summary>
        OperationCancel,
    }

    /// <summary>エラーの重さ。</summary>
    public enum BusinessErrorLevel
    {
        Error,
        Warning,
        Information,
    }

    /// <summary>業務処理の結果。</summary>
    [Serializable]
    public partial class BusinessResult
    {
        private BusinessStatus? m_Status;

        /// <summary>状態。設定されていなければ、エラーコードかエラーメッセージがあるときはエラー、ないときは正常終了。</summary>
        public BusinessStatus Status
        {
            get { return m_Status ?? (string.IsNullOrEmpty(ErrorCode) && string.IsNullOrEmpty(ErrorMessage) ? BusinessStatus.Success : BusinessStatus.Error); }
            set { m_Status = value; }
        }

        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public BusinessErrorLevel ErrorLevel { get; set; }
        public BusinessResult InnerResult { get; set; }

        /// <summary>エラーコードとメッセージを設定します。</summary>
        public void SetErrorInfo(string errorCode, string errorMessage)
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }
    }

    /// <summary>値を持つ業務処理の結果。</summary>
    [Serializable]
    public partial class BusinessResult<T> : BusinessResult
    {
        public T BusinessValue { get; set; }
    }

    [Serializable] public partial class BusinessBoolResult : BusinessResult<bool> { }
    [Serializable] public partial class BusinessStringResult : BusinessResult<string> { }
    [Serializable] public partial class BusinessIntResult : BusinessResult<int> { }
    [Serializable] public partial class BusinessDateTimeResult : BusinessResult<DateTime> { }

    /// <summary>エンティティを持つ業務処理の結果。</summary>
    [Serializable]
    public partial class BusinessEntityResult<T> : BusinessResult
    {
        public T Target { get; set; }
    }

    /// <summary>2種類のエンティティを持つ業務処理の結果。</summary>
    [Serializable]
    public partial class BusinessEntitiesResult<T1, T2> : BusinessEntityResult<T1>
    {
        public T2 Target2 { get; set; }
    }
}
