using System.Collections;

namespace MEXE02CommonLib
{
    /// <summary>
    /// ドキュメントに属する基本データマネージャ
    /// </summary>
    public class BasicDataManager : DataManagerBaseImpl
    {
        protected IDocument doc;

        /// <summary>
        /// 送信中の要求（SendDataIdItem）
        /// </summary>
        protected ArrayList sendDataList = new ArrayList();

        public BasicDataManager(IDocument doc)
        {
            this.doc = doc;
        }

        /// <summary>
        /// ドキュメントのプロトコルマネージャで通信ポートのエラーかを判定します。
        /// </summary>
        public override bool CheckPortError(int errorCode)
        {
            IProtocolManager protMan = doc.GetProperty("ProtocolManager") as IProtocolManager;
            if (protMan == null)
            {
                return false;
            }
            return protMan.CheckPortError(errorCode);
        }

        public override IViewManager ViewManager
        {
            get
            {
                if (viewMan == null)
                {
                    viewMan = doc.GetProperty(viewManagerName) as IViewManager;
                }
                return viewMan;
            }
        }

        /// <summary>
        /// コントロール名に結び付けて機能を登録します（IFunctionEx2 には操作対象名として設定）。
        /// </summary>
        public virtual bool AddFunction(string controlName, string funcKeyName, IFunction function)
        {
            if (!AddFunction(funcKeyName, function))
            {
                return false;
            }
            if (function is IFunctionEx2)
            {
                ((IFunctionEx2)function).ControlName = controlName;
            }
            return true;
        }

        public virtual void AddSendData(SendDataIdItem item)
        {
            sendDataList.Add(item);
        }

        public virtual ArrayList GetSendDataList()
        {
            return sendDataList;
        }

        public virtual void ClearSendDataList()
        {
            sendDataList.Clear();
        }
    }
}
