/*
 * Defines the data contracts exchanged with a linked my-number management tool: version constants,
 * request objects for authentication, number retrieval and number transfer, their result shapes,
 * multi-data-area user and permission records, enumerations and fixed message texts. A retrieval
 * request is a BEMyNumberGetCondition holding target staff, each with an optional family list. Its
 * answer comes back as BEMyNumberValueStaff entries whose NumberState code says whether the other
 * fields are filled. A transfer request is a BEMyNumberModifyCondition whose per-person outcome is
 * reported in BEMyNumberModifyStaffResult.ErrorType using MyNumberModifyErrorType values. The
 * types only hold properties; their one piece of logic is constructors that pre-create
 * collections.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
namespace TORMETO.Pay.ClTools {
    /// <summary>
    /// MnIntegrationDef is sealed and its only constructor is private, so it can be neither
    /// instantiated nor subclassed from outside. It serves purely as a container that groups the
    /// nested types and constants under one name. Callers refer to the members as
    /// MnIntegrationDef.Version, MnIntegrationDef.BEMyNumberGetCondition and so on.
    /// </summary>
    public sealed class MnIntegrationDef {
        #region Version
        /// <summary>
        /// The condition classes below do not read these constants themselves; their BEVersion
        /// properties stay 0 unless a caller assigns them, and 0 matches neither value here.
        /// Because these are const fields, their values are copied into calling assemblies at
        /// compile time, so changing a number here only takes effect in assemblies that are rebuilt
        /// against this one.
        /// </summary>
        public static class Version {
            /// <summary>マイナンバー認証条件バージョン</summary>
            public const int AuthenticateCondition = 1;
            /// <summary>マイナンバー取得条件バージョン</summary>
            public const int GetCondition = 1;
        }
        #endregion
        #region コンストラクタ
        /// <summary>
        /// Private and empty so that no instance of the container can be created; every useful
        /// member is a nested type or a static or const member.
        /// </summary>
        private MnIntegrationDef() {
        }
        #endregion
        #region リターンクラス（UIへ返すクラス）
        #region マイナンバー取得リターンクラス
        /// <summary>マイナンバー取得リターンクラス</summary>
        public class GetMyNumberResult : BusinessEntityResult<List<BEMyNumberValueStaff>> {
            #region プロパティ
            /// <summary>認証キャンセル</summary>
            public bool IsCancel { get; set; }
            #endregion
        }
        #endregion
        #region マルチデータエリア対応マイナンバー取得処理情報
        /// <summary>マイナンバー取得処理情報</summary>
        public class GetMyNumberMultiDataAreaTargetInformation {
            #region プロパティ
            /// <summary>会社情報</summary>
            public BusinessEntity.Master.BEKaisha Kaisha { get; set; }
            /// <summary>対象者リスト</summary>
            public List<BEMyNumberTargetStaff> MyNumberTargetStaffList { get; set; }
            #endregion
        }
        #endregion
        #region マルチデータエリア対応リターンクラス
        /// <summary>マイナンバー取得リターンクラス</summary>
        public class GetMyNumberMultiDataAreaResult : BusinessEntityResult<Dictionary<string, List<BEMyNumberValueStaff>>> {
            #region コンストラクタ
            /// <summary>
            /// Starts every result with an empty dictionary rather than null, so code filling the
            /// result can add lists under a key without creating the dictionary first. Code reading
            /// it can enumerate Target even when nothing was added. GetMyNumberResult declares no
            /// constructor of its own and does not do the same for its list.
            /// </summary>
            public GetMyNumberMultiDataAreaResult() {
                // The default constructor uses the default string comparer, which is ordinal and
                // case-sensitive, so keys differing only in letter case are kept apart. Calling
                // Add with a key already present throws ArgumentException, while assigning through
                // the indexer replaces the existing list.
                this.Target = new Dictionary<string, List<BEMyNumberValueStaff>>();
            }
            #endregion
            #region プロパティ
            /// <summary>認証キャンセル</summary>
            public bool IsAuthenticationCancel { get; set; }
            /// <summary>取得処理キャンセル</summary>
            public bool IsGetMyNumberAllCancel { get; set; }
            /// <summary>マイナンバー取得できなかったデータの詳細ログ</summary>
            public string LogText { get; set; }
            #endregion
        }
        #endregion
        #endregion
        #region BusinessEntityクラス
        #region BEコンポーネント
        /// <summary>BEコンポーネント</summary>
        public class BEComp {
            #region プロパティ
            /// <summary>保護方法</summary>
            public Int32 ProtectionMethod { get; set; }
            #endregion
        }
        #endregion
        #region マイナンバー認証条件クラス
        /// <summary>マイナンバー認証条件クラス</summary>
        public class BEMyNumberAuthenticateCondition {
            #region プロパティ
            #region BEVersion
            /// <summary>BEVersion</summary>
            /// <remarks>連動製品とバージョンを合わせること</remarks>
            public Int32 BEVersion { get; set; }
            #endregion
            #region パスワード
            /// <summary>パスワード</summary>
            public string Password { get; set; }
            #endregion
            #endregion
        }
        #endregion
        #region マイナンバー取得条件クラス
        #region マイナンバー取得条件クラス
        /// <summary>マイナンバー取得条件クラス</summary>
        public class BEMyNumberGetCondition {
            #region プロパティ
            #region BEVersion
            /// <summary>BEVersion</summary>
            /// <remarks>連動製品とバージョンを合わせること</remarks>
            public Int32 BEVersion { get; set; }
            #endregion
            #region 対象者リスト
            /// <summary>対象者リスト</summary>
            public List<BEMyNumberTargetStaff> TargetList { get; set; }
            #endregion
            #endregion
        }
        #endregion
        #region マイナンバー取得対象者情報
        /// <summary>マイナンバー取得対象者情報</summary>
        public class BEMyNumberTargetStaff {
            #region プロパティ
            #region 管理番号
            /// <summary>管理番号</summary>
            public string ManagementNo { get; set; }
            #endregion
            #region 社員コード
            /// <summary>社員コード</summary>
            public string Code { get; set; }
            #endregion
            #region 姓
            /// <summary>姓</summary>
            public string LastName { get; set; }
            #endregion
            #region 名
            /// <summary>名</summary>
            public string FirstName { get; set; }
            #endregion
            #region 生年月日
            /// <summary>生年月日</summary>
            /// <remarks>未入力の場合0</remarks>
            public IntDate BirthDate { get; set; }
            #endregion
            #region 家族リスト
            /// <summary>家族リスト</summary>
            /// <remarks>家族データの有無がわからないので、ない場合はnullを入れる。</remarks>
            public List<BEMyNumberTargetFamily> FamilyList { get; set; }
            #endregion
            #endregion
        }
        #endregion
        #region マイナンバー取得対象家族情報
        /// <summary>マイナンバー取得対象家族情報</summary>
        public class BEMyNumberTargetFamily {
            #region プロパティ
            #region 管理番号
            /// <summary>管理番号</summary>
            public string ManagementNo { get; set; }
            #endregion
            #region 姓
            /// <summary>姓</summary>
            public string LastName { get; set; }
            #endregion
            #region 名
            /// <summary>名</summary>
            public string FirstName { get; set; }
            #endregion
            #region 生年月日
            /// <summary>生年月日</summary>
            /// <remarks>未入力の場合0</remarks>
            public IntDate BirthDate { get; set; }
            #endregion
            #endregion
        }
        #endregion
        #endregion
        #region マイナンバー取得結果クラス
        #region 個人番号結果情報
        /// <summary>個人番号結果情報</summary>
        public class BEMyNumberValueStaff {
            #region プロパティ
            #region 管理番号
            /// <summary>管理番号</summary>
            public string ManagementNo { get; set; }
            #endregion
            #region 番号状態[MyNumberState]
            /// <summary>
            ///   <para>番号状態[MyNumberState]</para>
            ///   <para>対象者データが見つからない(0)</para>
            ///   <para>取得成功(1)</para>
            ///   <para>複数ヒット(2)</para>
            ///   <para>未確認(3)</para>
            ///   <para>個人番号が入っていない(4)</para>
            ///   <para>家族データがない(5)</para>
            ///   <para>ロック中(6)</para>
            /// </summary>
            public Int32 NumberState { get; set; }
            #endregion
            #region 個人番号
            /// <summary>個人番号</summary>
            /// <remarks>NumberStateに0以外が入ってる場合は0または空</remarks>
            public string MyNumber { get; set; }
            #endregion
            #region 身元確認日
            /// <summary>身元確認日</summary>
            /// <remarks>NumberStateに0以外が入ってる場合は0</remarks>
            public IntDate IdentificationDate { get; set; }
            #endregion
            #region 身元確認_区分
            /// <summary>身元確認_区分</summary>
            /// <remarks>NumberStateに0以外が入ってる場合は""</remarks>
            public string Identification { get; set; }
            #endregion
            #region 番号確認年月日[ConfirmNumberDate]
            /// <summary>番号確認年月日</summary>
            /// <remarks>NumberStateに0以外が入ってる場合は0</remarks>
            public IntDate ConfirmNumberDate { get; set; }
            #endregion
            #region 備考[Note]
            /// <summary>備考</summary>
            /// <remarks>NumberStateに0以外が入ってる場合は""</remarks>
            public string Note { get; set; }
            #endregion
            #region 家族リスト
            /// <summary>家族リスト</summary>
            /// <remarks>家族データがなければnullが入る。</remarks>
            public List<BEMyNumberValueFamily> FamilyList { get; set; }
            #endregion
            #endregion
        }
        #endregion
        #region 個人番号家族情報
        /// <summary>個人番号家族情報</summary>
        public class BEMyNumberValueFamily {
            #region プロパティ
            #region 管理番号
            /// <summary>管理番号</summary>
            public string ManagementNo { get; set; }
            #endregion
            #region 個人番号
            /// <summary>個人番号</summary>
            public string MyNumber { get; set; }
            #endregion
            #endregion
        }
        #endregion
        #endregion
        #region マイナンバー転記条件クラス
        /// <summary>マイナンバー転記条件クラス</summary>
        public class BEMyNumberModifyCondition {
            #region プロパティ
            #region BEVersion
            /// <summary>BEVersion</summary>
            /// <remarks>連動製品とバージョンを合わせること</remarks>
            public Int32 BEVersion { get; set; }
            #endregion
            #region 転記対象リスト
            /// <summary>転記対象リスト</summary>
            public List<BEMyNumberModifyStaff> TargetList { get; set; }
            #endregion
            #endregion
        }
        #endregion
        #region マイナンバー転記情報
        /// <summary>マイナンバー転記情報</summary>
        public class BEMyNumberModifyStaff {
            #region コンストラクタ
            /// <summary>
            /// A new instance starts with its own empty family list, not null. The remark on
            /// FamilyList about putting null in when no family data exists therefore applies only
            /// when a caller assigns null explicitly. Code reading FamilyList should accept both an
            /// empty list and null.
            /// </summary>
            public BEMyNumberModifyStaff() {
                // Each staff entry gets a separate list instance, so adding family members to one
                // entry never affects another.
                this.FamilyList = new List<BEMyNumberModifyFamily>();
            }
            #endregion
            #region プロパティ
            #region 社員コード
            /// <summary>社員コード</summary>
            public string Code { get; set; }
            #endregion
            #region 姓
            /// <summary>姓</summary>
            public string LastName { get; set; }
            #endregion
            #region 名
            /// <summary>名</summary>
            public string FirstName { get; set; }
            #endregion
            #region 生年月日
            /// <summary>生年月日</summary>
            /// <remarks>未入力の場合0</remarks>
            public IntDate BirthDate { get; set; }
            #endregion
            #region 対象種別
            /// <summary>対象種別</summary>
            /// <remarks>1=本人、2=家族</remarks>
            public Int16 PersonType { get; set; }
            #endregion
            #region 個人番号
            /// <summary>個人番号</summary>
            public string MyNumber { get; set; }
            #endregion
            #region 家族リスト
            /// <summary>家族リスト</summary>
            /// <remarks>家族データの有無がわからないので、ない場合はnullを入れる。</remarks>
            public List<BEMyNumberModifyFamily> FamilyList { get; set; }
            #endregion
            #endregion
        }
        #endregion
        #region マイナンバー転記家族情報
        /// <summary>マイナンバー転記家族情報</summary>
        public class BEMyNumberModifyFamily {
            #region プロパティ
            #region 姓
            /// <summary>姓</summary>
            public string LastName { get; set; }
            #endregion
            #region 名
            /// <summary>名</summary>
            public string FirstName { get; set; }
            #endregion
            #region 生年月日
            /// <summary>生年月日</summary>
            /// <remarks>未入力の場合0</remarks>
            public IntDate BirthDate { get; set; }
            #endregion
            #region 個人番号
            /// <summary>個人番号</summary>
            public string MyNumber { get; set; }
            #endregion
            #endregion
        }
        #endregion
        #region マイナンバー転記結果クラス
        #region マイナンバー転記社員結果情報
        /// <summary>マイナンバー転記社員結果情報</summary>
        public class BEMyNumberModifyStaffResult {
            #region コンストラクタ
            /// <summary>
            /// Like the transfer request staff class, a fresh result starts with an empty family
            /// list, while the property remark says null is stored when there is no family data.
            /// Readers of FamilyList should therefore accept both. The per-person outcome in
            /// ErrorType starts at 0, which is MyNumberModifyErrorType.Success, until something
            /// assigns a different value.
            /// </summary>
            public BEMyNumberModifyStaffResult() {
                // A separate list per result object, so family results added for one employee
                // never appear under another.
                this.FamilyList = new List<BEMyNumberModifyFamilyResult>();
            }
            #endregion
            #region プロパティ
            #region 社員コード
            /// <summary>社員コード</summary>
            public string Code { get; set; }
            #endregion
            #region 姓
            /// <summary>姓</summary>
            public string LastName { get; set; }
            #endregion
            #region 名
            /// <summary>名</summary>
            public string FirstName { get; set; }
            #endregion
            #region 生年月日
            /// <summary>生年月日</summary>
            /// <remarks>未入力の場合0</remarks>
            public IntDate BirthDate { get; set; }
            #endregion
            #region 対象種別
            /// <summary>対象種別</summary>
            /// <remarks>1=本人、2=家族</remarks>
            public Int16 PersonType { get; set; }

            /// <summary>
            ///   <para>転記結果</para>
            /// </summary>
            /// <remarks>MyNumberModifyErrorTypeの値</remarks>
            public Int16 ErrorType { get; set; }
            #endregion
            #region 家族リスト
            /// <summary>家族リスト</summary>
            /// <remarks>家族データがなければnullが入る。</remarks>
            public List<BEMyNumberModifyFamilyResult> FamilyList { get; set; }
            #endregion
            #endregion
        }
        #endregion
        #region マイナンバー転記家族結果情報
        /// <summary>マイナンバー転記家族結果情報</summary>
        public class BEMyNumberModifyFamilyResult {
            #region プロパティ
            #region 姓
            /// <summary>姓</summary>
            public string LastName { get; set; }
            #endregion
            #region 名
            /// <summary>名</summary>
            public string FirstName { get; set; }
            #endregion
            #region 生年月日
            /// <summary>生年月日</summary>
            /// <remarks>未入力の場合0</remarks>
            public IntDate BirthDate { get; set; }

            /// <summary>
            ///   <para>転記結果</para>
            /// </summary>
            /// <remarks>MyNumberModifyErrorTypeの値</remarks>
            public Int16 ErrorType { get; set; }
            #endregion
            #endregion
        }
        #endregion
        #endregion
        #region マルチデータエリア関連クラス
        #region エリアユーザー情報
        /// <summary>エリアユーザー情報</summary>
        public class BEAreaUser {
            #region プロパティ
            #region BEVersion
            /// <summary>BEVersion</summary>
            /// <remarks>連動製品とバージョンを合わせること</remarks>
            public int BEVersion { get; set; }
            #endregion
            #region ID
            /// <summary>ID</summary>
            public Int32 Id { get; set; }
            #endregion
            #region ユーザーID
            /// <summary>ユーザーID</summary>
            /// <remarks>給与のユーザーID</remarks>
            public string UserId { get; set; }
            #endregion
            #region 名称キャッシュ
            /// <summary>名称キャッシュ</summary>
            /// <remarks>
            ///   <para>給与のユーザー名称</para>
            /// </remarks>
            public string NameCache { get; set; }
            #endregion
            #region 取得ロック区分
            /// <summary>取得ロック区分</summary>
            /// <remarks>
            ///   <para>解除(0)、都度入力(1)、固定ロック(2)</para>
            /// </remarks>
            /// <value>0～2</value>
            public Int32 NumberLockType { get; set; }
            #endregion
            #region 個人番号取得権限
            /// <summary>個人番号取得権限</summary>
            /// <remarks>
            /// 0: 取得できない、1: データエリアのみ、2: 兄弟のデータエリアも
            /// </remarks>
            public Int32 NumberAuthority { get; set; }
            #endregion
            #region 個人番号取得権限_社員グループ
            /// <summary>個人番号取得権限_社員グループ</summary>
            public List<BEStaffGroupNumberAuthority> StaffGroupAuthorityList { get; set; }
            #endregion
            #region 更新日時
            /// <summary>更新日時</summary>
            public DateTime UpdateTime { get; set; }
            #endregion
            #endregion
        }
        #endregion
        #region 個人番号取得権限_社員グループ
        /// <summary>個人番号取得権限_社員グループ</summary>
        public class BEStaffGroupNumberAuthority {
            #region プロパティ
            #region エリアユーザーID
            /// <summary>エリアユーザーID</summary>
            public Int32 AreaUserId { get; set; }
            #endregion
            #region 社員グループID
            /// <summary>社員グループID</summary>
            public Int32 StaffGroupId { get; set; }
            #endregion
            #region 個人番号取得権限
            /// <summary>個人番号取得権限</summary>
            /// <remarks>
            /// 0: 取得できない、1: データエリアのみ、2: 兄弟のデータエリアも
            /// </remarks>
            public Int32 NumberAuthority { get; set; }
            #endregion
            #region 更新日時
            /// <summary>更新日時</summary>
            public DateTime UpdateTime { get; set; }
            #endregion
            #endregion
        }
        #endregion
        #endregion
        #endregion
        #region その他定義
        #region 保護方法
        /// <summary>保護方法</summary>
        public enum ProtectionMethodType {
            /// <summary>未選択</summary>
            None = 0,
            /// <summary>パスワード</summary>
            Password = 1,
            /// <summary>PCAファイル</summary>
            TORMETOFile = 2,
        };
        #endregion
        #region 読込ログ出力区分定義
        /// <summary>読込ログ出力区分定義</summary>
        public enum LogOperationType {
            /// <summary>未定義</summary>
            None = 0,
            /// <summary>画面表示</summary>
            Display = 1,
            /// <summary>印刷前プレビュー</summary>
            Preview = 2,
            /// <summary>印刷</summary>
            Print = 3,
            /// <summary>電子申請</summary>
            ETax = 4,
        }
        #endregion
        #region 転記結果エラー種別
        /// <summary>マイナンバー転記結果エラー</summary>
        [Flags]
        public enum MyNumberModifyErrorType {
            /// <summary>成功</summary>
            Success = 0,
            /// <summary>対象者が見つからない</summary>
            NoExist = 1,
            /// <summary>複数存在（判別不能）</summary>
            MultipleExsit = 2,
            /// <summary>個人番号は使われていない</summary>
            MyNumberNoUse = 3,
            /// <summary>マイナンバーの登録ができなかった</summary>
            MyNumberFailed = 4,
            /// <summary>すでに連動領域に個人番号が設定されている</summary>
            MyNumberExist = 5,
        }
        #endregion
        #region マイナンバー取得できなかったデータの詳細ログのログ定義文
        /// <summary>
        /// This class is internal, so these texts are usable only inside this assembly, unlike
        /// ExclamationMessage, which is public. Each constant is a one-line reason explaining why a
        /// number could not be obtained for a single person. Being const, the strings are compiled
        /// into the code that uses them.
        /// </summary>
        internal static class LogMessage {
            /// <summary>管理番号が未入力</summary>
            public const string IsEmptyManagementNo = "マイナンバー管理ツールと連動されていません。";
            /// <summary>マイナンバー管理ツール上に同一人物がいなかった</summary>
            public const string IsNotExistPersonInMn = "同一人物が見つかりません。";
            /// <summary>マイナンバー管理ツールにて個人番号の参照権限が無い</summary>
            public const string IsNotAuthorizeMyNumber = "個人番号の参照権限がありません。";
            /// <summary>マイナンバー管理ツール上で日付が未入力(身元確認日、番号確認日)</summary>
            public const string IsNotInputConfirmDate = "身元確認日、または、番号確認日が入力されていません。";
            /// <summary>マイナンバー管理ツール上で個人番号が未入力</summary>
            public const string IsEmptyMyNumber = "個人番号が入力されていません。";
        }
        #endregion
        #region メッセージ定義
        #region 無効な個人番号の種類
        /// <summary>
        /// The values are distinct powers of two, so they can be combined. For example,
        /// UnIdentified | NumberLocked gives 0x0003, which means both unconfirmed identity and a
        /// locked number. Test each flag with a bitwise and, or with HasFlag. Any check against
        /// None should compare for equality, because HasFlag(None) is true for every value.
        /// </summary>
        [Flags]
        public enum ApiNumberErrorFlags {
            /// <summary>正常</summary>
            None = 0x0000,
            /// <summary>身元未確認</summary>
            UnIdentified = 0x0001,
            /// <summary>番号ロック中</summary>
            NumberLocked = 0x0002,
        };
        #endregion
        #region マイナンバー取得できなかったデータの詳細ログの見出し
        /// <summary>
        /// Only None has an explicit number, so the other members take the following values:
        /// NotSettingIntegration is 1 and FailurePasswordAuthentication is 2. Inserting a new
        /// member in the middle would renumber those after it, which changes any stored or compared
        /// integer. The EnumFieldText attribute supplies the heading text for each value, and for
        /// None that text is empty.
        /// </summary>
        public enum NotGetAllMyNumberErrorLogType {
            /// <summary>なし</summary>
            [EnumFieldText("")]
            None = 0,
            /// <summary>連動領域が設定されていませんでした。</summary>
            [EnumFieldText("連動領域が設定されていません。")]
            NotSettingIntegration,
            /// <summary>パスワードが不一致でした。</summary>
            [EnumFieldText("パスワード認証できませんでした。")]
            FailurePasswordAuthentication,
        }
        #endregion
        /// <summary>給与に拡張可能なメッセージを定義する静的クラス</summary>
        public static class ExclamationMessage {
            /// <summary>連動製品がインストールされていません。</summary>
            public const string NotInstallProduct = "連動製品がインストールされていません。";
            /// <summary>製品サービスライセンスの登録が必要</summary>
            public const string NeedServiceLicense = "個人番号を出力するには、システムツールで製品サービスライセンスの登録が必要です。";
            /// <summary>個人番号保護方法が未設定</summary>
            public const string NotSetProtectionMethod = "個人番号保護方法が未設定です。";
            /// <summary>ログファイルの作成に失敗</summary>
            public const string FailToCreateLog = "ログファイルの作成に失敗しました。";
            /// <summary>マイナンバー管理ツールのバージョンが古く登録できない</summary>
            public const string OldRevModifyMyNumber = "マイナンバー管理ツールのバージョンが古いためマイナンバーの登録はできません。";
            /// <summary>個人事業主の個人番号の参照権限が無い</summary>
            public const string JigyonushiIsNotAuthorizeMyNumber = "マイナンバー管理ツールに個人事業主の個人番号を参照する権限がありません。";
            /// <summary>個人事業主の確認日が未入力</summary>
            public const string JigyonushiIsNotInputConfirmDate = "マイナンバー管理ツールで個人事業主の身元確認日、番号確認日を入力してください。";
            /// <summary>個人事業主の個人番号が未入力</summary>
            public const string JigyonushiIsEmptyMyNumber = "マイナンバー管理ツールで個人事業主の個人番号が入力されていません。";
            /// <summary>アプリケーション認証方法が異なっています。</summary>
            public static readonly string NotMatchAppCertify =
                "アプリケーション認証方法が異なっています。" + Environment.NewLine +
                "システム管理者が『システム領域の作成・更新』を実行して、認証方法を揃える必要があります。";

            /// <summary>法人番号、または個人事業主の登録を促す文言</summary>
            public static readonly string JigyonushiIsEmptyManagementNo = String.Format(
                "給与の会社基本情報で法人番号が入力されていません。" + Environment.NewLine +
                "「前準備」-「会社基本情報の登録」で法人番号を登録してください。" + Environment.NewLine + Environment.NewLine +
                "個人事業主の場合、「社員」-「個人番号連動」を起動し、" + Environment.NewLine +
                "「編集(E)」-「個人事業主の登録」で、登録を行ってください。"
                );

            /// <summary>個人事業主と一致するデータが見つからない</summary>
            public static readonly string JigyonushiIsNotExistPersonInMn = String.Format(
                "マイナンバー管理ツールに個人事業主と一致するデータが見つかりません。" + Environment.NewLine + Environment.NewLine +
                "会社名を変更していた場合、「社員」-「個人番号連動」を起動し、" + Environment.NewLine +
                "「編集(E)」-「個人事業主の登録」で、もう一度登録を行ってください。"
                );
        }
        /// <summary>給与で使用する、給与からの連動製品への質問</summary>
        internal static class QuestionMessage {
            /// <summary>個人番号の取得に失敗した方がいた時</summary>
            public static readonly string ConfirmOutput = String.Format(
                "個人番号を取得できない人がいます。" + Environment.NewLine +
                "出力を継続しますか？" + Environment.NewLine +
                "個人番号を取得できない人を確認したい場合は、ログ参照を選択してください。");
        }
        #endregion
        #endregion
    }
}
