using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Xml;

namespace MEXE02CommonLib
{
    /// <summary>
    /// 初期化ロジッククラスのインタフェース
    /// </summary>
    public interface IInitializeLogic : ILastError
    {
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="ctrl">IPartsView2 情報保持オブジェクト</param>
        bool Initialize( Control ctrl );

        /// <summary>
        /// 終了処理
        /// </summary>
        bool Finalize();
    }

    /// <summary>
    /// パラメータ欄を管理するロジッククラスのインタフェース
    /// </summary>
    public interface ILogicEx : ILogic, ILastError
    {
        /// <summary>
        /// エディタを含むメニュー操作の共通処理
        /// </summary>
        /// <param name="crrh">返ってきた情報を取得するための<br/>CommandRequestResponseHandlerクラスのインスタンス</param>
        /// <returns>処理に成功したらtrue</returns>
        bool DoLogic(CommandRequestResponseHandler crrh);
    }

    /// <summary>
    /// ログイン・ログアウトロジッククラスのインタフェース
    /// </summary>
    public interface ILoginLogoutLogic : ILastError
    {
        /// <summary>
        /// ログインする
        /// </summary>
        /// <param name="ch">応答を受け取るハンドラ</param>
        /// <returns>処理に成功したらtrue</returns>
        bool Login(CommandRequestResponseHandler ch);

        /// <summary>
        /// ログアウトする
        /// </summary>
        /// <param name="errNo">エラー番号</param>
        /// <returns>処理に成功したらtrue</returns>
        bool Logout(int errNo);

        /// <summary>
        /// 送信データをクリアする
        /// </summary>
        void ClearSendData();

        /// <summary>
        /// ログイン維持の応答を受け取る
        /// </summary>
        /// <param name="result">応答結果</param>
        void OnLoginKeepResponse(int result);
    }

    /// <summary>
    /// 図形描画ロジッククラスのインタフェース
    /// </summary>
    public interface IDrawLogic : ILastError
    {
        /// <summary>
        /// GGraphを使って形状を描画する機能
        /// </summary>
        /// <param name="g">図形描くためのオブジェクト</param>
        /// <returns>処理に成功したらtrue</returns>
        bool Draw(Graphics g);
    }

    /// <summary>
    /// ドライブ動作管理ロジッククラスのインタフェース
    /// </summary>
    public interface IDriveManageLogic : ILastError
    {

        /// <summary>
        /// サーボへ許可コマンドを送信する。
        /// </summary>
        /// <returns>
        /// true:送信成功 false:送信失敗
        /// </returns>
        bool PermissionDrive();

        /// <summary>
        /// サーボへ禁止コマンドを送信する。
        /// </summary>
        /// <returns>
        /// true:送信成功 false:送信失敗
        /// </returns>
        bool ProhibitionDrive();
    }

    /// <summary>
    /// 移動ロジックのインタフェース
    /// </summary>
    public interface IMoveLogic
    {
        /// <summary>
        /// 移動中の処理
        /// </summary>
        /// <param name="x">X座標</param>
        /// <param name="y">Y座標</param>
        void Moving(int x, int y);

        /// <summary>
        /// 移動を開始する
        /// </summary>
        /// <param name="x">X座標</param>
        /// <param name="y">Y座標</param>
        /// <returns>処理に成功したらtrue</returns>
        bool StartMove(int x, int y);

        /// <summary>
        /// 移動を終了する
        /// </summary>
        void StopMove();
    }

    /// <summary>
    /// ファイル入出力ロジッククラスのインタフェース
    /// 
    /// ファイルから読みこんだデータを概略し、その情報をもとにヘッダー情報を作成する。
    /// 
    /// </summary>
    public interface IFileLogic : ILastError
    {
        /// <summary>
        /// ファイル書き込み機能
        /// </summary>
        /// <param name="fs">ファイル</param>
        /// <returns>処理正常:true</returns>
        bool SaveFile(FileStream fs);

        /// <summary>
        /// ファイル読み込み機能
        /// </summary>
        /// <param name="doc">情報を格納するドキュメント</param>
        /// <param name="fs">読みこむファイル</param>
        /// <returns>処理正常:true</returns>
        bool OpenFile(IDocument doc, FileStream fs);

        /// <summary>
        /// ヘッダー情報取得機能
        /// </summary>
        /// <param name="fs">ファイル</param>
        /// <returns>ヘッダー情報</returns>
        HeaderItem GetHeaderItem(FileStream fs);

        /// <summary>
        /// 拡張子 　書き込みが完了したファイルの拡張子を返す。
        /// </summary>
        string Extension { get; }
    }

