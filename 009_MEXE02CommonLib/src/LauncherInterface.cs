using System.Drawing;

namespace MEXE02CommonLib
{
    /// <summary>
    /// ランチャーのインターフェース
    /// </summary>
    public interface ILauncher
    {
        /// <summary>初期化する</summary>
        void Initialize();

        /// <summary>リソース管理を設定する</summary>
        /// <param name="launcherResourceManager">リソース管理</param>
        void SetResourceManager(ResourceManager launcherResourceManager);

        /// <summary>画面定義データ管理を設定する</summary>
        /// <param name="launcherViewDataManager">画面定義データ管理</param>
        void SetViewDataManager(IViewDataManager launcherViewDataManager);

        /// <summary>イベントの通知先を設定する</summary>
        /// <param name="launcherNotifyReceiver">通知先</param>
        void SetEventReciever(IFunctionEventReceiver launcherNotifyReceiver);

        /// <summary>表示位置を設定する</summary>
        /// <param name="location">表示位置</param>
        void SetLocation(Point location);

        /// <summary>ランチャーを表示する</summary>
        void ShowLauncher();

        /// <summary>ランチャーを隠す</summary>
        void Hide();

        /// <summary>サイズ</summary>
        Size Size { get; }
    }

    /// <summary>
    /// ランチャーを保持するインターフェース
    /// </summary>
    public interface ILauncherContainer
    {
        /// <summary>ランチャーを追加する</summary>
        /// <param name="launcher">ランチャー</param>
        void AddLauncher(ILauncher launcher);

        /// <summary>ランチャーを破棄する</summary>
        /// <param name="launcher">ランチャー</param>
        void DisposeLauncher(ILauncher launcher);
    }
}
