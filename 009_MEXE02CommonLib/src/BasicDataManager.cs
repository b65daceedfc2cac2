/*
 * A document-bound data manager built on DataManagerBaseImpl. It reads the protocol manager and
 * view manager from the document's properties, lets functions be found by control name as well as
 * by key name, and keeps a list of pending send requests. A control name is looked up in
 * ctrlNameToFuncNameTable to get its key name, which is then resolved through the base function
 * table.
 */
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

        /// <summary>
        /// コントロール名から機能キー名への対応
        /// </summary>
        protected Hashtable ctrlNameToFuncNameTable = new Hashtable();

        /// <summary>
        /// ドキュメントのプロトコルマネージャ（"ProtocolManager" プロパティ）
        /// </summary>
        protected IProtocolManager protMan
        {
            // Looked up on every access, so it follows the document's current property; the result
            // is null if the property is missing or is not an IProtocolManager.
            get { return doc.GetProperty("ProtocolManager") as IProtocolManager; }
        }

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
                // Having no protocol manager counts as not a port error.
                return false;
            }
            return protMan.CheckPortError(errorCode);
        }

        public override IViewManager ViewManager
        {
            get
            {
                // The view manager is cached after the first non-null lookup; a null result is
                // looked up again next time.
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
            // If the base registration fails, the control mapping is not added.
            if (!AddFunction(funcKeyName, function))
            {
                return false;
            }
            if (function is IFunctionEx2)
            {
                ((IFunctionEx2)function).ControlName = controlName;
            }
            // The first key name registered for a control name stays; a later function under the
            // same control is stored by its key only.
            if (!ctrlNameToFuncNameTable.ContainsKey(controlName))
            {
                ctrlNameToFuncNameTable.Add(controlName, funcKeyName);
            }
            return true;
        }

        /// <summary>
        /// 機能キー名またはコントロール名の機能（無ければ null）
        /// </summary>
        public override IFunction GetFunction(string funcKeyName)
        {
            // Example: if "button1" maps to "Save", the lookup becomes base.GetFunction("Save");
            // names that are not in the map pass through unchanged.
            if (funcKeyName != null && ctrlNameToFuncNameTable.ContainsKey(funcKeyName))
            {
                funcKeyName = (string)ctrlNameToFuncNameTable[funcKeyName];
            }
            return base.GetFunction(funcKeyName);
        }

        public virtual void AddSendData(SendDataIdItem item)
        {
            sendDataList.Add(item);
        }

        public virtual ArrayList GetSendDataList()
        {
            // Returns the same list instance, so callers see and affect later additions and
            // clears.
            return sendDataList;
        }

        public virtual void ClearSendDataList()
        {
            sendDataList.Clear();
        }
    }
}
