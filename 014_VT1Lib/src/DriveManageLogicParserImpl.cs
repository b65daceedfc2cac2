/*
 * Builds a DriveManageLogic bound to the document's ProtocolManager and reads its command
 * definitions. A data element names a separate XML file under the document's root path. That
 * file's root must be drivemanagelgcdata, and its children are parsed by the same handlers. Each
 * generalcommand element is handed to VT1ParserUtil.ParseGeneralCommand together with the protocol
 * manager.
 */
using System.Xml;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// DriveManageLogicParserImpl の概要の説明です。
	/// </summary>
	public class DriveManageLogicParserImpl : ParserImpl, IDocumentSetter 
	{
		protected IDocument doc;
		protected DriveManageLogic driveManLgc;
		public DriveManageLogicParserImpl()
		{
			parseElementTable.Add("data" , new ParseElement(ParseData));
			parseElementTable.Add("generalcommand" , new ParseElement(ParseDataGeneral));
		}

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			driveManLgc = new DriveManageLogic(
				(IProtocolManager)doc.GetProperty("ProtocolManager"));
			util = new ParserUtil(doc);

			return base.Parse(element);
		}
		public override object GetParseSynsesisObject()
		{
			return driveManLgc;
		}

		protected virtual bool ParseData(XmlElement element)
		{
			string fileName = xmlRootPath + "\\" + element.GetAttribute("file");
			XmlDocument xDoc = new XmlDocument();
			// With no resolver, the loader fetches no external resources, such as DTDs, that the
			// file names.
			xDoc.XmlResolver = null;

			//データファイルの読み込みと作成
			try
			{
				xDoc.Load(fileName);
			}
			catch
			{
				// Any load failure is reported as file not found. This includes a malformed file
				// and an empty file attribute that leaves only the root path.
				SetLastError((int)ParserControl.FILE_NOT_FOUND_ERROR);
				return false;
			}

			if (xDoc.DocumentElement.Name != "drivemanagelgcdata")
			{
				SetLastError((int)ParserControl.ELEMENT_NAME_IS_DIFFERENT);
				return false;
			}
			
			return base.Parse(xDoc.DocumentElement);
		}

		protected virtual bool ParseDataGeneral(XmlElement element)
		{
			try
			{
				IProtocolManager protocolMan = (IProtocolManager)doc.GetProperty("ProtocolManager");
				VT1ParserUtil util = new VT1ParserUtil(doc);
				bool ret = util.ParseGeneralCommand(element , protocolMan);
				if (!ret)
				{
					lastError = util.LastError;
				}
				return ret;
			}
			catch
			{
				// Any exception while reading the command is reported as a missing required
				// attribute.
				SetLastError((int)ParserControl.REQUIRED_ATTRIBUTE_HAS_NO_DESCRIPTION_ERROR);
				return false;
			}
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + LogManager.DRIVE_MANAGE_LOGIC_DATA_ERROR + 
				LogManager.GENERAL;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
