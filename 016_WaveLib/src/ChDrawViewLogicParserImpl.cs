/*
 * Reads one channel-drawing element from the layout XML and builds a ChDrawViewLogicImpl coloured
 * from ColorManager. SetDocument must be called before Parse, which resolves the viewdata
 * attribute through the stored document. GetParseSynsesisObject returns the built logic, or null
 * until a Parse has got past the attribute check.
 */
using System.Xml;
using System;
using MEXE02CommonLib;

namespace WaveLib
{
    /// <summary>
    /// ChDrawViewLogicParserImpl のサマリの説明です。
    /// </summary>
    public class ChDrawViewLogicParserImpl : ParserImpl, IDocumentSetter
    {
        protected IDocument doc;
        protected ChDrawViewLogicImpl chDrawViewLgc;

        public ChDrawViewLogicParserImpl()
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
            // A missing attribute reads as an empty string, so keyname, viewdata and ch are all
            // required; on failure the code 290 is stored with this class's offsets.
            if (keyName.Equals("") || viewDataKeyName.Equals("") || chName.Equals(""))
            {
                SetLastError(290);
                return false;
            }

			WaveViewDataManager vdataMan = (WaveViewDataManager)doc.GetProperty(viewDataKeyName);
			IColorManager colorManager = ColorManager.GetInstance();

			chDrawViewLgc = new ChDrawViewLogicImpl(chName , vdataMan , colorManager );

            util = (ParserUtil)new ParserUtil(doc);

            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return chDrawViewLgc;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 268435456 + 196608;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

    }
}