    /// <summary>
    /// ファイルストリームを管理するインタフェース
    /// </summary>
    public interface IFileManager
    {
        /// <summary>
        /// 書き込み可能か
        /// </summary>
        /// <returns>書き込み可能ならtrue</returns>
        bool CanWrite();

        /// <summary>
        /// ファイルストリームを閉じる
        /// </summary>
        void CloseFileStream();

        /// <summary>
        /// ファイルストリームを取得する
        /// </summary>
        /// <returns>ファイルストリーム</returns>
        FileStream GetFileStream();

        /// <summary>
        /// ファイルストリームを設定する
        /// </summary>
        /// <param name="fs">ファイルストリーム</param>
        void SetFileStream(FileStream fs);

        /// <summary>
        /// オフセット位置へシークする
        /// </summary>
        /// <returns>処理に成功したらtrue</returns>
        bool SheekOffset();

        /// <summary>
        /// 最後に発生したエラー
        /// </summary>
        int LastError { get; }
    }

    /// <summary>
    /// 継続イベントのインターフェイス
    /// </summary>
    public interface IAddEventLogic
    {
        /// <summary>
        /// 実行するイベントをセットする
        /// </summary>
        /// <param name="logic">イベント前後が取れる時にDoFunctionまで実行させるロジックインターフェイス</param>
        void AddLogic(IAddLogic logic);
    }

    /// <summary>
    /// 継続イベントのインターフェイス 他のIFunction（IProtocolやIXXXXLogicで共存されても、
    /// AddLogicの継続の不一致を見つけるのを防ぐため作成
    /// </summary>
    public interface IAddLogic : ILastError
    {
        /// <summary>
        /// 実行するイベントをセットする
        /// </summary>
        /// <param name="key">ロジック登録キー</param>
        /// <param name="o">ロジックオブジェクト</param>
        bool AddLogic(string key, object o);

        /// <summary>
        /// 必要なロジックが揃っているか確認する
        /// </summary>
        bool CheckSetLogic();
    }

    /// <summary>
    /// 最も基底となるロジックインターフェイス
    /// </summary>
    public interface IFunction : IAddLogic,ILastError
    {
        /// <summary>
        /// 指定した処理を行う
        /// </summary>
        /// <returns>処理に成功したらtrue</returns>
        bool DoFunction();

        /// <summary>
        /// 強制終了フラグプロパティ
        /// </summary>
        bool BreakOperation
        {
            // The flag can be both set and read, so one side can ask for a stop while DoFunction
            // runs and the running code can check for it. Nothing in this contract clears it after
            // a run. A reused instance keeps the last value set until someone sets it back to
            // false.
            set;
            // The getter is what the running function polls between its own steps. A stop request
            // therefore takes effect only where the implementation checks it.
            get;
        }
    }

    /// <summary>
    /// ファンクションのイベント通知を受け取るインターフェイス
    /// </summary>
    public interface IFunctionEventReceiver
    {
        /// <summary>
        /// ファンクションのイベントを通知する
        /// </summary>
        /// <param name="funcName">ファンクション名</param>
        void NotifyFunctionEvent(string funcName);
    }

    /// <summary>
    /// ロジックイベント拡張インターフェイス
    /// </summary>
    public interface IFunctionEx : IFunction
    {
        /// <summary>
        /// キャンセルボタンのクリック時に行われる処理
        /// </summary>
        void Cancel();

        /// <summary>
        /// エラーコードを取得するための宣言
        /// </summary>
        /// <param name="code">エラーコード</param>
        void ErrorStop(int code);
    }

    /// <summary>
    /// 文字列用ロジックイベント拡張インターフェイス
    /// </summary>
    /// <remarks>
    /// 使用するとき変数を用意してAddLogic(this)で登録して使用する
    /// </remarks>
    public interface IFunctionEx2 : IFunction
    {
        /// <summary>
        /// コンボボックスのテキスト情報取得
        /// </summary>
        /// <remarks>
        /// コントロールからロジックに現在のパラメータ値を伝える時に使用する。<br />
        /// 例えば、ComboBoxのSelectedIndexが-1の時に10で伝わってくるような時に使用する。
        /// </remarks>
        String Value
        {
            // Write-only: a control pushes the current parameter text in, and the logic cannot be
            // asked for it back through this interface. As the remark notes, the pushed value may
            // be a substitute (an unselected combo box at -1 arriving as 10), so the
            // implementation has to interpret it rather than use it directly as a list index.
            set;
        } 
        /// <summary>
        /// コンボボックスから情報を取得
        /// </summary>
        /// <remarks>
        /// 現在のパラメータの変数名を伝える時に使用する。<br />
        /// </remarks>
        String ControlName
        {
            // Also write-only. Together with Value, it tells the logic which parameter the pushed
            // text belongs to.
            set;
        }
    }
    /// <summary>
    /// パラメータを編集する出力インターフェイス
    /// </summary>
    /// <remarks>
    /// 使用するとき変数を用意してAddLogic(this)で登録して使用する
    /// </remarks>
    public interface IFunctionEx3 : IFunction
    {
        /// <summary>
        /// 編集領域の名前
        /// </summary>
        String ViewManagerName
        {
            // Unlike the set-only members of IFunctionEx2, this can be read back, so the bound
            // edit area can be checked after it is assigned.
            get;
            // The edit area is named by a string, in the same form as
            // IViewManager.ViewManagerName, not held as a reference.
            set;
        }
    }

