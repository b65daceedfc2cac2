/*
 * Parses a closefunc element into a CloseFunctionImpl registered with the document under the
 * element's keyname attribute. SetDocument must run first. An empty keyname fails with FILE_VALUE
 * and a refused registration fails with ADD_FUNTION. Otherwise the base parser handles the rest of
 * the element with a ParserUtil built on the document.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace MEXE02
{
	/// <summary>
	///  CloseFunctionを解析するクラス
	/// </summary>
	public class CloseFunctionParserImpl : ParserImpl,IDocumentSetter
	{
		protected IDocument doc;
		protected CloseFunctionImpl closeFunc;
		/// <summary>
		///  コンストラクタ
		/// </summary>
		public CloseFunctionParserImpl()
		{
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
			if(element.Name!="closefunc")
			{
				SetLastError((int)PARSER_ERROR.ROOT_ELEMENT_NAME);
				return false;
			}
			string key=element.GetAttribute("keyname");
			if(key.Equals(""))
			{
				SetLastError((int)PARSER_ERROR.FILE_VALUE);
				return false;
			}
			closeFunc=new CloseFunctionImpl(doc);
			bool bret=doc.AddFunction(key,closeFunc);
			if(!bret)
			{
				SetLastError((int)PARSER_ERROR.ADD_FUNTION);
				return bret;
			}
			util=new ParserUtil(doc);
			bret=base.Parse(element);
			return bret;
		}
		private int GetLastError(int errorCode)
		{
			// Combines the raw code with the form parser level and the close function parser
			// module offset.
			return (errorCode + (int)PARSER_LEVEL.FORM+(int)MODULE_ID.CLOSE_FUNCTION_PARSER);
		}
		private void SetLastError(int errorCode)
		{
			lastError=GetLastError(errorCode);
		}
	}
}
