using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Base of the parsers of IPartsView2 resource managers: initresdef name=part gives a part its
    /// initial settings (the element's children, read like a resdef). Subclasses create the
    /// resource manager (synthesisObject) and set util before base.Parse.
    /// </summary>
    public class IPartsView2ResourceManagerBaseParserImpl : Parser2Impl
    {
        public IPartsView2ResourceManagerBaseParserImpl()
        {
            parseElementTable.Add("initresdef", new ParseElement(ParseInitResDef));
        }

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
                SetLastError(290);
                return false;
            }
            object resource = util.ResourceTagRead(element);
            if (util.LastError != 0)
            {
                lastError = util.LastError;
                return false;
            }
            if (!((IInitResourceData)synthesisObject).AddInitResource(name, resource))
            {
                lastError = ((ILastError)synthesisObject).LastError;
                return false;
            }
            return true;
        }

        protected int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + (127 << 16);
        }
        protected void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
