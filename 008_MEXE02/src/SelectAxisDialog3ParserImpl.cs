/*
 * Builds a SelectAxisDialog3 from an XML element: after SetApplication supplies the application
 * and its root path, Parse clears the error state, creates a new SelectAxisDialog3 and runs the
 * base parser. ParseListCol adds an element's name attribute to the object as a column.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace MEXE02
{
	/// <summary>
	/// Summary description for SelectAxisDialog3ParserImpl.
	/// </summary>
	public class SelectAxisDialog3ParserImpl : Parser2Impl, IApplicationSetter
	{
		protected IApplication app;

		public SelectAxisDialog3ParserImpl()
		{
			// Maps the key "listcol" to ParseListCol in the inherited parseElementTable.
			this.parseElementTable.Add ("listcol", new ParseElement (this.ParseListCol));
		}

		#region IApplicationSetterの実装
		public void SetApplication(IApplication app){
			this.app = app;
			this.xmlRootPath = app.XmlRootPath;
		}
		#endregion

		#region Parse2Implのメンバ
		public override bool Parse(XmlElement element){
			lastError = 0;
			synthesisObject = (object)new SelectAxisDialog3();
			util = new ParserUtil(app);
			bool b = base.Parse (element);
			return b;
		}

		protected virtual bool ParseListCol(XmlElement element){
			string s = element.GetAttribute ("name");
			// GetAttribute also returns an empty string when the name attribute is missing, so
			// that case fails here too, with code 290 and no column added.
			if (s.Equals ("")) {
				this.SetLastError(290);
				return false;
			}
			((SelectAxisDialog3)this.synthesisObject).AddCol (s);
			return true;
		}

		public override object GetParseSynsesisObject(){
			return (object)synthesisObject;
		}
		#endregion

		#region Parser2Implから移行したメンバー
		private int GetLastError(int errorCode){
			// This offset differs from the one in the SelectAxisDialog2 parser: for example, 290
			// becomes 72089890.
			return errorCode + 67108864 + 4980736;
		}

		private void SetLastError(int errorCode){
			lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
