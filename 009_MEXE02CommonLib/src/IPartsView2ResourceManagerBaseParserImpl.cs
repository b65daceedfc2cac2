using System.Xml;

namespace MEXE02CommonLib
{
    /// <summary>
    /// Base for parsers of a ResourceManagerForIPartsView2: besides the resdef/resource elements
    /// of Parser2Impl it reads &lt;initresdef name="part"&gt;…&lt;/initresdef&gt;, the initial
    /// resource of an IPartsView2 part. The derived parser creates synthesisObject and sets util.
    /// </summary>
    public class IPartsView2ResourceManagerBaseParserImpl : Parser2Impl
    {
        public IPartsView2ResourceManagerBaseParserImpl() : base()
        {
            parseElementTable.Add("initresdef", new ParseElement(this.ParseInitResDef));
        }

        /// <summary>
        /// initresdef要素解析
        /// </summary>
        protected virtual bool ParseInitResDef(XmlElement element)
        {
            if (!(synthesisObject is IInitResourceData))
            {
                SetLastError(301);
                return false;
            }

            string name = element.GetAttribute("name");
            if (name.Equals(""))
            {
                SetLastError(289);
                return false;
            }

            // Same reading as resdef: child elements give a Hashtable, otherwise the text.
            object resource = util.ResourceTagRead(element);
            if (util.LastError != 0)
            {
                this.lastError = util.LastError;
                return false;
            }

            bool result = ((IInitResourceData)synthesisObject).AddInitResource(name, resource);
            if (!result)
            {
                this.lastError = ((ILastError)synthesisObject).LastError;
            }
            return result;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x8E0000;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
