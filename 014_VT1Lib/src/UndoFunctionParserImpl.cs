/*
 * Parses an UndoFunction element. keyname is required, an UndoFunctionImpl is created on the
 * document given by SetDocument, and it is registered in the document under that key before the
 * base parse runs. If registration fails, the document's own error code is reported.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// UndoFunctionParserImpl の概要の説明です。
	/// </summary>
	public class UndoFunctionParserImpl : ParserImpl , IDocumentSetter
	{
		protected	IDocument			doc;
		protected	UndoFunctionImpl	undoFunc;


		public UndoFunctionParserImpl() : base()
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
		//	<UndoFunction keyname="">
		//	</UndoFunction>
		//
		//	keyname:ファンクション登録キー名
		//	  ex)"PositionCorrectionFunction"
		//
		//	return:成功＝true、失敗＝false
		//////////////////////////////////////////////////////////
		public override bool Parse(XmlElement element)
		{
			lastError = 0;

			string	keyName = element.GetAttribute("keyname");
			if(keyName.Equals(""))
			{
				SetLastError(ErrorCodeTable.ERROR_PARSE_DATAMANTYPE);
				return false;
			}

			// Created and registered before the base parse, so the function stays registered even
			// if the later parse fails.
			undoFunc = new  UndoFunctionImpl(doc);
			if(!doc.AddFunction(keyName, (IFunction)undoFunc))
			{
				// The document is cast to ILastError to read the reason AddFunction refused.
				lastError = ((ILastError)doc).LastError;
				return false;
			}

			util = new ParserUtil(doc);

			// No CheckSetLogic call follows the base parse.
			return base.Parse(element);
		}



		private int GetLastError(int errorCode)
		{
			return errorCode 
				+ 	402653184
				+ 	8912896;
		}

		private	void	SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}


	}
}
