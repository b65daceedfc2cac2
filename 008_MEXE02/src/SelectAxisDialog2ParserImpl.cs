/*
 * Builds a SelectAxisDialog2 from an XML element: SetApplication supplies the application and its
 * XML root path, and Parse then clears the error state, creates a new SelectAxisDialog2 and hands
 * the element to the base parser. GetParseSynsesisObject returns the object that was built.
 */
using System.Xml;
using MEXE02CommonLib;

namespace MEXE02
{
	/// <summary>
	/// Summary description for SelectAxisDialog2ParserImpl.
	/// </summary>
	public class SelectAxisDialog2ParserImpl : Parser2Impl, IApplicationSetter
	{
		protected IApplication app;

		public SelectAxisDialog2ParserImpl()
		{
		}

		#region IApplicationSetterの実装
		/// <summary>
		/// Call this before Parse, because Parse passes app to the new ParserUtil.
		/// </summary>
		public void SetApplication(IApplication app){
			this.app = app;
			this.xmlRootPath = app.XmlRootPath;
		}
		#endregion

		#region Parse2Implのメンバ
		public override bool Parse(XmlElement element){
			lastError = 0;
			synthesisObject = (object)new SelectAxisDialog2();
			util = new ParserUtil(app);
			bool b = base.Parse (element);
			return b;
		}

		public override object GetParseSynsesisObject(){
			return (object)synthesisObject;
		}
		#endregion

		#region Parser2Implから移行したメンバー
		private int GetLastError(int errorCode){
			// Adds a fixed offset to the code: for example, 1 becomes 1 + 67108864 + 4194304 =
			// 71303169.
			return errorCode + 67108864 + 4194304;
		}

		private void SetLastError(int errorCode){
			lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
