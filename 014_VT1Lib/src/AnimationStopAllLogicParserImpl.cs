/*
 * Builds a stop-all animation logic from an XML element. Parse requires the keyname and animman
 * attributes, looks up the animation manager named by animman in the document, wraps it in an
 * AnimationStopAllLogicImpl and then lets the base parser read the element. SetDocument must run
 * before Parse, since Parse reads doc.
 */
using MEXE02CommonLib;
using System;
using System.Xml;

namespace VT1Lib
{
    public class AnimationStopAllLogicParserImpl : Parser2Impl, IDocumentSetter
    {
        private IDocument doc;

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            string keyAttr = element.GetAttribute("keyname");
            string animManAttr = element.GetAttribute("animman");
            if (keyAttr.Equals("") || animManAttr.Equals(""))
            {
                this.SetLastError(290);
                return false;
            }

            // The direct cast throws if the property holds some other type; only a missing
            // property gives null and code 393.
            AnimationControlManagerImpl animMan = (AnimationControlManagerImpl)doc.GetProperty(animManAttr);
            if (animMan == null)
            {
                this.SetLastError(393);
                return false;
            }
            this.synthesisObject = new AnimationStopAllLogicImpl(animMan);
            return base.Parse(element);
        }

        public override Object GetParseSynsesisObject()
        {
            return this.synthesisObject;
        }

        private int GetLastError(int errorCode)
        {
            // Adds this class's fixed offset to the local code, e.g. 290 becomes 0x18000000 +
            // 0x03520000 + 290.
            return errorCode + 0x18000000 + 0x03520000;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
