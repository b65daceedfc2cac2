/*
 * Parses an XML element that sets up a function for showing a launcher. Parse requires the
 * launcher, keyname and manager attributes, registers a new ShowLauncherFunctionImpl under keyname
 * and runs the base parse. It then gives the function the launcher key and the LauncherManagerImpl
 * found under the manager property key. SetApplication must be called first, because Parse uses
 * app for the registration and for the ParserUtil.
 */
namespace MEXE02CommonLib
{
    using System.Xml;

    internal class ShowApplicationLauncherFunctionParserImpl : Parser2Impl, IApplicationSetter
    {
        protected IApplication app;

        public ShowApplicationLauncherFunctionParserImpl()
        {
        }

        public void SetApplication(IApplication app)
        {
            this.app = app;
            // Also copies the application's XML root path into the inherited xmlRootPath; the cast
            // requires XmlRootPath to hold a string.
            xmlRootPath = (string)app.XmlRootPath;
        }

        private int GetLastError(int errorCode)
        {
            return (errorCode + 0xba0000);
        }

        /// <summary>
        /// エラーコードを保持する
        /// 他クラスから使用する場合はGetLastErrorを使用
        /// </summary>
        /// <param name="errorCode">errorCode.</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        /// <summary>
        /// パース前処理追加
        /// </summary>
        /// <returns> リターンコード(true：成功、false：失敗).</returns>
        /// <param name="element">Element.</param>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            string launcherKey = element.GetAttribute("launcher");
            string functionKey = element.GetAttribute("keyname");
            string managerKey = element.GetAttribute("manager");
            // GetAttribute returns an empty string for an absent attribute, so a missing attribute
            // fails with code 289, which becomes 0xba0121.
            if (launcherKey == "" || functionKey == "" || managerKey == "")
            {
                SetLastError(289);
                return false;
            }

            //初期化
            ShowLauncherFunctionImpl function = new ShowLauncherFunctionImpl();
            // The function is registered before base.Parse and before the manager lookup, so it
            // stays registered under keyname even when a later step returns false.
            app.AddFunction(functionKey, function);
            util = new ParserUtil(app);

            //Application側からマネージャーを取得して設定する
            if (base.Parse(element))
            {
                // A property that is missing or of another type fails with code 396, which becomes
                // 0xba018c.
                LauncherManagerImpl manager = app.GetProperty(managerKey) as LauncherManagerImpl;
                if (manager != null)
                {
                    function.SetManager(manager);
                    function.SetLauncherKey(launcherKey);
                    return true;
                }
                else
                {
                    SetLastError(396);
                    return false;
                }
            }
            else
            {
                return false;
            }

        }
    }
}
