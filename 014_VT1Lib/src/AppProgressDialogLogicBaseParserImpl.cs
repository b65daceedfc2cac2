/*
 * Parses an element into a new ProgressDialogLogicBase, which GetParseSynsesisObject returns. Each
 * Parse replaces the previous object and creates a ParserUtil from the application given to
 * SetApplication. SetApplication here stores only the application and takes no XML root path from
 * it.
 */
namespace VT1Lib
{
	using MEXE02CommonLib;
	public class AppProgressDialogLogicBaseParserImpl : ParserImpl, IApplicationSetter
	{
		protected IApplication app = null;
		protected MEXE02CommonLib.ProgressDialogLogicBase progressLgc;

		public AppProgressDialogLogicBaseParserImpl() : base ()
		{
		}
		public void SetApplication(IApplication app)
		{
			this.app = app;
		}

		public override bool Parse(System.Xml.XmlElement element)
		{
			lastError = 0;
			progressLgc = new MEXE02CommonLib.ProgressDialogLogicBase();
			util = new MEXE02CommonLib.ParserUtil(app);

			return base.Parse(element);
		}
		public override object GetParseSynsesisObject()
		{
			return progressLgc;
		}
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 15597568;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
