/*
 * Reads an update-logic element, resolves its dataname and viewdata entries in the document, and
 * builds a ChLineUpdateViewLogicImpl over them before handing the element to the base parser.
 * SetDocument has to run first, because Parse dereferences the stored document.
 */
using System.Xml;
using System;
using MEXE02CommonLib;

namespace WaveLib
{
    /// <summary>
    /// ChLineUpdateViewLogicParserImpl のサマリの説明です。
    /// </summary>
    public class ChLineUpdateViewLogicParserImpl : ParserImpl , IDocumentSetter
    {
        protected IDocument doc;
        protected ChLineUpdateViewLogicImpl chLineUpdateViewLgc;

        public ChLineUpdateViewLogicParserImpl()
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
			
            // dataname is not part of the check, so an empty one is still passed to GetProperty. A
            // failed check leaves the previously built logic in place and stores 290 with this
            // class's offsets.
            if (keyName.Equals("") || viewDataKeyName.Equals(""))
            {
                SetLastError(290);
                return false;
            }

			IWaveDataManager dataMan = (IWaveDataManager)doc.GetProperty( dataName );
			WaveViewDataManager vdataMan = (WaveViewDataManager)doc.GetProperty(viewDataKeyName);

			chLineUpdateViewLgc = new ChLineUpdateViewLogicImpl(dataMan , vdataMan);

			util = (ParserUtil)new ParserUtil(doc);

            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return chLineUpdateViewLgc;
        }

        private int GetLastError(int errorCode)
        {
			return errorCode + 268435456 + 393216;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

    }
}