    /// <summary>
    /// ユーザメニューコマンド用拡張インターフェイス
    /// </summary>
    public interface IFunctionPrm : IFunction
    {
        /// <summary>
        /// コマンド番号を取得して実行する。
        /// </summary>
        /// <param name="ctl">IPartsView2が作成した親コントロール</param>
        /// <returns>処理に成功したらtrue</returns>
        /// <remarks>同様の機能は、ILogicEx、ILogic、IPartsView2に存在する</remarks>
        bool DoFunction(Control ctl);
    }    

    /// <summary>
    /// UserFinction用のメニューストリップのインタフェース
    /// </summary>
    public interface IFunctionPrm2 : IFunction
    {
        /// <summary>
        /// コマンド番号を取得して実行する。
        /// </summary>
        /// <param name="ctl">対象ToolStripItem</param>
        /// <returns>処理に成功したらtrue</returns>
        bool DoFunction(ToolStripItem ctl);
    }

    /// <summary>
    /// パラメータオートチューニング拡張インターフェイス
    /// </summary>
    public interface IGainTuningDataManager : IWaveDataManager
    {
        /// <summary>
        /// テーブルを初期化する。
        /// </summary>
        /// <param name="gidList">Gidのリスト</param>
        void InitializeValue(ArrayList gidList);
    }

    /// <summary>
    /// サブファンクション用インターフェイス
    /// </summary>
    public interface ISubFunction : IFunction,IMemoryRelease
    {
        /// <summary>
        /// サブファンクションインターフェイス
        /// </summary>
        /// <returns></returns>
        bool DoSubFunction();

        /// <summary>
        /// 自身のメッセージ情報
        /// </summary>
        int MessageSubject
        {
            // Read-only: each sub function reports its own message code, and callers cannot change
            // it through this interface.
            get;
        }

        /// <summary>
        /// 次に進むことが可能であるかどうか<br />
        /// FALSEである場合、次に進まず、ループを終了させる<br />
        /// すなわち通常終了
        /// </summary>
        bool IsAllowedToDoNextStep
        {
            // When false, the caller leaves its loop and counts the result as a normal end, not an
            // error. A failure must therefore come through the DoSubFunction return value or
            // LastError, not through this flag alone.
            get;
        }
    }

    /// <summary>
    /// サブファンクション用インターフェイス
    /// </summary>
    public interface ISubFunctionWithDataId : ISubFunction
    {
        /// <summary>
        /// サブファンクションインターフェイス
        /// </summary>
        /// <param name="data">データ格納構造体</param>
        /// <param name="info">情報格納構造体</param>
        /// <returns></returns>
        bool DoSubFunction(Dictionary<int, int[]> data, List<bool> info);
    }

    /// <summary>
    /// サブファンクション用インターフェイス
    /// </summary>
    public interface ISubFunctionWithInfo : ISubFunction
    {
        /// <summary>
        /// サブファンクションインターフェイス
        /// </summary>
        /// <param name="info">情報格納構造体</param>
        /// <returns></returns>
        bool DoSubFunction(List<bool> info);
    }

    /// <summary>
    /// サブファンクション用インターフェイス
    /// </summary>
    public interface ISubFunctionWithOption : ISubFunction
    {
        /// <summary>
        /// サブファンクションインターフェイス
        /// </summary>
        /// <param name="option">オプションフラグ格納構造体</param>
        /// <returns></returns>
        bool DoSubFunction(List<bool> option);
    }

    /// <summary>
    /// サブファンクション用インターフェイス
    /// </summary>
    public interface ISubFunctionWithInfoOption : ISubFunctionWithInfo,
                                                  ISubFunctionWithOption
    {
        /// <summary>
        /// サブファンクションインターフェイス
        /// </summary>
        /// <param name="info">情報格納構造体</param>
        /// <param name="option">オプションフラグ格納構造体</param>
        /// <returns></returns>
        bool DoSubFunction(List<bool> info, List<bool> option);
    }

