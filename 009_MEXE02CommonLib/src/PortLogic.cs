namespace MEXE02CommonLib
{
    /// <summary>
    /// ドキュメントから使う通信ポートの開閉（アプリケーションのポートマネージャを使います）。
    /// 開いているポートは通信中を表します。
    /// </summary>
    public class PortLogic : ILastError
    {
        protected IDocument doc;
        protected int lastError = 0;

        public PortLogic(IDocument doc)
        {
            this.doc = doc;
        }

        protected IPortManager PortManager
        {
            get { return doc.Series.Application.PortManager; }
        }

        /// <summary>
        /// ポートを開きます。
        /// </summary>
        public virtual bool Open()
        {
            lastError = 0;
            IPortManager portMan = PortManager;
            if (!portMan.OpenPort())
            {
                lastError = portMan.LastError;
                return false;
            }
            return true;
        }

        /// <summary>
        /// ポートを閉じます。
        /// </summary>
        public virtual bool Close()
        {
            lastError = 0;
            IPortManager portMan = PortManager;
            if (!portMan.ClosePort())
            {
                lastError = portMan.LastError;
                return false;
            }
            return true;
        }

        public virtual bool IsOpen
        {
            get { return PortManager.IsOpen; }
        }

        public virtual bool CheckPortError(int errorCode)
        {
            return PortManager.CheckPortError(errorCode);
        }

        public int LastError
        {
            get { return lastError; }
        }
    }
}
