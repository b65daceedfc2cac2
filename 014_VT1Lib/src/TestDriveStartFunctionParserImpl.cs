/*
 * Parses a test-drive start element. The required dataman attribute names a BasicDataManager in
 * the document, a TestDriveStartFunctionImpl is built on it into synthesisObject, and the base
 * parse handles the element's content. SetDocument must come first. After a successful parse,
 * CheckSetLogic must also pass, and its error code is copied on failure.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// TestDriveStartFunctionParserImpl
	/// </summary>
	public class TestDriveStartFunctionParserImpl : Parser2Impl , IDocumentSetter
	{
		protected	IDocument		doc;

		public TestDriveStartFunctionParserImpl():base()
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
			// Reset after validation so an earlier error does not carry over into a successful
			// parse.
			this.lastError = 0;

			BasicDataManager dataManager
				=    (BasicDataManager)doc.GetProperty(dataMan);

			synthesisObject = new TestDriveStartFunctionImpl(dataManager);

			util = new ParserUtil(doc);

			bool	ret = base.Parse(element);

			if(ret)
			{
				// Casts through IFunction to reach IAddLogic. This fails when the remote-mode or
				// decimal-places logic was not added during the base parse.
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
				+ 	8650752;
		}

		private	void	SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
