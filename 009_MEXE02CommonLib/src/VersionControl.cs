using System.Collections;

namespace MEXE02CommonLib
{
    /// <summary>
    /// プロトコルバージョン管理。設定されたバージョンを登録先（IProtocolVersion）すべてに伝えます。
    /// アプリケーションまたはドキュメントのプロパティとして保持されます。
    /// </summary>
    public class VersionControl : IProtocolVersionControl, ILastError
    {
        private ArrayList instanceList = new ArrayList();
        private string initialVersion;
        private string protocolVersion;
        private int lastError = 0;

        public VersionControl(string initialVersion)
        {
            this.initialVersion = initialVersion;
            this.protocolVersion = initialVersion;
        }

        /// <summary>
        /// 登録先を追加し、現在のバージョンを設定します。
        /// </summary>
        public bool AddProtocolVersionControl(IProtocolVersion instance)
        {
            lastError = 0;
            if (instance == null || instanceList.Contains(instance))
            {
                SetLastError(0x12E);
                return false;
            }
            instanceList.Add(instance);
            instance.ProtocolVersion = protocolVersion;
            return true;
        }

        /// <summary>
        /// プロトコルバージョン（設定すると登録先すべてに伝えます）
        /// </summary>
        public string ProtocolVersion
        {
            get { return protocolVersion; }
            set
            {
                protocolVersion = value;
                foreach (IProtocolVersion instance in instanceList)
                {
                    instance.ProtocolVersion = value;
                }
            }
        }

        /// <summary>
        /// 初期バージョンに戻します。
        /// </summary>
        public void InitilizeProtocolVertion()
        {
            ProtocolVersion = initialVersion;
        }

        public int LastError
        {
            get { return lastError; }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x7B0000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
