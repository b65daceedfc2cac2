/*
 * Shows the window of a document that has just been read. It refreshes the window's title,
 * switches it to the first view of the document's system and only then shows it. The
 * ClientWindowManager comes from the document's property. A failed view change leaves the window
 * hidden and keeps the manager's error.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Document function "SubFileOpenFunction": after a file was read into a new document, shows
    /// the document's window on the first view of its system.
    /// </summary>
    public class SubFileOpenFunction2Impl : IFunction, IAddLogic, ILastError, IMemoryRelease
    {
        protected IDocument document;
        protected int lastError;

        public SubFileOpenFunction2Impl(IDocument doc)
        {
            this.document = doc;
        }

        public bool BreakOperation { get; set; }

        public virtual bool DoFunction()
        {
            lastError = 0;
            ClientWindowManager cliWinMan = (ClientWindowManager)document.GetProperty("ClientWindowManager");
            if (cliWinMan == null)
            {
                SetLastError(393);
                return false;
            }
            // The title is updated even when the view change below fails.
            cliWinMan.UpdateTitle();
            if (!cliWinMan.ChangeView(document.GetSystem().FirstViewManagerName))
            {
                lastError = cliWinMan.LastError;
                return false;
            }
            cliWinMan.Show();
            return true;
        }

        public virtual bool AddLogic(string key, object o)
        {
            // This function needs no logic
            SetLastError(800);
            return false;
        }

        public virtual bool CheckSetLogic()
        {
            lastError = 0;
            return true;
        }

        public int LastError
        {
            get { return lastError; }
        }

        public virtual void MemoryRelease()
        {
            new MEXE02CommonLib.MemoryRelease().MemRelease(this);
        }

        private void SetLastError(int errorCode)
        {
            // Adds this class's fixed base to the local code; LastError returns the sum.
            lastError = errorCode + 0x18000000 + 0x3BA0000;
        }
    }
}
