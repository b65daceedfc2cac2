/*
 * Parses an element into an UpdateIoResourceLogicEx2Impl. The keyname, resman and diffresman
 * attributes are all required, and the two manager names are passed to the logic object. The base
 * parse fills the logic's resource table from child elements before Initialize reads it.
 * SetDocument must be called first so that the document and XML root path are set.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// UpdateIoResourceLogicEx2ParserImpl	の概要の説明です。
	/// </summary>
	public class UpdateIoResourceLogicEx2ParserImpl : Parser2Impl , IDocumentSetter
	{
		protected	IDocument					doc;

		public UpdateIoResourceLogicEx2ParserImpl() : base()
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
		
			// Cleared up front, so a rejected element reports only the code set below.
			lastError = 0;

			string	keyName = element.GetAttribute("keyname");
			string	resManName = element.GetAttribute("resman");
			string	diffResManName = element.GetAttribute("diffresman");

			if(keyName.Equals("") || resManName.Equals("") || diffResManName.Equals(""))
			{
				SetLastError(ErrorCodeTable.ERROR_PARSE_DATAMANTYPE);
				return false;
			}
			// Only the names are stored here; UpdateResource resolves the managers from the
			// document when it first runs.
			synthesisObject = new UpdateIoResourceLogicEx2Impl(
				doc,
				resManName, 
				diffResManName);

			util = new ParserUtil(doc);

			// Initialize runs only after children have filled the resource table it reads; its
			// result becomes the return value.
			bool	ret = base.Parse(element);

			if(ret)
			{
				// Fails with a parse error if any Id entry is empty, and throws on missing or
				// malformed count or range entries.
				ret = ((UpdateIoResourceLogicEx2Impl)synthesisObject).Initialize();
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
				+ 	22347776;
		}

		private	void	SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
