using System.Collections;
using System.Collections.ObjectModel;

namespace MEXE02CommonLib
{
    /// <summary>
    /// 通信ポートを管理するインターフェース
    /// </summary>
    public interface IPortManager : ILastError
    {
        /// <summary>ポートを開く</summary>
        /// <returns>処理に成功したらtrue</returns>
        bool OpenPort();

        /// <summary>ポートを閉じる</summary>
        /// <returns>処理に成功したらtrue</returns>
        bool ClosePort();

        /// <summary>ポートが開いているかどうか</summary>
        bool IsOpen { get; }

        /// <summary>
        /// コマンドを送信のみ行う
        /// </summary>
        /// <param name="command">送信コマンド</param>
        /// <returns>処理結果</returns>
        int SendOnly(byte[] command);

        /// <summary>
        /// コマンドを送信し応答を受信する
        /// </summary>
        /// <param name="command">送信コマンド</param>
        /// <param name="respons">受信した応答</param>
        /// <param name="responseTimeout">応答のタイムアウト</param>
        /// <returns>処理結果</returns>
        int SendRcv(byte[] command, ref byte[] respons, int responseTimeout);

        /// <summary>
        /// ポートのエラーかどうかを調べる
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>ポートのエラーならtrue</returns>
        bool CheckPortError(int errorCode);

        /// <summary>
        /// ポートのエラーかどうかを調べる
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <param name="timeoutCheck">タイムアウトも調べるか</param>
        /// <returns>ポートのエラーならtrue</returns>
        bool CheckPortError(int errorCode, bool timeoutCheck);

        /// <summary>すべてのバッファをクリアする</summary>
        /// <returns>処理に成功したらtrue</returns>
        bool ClearBufferAll();

        /// <summary>ポート番号</summary>
        int Port { get; }

        /// <summary>ポート名称</summary>
        string PortName { get; }
    }

    /// <summary>
    /// 通信プロトコルを管理するインターフェース
    /// </summary>
    public interface IProtocolManager : ILastError
    {
        /// <summary>コマンドデータを追加する</summary>
        bool AddCommandData(string cmdKey, object cmdData);

        /// <summary>拡張ポーリングを行う</summary>
        SendDataIdItem AdvancedPollingMulti(string[] cmdKeys, CommandRequestResponseHandler h);

        /// <summary>送信をキャンセルする</summary>
        void Cancel(CancelResponseHandler ch);

        /// <summary>送信データをクリアする</summary>
        void ClearSendData();

        /// <summary>ポートを閉じる</summary>
        bool ClosePort();

        /// <summary>送信データを削除する</summary>
        void DeleteSendData(SendDataIdItem item);

        /// <summary>軸を取得する</summary>
        int GetAxis();

        /// <summary>軸を設定する</summary>
        void SetAxis(int axis);

        /// <summary>コマンドデータを取得する</summary>
        ICommandData GetCommandData(string cmdKey);

        /// <summary>ポートが開いているかどうか</summary>
        bool IsOpen { get; }

        /// <summary>ログインを維持する</summary>
        SendDataIdItem LoginKeep(string[] cmdKeys, CommandRequestResponseHandler h);

        /// <summary>不揮発メモリのポーリングを行う</summary>
        SendDataIdItem NvPollingMulti(string[] cmdKeys, CommandRequestResponseHandler crrh);

        /// <summary>不揮発メモリへ書き込む</summary>
        SendDataIdItem NVWriteMulti(string[] cmdKeys, CommandRequestResponseHandler crrh);

        /// <summary>指定した軸でポートを開く</summary>
        bool OpenPort(int axis);

        /// <summary>ポーリングを行う</summary>
        SendDataIdItem PollingMulti(string[] cmdKeys, CommandRequestResponseHandler h);

        /// <summary>リトライ回数の最大値</summary>
        int RetryCountMax { get; set; }

        /// <summary>特殊書き込みを行う</summary>
        int WriteSP(string cmdKey);

        /// <summary>書き込みを行う</summary>
        int Write(string cmdKey);

        /// <summary>書き込みを行う</summary>
        int Write(ArrayList cmdItemList);

        /// <summary>複数の書き込みを行う</summary>
        SendDataIdItem WriteMulti(ArrayList cmdItemList, string cmdKey, CommandRequestResponseHandler crrh);

        /// <summary>複数の書き込みを行う</summary>
        SendDataIdItem WriteMulti(ArrayList cmdItemList, string cmdKey, CommandRequestResponseHandler crrh, SaveRequestResponseHandler srrh);

