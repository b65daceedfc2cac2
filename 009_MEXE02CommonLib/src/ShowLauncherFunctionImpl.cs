/*
 * Function object that shows a launcher when run. DoFunction asks the LauncherManagerImpl given
 * through SetManager to show the launcher named through SetLauncherKey, so both setters must be
 * called before DoFunction. AddLogic and CheckSetLogic return true whatever they receive, and no
 * member assigns lastError, so LastError reads 0.
 */
namespace MEXE02CommonLib
{
    /// <summary>
    /// Xmlのつなぎ合わせに対応するApplicationから呼ばれるクラス
    /// </summary>
    internal class ShowLauncherFunctionImpl : IFunction, IAddLogic, ILastError
    {
        protected LauncherManagerImpl launcherMan;
        protected string launcherKey = "";
        private int lastError;

        public ShowLauncherFunctionImpl()
        {
        }

        /// <summary>
        /// BreakOperation is only stored here; no member of this class reads it.
        /// </summary>
        public bool BreakOperation
        {
            get
            {
                return breakOperation;
            }
            set
            {
                breakOperation = value;
            }
        }

        private bool breakOperation;

        public bool DoFunction()
        {
            return launcherMan.ShowLauncher(launcherKey);
        }

        public bool AddLogic(string key, object o)
        {
            return true;
        }

        public bool CheckSetLogic()
        {
            return true;
        }

        public int LastError
        {
            get
            {
                return lastError;
            }
        }

        /// <summary>
        /// Set LunchertManager
        /// </summary>
        /// <param name="launcherMan">Launcher man.</param>
        public void SetManager(LauncherManagerImpl launcherMan)
        {
            this.launcherMan = launcherMan;
        }

        /// <summary>
        /// Launcher keyを登録
        /// </summary>
        /// <param name="launcherKey">Launcher key.</param>
        public void SetLauncherKey(string launcherKey)
        {
            this.launcherKey = launcherKey;
        }
    }
}
