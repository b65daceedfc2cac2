/*
 * Parses a TabViewChangeSelectedItemFunctionImpl. Each Parse creates a new function object, lets
 * the base parser fill it from the element, and succeeds only if a logic was set; otherwise it
 * copies the function's error code. SetDocument must come first because ParserUtil is built from
 * doc.
 */
using System.Xml ;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// TabViewChangeSelectedItemFunctionImplを定義するパーサクラス.
	/// </summary>
	/// <seealso cref="TabViewChangeSelectedItemFunctionImpl"/>
	public class TabViewChangeSelectedItemFunctionParserImpl : Parser2Impl,IDocumentSetter 
	{
		#region 内部フィールド
		protected IDocument doc;
		#endregion
		
		#region 構築
		public TabViewChangeSelectedItemFunctionParserImpl()
		{
		}
		#endregion

		#region IDocumentSetter 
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

			synthesisObject = new TabViewChangeSelectedItemFunctionImpl();
			util = new ParserUtil(doc);

			bool ret = base.Parse(element); 

			if(ret)
			{
				//ロジック設定確認.
				ret = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();

				if(!ret)
				{
					lastError = ((IFunction)synthesisObject).LastError;
				}
			}

			return ret;
		}

		public override object GetParseSynsesisObject() 
		{
			return (object)synthesisObject;
		}
		#endregion
		
		#region ローカルメソッド
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 51970048;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		#endregion

	}
}
