/*
 * Loads a user data XML file for import, checks that its root element is "userdataroot", and
 * flattens its "path", "group" and "data" elements into nested hashtables. On success
 * ImportSaveFile hands the parsed document and that path table to the shared FavoriteManager,
 * where later import steps read them. AddFilter stores a file dialog filter and derives an
 * extension from it. Failures set LastError to a composed code instead of throwing.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using System.Collections;
using System.Windows.Forms;
using System.IO;

using AxMSFlexGridLib;

using MEXE02CommonLib;


namespace WaveLib
{
	public class ImportFileLogicImpl : ILastError
	{
		private const int MEXERR_NOERROR = 0;
		private const int MEXERR_BADUSERDATA = 2757;
		private const int MEXERR_LOADFILENOTFOUND = 2758;
		private const int MEXERR_BADFILE = 4853;
		private const int MEXERR_LEVEL_ERROR = 0x10000000;
		private const int MEXERR_FACILITY_MEXE02 = 0xD10000;
		private const string XML_USERDATAROOT = "userdataroot";

		private IApplication app;
		protected int lastError;

		protected string extension = "";
		protected string filter = "";

		protected FavoriteManager favMan = FavoriteManager.GetFavoriteManager();

		protected Hashtable pathTable = new Hashtable();
		protected XmlDocument importXmlDocument = new XmlDocument();
		
		protected ArrayList importModelList = new ArrayList();
		public ArrayList ImportModelList
		{
			get { return importModelList; }
		}

		public ImportFileLogicImpl(IApplication app)
		{
			this.app = app;
		}

		public void AddFilter(string filter)
		{
			this.filter = filter;
			// The extension is whatever follows the last '*', so "Data (*.xml)|*.xml" gives
			// ".xml"; with no '*' the index is -1 and the whole filter is kept.
			int num = filter.LastIndexOf("*");
			extension = filter.Remove(0, num+1);
		}

		public string Filter
		{
			get { return filter; }
		}

		public string Extension
		{
			get { return extension; }
		}

		public virtual bool ImportSaveFile(string filePathName)
		{
			lastError = MEXERR_NOERROR;

			// The manager is only updated after a load that succeeded, so a failed import leaves
			// its earlier document and table in place.
			if (!LoadFavariteFile(filePathName))
			{
				return false;
			}
			
			favMan.ImportXmlDocment = importXmlDocument;
			favMan.ImportPathTable = pathTable;
			
			return true;
		}

		private bool LoadFavariteFile(string fileName)
		{
			lastError = MEXERR_NOERROR;

			if (!File.Exists(fileName))
			{
				SetLastError(MEXERR_LOADFILENOTFOUND);
				return false;
			}

			XmlReader reader = null;

			try
			{
				XmlReaderSettings setting = new XmlReaderSettings();
				// The reader is used only to check the root element's name; the document itself is
				// loaded separately below.
				setting.ConformanceLevel = ConformanceLevel.Fragment;
				setting.IgnoreWhitespace = true;
				setting.IgnoreComments = true;
				reader = XmlReader.Create(fileName, setting);

				importXmlDocument = new XmlDocument();
				// With no resolver, the document does not fetch external entities or DTDs while
				// loading.
				importXmlDocument.XmlResolver = null;
				importXmlDocument.Load(fileName);
				XmlElement rootElement = importXmlDocument.DocumentElement;

				// MoveToContent skips the declaration and other non-content nodes, so the check
				// below sees the root element.
				reader.Read();
				reader.MoveToContent();

				if (reader.NodeType == XmlNodeType.Element)
				{
					if (!reader.LocalName.Equals(XML_USERDATAROOT))
					{
						SetLastError(MEXERR_BADUSERDATA);
						return false;
					}
				}
				else
				{
					SetLastError(MEXERR_BADFILE);
					return false;
				}

				pathTable.Clear();
				// The table passed in is filled in place and also returned.
				pathTable = makeCustomDataPath(rootElement, pathTable);

				return true;

			}
			catch (Exception)
			{
				// Every exception, including malformed XML, is reported with the file-not-found
				// code.
				SetLastError(MEXERR_LOADFILENOTFOUND);
				return false;
			}
			finally
			{
				// The reader is closed on each exit path, including the early returns inside the
				// try.
				if (reader != null)
				{
					reader.Close();
				}
			}
		}

		/// <summary>
		/// Recursively maps each "path" or "group" element's name to a new child table and each
		/// "data" element's name to its comment text; for example a group "A" holding data x with
		/// comment "c" yields {"A": {"x": "c"}}. A repeated name replaces the earlier entry, and a
		/// missing name attribute gives the key "".
		/// </summary>
		private Hashtable makeCustomDataPath(XmlElement parentElement, Hashtable parentTable)
		{
			Hashtable pathTable;

			// Only element children are handled; other node kinds such as comments are skipped.
			foreach (XmlNode node in parentElement.ChildNodes)
			{
				XmlElement el = node as XmlElement;
				if (el == null)
					continue;
				pathTable = new Hashtable();
				if ((el.Name == "path") | (el.Name == "group"))
				{
					string nodeKeyname = el.GetAttribute("name");

					if (!parentTable.ContainsKey(nodeKeyname))
						parentTable.Add(nodeKeyname, pathTable);
					else
						parentTable[nodeKeyname] = pathTable;

					if (el.HasChildNodes)
						makeCustomDataPath(el, pathTable);
				}


				if (el.Name == "data")
				{
					string keyname = el.GetAttribute("name");
					string itemname = el.GetAttribute("comment");

					if (!parentTable.ContainsKey(keyname))
						parentTable.Add(keyname, itemname);
					else
						parentTable[keyname] = itemname;

				}
			}

			return parentTable;
		}

		public int LastError
		{
			get { return lastError; }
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