    /// <summary>
    /// サブファンクション登録用インターフェイス
    /// </summary>
    public interface IAddSubFunc
    {
        /// <summary>
        /// 実行するイベントをセットする
        /// </summary>
        /// <param name="key">サブファンクション登録キー</param>
        /// <param name="subFunc">サブファンクションインターフェイス</param>
        bool AddSubFunc(string key, ISubFunction subFunc);

        /// <summary>
        /// 必要なサブファンクションが揃っているか確認する
        /// </summary>
        bool CheckSetSubFunc();
    }

    /// <summary>
    /// サブファンクション参照用インターフェイス
    /// </summary>
    public interface ISubFuncContainer :IAddSubFunc
    {
        /// <summary>
        ///  サブファンクションインターフェイス取得
        /// </summary>
        /// <param name="key">サブファンクション登録キー</param>
        /// <returns>サブファンクションインターフェイス</returns>
        ISubFunction GetSubFunc(string key);
    }

    /// <summary>
    /// 親子オペレーション アップロードエイリアス用インターフェイス
    /// </summary>
    public interface IParentUploadFunction : IFunction
    {
        /// <summary>
        /// This overload receives the series, system, axis and ID choice as arguments. The
        /// parameterless DoFunction inherited from IFunction takes none of them, and an implementer
        /// must provide both entry points.
        /// </summary>
        bool DoFunction(ISeries series, SystemItem system, int axis, bool useID);
        /// <summary>
        /// The outcome is a dialog result, the same type as ISystemSearchLogic.Result. Callers can
        /// branch on OK or Cancel, not only on the bool from DoFunction.
        /// </summary>
        System.Windows.Forms.DialogResult Result { get; }
    }

    /// <summary>
    /// オペレーション アップロードエイリアス用インターフェイス
    /// </summary>
    public interface IUploadFunction : IFunction
    {
        /// <summary>
        /// This adds only the result to IFunction. The inherited DoFunction takes no arguments, so
        /// the upload target must already be known to the implementation before it is called.
        /// </summary>
        System.Windows.Forms.DialogResult Result { get; }
    }

    /// <summary>
    /// ISetDataManager を持つインターフェイス
    /// </summary>
    /// <remarks>
    /// Clientからコールされるメソッドの定義をする。
    /// </remarks>
    public interface ISetDataManager
    {
        /// <summary>
        /// 表示領域に対応したDataManagerを設定する。
        /// </summary>
        /// <param name="dataMan">一般的なBasicDataManagerを継承したDataManagerのオブジェクト</param>
        void SetDataManager(Object dataMan);
    }
    
    /// <summary>
    /// メモリーリリース用インターフェイス
    /// </summary>
    public interface IMemoryRelease
    {
        /// <summary>
        /// メモリーリソースを解放する
        /// </summary>
        void MemoryRelease();
    }

    /// <summary>
    /// レジストリ読み書きロジックのインターフェイス
    /// </summary>
    public interface IRegistryLogic : ILastError
    {
        /// <summary>
        /// レジストリ項目を追加する
        /// </summary>
        /// <param name="regItem">レジストリ項目</param>
        /// <returns>追加に成功したらtrue</returns>
        bool AddRegistryItem(RegistryItem regItem);

        /// <summary>
        /// レジストリを読み込む
        /// </summary>
        /// <returns>処理に成功したらtrue</returns>
        bool ReadRegistry();

        /// <summary>
        /// レジストリに書き込む
        /// </summary>
        /// <returns>処理に成功したらtrue</returns>
        bool WriteRegistry();
    }

    /// <summary>
    /// 定義ファイルをパースするメソッドを持つパーサーのインターフェイス
    /// </summary>
    public interface IParser : ILastError
    {
        /// <summary>
        /// XMLエレメントからパースする
        /// </summary>
        /// <param name="element">XMLエレメント</param>
        /// <returns>正常にパースできたかどうか</returns>
        bool Parse(XmlElement element);

        /// <summary>
        /// パースした結果を取得する
        /// </summary>
        /// <returns>パースの結果</returns>
        object GetParseSynsesisObject();

        /// <summary>
        /// パース対象Documentルートパス属性
        /// </summary>
        string XmlRootPath { get; set; }
    }

    /// <summary>
    /// 文字列を単語に分割するインターフェイス
    /// </summary>
    public interface IWordSplitter
    {
        /// <summary>
        /// 文字列を単語に分割する
        /// </summary>
        /// <param name="text">分割対象の文字列</param>
        /// <returns>分割した単語</returns>
        IEnumerable<string> SplitIntoWords(string text);
    }
}
