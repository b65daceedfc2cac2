/*
 * Reads the keyname and dataman attributes, looks up the named data manager among the
 * application's properties, and creates an ImportListViewLogicImpl bound to it before the base
 * parser processes the element. Both attributes are required; keyname is only checked here.
 * SetApplication has to be called first.
 */
using System;

using System.Xml;
using System.Windows.Forms;

using AxMSFlexGridLib;

using MEXE02CommonLib;

namespace WaveLib
{
	public class ImportListViewLogicParserImpl : Parser2Impl, IApplicationSetter
	{
		private const int MEXERR_NOERROR = 0;
		private const int MEXERR_INVALIDSYNTAX = 290;
		private const int MEXERR_LEVEL_ERROR = 0x10000000;
		private const int MEXERR_FACILITY_MEXE02 = 0xCE0000;

		protected IApplication app;
		protected WaveFavoriteImportExportDataManager dataMan;

		protected string registryKey = "";

		public ImportListViewLogicParserImpl()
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

			// Either attribute being empty or absent fails with invalid syntax before any lookup
			// is made.
			if (keyname.Equals("") || dataManName.Equals(""))
			{
				SetLastError(MEXERR_INVALIDSYNTAX);
				return false;
			}

			// The property has to be a WaveFavoriteImportExportDataManager, or the cast throws; a
			// null property passes through as null.
			dataMan = (WaveFavoriteImportExportDataManager)app.GetProperty(dataManName);

			synthesisObject = new ImportListViewLogicImpl(dataMan);

			util = new ParserUtil(app);

			return base.Parse(element);
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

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
