using System;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;

namespace MEXE02CommonLib
{
    /// <summary>
    /// オブジェクトの開放処理のインタフェース
    /// </summary>
    public interface IReleaseObject
    {
        /// <summary>
        /// 開放処理
        /// </summary>
        void ReleaseObject();
    }

    /// <summary>
    /// 止め処理のインタフェース
    /// </summary>
    public interface IPreStop
    {
        /// <summary>
        /// The mode is passed by name, in the same string form IOnlineModeManager uses for
        /// RequestEnableMode and CurrentModeName. This interface has no LastError, so the bool
        /// result is the only signal of whether the name was taken.
        /// </summary>
        bool SetFunctionEnableModeName(string modeName);
    }

    /// <summary>
    /// 画面全体の管理をおこなのに使うインタフェース
    /// </summary>
    public interface IViewManager : IDocumentSetter, ILastError
    {
        /// <summary>ビューマネジャ名称</summary>
        String ViewManagerName { get; }
        /// <summary>ビュー名称</summary>
        String ViewName { get; }
        /// <summary>イメージリストへのインデックス</summary>
        String ImageIndex { get; }
        /// <summary>
        /// ビューの生成処理を行う。
        /// </summary>
        /// <returns>生成したビュー</returns>
        UserControl CreateView();
        /// <summary>
        /// ビューを閉じる処理を行う。
        /// </summary>
        void CloseView();
        /// <summary>
        /// 現在表示中かどうか
        /// </summary>
        bool IsCurrentView { get; set; }
        /// <summary>
        /// 表示が消されるタイミングで発行される関数
        /// </summary>
        void DeleteView();
        /// <summary>
        /// 画面を更新する。
        /// </summary>
        /// <returns>処理に成功したらtrue</returns>
        bool UpdateView();
        /// <summary>開始処理を行う。</summary>
        /// <returns>Boolean:処理結果</returns>
        bool Start();
        /// <summary>停止の前処理を行う</summary>
        bool PreStop(bool shutdown);
        /// <summary>
        /// 止め処理を行う。
        /// </summary>
        void Stop();
        /// <summary>
        /// エラーストップ
        /// </summary>
        void ErrorStop();
         /// <summary>
        /// エラーコードを通知する
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        void ErrorNotify(int errorCode);
        /// <summary>
        /// This reports whether CreateView has produced the view. It is distinct from
        /// IsCurrentView: that property tracks which view is shown and can be set from outside,
        /// while this one is read-only. A view can exist without being the current one, so check
        /// this before using the control CreateView returned.
        /// </summary>
        bool IsCreateView
        { get; }
        /// <summary>
        /// メイン画面からウインドウ作成の画面かどうか
        /// </summary>
        bool IsFloatingView
        { get; set; }
    }

    /// <summary>
    /// 画面全体の管理をおこなのに使うインタフェース
    /// </summary>
    public interface IViewManager2 : IViewManager, IDocumentSetter, ILastError
    {
        /// <summary>
        /// 編集画面で更新リセットを行うために、再度Updateを実行する
        /// </summary>
        /// <returns>成功 true 失敗 false </returns>
        bool UpdateViewHistory();
    }

    /// <summary>
    /// 画面全体の管理をおこなのに使う、拡張版インタフェース
    /// </summary>
    public interface IViewManagerEx
    {
        /// <summary>
        /// エラーコードを取得する
        /// </summary>
        /// <param name="code">エラーコード</param>
        void ErrorStop( int code );
    }

    /// <summary>
    /// 波形表示の管理インタフェース
    /// </summary>
    public interface IWaveViewManager : IViewManager , IDocumentSetter , ILastError
    {
        /// <summary>
        /// サンプリング終了メソッド定義
        /// </summary>
        void EndSampling();

        /// <summary>
        /// サンプリングエラーメソッド定義
        /// </summary>
        void ErrorSampling();

        /// <summary>
        /// カラーモードに基づく波形描画イメージを取得
        /// </summary>
        /// <param name="mode">カラーモード</param>
        /// <returns>画像</returns>
        Image GetImage( ColorMode mode );
    }

    /// <summary>
    /// オシロ波形表示の拡張管理インタフェース
    /// </summary>
    public interface IExWaveViewManager : IWaveViewManager
    {
        /// <summary>
        /// 波形表示用CH情報取得
        /// </summary>
        /// <returns>チャンネル名称、識別番号を格納したリスト</returns>
        ArrayList GetChItem();
    }

    /// <summary>
    /// 波形データの管理インタフェース
    /// </summary>
    public interface IWaveDataManager
    {
        /// <summary>
        /// ステータスを取得する
        /// </summary>
        /// <returns>ステータス</returns>
        int GetStatus();

        /// <summary>
        /// 波形データを取得する
        /// </summary>
        /// <returns>波形データを格納したハッシュテーブル</returns>
        Hashtable GetWaveDatas();

        /// <summary>
        /// シングルモードかどうか
        /// </summary>
        bool IsSingleMode { get; }

        /// <summary>
        /// チャンネルの信号を設定する
        /// </summary>
        /// <param name="chNames">チャンネル名称</param>
        /// <param name="signalIds">信号の識別番号</param>
        void SetChSignal(string[] chNames, int[] signalIds);

        /// <summary>
        /// N値を設定する
        /// </summary>
        /// <param name="n">設定値</param>
        void SetN(int n);

        /// <summary>
        /// サンプリングデータを設定する
        /// </summary>
        /// <param name="cmdKey">コマンドキー</param>
        /// <param name="samplingDatas">サンプリングデータ</param>
        /// <returns>設定に成功したらtrue</returns>
        bool SetSamplingData(string cmdKey, int[] samplingDatas);

        /// <summary>
        /// ステータスを設定する
        /// </summary>
        /// <param name="status">ステータス</param>
        void SetStatus(int status);

        /// <summary>
        /// トリガ情報を設定する
        /// </summary>
        /// <param name="modeNo">モード番号</param>
        /// <param name="trgChName">トリガチャンネル名称</param>
        /// <param name="edgeNo">エッジ番号</param>
        /// <param name="pos">トリガ位置</param>
        /// <param name="level">トリガレベル</param>
        void SetTriggerData(int modeNo, string trgChName, int edgeNo, short pos, int level);

        /// <summary>
        /// トリガ情報を設定する
        /// </summary>
        /// <param name="modeNo">モード番号</param>
        /// <param name="trgChName">トリガチャンネル名称</param>
        /// <param name="edgeNo">エッジ番号</param>
        /// <param name="pos">トリガ位置</param>
        void SetTriggerData(int modeNo, string trgChName, int edgeNo, short pos);
    }

    /// <summary>
    /// 波形データの拡張管理インタフェース
    /// </summary>
    public interface IWaveDataManager2
    {
        /// <summary>
        /// トリガ時間を取得する
        /// </summary>
        /// <returns>トリガ時間</returns>
        int GetTriggerTime();
    }
    
    /// <summary>
    /// 出力するためのイメージを作成する
    /// </summary>
    public interface IExportFileViewManager
    {
        /// <summary>
        /// 出力対象のコントロールに含まれるデータを格納した配列を返す
        /// </summary>
        /// <param name="ctrlName">出力対象のコントロール</param>
        /// <returns>出力対象のコントロールに含まれるデータを格納した配列</returns>
        ArrayList GetControlData(String ctrlName);

        /// <summary>
        /// Bind時の画像を出力する
        /// </summary>
        /// <param name="viewName">出力対象</param>
        /// <returns>作成された画像(作成失敗時はnull)</returns>
        Bitmap GetViewImage(String viewName);

    }
}
