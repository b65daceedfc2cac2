using System.Windows.Forms;

namespace MEXE02CommonLib
{
    /// <summary>
    /// モード変更を行う表示管理のインターフェースです。
    /// </summary>
    public interface IModeViewManager : IViewManager, IDocumentSetter, ILastError
    {
        /// <summary>
        /// モードを変更する。
        /// </summary>
        /// <param name="mode">モード番号</param>
        bool ChangeMode(int mode);
    }

    /// <summary>
    /// モード番号のデータを保持するクラスのインターフェイス
    /// </summary>
    public interface IModeDataManager
    {
        /// <summary>
        /// モード番号を保持する Gid を追加する
        /// </summary>
        /// <param name="gid">モード番号を保持する Gid</param>
        void AddModeGid(int gid);
    }

    /// <summary>
    /// モード追加インターフェースを持つクラスを表すインターフェイス
    /// </summary>
    public interface IModeChangeManager
    {
        /// <summary>
        /// 切り替えるモードを追加する処理(サーボに対する処理は行わない)
        /// <remarks>
        /// Mode番号をデータベースに登録し、<br/>
        /// 現在登録されているMode番号を持っていれば、その番号を<br/>
        /// 開発者の入力したMode番号に書き替える。<br/>
        /// </remarks>
        /// </summary>
        /// <param name="mode">登録したい新たなMode番号</param>
        /// <returns>成功時:true 失敗時:false</returns>
        bool AddMode(int mode);

        /// <summary>
        /// 登録モード変更インターフェース
        /// </summary>
        /// <param name="mode">変更したいMode番号</param>
        /// <returns>成功時:true 失敗時:false</returns>
        bool ChangeMode(int mode);
    }

    /// <summary>
    /// 拡張インターフェース
    /// </summary>
    public interface IExWaveDataManager
    {
        /// <summary>
        /// 切り替えるモードを追加する
        /// </summary>
        /// <param name="mode">登録したい新たなMode番号</param>
        /// <returns>成功時:true 失敗時:false</returns>
        bool AddMode(int mode);

        /// <summary>
        /// 登録モードを変更する
        /// </summary>
        /// <param name="mode">変更したいMode番号</param>
        /// <returns>成功時:true 失敗時:false</returns>
        bool ChangeMode(int mode);
    }
}
