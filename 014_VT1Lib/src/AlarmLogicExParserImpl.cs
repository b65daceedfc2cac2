/*
 * Builds an AlarmLogicExImpl from an XML configuration element, so the parsed object also offers
 * PosLostResetCode. SetDocument comes first because Parse reads the protocol manager and XML root
 * path from the document. Each Parse call makes a new logic object before the base parser
 * dispatches child elements.
 */
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// AlarmLogicExParserImpl の概要の説明です。
	/// </summary>
	public class AlarmLogicExParserImpl : ParserImpl, IDocumentSetter
	{
		protected IDocument doc;
		protected AlarmLogicExImpl alarmLgc;

		public AlarmLogicExParserImpl()
		{
			parseElementTable.Add("data", new ParseElement(this.ParseData));
			parseElementTable.Add("generalcommand", new ParseElement(this.ParseGeneralCommand));
		}

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			this.lastError = 0;
			IProtocolManager protMan = (IProtocolManager) doc.GetProperty("ProtocolManager");
			this.alarmLgc = new AlarmLogicExImpl(protMan);
			base.util = new ParserUtil(doc);
			return base.Parse(element);
		}

		public override object GetParseSynsesisObject()
		{
			return this.alarmLgc;
		}

		protected virtual bool ParseData(XmlElement element)
		{
			// Loads the file named by the file attribute from under the XML root. Load failure
			// gives code 288 and a wrong root element gives 289. The children are parsed with
			// base.Parse, so the logic object made by Parse is kept rather than replaced.
			string path = this.xmlRootPath + "\\" + element.GetAttribute("file");
			XmlDocument xDoc = new XmlDocument();
			try
			{
				xDoc.Load(path);
			}
			catch
			{
				SetLastError(288); // XML Load Error
				return false;
			}
			if (xDoc.DocumentElement.Name != "alarmlgcdata")
			{
				SetLastError(289); // XML format error
				return false;
			}
			return base.Parse(xDoc.DocumentElement);
		}

		/// <summary>
		/// <generalcommand>
		/// </summary>
		protected virtual bool ParseGeneralCommand(XmlElement element)
		{
			// Exceptions map to code 290, while a false return carries the utility's LastError.
			try
			{
				IProtocolManager protMan = (IProtocolManager) doc.GetProperty("ProtocolManager");
				VT1ParserUtil util = new VT1ParserUtil(doc);
				bool ret = util.ParseGeneralCommand(element, protMan);
				if (!ret)
				{
					lastError = util.LastError;
				}
				return ret;
			}
			catch
			{
				SetLastError(290); // XML spec is undefined error
				return false;
			}
		}

		#region errCode
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 15335424;
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
