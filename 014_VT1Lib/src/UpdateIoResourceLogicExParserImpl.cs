/*
 * Parses an element into an UpdateIoResourceLogicExImpl. The keyname, resman and diffresman
 * attributes are required, and the two manager names are passed to the new logic object. The base
 * parse feeds child elements into the logic's resource table. Initialize then turns that table
 * into ranges, axis ids and name parts, and its error code is copied on failure. SetDocument must
 * run beforehand to supply the document and XML root path.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// UpdateIoResourceLogicExParserImpl	の概要の説明です。
	/// </summary>
	public class UpdateIoResourceLogicExParserImpl : Parser2Impl , IDocumentSetter
	{
		protected	IDocument					doc;

		public UpdateIoResourceLogicExParserImpl() : base()
		{
		}

		#region IDocumentSetter メンバ
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}
		#endregion

		//////////////////////////////////////////////////////////
		//	要素解析
		//////////////////////////////////////////////////////////
		public override bool Parse(XmlElement element)
		{
		
			// Reset at the start, so a successful parse reports 0 even after an earlier failure.
			lastError = 0;

			string	keyName = element.GetAttribute("keyname");
			string	resManName = element.GetAttribute("resman");
			string	diffResManName = element.GetAttribute("diffresman");

			// Any empty attribute fails before an object is built, leaving synthesisObject as it
			// was.
			if(keyName.Equals("") || resManName.Equals("") || diffResManName.Equals(""))
			{
				SetLastError(ErrorCodeTable.ERROR_PARSE_DATAMANTYPE);
				return false;
			}
			synthesisObject = new UpdateIoResourceLogicExImpl(
				doc,
				resManName, 
				diffResManName);

			util = new ParserUtil(doc);

			// Initialize needs the table filled by the child elements, so it runs after
			// base.Parse; its result becomes the parse result.
			bool	ret = base.Parse(element);

			if(ret)
			{
				// Fails with a parse error when any Id entry is empty, and throws on missing or
				// malformed count or range entries.
				ret = ((UpdateIoResourceLogicExImpl)synthesisObject).Initialize();
				if(!ret)
					lastError = ((ILastError)synthesisObject).LastError;
			}

			return ret;	

		}

		public override object GetParseSynsesisObject()
		{
			// Returns whatever Parse last stored, including a logic object whose Initialize
			// failed.
			return synthesisObject;
		}

		private int GetLastError(int errorCode)
		{
			return errorCode 
				+ 	402653184
				+ 	22085632;
		}

		private	void	SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
