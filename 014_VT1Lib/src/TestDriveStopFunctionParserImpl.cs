/*
 * Parses a test-drive stop element. The required dataman attribute names a CmdDataManagerImpl in
 * the document given by SetDocument, and a TestDriveStopFunctionImpl built on it becomes
 * synthesisObject before the base parse processes the element. Once that succeeds, the function's
 * CheckSetLogic must also pass, and its error code is copied on failure.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// TestDriveStopFunctionParserImpl の概要の説明です。
	/// </summary>
	public class TestDriveStopFunctionParserImpl : Parser2Impl , IDocumentSetter
	{
		protected	IDocument		doc;

		public TestDriveStopFunctionParserImpl():base()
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
			string	dataMan = element.GetAttribute("dataman");
			if(dataMan.Equals(""))
			{
				this.SetLastError(ErrorCodeTable.ERROR_PARSE_DATAMANTYPE);
				return false;
			}
			// Reset only after validation, so a missing dataman keeps the code just set.
			this.lastError = 0;

			CmdDataManagerImpl	cmdDataManager
				=    (CmdDataManagerImpl)doc.GetProperty(dataMan);

			synthesisObject = new TestDriveStopFunctionImpl(cmdDataManager);

			util = new ParserUtil(doc);

			bool	ret = base.Parse(element);

			if(ret)
			{
				// Fails if no RemoteModeLogic was added during the base parse, or if the base stop
				// function's own check fails.
				ret = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();
				if(!ret)
				{
					this.lastError = ((ILastError)(IFunction)synthesisObject).LastError;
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
			return errorCode 
				+ 	402653184
				+ 	8781824;
		}

		private	void	SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}


	}
}
