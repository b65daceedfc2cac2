/*
 * Enables or disables every item under the "WindowMenuPopupFunction" menu according to whether the
 * application's frame window has MDI child forms open. The constructor fetches the MenuManager
 * from the application and, when that menu item exists, turns on MdiList so it lists the open
 * child windows. DoFunction repeats the lookup each time it runs. The logic-attachment members
 * accept nothing and report false.
 */
using MEXE02CommonLib;
using System.Windows.Forms;
using System.Collections;

namespace MEXE02
{
	public class WindowMenuPopupFunctionImpl
        : IFunction, IAddLogic, ILastError
    {
        private bool breakOperation = false;
        private int lastError = 0;
        private ErrorMessageManager errMesManager
            = ErrorMessageManager.GetErrorMessageManager();
        private IApplication app = null;
        private MenuManager menuMan = null;

        public WindowMenuPopupFunctionImpl(
            IApplication app)
        {
            this.app = app;
            this.menuMan = (MenuManager)app.GetProperty("MenuManager");
            MenuItem mi =
                this.menuMan.GetMenuItem("WindowMenuPopupFunction");

            if (mi != null)
            {
                mi.MdiList = true;
            }
        }

		// IAddLogic
        public bool AddLogic(string key, object o)
        {
            return (false);
        }

        public bool BreakOperation
        {
            get { return this.breakOperation; }
            set { this.breakOperation = value; }
        }

        // IAddLogic
        public bool CheckSetLogic()
        {
            return (false);
        }

        public bool DoFunction()
        {
            // Reset at the start so that a successful run leaves ERROR_NO in LastError.
            this.lastError = (int)ErrorCode.ERROR_NO;
            bool docexists = false;
            ((Form)this.app.FrameWindow).SuspendLayout();

            // One child or more counts as an open document; with zero children, every item is
            // disabled.
            if (((Form)this.app.FrameWindow).MdiChildren.Length != 0)
            {
                docexists = true;
            }
            MenuItem mi =
                this.menuMan.GetMenuItem("WindowMenuPopupFunction");
            if (mi == null)
            {
                ((Form)this.app.FrameWindow).ResumeLayout();
                this.SetLastError(
                    ((int)MEXE02CommonLib.ErrorCode.MENU_ITEM_NOT_FOUND));
                // Besides returning false, the error is shown through the shared
                // ErrorMessageManager with an OK button.
                this.errMesManager.SetError(lastError,
                    MessageBoxButtons.OK);
                return (false);
            }

            IEnumerator ie = mi.MenuItems.GetEnumerator();
            while (ie.MoveNext() == true)
            {
                MenuItem item = (MenuItem)ie.Current;
                item.Enabled = docexists;
            }
            ((Form)this.app.FrameWindow).ResumeLayout();
            return (true);
        }

		public int LastError
        {
            get { return this.lastError; }
        }

		/// <summary>
		/// Same offset scheme as the parsers, using this class's ClassCode.
		/// </summary>
		private int GetLastError(int errorCode)
        {
            return (errorCode +
                (int)LibraryCode.MEXE02_EXE +
                (int)ClassCode.WINDOWMENUPOPUPFUNCTIONIMPL);
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
	}
}
