/*
 * Parses the search-all logic. Parse requires a keyname attribute and creates a
 * SystemSearchAllLogicDocImpl. Each unconnectionerrorcode child is parsed again by the base
 * parser, whose ParseCodeData hook adds one converted code to the logic's tolerated list.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <seealso cref="SystemSearchAllLogicDocImpl"/>
	public class SystemSearchAllLogicDocParserImpl : Parser2Impl,IDocumentSetter
	{
		protected IDocument doc;

		public SystemSearchAllLogicDocParserImpl()
		{
			parseElementTable.Add("unconnectionerrorcode",new ParseElement(ParseUnConnectionErrorCode));
		}


		#region IDocumentSetter メンバ

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}

		#endregion
		
		#region IParser メンバ
		public override bool Parse(XmlElement element) 
		{
			lastError = 0;

			// An empty keyname gives error 290; the value itself is not stored.
			if(element.GetAttribute("keyname").Equals(""))
			{
				SetLastError(290);
				return false;
			}

			synthesisObject = new SystemSearchAllLogicDocImpl(doc);
			util = new ParserUtil(doc);

			if(!base.Parse(element))
			{
				return false;
			}
			
			return true;
		}

		public override object GetParseSynsesisObject() 
		{
			return (object)synthesisObject;
		}
		#endregion

		protected virtual bool ParseUnConnectionErrorCode(XmlElement element)
		{
			return base.Parse(element);
		}


		#region ローカルメソッド
		/// <summary>
		/// The code attribute must be present, or error 290 is set; a -1 from ConvertCodeData ends
		/// with false and adds no code.
		/// </summary>
		protected override bool ParseCodeData(XmlElement element)
		{
			string codeStr = element.GetAttribute("code");
			if(codeStr.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			int code = ConvertCodeData(convertLogic,codeStr);
			if(code == -1)
			{
				return false;
			}

			((SystemSearchAllLogicDocImpl)synthesisObject).AddUnConnectionErrorCode(code);

			return true;
		}
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 51314688;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
