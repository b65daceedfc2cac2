/*
 * Builds a CodeResetFunctionImpl from an XML element. SetDocument must be called first, because
 * Parse reads the dataman attribute, fetches that data manager from the document, and then parses
 * child elements with base.Parse.
 */
namespace VT1Lib
{
	using System;
	using System.Xml;
	using System.Windows.Forms;
	using MEXE02CommonLib;

	public class CodeResetFunctionParserImpl : Parser2Impl, IDocumentSetter
	{
		// ドキュメント
		protected MEXE02CommonLib.IDocument doc = null;

		public CodeResetFunctionParserImpl()
		{
		}

		public void SetDocument(MEXE02CommonLib.IDocument doc)
		{
			this.doc = doc;

			xmlRootPath = doc.XmlRootPath;
		}
		public override bool Parse(XmlElement element)
		{
			lastError = 0;

			string dataManName = element.GetAttribute("dataman");
			// An absent dataman attribute reads as empty and fails with 290.
			if (dataManName.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			CmdDataManagerImpl dataMan = (CmdDataManagerImpl)doc.GetProperty(dataManName);

			synthesisObject = new CodeResetFunctionImpl(dataMan);

			util = new MEXE02CommonLib.ParserUtil(doc);

			// XMLを解釈
			bool loopResult = base.Parse(element);
			if (loopResult)
			{
				// After a successful parse the history logic must have been attached; if it was
				// not, CheckSetLogic's error is returned.
				loopResult = ((IAddLogic)((IFunction)synthesisObject)).CheckSetLogic();
				if (!(loopResult))
				{
					lastError = ((ILastError)((IFunction)synthesisObject)).LastError;
				}
			}

			return loopResult;
		}
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}
		private int GetLastError(int errorCode)
		{
			return (errorCode + 402653184 + 27000832);
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
