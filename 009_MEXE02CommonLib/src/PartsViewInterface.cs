using System.Drawing;
using System.Windows.Forms;

namespace MEXE02CommonLib
{
    /// <summary>
    /// 画面部品のインターフェース
    /// </summary>
    public interface IPartsView : ILastError
    {
        /// <summary>
        /// 配置情報を設定する
        /// </summary>
        /// <param name="pos">位置</param>
        /// <param name="offsetSize">オフセットサイズ</param>
        /// <param name="tabindex">タブインデックス</param>
        /// <param name="basename">基本名称</param>
        void SetParameter(Point pos, Size offsetSize, int tabindex, string basename);

        /// <summary>
        /// 管理クラスを設定する
        /// </summary>
        /// <param name="viewMan">表示管理</param>
        /// <param name="dataMan">データ管理</param>
        void SetManager(IViewManager viewMan, BasicDataManager dataMan);

        /// <summary>
        /// 管理クラスを設定する
        /// </summary>
        /// <param name="viewMan">表示管理</param>
        /// <param name="dataMan">データ管理</param>
        /// <param name="vdataMan">画面定義データ管理</param>
        void SetManager(IViewManager viewMan, BasicDataManager dataMan, IViewDataManager vdataMan);

        /// <summary>
        /// グループ名を設定する
        /// </summary>
        /// <param name="groupname">グループ名</param>
        void SetGroupName(string groupname);

        /// <summary>X座標</summary>
        int PosX { get; }

        /// <summary>Y座標</summary>
        int PosY { get; }

        /// <summary>オフセットサイズ</summary>
        Size OffsetSize { get; }

        /// <summary>部品のサイズ</summary>
        Size ObjSize { get; set; }

        /// <summary>部品の位置</summary>
        Point ObjLocation { get; set; }

        /// <summary>
        /// エラー停止
        /// </summary>
        /// <param name="code">エラーコード</param>
        void ErrorStop(int code);
    }

    /// <summary>
    /// 初期化用リソースに対応した画面部品のインターフェース
    /// </summary>
    public interface IPartsView2 : IPartsView, ILastError
    {
        /// <summary>
        /// 初期化用リソースを設定する
        /// </summary>
        /// <param name="resMan">初期化用リソース</param>
        void InitResource(IInitResourceData resMan);
    }

    /// <summary>
    /// 履歴リソースとコンテキストメニューに対応した画面部品のインターフェース
    /// </summary>
    public interface IPartsView3 : IPartsView, ILastError
    {
        /// <summary>
        /// 管理クラスを設定する
        /// </summary>
        /// <param name="viewMan">表示管理</param>
        /// <param name="dataMan">データ管理</param>
        /// <param name="vdataMan">画面定義データ管理</param>
        /// <param name="resMan">履歴リソース管理</param>
        void SetManager(IViewManager viewMan, BasicDataManager dataMan, IViewDataManager vdataMan, HistoryResourceManager resMan);

        /// <summary>コンテキストメニュー</summary>
        ContextMenuStrip ContextMenu { get; set; }
    }

    /// <summary>
    /// アニメーションする部品のインターフェース
    /// </summary>
    public interface IPartsAnimation
    {
        /// <summary>アニメーションを開始する</summary>
        /// <returns>処理に成功したらtrue</returns>
        bool StartAnimation();

        /// <summary>アニメーションを停止する</summary>
        /// <returns>処理に成功したらtrue</returns>
        bool StopAnimation();

        /// <summary>イメージリストを設定する</summary>
        /// <param name="imageList">イメージリスト</param>
        /// <returns>設定に成功したらtrue</returns>
        bool SetImageList(ImageList imageList);

        /// <summary>表示間隔を設定する</summary>
        /// <param name="interval">間隔</param>
        void SetInterval(double interval);

        /// <summary>アニメーション中かどうか</summary>
        bool IsAnim { get; }
    }

    /// <summary>
    /// 部品への通知を受け取るインターフェース
    /// </summary>
    public interface IPartsNotifyReciever
    {
        /// <summary>通知を受け取る</summary>
        void Notify();

        /// <summary>通知を受け取る</summary>
        /// <param name="sw">切り替え状態</param>
        void Notify(bool sw);

        /// <summary>通知を受け取る</summary>
        /// <param name="status">ステータス</param>
        void Notify(int status);
    }

    /// <summary>
    /// コントロールを初期化するインターフェース
    /// </summary>
    public interface IInitializeControl
    {
        /// <summary>
        /// コントロールを初期化する
        /// </summary>
        /// <param name="ctrl">対象コントロール</param>
        /// <returns>処理に成功したらtrue</returns>
        bool InitializeControl(Control ctrl);
    }

    /// <summary>
    /// ユーザコントロールの拡張インターフェース
    /// </summary>
    public interface IUserControlEx
    {
        /// <summary>サイズを更新する</summary>
        /// <param name="width">幅</param>
        /// <param name="height">高さ</param>
        void UpdateSize(int width, int height);

        /// <summary>タブストップを無効にする</summary>
        void DisableTabStop();

        /// <summary>タブストップを有効にする</summary>
        void EnableTabStop();
    }

    /// <summary>
    /// ユーザコントロールの拡張インターフェース2
    /// </summary>
    public interface IUserControlEx2
    {
        /// <summary>コントロールの最大サイズ</summary>
        Size ControlSizeMax { get; }
    }

    /// <summary>
    /// 関連付けられたセルのインターフェース
    /// </summary>
    public interface IRelationCell
    {
        /// <summary>関連ID</summary>
        int RelationId { get; set; }

        /// <summary>関連値</summary>
        int RelationValue { get; set; }

        /// <summary>
        /// 関連セルのデータ項目を取得する
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>データ項目</returns>
        DataItem GetRelationCellDataItem(int value);

        /// <summary>
        /// 関連コントローラを設定する
        /// </summary>
        /// <param name="relCon">関連コントローラ</param>
        void SetController(object relCon);
    }

    /// <summary>
    /// 行を保持するコンテナのインターフェース
    /// </summary>
    public interface IRowContainer : ILastError
    {
        /// <summary>
        /// 行の高さを更新する
        /// </summary>
        /// <param name="row">行</param>
        /// <param name="height">高さ</param>
        /// <returns>処理に成功したらtrue</returns>
        bool UpdateRowHeight(Row row, Scale height);
    }
}
