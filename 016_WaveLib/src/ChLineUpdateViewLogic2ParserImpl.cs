/*
 * Reads an element that names a wave data manager and a view data manager in the document, and
 * builds a ChLineUpdateViewLogic2Impl over them. SetDocument must come before Parse.
 * GetParseSynsesisObject returns null until Parse has passed its attribute check.
 */
using System.Xml;
using System;
using MEXE02CommonLib;

namespace WaveLib
{
    /// <summary>
    /// ChLineUpdateViewLogic2ParserImpl のサマリの説明です。
    /// </summary>
    public class ChLineUpdateViewLogic2ParserImpl : ParserImpl , IDocumentSetter
    {
        protected IDocument doc;
        protected ChLineUpdateViewLogic2Impl chLineUpdateViewLgc;

        public ChLineUpdateViewLogic2ParserImpl()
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
            string dataName = element.GetAttribute("dataname");
            string viewDataKeyName = element.GetAttribute("viewdata");
			
            // Only keyname and viewdata are required. dataname is looked up as given even when
            // empty, and keyname is never used beyond this check.
            if (keyName.Equals("") || viewDataKeyName.Equals(""))
            {
                SetLastError(290);
                return false;
            }

			// Each property is cast to the expected type; a stored object of another type throws
			// InvalidCastException.
			IWaveDataManager dataMan = (IWaveDataManager)doc.GetProperty( dataName );
			WaveViewDataManager vdataMan = (WaveViewDataManager)doc.GetProperty(viewDataKeyName);

			chLineUpdateViewLgc = new ChLineUpdateViewLogic2Impl(dataMan , vdataMan);

			util = (ParserUtil)new ParserUtil(doc);

            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return chLineUpdateViewLgc;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 268435456 + 5898240;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

    }
}
