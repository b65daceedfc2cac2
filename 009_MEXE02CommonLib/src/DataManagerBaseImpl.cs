/*
 * Abstract base for data managers. It keeps a name-keyed table of functions and the name of the
 * view manager to show, and leaves the port error check and the ViewManager lookup to subclasses.
 * Registration clears LastError and sets a code offset by 0x2F0000 only on failure.
 */
using System.Collections;

namespace MEXE02CommonLib
{
    /// <summary>
    /// データマネージャ基底（キー名で機能を保持し、ビューマネージャを名前で参照します）
    /// </summary>
    public abstract class DataManagerBaseImpl : ILastError
    {
        protected IViewManager viewMan = null;
        protected string viewManagerName = "";
        protected int lastError = 0;
        protected Hashtable functionTable = new Hashtable();

        /// <summary>
        /// 通信ポートのエラーか
        /// </summary>
        public abstract bool CheckPortError(int errorCode);

        /// <summary>
        /// 表示するビューマネージャ
        /// </summary>
        public abstract IViewManager ViewManager { get; }

        public virtual void SetViewManagerName(string viewManagerName)
        {
            this.viewManagerName = viewManagerName;
            // Drops the held manager so it does not outlive a change of name.
            viewMan = null;
        }

        /// <summary>
        /// 機能を登録します（キーの重複は失敗）。
        /// </summary>
        public virtual bool AddFunction(string funcKeyName, IFunction function)
        {
            lastError = 0;
            if (funcKeyName == null || funcKeyName.Equals("") || function == null)
            {
                // A null or empty key, or a null function, gives 0x2F016B. 0x16B equals
                // ErrorMessageManager.DLL_CANT_ADD_FUNCTION.
                SetLastError(0x16B);
                return false;
            }
            if (functionTable.ContainsKey(funcKeyName))
            {
                // A duplicate key gives 0x2F018B and keeps the first registration.
                SetLastError(0x18B);
                return false;
            }
            functionTable.Add(funcKeyName, function);
            return true;
        }

        /// <summary>
        /// キー名の機能（無ければ null）
        /// </summary>
        public virtual IFunction GetFunction(string funcKeyName)
        {
            if (funcKeyName == null)
            {
                return null;
            }
            // Unknown keys yield null from the Hashtable indexer. The explicit null check above
            // avoids the indexer's exception for a null key.
            return (IFunction)functionTable[funcKeyName];
        }

        public int LastError
        {
            get { return lastError; }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x2F0000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
