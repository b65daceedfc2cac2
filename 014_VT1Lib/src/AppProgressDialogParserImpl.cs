/*
 * Parses an element into a new ProgressDialog, then checks through IAddLogic.CheckSetLogic that
 * the parse attached the logic the dialog needs. A failed check copies the dialog's own error into
 * lastError. SetApplication must run before Parse, because it stores the application that the
 * ParserUtil is built from.
 */
namespace VT1Lib
{
	using MEXE02CommonLib;
	public class AppProgressDialogParserImpl : Parser2Impl, IApplicationSetter
	{
		protected IApplication app;

		public AppProgressDialogParserImpl()
		{
		}

		public void SetApplication(IApplication app)
		{
			this.app = app;
			xmlRootPath = app.XmlRootPath;
		}

		public override bool Parse(System.Xml.XmlElement element)
		{
			synthesisObject = new MEXE02CommonLib.ProgressDialog();
			util = new ParserUtil(app);
			bool ret = base.Parse(element);
			if (ret) {
				ret = ((IAddLogic)synthesisObject).CheckSetLogic();
				if (!ret) {
					lastError = ((ILastError)(IAddLogic)synthesisObject).LastError;
				}
			}
			return ret;
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 327680;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
