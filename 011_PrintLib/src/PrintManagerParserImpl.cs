/*
 * Reads a printman XML element into a new PrintManager, registers that manager in the document
 * under the element's keyname, and then fills it from the element's children. The constructor maps
 * the child names format, resource, printitem, data and loadlogic to handlers. The resource and
 * data handlers load a separate file relative to the document's XML root and pass its root back to
 * base.Parse. SetDocument must run before Parse. Once the children are parsed, the manager's
 * CheckSetLogic decides the final result.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace PrintLib
{
	public class PrintManagerParserImpl : ParserImpl, IDocumentSetter
	{
		protected IDocument doc;
		protected PrintManager printMan;

		public PrintManagerParserImpl()
		{
			// Keys are element names; each handler sets lastError before it returns false.
			this.parseElementTable.Add("format", new ParseElement(ParseFormat));
			this.parseElementTable.Add("resource", new ParseElement(ParseResource));
			this.parseElementTable.Add("printitem", new ParseElement(ParsePrintItem));
			this.parseElementTable.Add("data", new ParseElement(ParseData));
			this.parseElementTable.Add("loadlogic", new ParseElement(ParseLoadLogic));
		}

		/// <summary>
		/// Also takes the XML root path that ParseResource and ParseData put in front of their file
		/// attribute.
		/// </summary>
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			if (element.Name != "printman") // 要素名の確認
			{
				this.SetLastError(289);
				return false;
			}

			string keyName = element.GetAttribute("keyname");
			if (keyName.Equals(""))
			{
				this.SetLastError(290);
				return false;
			}

			// The manager is created and registered before any child is read, so the handlers can
			// add to it; it stays registered in the document even if a later step fails.
			this.printMan = new PrintManager(this.doc); // 印刷管理を新しく作る

			bool result = this.doc.SetProperty(keyName, this.printMan);
			if (result == false)
			{
				this.lastError = ((ILastError)this.doc).LastError;
				return result;
			}

			// Must exist before base.Parse, because ParseLoadLogic calls util.LoadLogic.
			this.util = new ParserUtil(this.doc);

			result = base.Parse(element);
			if (result == true)
			{
				// Runs only when all children succeeded; a false result carries the manager's own
				// error code.
				result = this.printMan.CheckSetLogic();
				if (result == false)
				{
					this.lastError = this.printMan.LastError;
				}
			}
			return result;
		}

		protected virtual bool ParseFormat(XmlElement element)
		{
			string page = element.GetAttribute("page");
			string allPage = element.GetAttribute("allpage");
			string date = element.GetAttribute("date");
			string time = element.GetAttribute("time");
			string path = element.GetAttribute("path");
			string fileName = element.GetAttribute("filename");

			// XmlElement.GetAttribute returns an empty string for a missing attribute, so an
			// absent value and an empty value both fail with 290, and no format is added.
			if (page.Equals("") || allPage.Equals("") || date.Equals("") ||
				time.Equals("") || path.Equals("") || fileName.Equals(""))
			{
				this.SetLastError(290);
				return false;
			}

			this.printMan.AddFormat("page", page);
			this.printMan.AddFormat("allpage", allPage);
			this.printMan.AddFormat("date", date);
			this.printMan.AddFormat("time", time);
			this.printMan.AddFormat("path", path);
			this.printMan.AddFormat("filename", fileName);
			return true;
		}

		protected virtual bool ParseResource(XmlElement element)
		{
			/// 外部XML文書の読み込みを行う

			string xmlFilePath = this.xmlRootPath + @"\" + element.GetAttribute("file");
			XmlDocument xmlDoc = new XmlDocument();
			// With a null XmlResolver, Load does not fetch external entities or DTDs that the file
			// refers to.
			xmlDoc.XmlResolver = null;
			try
			{
				xmlDoc.Load(xmlFilePath);
			}
			catch
			{
				// Any exception during the load, such as a missing file or malformed XML, is
				// reported as 288.
				this.SetLastError(288);
				return false;
			}

			if (xmlDoc.DocumentElement.Name != "printmanres") // 要素名の確認
			{
				//フォーマットエラー
				this.SetLastError(289);
				return false;
			}

			// The root must be printmanres, and it goes through base.Parse just as the printman
			// element itself does.
			return base.Parse(xmlDoc.DocumentElement);
		}

		protected virtual bool ParsePrintItem(XmlElement element)
		{
			string key = element.GetAttribute("key");
			string title = element.GetAttribute("title");
			string type = element.GetAttribute("type");
			string viewManName = element.GetAttribute("viewmanname");

			// All four attributes are required; if one is missing, no PrintItem is created.
			if (key.Equals("") || title.Equals("") || type.Equals("") || viewManName.Equals(""))
			{
				this.SetLastError(290);
				return false;
			}

			PrintItem pi = new PrintItem(key, title, type, viewManName);

			this.printMan.AddPrintItem(pi);
			return true;
		}

		protected virtual bool ParseData(XmlElement element)
		{
			/// 外部XML文書の読み込みを行う

			string xmlFilePath = this.xmlRootPath + @"\" + element.GetAttribute("file");
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			try
			{
				xmlDoc.Load(xmlFilePath);
			}
			catch
			{
				this.SetLastError(288);
				return false;
			}

			// Same loading steps as ParseResource, except the root must be printmandata.
			if (xmlDoc.DocumentElement.Name != "printmandata") // 要素名の確認
			{
				//フォーマットエラー
				this.SetLastError(289);
				return false;
			}

			return base.Parse(xmlDoc.DocumentElement);
		}

		protected virtual bool ParseLoadLogic(XmlElement element)
		{
			string keyName = element.GetAttribute("keyname");
			if (keyName.Equals(""))
			{
				this.SetLastError(290);
				return false;
			}

			// A null result means LoadLogic failed, and its error code is copied unchanged;
			// otherwise the object is stored in the manager under keyname, and if the manager
			// rejects it, the manager's code is copied.
			object newElement = util.LoadLogic(element);
			if (newElement == null)
			{
				this.lastError = util.LastError;
				return false;
			}

            if (!this.printMan.AddLogic(keyName, newElement))
            {
                this.lastError = this.printMan.LastError;
                return false;
            }
			return true;
		}

		private int GetLastError(int errorCode)
		{
			// For example, 289 becomes 0x2C000000 + 0x160000 + 289 = 0x2C160121.
			return (errorCode + (int)LibraryCode.PRINTLIB_DLL + (int)ClassCode.PRINTMANAGERPARSERIMPL);
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = this.GetLastError(errorCode);
		}
	}
}
