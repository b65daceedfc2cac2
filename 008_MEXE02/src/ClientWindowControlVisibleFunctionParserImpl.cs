/*
 * Parses a controlvisiblefunc element into a ClientWindowControlVisibleFunctionImpl registered
 * with the document under its keyname attribute. SetDocument must run first, since Parse uses the
 * document for registration and for the ParserUtil. The constructor maps ctrldata elements to
 * ParseCtrlData, which passes the control name and the stored key name to the function that Parse
 * created.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace MEXE02
{
	/// <summary>
	///  ClientWindowControlVisibleFunctionを解析するクラス
	/// </summary>
	public class ClientWindowControlVisibleFunctionParserImpl : ParserImpl,IDocumentSetter
	{
		protected IDocument doc;
		protected ClientWindowControlVisibleFunctionImpl ctrlVisibleFunc;
		
		protected string keyname;

		/// <summary>
		///  コンストラクタ
		/// </summary>
		public ClientWindowControlVisibleFunctionParserImpl()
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
			if(element.Name!="controlvisiblefunc")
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
			ctrlVisibleFunc=new ClientWindowControlVisibleFunctionImpl(doc);
			// The function is created and registered before the base parse so that ParseCtrlData
			// has an object to fill; a refused key stops parsing with ADD_FUNTION.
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
			if(name.Equals(""))
			{
				SetLastError((int)PARSER_ERROR.FILE_VALUE);
				return false;
			}
			// AddControlName overwrites its fields, so when several ctrldata elements appear only
			// the last name is kept.
			ctrlVisibleFunc.AddControlName(name,keyname);
			return true;
		}
		private int GetLastError(int errorCode)
		{
			return (errorCode + (int)PARSER_LEVEL.FORM+(int)MODULE_ID.CLIENT_CONTROL_VISIBLE_FUNCTION_PARSER);
		}
		private void SetLastError(int errorCode)
		{
			lastError=GetLastError(errorCode);
		}
	}
}
