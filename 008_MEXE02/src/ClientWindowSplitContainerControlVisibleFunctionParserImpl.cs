/*
 * Parses a splitcontainercontrolvisiblefunc element into a
 * ClientWindowSplitContainerControlVisibleFunctionImpl registered with the document under its
 * keyname attribute. SetDocument must run first, because Parse uses the document to register the
 * function and to build the ParserUtil. ctrldata elements are mapped to ParseCtrlData. That method
 * passes the control name, the panel name and the stored key name into the function Parse created.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace MEXE02
{
	/// <summary>
	///  ClientWindowSplitContainerControlVisibleFunctionを解析するクラス
	/// </summary>
	public class ClientWindowSplitContainerControlVisibleFunctionParserImpl : ParserImpl,IDocumentSetter
	{
		protected IDocument doc;
		protected ClientWindowSplitContainerControlVisibleFunctionImpl ctrlVisibleFunc;
		
		protected string keyname;

		/// <summary>
		///  コンストラクタ
		/// </summary>
		public ClientWindowSplitContainerControlVisibleFunctionParserImpl()
		{
			parseElementTable.Add("ctrldata",new ParseElement(ParseCtrlData));
		}
		/// <summary>
		/// ドキュメントインタフェースを設定する
		/// </summary>
		/// <param name="doc">ドキュメントインターフェイス</param>
		public void SetDocument(IDocument doc)
		{
			this.doc=doc;
			xmlRootPath=doc.XmlRootPath;
		}
		/// <summary>
		///  パーサのメソッド
		/// </summary>
		/// <param name="element">解析を行うルート要素</param>
		public override bool Parse(XmlElement element)
		{
			if(element.Name!="splitcontainercontrolvisiblefunc")
			{
				SetLastError((int)PARSER_ERROR.ROOT_ELEMENT_NAME);
				return false;
			}
			keyname=element.GetAttribute("keyname");
			if(keyname.Equals(""))
			{
				SetLastError((int)PARSER_ERROR.FILE_VALUE);
				return false;
			}
			// The function is created and registered before the base parse because ParseCtrlData
			// writes into ctrlVisibleFunc.
			ctrlVisibleFunc=new ClientWindowSplitContainerControlVisibleFunctionImpl(doc);
			bool bret=doc.AddFunction(keyname,ctrlVisibleFunc);
			if(!bret)
			{
				SetLastError((int)PARSER_ERROR.ADD_FUNTION);
				return bret;
			}
			util=new ParserUtil(doc);
			bret=base.Parse(element);
			return bret;
		}

		// ctrldata要素の解析
		/// <summary>
		///  ctrldata要素のパーサメソッド
		/// </summary>
		/// <param name="element">ctrldata要素</param>
		protected virtual bool ParseCtrlData(XmlElement element)
		{
			string name=element.GetAttribute("name");
			string panel=element.GetAttribute("panel");
			// Both name and panel are required; either one empty fails the element with
			// FILE_VALUE. A later ctrldata element overwrites the values of an earlier one.
			if(name.Equals("")||panel.Equals(""))
			{
				SetLastError((int)PARSER_ERROR.FILE_VALUE);
				return false;
			}
			ctrlVisibleFunc.AddControlName(name,panel,keyname);
			return true;
		}
		private int GetLastError(int errorCode)
		{
			return (errorCode + (int)PARSER_LEVEL.FORM+(int)MODULE_ID.CLIENT_SPLITCONTAINER_CONTROL_VISIBLE_FUNCTION_PARSER);
		}
		private void SetLastError(int errorCode)
		{
			lastError=GetLastError(errorCode);
		}
	}
}
