/*
 * Reads one channel-drawing element from the layout XML and builds a ChDrawViewLogic3Impl from it,
 * coloured through ColorManager2. SetDocument must run first, since Parse looks up the view data
 * manager in the stored document. GetParseSynsesisObject then returns the logic built by the last
 * Parse that got past the attribute check.
 */
using System.Xml;
using System;
using MEXE02CommonLib;

namespace WaveLib
{
    /// <summary>
    /// ChDrawViewLogic3ParserImpl のサマリの説明です。
    /// </summary>
    public class ChDrawViewLogic3ParserImpl : ParserImpl, IDocumentSetter
    {
        protected IDocument doc;
        protected ChDrawViewLogic3Impl chDrawViewLgc;

        public ChDrawViewLogic3ParserImpl()
        {
        }

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}

        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            string keyName = element.GetAttribute("keyname");
            string viewDataKeyName = element.GetAttribute("viewdata");
            string chName = element.GetAttribute("ch");
            // GetAttribute returns an empty string for a missing attribute, so keyname, viewdata
            // and ch must all be present; keyname is only checked here, never used.
            if (keyName.Equals("") || viewDataKeyName.Equals("") || chName.Equals(""))
            {
                SetLastError(290);
                return false;
            }

			WaveViewDataManager vdataMan = (WaveViewDataManager)doc.GetProperty(viewDataKeyName);
			IColorManager colorManager = ColorManager2.GetInstance();

            chDrawViewLgc = new ChDrawViewLogic3Impl(chName, vdataMan, colorManager);

            util = (ParserUtil)new ParserUtil(doc);

            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return chDrawViewLgc;
        }

        /// <summary>
        /// Adds two fixed offsets to the local code; for 290 the stored value is 275644706.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + 268435456 + 7208960;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

    }
}
