/*
 * Builds an ImportFileLogicImpl from a configuration element, registers it as an application
 * property under the element's keyname, and lets the base parser dispatch children. A "resource"
 * child loads another XML file under the root path and parses its root with the same handlers; an
 * "extdef" child passes its filter attribute to the logic object. SetApplication has to come
 * first, since it supplies app and xmlRootPath.
 */
using System;

using System.Xml;
using System.Windows.Forms;

using AxMSFlexGridLib;

using MEXE02CommonLib;

namespace WaveLib
{
	public class ImportFileLogicParserImpl : ParserImpl, IApplicationSetter
	{
		private const int MEXERR_NOERROR = 0;
		private const int MEXERR_OPENFAIL = 288;
		private const int MEXERR_INVALIDSYNTAX = 290;
		private const int MEXERR_LEVEL_ERROR = 0x10000000;
		private const int MEXERR_FACILITY_MEXE02 = 0xD00000;

		protected IApplication app;

		protected ImportFileLogicImpl importFileLgc;

		public ImportFileLogicParserImpl()
		{
			parseElementTable.Add("resource", new ParseElement(ParseResource));
			parseElementTable.Add("extdef", new ParseElement(ParseExtDef));
		}

		public void SetApplication(IApplication app)
		{
			this.app = app;

			xmlRootPath = app.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = MEXERR_NOERROR;

			string keyname = element.GetAttribute("keyname");
			if (keyname.Equals(""))
			{
				SetLastError(MEXERR_INVALIDSYNTAX);
				return false;
			}

			// Created before the base parse so that ParseExtDef has an object to add filters to.
			importFileLgc = new ImportFileLogicImpl(app);
			bool ret = app.SetProperty(keyname, importFileLgc);
			if (!ret)
			{
				// The application reports its own registration error, which is passed through.
				lastError = ((ILastError)app).LastError;
				return ret;
			}

			util = new ParserUtil(app);

			ret = base.Parse(element);

			return ret;
		}
		public override object GetParseSynsesisObject()
		{
			return importFileLgc;
		}

		protected virtual bool ParseResource(XmlElement element)
		{
			// The file attribute is joined to the root path with a backslash, so root "cfg" and
			// file "res.xml" give "cfg\res.xml".
			string resfile = xmlRootPath + "\\" + element.GetAttribute("file");
			XmlDocument xmlDoc = new XmlDocument();
			try
			{
				xmlDoc.Load(resfile);
			}
			catch
			{
				// Any load failure, whether a missing file or bad XML, maps to the open-failure
				// code.
				SetLastError(MEXERR_OPENFAIL);
				return false;
			}
			// The base parser is used, not this class's Parse, so a resource file adds to the
			// existing logic object rather than creating a new one.
			return base.Parse(xmlDoc.DocumentElement);
		}

		protected virtual bool ParseExtDef(XmlElement element)
		{
			string filterText = element.GetAttribute("filter");
			if (filterText.Equals(""))
			{
				SetLastError(MEXERR_INVALIDSYNTAX);
				return false;
			}

			importFileLgc.AddFilter(filterText);

			return true;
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
