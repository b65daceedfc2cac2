/*
 * Builds a DownloadLogic bound to the ProtocolManager property of gm and parses its configuration
 * through the base parser with a VT1ParserUtil. It then confirms that the required progress dialog
 * was supplied. When that check fails, the logic's own error code becomes this parser's lastError.
 */
using System.Xml;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// DownloadLogicParserImpl の概要の説明です。
	/// </summary>
	public class DownloadLogicParserImpl : VT1ParserImpl
	{
		public DownloadLogicParserImpl()
		{
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			IProtocolManager protocolMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
			synthesisObject = new DownloadLogic(protocolMan);

			util = new VT1ParserUtil(gm);

			bool ret = base.Parse(element);

			if (ret == true)
			{
				ret = ((IAddLogic)synthesisObject).CheckSetLogic();
				if (ret == false)
				{
					lastError = ((ILastError)((IAddLogic)synthesisObject)).LastError;
					return ret;
				}
			}
			return ret;
		}
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}
		private int GetLastError(int errorCode)
		{
			return errorCode + LogManager.DOWNLOAD_LOGIC_PARSER_ERROR + 
				LogManager.GENERAL;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
