/*
 * Builds a TestDrivePreStopFunctionImpl from an element whose keyname and dataman attributes are
 * both required. SetDocument must run first, because it supplies the document that resolves the
 * dataman name to a CmdDataManagerImpl, and also the XML root path. After the base parse of the
 * element succeeds, the function's CheckSetLogic decides the result. GetParseSynsesisObject
 * returns the built function.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// TestDrivePreStopFunctionParserImpl の概要の説明です。
	/// </summary>
	public class TestDrivePreStopFunctionParserImpl : ParserImpl , IDocumentSetter
	{
		protected	IDocument				doc;
		protected	TestDrivePreStopFunctionImpl	testDrivePreStopFunc;

		public TestDrivePreStopFunctionParserImpl()
		{
		}

		#region IDocumentSetter メンバ
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}
		#endregion

		public override bool Parse(XmlElement element)
		{
			string	keyName = element.GetAttribute("keyname");
			string	dataMan = element.GetAttribute("dataman");
			if(keyName.Equals("") || dataMan.Equals(""))
			{
				this.SetLastError(ErrorCodeTable.ERROR_PARSE_DATAMANTYPE);
				return false;
			}
			// Cleared only after the attribute check, so a rejected element keeps the code just
			// set.
			this.lastError = 0;

			// The cast assumes the named property is a CmdDataManagerImpl. A null result is passed
			// to the function unchecked.
			CmdDataManagerImpl	cmdDataManager
				=    (CmdDataManagerImpl)doc.GetProperty(dataMan);

			testDrivePreStopFunc = new TestDrivePreStopFunctionImpl(cmdDataManager);

			util = new ParserUtil(doc);

			bool	ret = base.Parse(element);

			if(ret)
			{
				// Runs only after a successful base parse. For this function it always returns
				// true.
				ret = testDrivePreStopFunc.CheckSetLogic();
				if(!ret)
				{
					this.lastError = testDrivePreStopFunc.LastError;
				}
			}

			return ret;	
		}

		public override object GetParseSynsesisObject()
		{
			// Holds whatever the last Parse built; it stays unset until Parse gets past the
			// attribute check.
			return testDrivePreStopFunc;
		}

		private int GetLastError(int errorCode)
		{
			return errorCode 
				+ 	402653184
				+ 	16580608;
		}

		private	void	SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
