/*
 * Reads the keyname and dataman attributes, fetches the named data manager from the application's
 * properties, and builds an ImportTreeViewLogicImpl around it before the base parser handles the
 * element. Both attributes have to be non-empty; keyname is validated but not kept. SetApplication
 * has to run first, since Parse calls into app.
 */
using System;

using System.Xml;
using System.Windows.Forms;

using AxMSFlexGridLib;

using MEXE02CommonLib;

namespace WaveLib
{
	public class ImportTreeViewLogicParserImpl : Parser2Impl, IApplicationSetter
	{
		private const int MEXERR_NOERROR = 0;
		private const int MEXERR_INVALIDSYNTAX = 290;
		private const int MEXERR_LEVEL_ERROR = 0x10000000;
		private const int MEXERR_FACILITY_MEXE02 = 0xCA0000;

		protected IApplication app;
		protected WaveFavoriteImportExportDataManager dataMan;

		public ImportTreeViewLogicParserImpl()
		{
		}

		#region IApplicationSetter ÉÅÉìÉo

		public void SetApplication(IApplication app)
		{
			this.app = app;

			xmlRootPath = app.XmlRootPath;
		}

		#endregion
		

		public override bool Parse(XmlElement element)
		{
			lastError = MEXERR_NOERROR;

			string keyname = element.GetAttribute("keyname");
			string dataManName = element.GetAttribute("dataman");

			if (keyname.Equals("") || dataManName.Equals(""))
			{
				SetLastError(MEXERR_INVALIDSYNTAX);
				return false;
			}

			// A property of another type makes this cast throw; a null property yields a null
			// manager.
			dataMan = (WaveFavoriteImportExportDataManager)app.GetProperty(dataManName);

			// The tree logic reads the selected group from this same manager at Initialize time,
			// not now.
			synthesisObject = new ImportTreeViewLogicImpl(dataMan);

			util = new ParserUtil(app);

			return base.Parse(element);
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		/// <summary>
		/// With this facility, short code 290 (0x122) becomes 0x10CA0122.
		/// </summary>
		private int GetLastError(int errorCode)
		{
			int lastError;

			lastError = errorCode + MEXERR_LEVEL_ERROR + MEXERR_FACILITY_MEXE02;

			return lastError;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
