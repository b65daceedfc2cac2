/*
 * Builds a WaveBmpFileLogicImpl from XML and stores it in the document under the element's keyname
 * attribute. The base parser then handles the child elements. A resource element loads a separate
 * XML file and parses its root the same way, and an extdef element adds a file filter to the
 * logic.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace FileLib
{
	public class WaveBmpFileLogicParserImpl : ParserImpl, IDocumentSetter
	{
		protected IDocument doc = null;
		protected WaveBmpFileLogicImpl waveBmpFileLgc = null;

		public WaveBmpFileLogicParserImpl() 
		{
			parseElementTable.Add("resource",new ParseElement(ParseResource) );
			parseElementTable.Add("extdef",new ParseElement(ParseExtDef) );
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
			if(keyName.Equals("")){
				SetLastError(290);
				return false;
			}

			waveBmpFileLgc = new WaveBmpFileLogicImpl(doc);

			// The logic is stored before the children are parsed, so ParseExtDef has an object to
			// add filters to.
			bool ret = doc.SetProperty(keyName,waveBmpFileLgc);
			if(!ret){
				lastError = ((ILastError)doc).LastError;
				return ret;
			}

			util = new ParserUtil(doc);

			ret = base.Parse(element);
			return ret;
		}

		public override object GetParseSynsesisObject()
		{
			return waveBmpFileLgc;
		}

		protected virtual bool ParseResource(XmlElement element)
		{
			// The file attribute is joined to the XML root path set in SetDocument, and a load
			// failure of any kind gives 288, which combines to 0x28050120.
			string resFile = xmlRootPath + "\\" + element.GetAttribute("file");
			XmlDocument docRes = new XmlDocument();
			// A null resolver stops the load from fetching external DTDs or entities.
			docRes.XmlResolver = null;
			try{
				docRes.Load(resFile);
			}catch{
				SetLastError(288);
				return false;
			}
			return base.Parse(docRes.DocumentElement);
		}

		protected virtual bool ParseExtDef(XmlElement element)
		{
			string filter = element.GetAttribute("filter");
			if(filter.Equals("")){
				SetLastError(290);
				return false;
			}

			waveBmpFileLgc.AddFilter(filter);

			return true;
		}

		int GetLastError(int errorCode)
		{
			return errorCode + (int)LibraryCode.FILELIB_DLL + (int)ClassCode.WAVEBMPFILELOGICPARSERIMPL;
		}

		void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
