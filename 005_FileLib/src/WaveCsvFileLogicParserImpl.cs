/*
 * Builds a WaveCsvFileLogicImpl from XML and stores it in the document under the keyname
 * attribute. Child elements then configure the logic. A resource element parses the root of
 * another XML file with the same handlers, an extdef element adds a file filter, and an encodedef
 * element sets the name of the text encoding. The extdef and encodedef handlers stop with local
 * code 290 when their attribute is empty or missing.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace FileLib
{
	public class WaveCsvFileLogicParserImpl : ParserImpl, IDocumentSetter
	{
		protected IDocument doc = null;
		protected WaveCsvFileLogicImpl waveCsvFileLgc = null;

		public WaveCsvFileLogicParserImpl() 
		{
			parseElementTable.Add("resource",new ParseElement(ParseResource) );
			parseElementTable.Add("extdef",new ParseElement(ParseExtDef) );
			parseElementTable.Add("encodedef",new ParseElement(ParseEncodeDef) );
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
			// A missing keyname gives local code 290, which combines to 0x280F0122.
			if(keyName.Equals("")){
				SetLastError(290);
				return false;
			}

			waveCsvFileLgc = new WaveCsvFileLogicImpl(doc);

			// The logic is stored before the children are parsed, since ParseExtDef and
			// ParseEncodeDef write into this object.
			bool ret = doc.SetProperty(keyName,waveCsvFileLgc);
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
			return waveCsvFileLgc;
		}

		protected virtual bool ParseResource(XmlElement element)
		{
			// The path is relative to the root set in SetDocument, and the resolver is cleared so
			// that no external DTD or entity is fetched.
			string resFile = xmlRootPath + "\\" + element.GetAttribute("file");
			XmlDocument docRes = new XmlDocument();
			docRes.XmlResolver = null;
			try{
				docRes.Load(resFile);
			}catch{
				SetLastError(288);
				return false;
			}
			// The resource file's root runs through the same handler table, so it may hold extdef
			// or encodedef entries.
			return base.Parse(docRes.DocumentElement);
		}

		protected virtual bool ParseExtDef(XmlElement element)
		{
			string filter = element.GetAttribute("filter");
			if(filter.Equals("")){
				SetLastError(290);
				return false;
			}

			waveCsvFileLgc.AddFilter(filter);

			return true;
		}

		protected virtual bool ParseEncodeDef(XmlElement element)
		{
			string encodeCode = element.GetAttribute("code");
			if(encodeCode.Equals("")){
				SetLastError(290);
				return false;
			}

			waveCsvFileLgc.AddEncodingCode(encodeCode);

			return true;
		}

		int GetLastError(int errorCode)
		{
			return errorCode + (int)LibraryCode.FILELIB_DLL + (int)ClassCode.WAVECSVFILELOGICPARSERIMPL;
		}

		void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
