/*
 * Parses the status bar manager's XML element. Parse binds the shared StatusBarManager as the
 * object being built, creates a ParserUtil from the application and defers to the base parser.
 * ParseLoadLogic requires a controlname attribute, loads the logic through the util and, when the
 * logic implements IUpdateLogic, registers it with the manager under that name.
 */
namespace MEXE02CommonLib
{
    using System;
    using System.Xml;

    internal class StatusBarManagerParserImpl : Parser2Impl, IApplicationSetter
    {
        private IApplication app;

        public StatusBarManagerParserImpl()
        {
        }

        /// <summary>
        /// パース前処理追加
        /// </summary>
        /// <returns>リターンコード(true：成功、false：失敗).</returns>
        /// <param name="element">Element.</param>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            // Instance生成
            synthesisObject = StatusBarManager.GetStatusBarManager();
            // app comes from SetApplication, which must run before Parse.
            util = new ParserUtil(app);

            return base.Parse(element);
        }

        public void SetApplication(IApplication app)
        {
            this.app = app;
        }

        private int GetLastError(int errorCode)
        {
            return (int)(errorCode + 0xc40000);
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
        /// Parserの独自処理
        /// ・ControlNameを登録する
        /// ・LoadLogic
        /// </summary>
        /// <returns>リターンコード(true：成功、false：失敗)</returns>
        /// <param name="element">Element</param>
        protected override bool ParseLoadLogic(XmlElement element)
        {
            string ctrlName = element.GetAttribute("controlname");
            //ControlNameは登録必要
            if (ctrlName.Equals(""))
            {
                // A missing controlname fails with code 290, which becomes 0xc40122.
                SetLastError(290);
                return false;
            }
            object loadLgc = util.LoadLogic(element);
            if (loadLgc == null)
            {
                lastError = util.LastError;
                return false;
            }

            // Logic that does not implement IUpdateLogic is loaded but not registered, and the
            // method still returns true. A duplicate name copies the manager's 0x3801E0 code.
            if (loadLgc is IUpdateLogic && !((StatusBarManager)synthesisObject).AddUpdateLogic(ctrlName, (IUpdateLogic)loadLgc))
            {
                lastError = ((StatusBarManager)synthesisObject).LastError;
                return false;
            }

            return true;
        }
    }
}
