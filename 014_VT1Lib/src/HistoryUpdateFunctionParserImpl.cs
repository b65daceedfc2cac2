/*
 * Builds a HistoryUpdateFunctionImpl from configuration XML. keyname and dataman are both required
 * (290), but keyname is only checked for presence. The data manager is looked up as the document
 * property named by dataman and passed to the function. The base parser then handles the child
 * elements, and CheckSetLogic fails the parse if no code logic was supplied. SetDocument must be
 * called before Parse.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using System.Windows.Forms;

namespace VT1Lib
{
	//-------------------------*
	//	HistoryUpdate function parseter	*
	//-------------------------*
	public class HistoryUpdateFunctionParserImpl : Parser2Impl, IDocumentSetter
	{
		protected IDocument	 doc;
		public HistoryUpdateFunctionParserImpl() : base()
		{
		}
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError  = 0;
			// キー名（関数名）を取得
			string className = element.GetAttribute("keyname");
			if(className.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			//データマネージャを取得
			string dataManager	=element.GetAttribute("dataman");
			if(dataManager.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			// A property of another type throws InvalidCastException here, while a missing one
			// passes null to the function.
			CmdDataManagerImpl dataMan = (CmdDataManagerImpl)doc.GetProperty(dataManager);

			synthesisObject = new HistoryUpdateFunctionImpl(dataMan);

			util =new ParserUtil(doc);

			bool ret = base.Parse(element);
			if(ret)
			{
				// A missing code logic surfaces as the function's code built from 800.
				ret = ((IAddLogic)synthesisObject).CheckSetLogic();
				if(!ret) { lastError = ((ILastError)synthesisObject).LastError; }
			}

			return ret;
		}

		// パース結果のオブジェクトを返す
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;	
		}

		//-----------------------------*
		//	 Error process (private)	*
		//-----------------------------*
		int GetLastError( int errorCode )
		{
			// Example: local code 290 gives 402653184 + 6160384 + 290 = 408813858.
			return 402653184 + errorCode + 6160384;
		}
		void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