        /// <summary>複数の書き込みを行う</summary>
        SendDataIdItem WriteMulti(string[] cmdKeys, CommandRequestResponseHandler crrh);

        /// <summary>複数の書き込みを行う</summary>
        SendDataIdItem WriteMulti(string[] cmdKeys, CommandRequestResponseHandler crrh, SaveRequestResponseHandler srrh);

        /// <summary>ポートのエラーかどうかを調べる</summary>
        bool CheckPortError(int errorCode);

        /// <summary>最新のログインコマンドキー</summary>
        string LatestLoginCommandKey { get; set; }

        /// <summary>コマンドのバージョンテーブルを追加する</summary>
        bool AddCommandVersionTable(string versionNo);
    }

    /// <summary>
    /// プロトコルのバージョンを保持するインターフェース
    /// </summary>
    public interface IProtocolVersion : ILastError
    {
        /// <summary>プロトコルのバージョン</summary>
        string ProtocolVersion { get; set; }
    }

    /// <summary>
    /// プロトコルのバージョンを制御するインターフェース
    /// </summary>
    public interface IProtocolVersionControl : IProtocolVersion, ILastError
    {
        /// <summary>
        /// バージョン制御の対象を追加する
        /// </summary>
        /// <param name="instance">対象</param>
        /// <returns>追加に成功したらtrue</returns>
        bool AddProtocolVersionControl(IProtocolVersion instance);
    }

    /// <summary>
    /// オンラインモードを管理するインターフェース
    /// </summary>
    public interface IOnlineModeManager : IAddLogic, ILastError
    {
        /// <summary>モード一覧の項目を追加する</summary>
        bool AddModeListItem(string key, object modeListItem);

        /// <summary>オンラインを要求する</summary>
        bool RequestOnline();

        /// <summary>オフラインを要求する</summary>
        bool RequestOffline(bool shutdown);

        /// <summary>モードの有効化を要求する</summary>
        bool RequestEnableMode(string mode, string viewManName);

        /// <summary>モードの無効化を要求する</summary>
        bool RequestDisableMode(string mode, string viewManName);

        /// <summary>エラーを通知する</summary>
        void ErrorNotify(int errorNo);

        /// <summary>停止の前処理を行う</summary>
        bool PreStop(bool shutdown);

        /// <summary>停止する</summary>
        void Stop();

        /// <summary>ポートのエラーかどうかを調べる</summary>
        bool CheckPortError(int errorCode);

        /// <summary>オンラインかどうか</summary>
        bool IsOnline { get; }

        /// <summary>現在のモード名</summary>
        string CurrentModeName { get; }

        /// <summary>サスペンドにより停止する</summary>
        bool StopbySuspend();

        /// <summary>オンライン中の表示管理かどうかを調べる</summary>
        bool CheckIsOnlineViewMan(string viewManName);
    }

    /// <summary>
    /// 製品シリーズのインターフェース
    /// </summary>
    public interface ISeries
    {
        /// <summary>アプリケーション</summary>
        IApplication Application { get; }

        /// <summary>シリーズ名称</summary>
        string SeriesName { get; }

        /// <summary>システムのテーブル</summary>
        Hashtable SystemTable { get; }

        /// <summary>リビジョン</summary>
        string[] Revisions { get; }

        /// <summary>システムのファイルを取得する</summary>
        string GetSystemFile(string systemName);

        /// <summary>システムのファイルを取得する</summary>
        string GetSystemFile(uint pid, uint sid);

        /// <summary>システムを取得する</summary>
        SystemItem GetSystem(string systemName);

        /// <summary>システムを取得する</summary>
        SystemItem GetSystem(uint pid, uint sid);

        /// <summary>ドキュメントを追加する</summary>
        bool AddDocument(IDocument doc);

        /// <summary>ドキュメントを削除する</summary>
        bool RemoveDocument(IDocument doc);

        /// <summary>ドキュメントの一覧を取得する</summary>
        ArrayList GetDocumentList();

        /// <summary>軸項目の一覧を取得する</summary>
        ArrayList GetAxisItemList();

        /// <summary>軸が使用中かどうかを調べる</summary>
        bool CheckUsingAxis(int axis);

        /// <summary>軸を取得する</summary>
        void GetAxis(int axis, AxisManager axisMan);

        /// <summary>軸を解放する</summary>
        void ReleaseAxis(int axis);

        /// <summary>接続できる軸の最大数</summary>
        int ConnectionAxisMax { get; }

        /// <summary>プロトコルのインターフェース名</summary>
        string ProtocolManagerName { get; }

        /// <summary>システムの一覧</summary>
        ReadOnlyCollection<SystemItem> SystemItemList { get; }
    }
}
