/*
 * Builds a ColumnsShowManagerImpl from a columnsshowman element and stores it in the document
 * under keyname. It then hands the manager to every function already registered in the document
 * that implements ISetColumnsShowMan. SetDocument must be called before Parse.
 */
using System.Collections;
using System.Xml;

namespace MEXE02CommonLib
{
	/// <summary>
	/// 表示列マネージャを作る &lt;columnsshowman keyname colshow&gt; のパーサ。
	/// マネージャは既に登録された ISetColumnsShowMan のファンクションにも渡す（ファンクションの後に置く）。
	/// </summary>
	public class ColumnsShowManagerParserImpl : Parser2Impl, IDocumentSetter
	{
		protected IDocument doc;

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			string keyName = element.GetAttribute("keyname");
			int colShow;
			// A missing keyname, or a colshow that is not an integer (for example "abc"), fails
			// with 0xF20122.
			if(keyName.Equals("") || !int.TryParse(element.GetAttribute("colshow"), out colShow))
			{
				SetLastError(290);
				return false;
			}
			ColumnsShowManagerImpl colShowMan = new ColumnsShowManagerImpl(colShow);
			synthesisObject = colShowMan;
			if(!doc.SetProperty(keyName, colShowMan))
			{
				lastError = doc.LastError;
				return false;
			}
			// Only functions present at this moment receive the manager; functions added
			// afterwards are not revisited.
			foreach(object function in ((Hashtable)doc.GetFunction()).Values)
			{
				if(function is ISetColumnsShowMan)
					((ISetColumnsShowMan)function).SetColumnsShowMan(colShowMan);
			}
			return true;
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 0xF20000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
