/*
 * Builds a HistoryDialogResourceManager from configuration XML and stores it as a document
 * property named by keyname. Parse registers the manager first and then lets the base parser
 * process the children. gridcol and gridrow children add named columns and rows, and context
 * children add name/text pairs. Each child handler casts synthesisObject, so they depend on Parse
 * having created the manager. SetDocument must run before Parse so that the document and root path
 * are available.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
	//-----------------------*
	//	Diaglog parser		*
	//-----------------------*
	public class HistoryDialogResourceManagerParserImpl : Parser2Impl, IDocumentSetter
	{
		protected IDocument			doc;

		public HistoryDialogResourceManagerParserImpl() : base()
		{
			// Child element names are registered in parseElementTable with the handler for each
			// one.
			parseElementTable.Add("gridcol",	new ParseElement(ParseGridCol));
			parseElementTable.Add("gridrow",	new ParseElement(ParseGridRow));
			parseElementTable.Add("context",	new ParseElement(ParseContext));
		}

        public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		// Document要素のパース
		public override bool Parse(XmlElement element)
		{
			string keyName = element.GetAttribute("keyname");
			if(keyName.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			synthesisObject = new HistoryDialogResourceManager();
			// The property is set before any child is parsed, so it stays in the document even if
			// a later child fails.
			if (!doc.SetProperty(keyName, synthesisObject))
			{
				lastError = ((ILastError)doc).LastError;
				return false;
			}
			// lastError is cleared only after registration succeeds; the earlier failures
			// overwrite it in any case.
			lastError = 0;

			util = new ParserUtil(doc);

			return base.Parse(element);
		}

		// gridcolコマンドのパース
		protected virtual bool ParseGridCol(XmlElement element)
		{
			string name = element.GetAttribute("name");
			// A missing name attribute reads as an empty string and fails with local code 290.
			if(name.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			((HistoryDialogResourceManager)synthesisObject).AddCol(name);
			return true;
		}

		// gridrowコマンドのパース
		protected virtual bool ParseGridRow(XmlElement element)
		{
			string name = element.GetAttribute("name");
			if(name.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			((HistoryDialogResourceManager)synthesisObject).AddRow(name);
			return true;
		}

		// contextコマンドのパース
		protected virtual bool ParseContext(XmlElement element)
		{
			string name = element.GetAttribute("name");
			string text = element.GetAttribute("text");
			// Both attributes are required; either one empty gives local code 290.
			if(name.Equals("") || text.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			bool ret = ((HistoryDialogResourceManager)synthesisObject).AddContextInfo(name, text);
			// A rejection by the manager is reported with the manager's own error code.
			if(!ret) { lastError = ((ILastError)synthesisObject).LastError; }

			return ret;
		}

		//--------------------------*
		//	Error Handler(private)	*
		//--------------------------*
		private int GetLastError( int errorCode )
		{
			// Example: local code 290 gives 402653184 + 6029312 + 290 = 408682786.
			return 402653184 + errorCode + 6029312;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
