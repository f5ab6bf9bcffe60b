using TORMETO.ApplicationIntegration;
using System;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 自動連携で使用する連携先アプリケーション（人事）へのアクセスを表します。
    /// </summary>
    public interface IJkAutoIntegratedApplication : IDisposable
    {
        /// <summary>
        /// エンティティを登録します。
        /// </summary>
        /// <param name="uri">URI文字列</param>
        /// <param name="entity">エンティティをシリアライズしたもの</param>
        /// <returns>連携処理結果</returns>
        IIntegratedResult Create(string uri, string entity);

        /// <summary>
        /// エンティティを更新します。
        /// </summary>
        /// <param name="uri">URI文字列</param>
        /// <param name="entity">エンティティをシリアライズしたもの</param>
        /// <returns>連携処理結果</returns>
        IIntegratedResult Modify(string uri, string entity);

        /// <summary>
        /// エンティティを削除します。
        /// </summary>
        /// <param name="uri">URI文字列</param>
        /// <param name="entity">エンティティをシリアライズしたもの</param>
        /// <returns>連携処理結果</returns>
        IIntegratedResult Erase(string uri, string entity);

        /// <summary>
        /// エンティティを取得します。
        /// </summary>
        /// <param name="uri">URI文字列</param>
        /// <returns>連携処理結果</returns>
        IIntegratedResult Find(string uri);

        /// <summary>
        /// 条件を指定してエンティティを取得します。
        /// </summary>
        /// <param name="uri">URI文字列</param>
        /// <param name="condition">条件エンティティをシリアライズしたもの</param>
        /// <returns>連携処理結果</returns>
        IIntegratedResult FindByCondition(string uri, string condition);

        /// <summary>
        /// 指定されたVerbを実行します。
        /// </summary>
        /// <param name="verb">Verb文字列</param>
        /// <param name="uri">URI文字列</param>
        /// <param name="condition">実行条件をシリアライズしたもの</param>
        /// <returns>連携処理結果</returns>
        IIntegratedResult InvokeVerb(string verb, string uri, string condition);

        /// <summary>
        /// バージョン情報を取得します。
        /// </summary>
        /// <param name="type">バージョンの種類</param>
        /// <returns>バージョン文字列</returns>
        string GetVersion(string type);
    }
}
