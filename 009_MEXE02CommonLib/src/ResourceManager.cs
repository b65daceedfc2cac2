/*
 * Stores screen resources by key, each either a plain value or a Hashtable of property name to
 * value, and answers tooltip queries from the Tips entry of a control's table. AddResource never
 * replaces an existing key, but ResourceTable exposes the table itself for direct reading and
 * editing. Tooltip text is wrapped only when both a TextAutoWrapper and a positive wrap length
 * have been set.
 */
using System.Collections;

namespace MEXE02CommonLib
{
    /// <summary>
    /// 画面リソース管理。resdef で定義されたリソース（文字列、またはコントロールの
    /// プロパティ名→値の Hashtable）をコントロール名などのキーで保持します。
    /// コントロールのツールチップは Hashtable の "Tips" に置きます。
    /// </summary>
    public class ResourceManager : IResourceData, ILastError, ITextAutoWrapperSettable
    {
        /// <summary>
        /// ツールチップのキー
        /// </summary>
        public const string TIPS_KEY = "Tips";

        protected Hashtable resourceTable = new Hashtable();
        protected int lastError = 0;
        protected TextAutoWrapper textAutoWrapper = null;
        protected int autoWrapLength = 0;

        public ResourceManager()
        {
        }

        /// <summary>
        /// リソーステーブル
        /// </summary>
        public virtual Hashtable ResourceTable
        {
            get { return resourceTable; }
        }

        /// <summary>
        /// リソースを追加します（キーの重複は失敗）。
        /// </summary>
        public virtual bool AddResource(string keyName, object resource)
        {
            lastError = 0;
            // A null key, or one already present, fails with 0x12E (0x8C012E) and leaves the
            // existing resource unchanged.
            if (keyName == null || resourceTable.ContainsKey(keyName))
            {
                SetLastError(0x12E);
                return false;
            }
            resourceTable.Add(keyName, resource);
            return true;
        }

        /// <summary>
        /// コントロールにツールチップが定義されているか
        /// </summary>
        public virtual bool HasControlTips(string controlName)
        {
            // Empty tips count as none, so a control whose Tips is "" reports false.
            return !string.IsNullOrEmpty(GetTipsText(controlName));
        }

        /// <summary>
        /// コントロールのツールチップ（無ければ空文字列）。折り返し幅が設定されていれば折り返します。
        /// </summary>
        public virtual string GetControlTips(string controlName)
        {
            string tips = GetTipsText(controlName);
            if (tips == null)
            {
                // A null control name, a missing table or a non-string Tips entry all give the
                // empty string, never null.
                return "";
            }
            if (textAutoWrapper == null || autoWrapLength <= 0)
            {
                return tips;
            }
            // Wrap length 0 or less turns wrapping off even when a wrapper is set.
            return textAutoWrapper.BreakText(tips, autoWrapLength);
        }

        private string GetTipsText(string controlName)
        {
            if (controlName == null)
            {
                return null;
            }
            // A resource that is a plain value rather than a table yields null through the as-cast
            // instead of throwing.
            Hashtable table = resourceTable[controlName] as Hashtable;
            if (table == null)
            {
                return null;
            }
            return table[TIPS_KEY] as string;
        }

        /// <summary>
        /// ツールチップの折り返し幅（ピクセル）
        /// </summary>
        public virtual void SetAutoWrapLength(int length)
        {
            autoWrapLength = length;
        }

        public virtual void SetTextAutoWrapper(TextAutoWrapper textAutoWrapper)
        {
            this.textAutoWrapper = textAutoWrapper;
        }

        public virtual int LastError
        {
            get { return lastError; }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x8C0000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
