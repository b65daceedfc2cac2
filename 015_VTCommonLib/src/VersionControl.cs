using System.Collections;

namespace MEXE02CommonLib
{
    /// <summary>
    /// プロトコルバージョン管理クラス
    /// </summary>
    /// <remarks>
    /// Holds the protocol version found at login and hands it to every registered object (queue
    /// managers, logics, data managers), which work by that version.
    /// </remarks>
    public class VersionControl : IProtocolVersionControl
    {
        protected ArrayList versionInstanceList = new ArrayList();
        protected string protocolVersion = "";
        protected int lastError;

        public virtual int LastError
        {
            get { return lastError; }
        }

        public virtual string ProtocolVersion
        {
            get { return protocolVersion; }
            set
            {
                protocolVersion = value;
                foreach (IProtocolVersion instance in versionInstanceList)
                {
                    instance.ProtocolVersion = value;
                }
            }
        }

        public virtual bool AddProtocolVersionControl(IProtocolVersion instance)
        {
            lastError = 0;
            if (instance == null)
            {
                SetLastError(290);
                return false;
            }
            versionInstanceList.Add(instance);
            // An object registered after login gets the version in use at once.
            if (protocolVersion != "")
            {
                instance.ProtocolVersion = protocolVersion;
            }
            return true;
        }

        /// <summary>
        /// Forgets the version, so the next login negotiates it again.
        /// </summary>
        public virtual void InitilizeProtocolVertion()
        {
            ProtocolVersion = "";
        }

        private void SetLastError(int errorCode)
        {
            lastError = errorCode + 0x14000000 + (int)VTCommonLib.ClassCode.VERSIONCONTROL;
        }
    }
}
