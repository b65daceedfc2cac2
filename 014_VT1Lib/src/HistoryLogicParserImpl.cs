/*
 * Builds a HistoryLogicImpl from configuration XML. Parse creates the logic with the document's
 * ProtocolManager and a VT1ParserUtil, and the base parser then dispatches data, generalcommand
 * and historycommand children. A data element loads another XML file under xmlRootPath, whose root
 * must be historylogicdata, and parses it through the same handlers. generalcommand registers
 * protocol commands, and historycommand sets the logic's three command keys. SetDocument must be
 * called before Parse.
 */
using System;
using System.Xml;
using System.Windows.Forms; 
using MEXE02CommonLib;

namespace VT1Lib
{
	//-----------------------*
	//	HistoryLogic parser		*
	//-----------------------*
	public class HistoryLogicParserImpl : ParserImpl, IDocumentSetter
	{
		protected IDocument			doc;
		protected HistoryLogicImpl	historyLogic;
		protected IProtocolManager	protMan;
		protected VT1ParserUtil		vt1ParserUtil;

		public HistoryLogicParserImpl() : base()
		{
			parseElementTable.Add("data",				new ParseElement(ParseData));
			parseElementTable.Add("generalcommand",		new ParseElement(ParseGeneralCommand));
			parseElementTable.Add("historycommand",		new ParseElement(ParseHistoryCommand));
		}

        public void SetDocument(IDocument doc)
		{
			this.doc  =doc;
			xmlRootPath  =doc.XmlRootPath;
		}

		// パース
		public override bool Parse(XmlElement element)
		{
			lastError = 0;

			// The protocol manager is fetched on every Parse and shared by the new logic and the
			// general command parsing.
			protMan	= (IProtocolManager)doc.GetProperty("ProtocolManager");
			historyLogic = new HistoryLogicImpl(protMan);
			vt1ParserUtil = new VT1ParserUtil(doc);
			util = vt1ParserUtil;

			return base.Parse(element);
		}

		// パース結果のオブジェクトを返す
		public override object GetParseSynsesisObject()
		{
			return historyLogic;	
		}

		// dataコマンドのパース
		protected virtual bool ParseData(XmlElement element)
		{
			XmlDocument	bodyElement = new XmlDocument();
			// ファイル名作成
			string fileName = element.GetAttribute("file");
			string filePath;	
			// The file attribute is joined with a backslash, so an empty attribute yields a
			// directory path that fails to load.
			filePath = xmlRootPath + "\\" + fileName;
			// 本体ファイルのパース
			try
			{
				bodyElement.Load(filePath);
			}
			catch
			{
				// Any load failure, such as a missing file or malformed XML, is reported as local
				// code 288.
				SetLastError(288);
				return false;
			}
			if(bodyElement.DocumentElement.Name != "historylogicdata")
			{
				SetLastError(289);
				return false;
			}
			// The nested file goes through the same handler table, so it may hold generalcommand,
			// historycommand or further data elements.
			return base.Parse(bodyElement.DocumentElement);
		}
		// GeneralCommandコマンドのパース
		protected virtual bool ParseGeneralCommand(XmlElement element)
		{
			try
			{
				// Exceptions thrown by the utility become local code 290, and a plain false keeps
				// the utility's error.
				bool ret = vt1ParserUtil.ParseGeneralCommand(element, protMan);
				if(!ret) { lastError = vt1ParserUtil.LastError; }
				return ret;
			}
			catch
			{
				SetLastError(290);
				return false;
			}
		}

		// HistryCommandコマンドのパース
		protected virtual bool ParseHistoryCommand(XmlElement element)
		{
			string codeKey;
			try
			{
				codeKey = element.GetAttribute("updatecodekey");
				string historyKeys = element.GetAttribute("updatehistorykey");
				string clearKey = element.GetAttribute("historyclearkey");
				// All three keys are required; any one missing gives local code 289.
				if(codeKey.Equals("") || historyKeys.Equals("") || clearKey.Equals(""))
				{
					SetLastError(289);
					return false;
				}
				// For example, "k1|k2" gives two keys, so ReadHistory later waits for two
				// responses.
				string[] split = historyKeys.Split('|');
				historyLogic.UpdateCodeCommandKey = codeKey;
				historyLogic.UpdateHistoryCommandKeys = split;
				historyLogic.HistryClearCommandKey = clearKey;
				return true;
			}
			catch
			{
				SetLastError(290);
				return false;
			}
		}

		//--------------------------*
		//	Error process(private)	*
		//--------------------------*
		private int GetLastError( int errorCode )
		{
			// Example: local code 288 gives 402653184 + 16121856 + 288 = 418775328.
			return 402653184 + errorCode + 16121856;
		}
		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
	}
}
