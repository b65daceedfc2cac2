/*
 * Turns an hmicancelfunc element into an HMICancelFunctionImpl. It checks the element name (289)
 * and a non-empty keyname (290), then registers the new function with the document under keyname
 * before the base Parse handles the child elements. CheckSetLogic runs last, so a definition
 * missing required logic fails. SetDocument must be called first.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
	//-----------------------*
	// HMICancelFunction定義	*
	//-----------------------*
	public class HMICancelFunctionParserImpl : Parser2Impl, IDocumentSetter
	{
		protected IDocument			doc;
		public HMICancelFunctionParserImpl() : base()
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

			// 文法チェック
			if(element.Name != "hmicancelfunc")
				{ SetLastError(289);	return false; }

			// キー名（関数名）を取得
			string keyName = element.GetAttribute("keyname");
			if(keyName.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			// HMICancelFunctionImpl 定義 ***********************
			synthesisObject = new HMICancelFunctionImpl(doc);

			// ドキュメントに機能を追加する
			bool ret = doc.AddFunction(keyName, (IFunction)synthesisObject);
			// If registration fails, the document's own error code is reported.
			if(ret == false)
				{ lastError = ((ILastError)doc).LastError; return false; }
			// ***************************************************

			util =new ParserUtil(doc);

			ret = base.Parse(element);

			// The function stays registered in the document even when child parsing or this check
			// fails. A missing required logic object surfaces as the function's code built from
			// 800.
			if(ret)
			{
				// 未設定チェック
				ret = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();
				if(!ret) { lastError = ((ILastError)(IFunction)synthesisObject).LastError; }
			}

			return ret;
		}

		// パース結果のオブジェクトを返す
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;	
		}

		//--------------------------*
		//	エラー処理（private）	*
		//--------------------------*
		private int GetLastError( int errorCode )
		{
			// Example: local code 290 gives 402653184 + 28114944 + 290 = 430768418.
			return 402653184 + errorCode + 28114944;
		}
		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
	}
}
