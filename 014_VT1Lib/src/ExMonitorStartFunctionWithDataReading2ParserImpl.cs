/*
 * Builds an ExMonitorStartFunctionWithDataReading2Impl on the BasicDataManager named by the
 * "dataman" attribute. It then lets base.Parse handle the child elements. Only when that succeeds
 * does it call CheckSetLogic, so the check sees every logic the children supplied. SetDocument
 * must run before Parse, because Parse looks up the data manager in doc.
 */
using MEXE02CommonLib;
using VTCommonLib;
using System.Xml;

namespace VT1Lib
{
	public class ExMonitorStartFunctionWithDataReading2ParserImpl:  VT1ParserImpl, IDocumentSetter
	{
		protected IDocument doc;

		public ExMonitorStartFunctionWithDataReading2ParserImpl()
		{
		}

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}	

		public override bool  Parse(XmlElement element)
		{	
			lastError  = 0;
			string dataManKey = element.GetAttribute("dataman");
			
			if(dataManKey.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			// The direct cast throws if the property has another type.
			BasicDataManager dataMan = (BasicDataManager)doc.GetProperty(dataManKey);

			synthesisObject = new ExMonitorStartFunctionWithDataReading2Impl(dataMan);
			
			util = new ParserUtil(doc);
			
			bool result = base.Parse(element);
			// Validation is skipped when parsing fails, so lastError keeps the parse error.
			if(result)
			{
				// CheckSetLogic is reached through the IAddLogic interface; a failure copies the
				// function object's error code.
				result = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();
				if(!result)
				{
					lastError = ((ILastError)synthesisObject).LastError;
				}
			}

			return result;
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}
	
		private int GetLastError(int errorCode)
		{
			// The local code is offset by two fixed constants.
			return errorCode + 402653184 + 63438848;
		}
		
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
