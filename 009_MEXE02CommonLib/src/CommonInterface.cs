using System.Collections;

namespace MEXE02CommonLib
{
    /// <summary>
    /// 最後に発生したエラーを取得するインターフェース
    /// </summary>
    public interface ILastError
    {
        /// <summary>
        /// 最後に発生したエラー
        /// </summary>
        int LastError { get; }
    }

    /// <summary>
    /// エラーメッセージコードを設定するインターフェース
    /// </summary>
    public interface IErrorMessageCode
    {
        /// <summary>
        /// エラーメッセージコード
        /// </summary>
        int ErrorMessageCode { set; }
    }

    /// <summary>
    /// メッセージコードを差し替えるインターフェース
    /// </summary>
    public interface ISwapMessageCode
    {
        /// <summary>
        /// 差し替えるメッセージコードを追加する
        /// </summary>
        /// <param name="orgCode">元のコード</param>
        /// <param name="newCode">差し替え後のコード</param>
        /// <returns>追加に成功したらtrue</returns>
        bool AddSwapMessageCode(int orgCode, int newCode);
    }

    /// <summary>
    /// 通知を受け取るインターフェース
    /// </summary>
    public interface INotifyReceiver
    {
        /// <summary>
        /// 通知を受け取る
        /// </summary>
        /// <param name="notifyStatus">通知状態</param>
        /// <param name="optionalInfo">付加情報</param>
        void Notify(bool notifyStatus, object optionalInfo);
    }

    /// <summary>
    /// 通知を送るインターフェース
    /// </summary>
    public interface INotifySender
    {
        /// <summary>
        /// 通知先を設定する
        /// </summary>
        /// <param name="obj">通知先</param>
        /// <returns>設定に成功したらtrue</returns>
        bool SetTargetObject(INotifyReceiver obj);
    }

    /// <summary>
    /// リソースを保持するインターフェース
    /// </summary>
    public interface IResourceData
    {
        /// <summary>
        /// リソースを追加する
        /// </summary>
        /// <param name="keyName">キー名</param>
        /// <param name="resource">リソース</param>
        /// <returns>追加に成功したらtrue</returns>
        bool AddResource(string keyName, object resource);
    }

    /// <summary>
    /// 初期化用リソースを保持するインターフェース
    /// </summary>
    public interface IInitResourceData
    {
        /// <summary>
        /// 初期化用リソースを追加する
        /// </summary>
        /// <param name="keyName">キー名</param>
        /// <param name="initResource">初期化用リソース</param>
        /// <returns>追加に成功したらtrue</returns>
        bool AddInitResource(string keyName, object initResource);

        /// <summary>
        /// 初期化用リソースを取得する
        /// </summary>
        /// <param name="keyName">キー名</param>
        /// <returns>初期化用リソース</returns>
        Hashtable GetInitResource(string keyName);

        /// <summary>
        /// 初期化用リソースのテーブル
        /// </summary>
        Hashtable InitResouceTable { get; set; }
    }

    /// <summary>
    /// リソースを更新するロジックのインターフェース
    /// </summary>
    public interface IUpdateResourceLogic
    {
        /// <summary>
        /// リソースを更新する
        /// </summary>
        /// <returns>処理に成功したらtrue</returns>
        bool UpdateResource();
    }

    /// <summary>
    /// リソースを更新する管理クラスのインターフェース
    /// </summary>
    public interface IUpdateResourceManager
    {
        /// <summary>
        /// リソースを更新する
        /// </summary>
        /// <returns>処理に成功したらtrue</returns>
        bool UpdateResource();
    }

    /// <summary>
    /// ライブラリの識別コード
    /// </summary>
    internal enum LibraryCode
    {
        /// <summary>
        /// The enum is internal, so the code is seen only inside this library. The value 0 is
        /// written out, so it stays the same if more members are added or reordered.
        /// </summary>
        MEXE02_COMMONLIB_DLL = 0,
    }
}
