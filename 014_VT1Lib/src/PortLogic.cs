using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Opens and closes the communication port of a document through its "ProtocolManager". The
    /// port is opened for the axis the protocol manager is set to.
    /// </summary>
    public class PortLogic : ILastError
    {
        protected IDocument doc;
        protected IProtocolManager protMan;
        protected int lastError = 0;

        public PortLogic(IDocument doc)
        {
            this.doc = doc;
            this.protMan = (IProtocolManager)doc.GetProperty("ProtocolManager");
        }

        public bool IsOpen
        {
            get { return protMan.IsOpen; }
        }

        public bool Open()
        {
            lastError = 0;
            if (!protMan.OpenPort(protMan.GetAxis()))
            {
                lastError = ((ILastError)protMan).LastError;
                return false;
            }
            return true;
        }

        public bool Close()
        {
            lastError = 0;
            if (!protMan.ClosePort())
            {
                lastError = ((ILastError)protMan).LastError;
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when the error code is a port (line) error rather than a driver answer.
        /// </summary>
        public bool CheckPortError(int errorCode)
        {
            return protMan.CheckPortError(errorCode);
        }

        public int LastError
        {
            get { return lastError; }
        }
    }
}
