/*
 * Adds mode elements to the resource parser. ParseMode reads the code attribute, sets currentMode
 * while the element's children are parsed, and then clears it. ParseResDef hands resdef elements
 * to the base when no mode is active. Otherwise it reads the resource and passes it to
 * AddModeResource, which stores it in the manager built by CreateResourceManager. Failures found
 * here are offset by 0x920000, while codes from the reader or the manager are copied unchanged.
 */
using System.Xml;

namespace MEXE02CommonLib
{
    /// <summary>
    /// ResourceManagerParserImpl に加え &lt;mode code="1"&gt;&lt;resdef name="..."&gt;…&lt;/resdef&gt;&lt;/mode&gt;
    /// でモードごとの差分リソースを定義します。
    /// </summary>
    public class ExResourceManager2ParserImpl : ResourceManagerParserImpl
    {
        /// <summary>
        /// 解析中の mode 要素のコード（mode の外では null）
        /// </summary>
        protected int? currentMode = null;

        public ExResourceManager2ParserImpl()
        {
            // Registering the handler in the constructor makes mode elements dispatch to ParseMode
            // alongside the base handlers.
            parseElementTable.Add("mode", new ParseElement(this.ParseMode));
        }

        protected override ResourceManager CreateResourceManager()
        {
            return new ExResourceManager2();
        }

        protected virtual bool ParseMode(XmlElement element)
        {
            string code = element.GetAttribute("code");
            // GetAttribute returns an empty string for a missing attribute, so a missing code and
            // an empty code both fail with 0x920122.
            if (code.Equals(""))
            {
                SetLastError(0x122);
                return false;
            }
            try
            {
                currentMode = util.Int32ParseHex(code);
            }
            catch
            {
                // Any exception from util.Int32ParseHex ends in the same 0x920122 result.
                SetLastError(0x122);
                return false;
            }
            bool ret = ParseChildren(element);
            // currentMode is cleared whatever ParseChildren returned, so resdef elements after
            // this mode element go to the base resources.
            currentMode = null;
            return ret;
        }

        protected override bool ParseResDef(XmlElement element)
        {
            if (currentMode == null)
            {
                return base.ParseResDef(element);
            }
            string name = element.GetAttribute("name");
            if (name.Equals(""))
            {
                SetLastError(0x122);
                return false;
            }
            object resource = util.ResourceTagRead(element);
            // ResourceTagRead reports failure through util.LastError, which is passed on as it is.
            if (util.LastError != 0)
            {
                lastError = util.LastError;
                return false;
            }
            return AddModeResource(currentMode.Value, name, resource);
        }

        /// <summary>
        /// 生成したリソースマネージャにモードの差分リソースを追加します。
        /// </summary>
        protected virtual bool AddModeResource(int mode, string name, object resource)
        {
            // The cast holds only for an ExResourceManager2. ExResourceManagerParserImpl builds an
            // ExResourceManager and overrides this method for that reason.
            ExResourceManager2 resMan = (ExResourceManager2)synthesisObject;
            if (!resMan.AddModeResource(mode, name, resource))
            {
                lastError = resMan.LastError;
                return false;
            }
            return true;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x920000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
