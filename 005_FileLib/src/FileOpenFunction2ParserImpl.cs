/*
 * Builds and configures the open-file function from a "fileopenfunc" XML element. Parse creates
 * the function, registers it with the application under the element's keyname, then hands the
 * element to the base parser, where the handlers registered in the constructor for child element
 * names add logics, set the dialog title and choose the preselected filter. A "resource" child
 * pulls the same kinds of elements from a separate XML file. SetApplication must come first, since
 * Parse and ParseResource use app and xmlRootPath.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using MEXE02CommonLib;

namespace FileLib
{
	/// <summary>
	/// FileOpenFunction2ParserImpl for IParser
	/// </summary>
	public class FileOpenFunction2ParserImpl : ParserImpl,IApplicationSetter
	{
		protected IApplication app;
		protected FileOpenFunction2Impl fileOpenFunc;

		public FileOpenFunction2ParserImpl()
		{
			parseElementTable.Add("resource",new ParseElement(this.ParseResource));
			parseElementTable.Add("loadlogic",new ParseElement(this.ParseLoadLogic));
			parseElementTable.Add("dialogtitle",new ParseElement(this.ParseDialogTitle));
			parseElementTable.Add("filterindex",new ParseElement(this.ParseFilterIndex));
		}

		// IApplicationSetter
		public void SetApplication(IApplication appMan)
		{
			this.app = appMan;
			this.xmlRootPath = this.app.XmlRootPath;
		}
		
		// Methods of IParser
		public override bool Parse(XmlElement element)
		{
			if(element.Name != "fileopenfunc")
			{
				SetLastError(ErrorMessageManager.XMLERROR_INVALID_ELEMENT_NAME);
				return false;
			}
			string funcKeyname = element.GetAttribute("keyname");
			if(funcKeyname.Equals(""))
			{
				this.SetLastError(290);
				return false;
			}
			//create FileOpenFunction and add to app
			this.fileOpenFunc = new FileOpenFunction2Impl(this.app);
			// add function
			bool ret = true;
			// The function is registered before its children are parsed, so a later failure
			// returns false with the function already added.
			ret = this.app.AddFunction(funcKeyname,this.fileOpenFunc);
			if(!ret)
			{
				// error -- SetLastError
				this.SetLastError(ErrorMessageManager.DLL_CANT_ADD_FUNCTION);
				return ret;
			}
			// make util
			this.util = new ParserUtil(this.app);
			// parse
			ret = base.Parse(element);
			if(ret)
			{
				// Parsing succeeds only if some loadlogic element supplied a create-document
				// logic.
				ret = this.fileOpenFunc.CheckSetLogic();
				if(!ret)
				{
					this.lastError = this.fileOpenFunc.LastError;
				}
			}
			return ret;
		}

		protected virtual bool ParseLoadLogic(XmlElement element)
		{
			string keyName = element.GetAttribute("keyname");
			if(keyName.Equals(""))
			{
				this.SetLastError(ErrorMessageManager.XMLERROR_INVALID_ATTRIBUTE_VALUE);
				return false;
			}
			// ParserUtil builds the logic object from the element, and AddLogic then files it
			// under keyname; a repeated file-logic key fails.
			object retLgc = util.LoadLogic(element);
			if(retLgc == null)
			{
				this.lastError = util.LastError;
				return false;
			}
			if(!this.fileOpenFunc.AddLogic(keyName,retLgc))
			{
				this.lastError = this.fileOpenFunc.LastError;
				return false;
			}
			return true;
		}

		protected virtual bool ParseResource(XmlElement element)
		{
			// get resource doucument
			string resPath = this.xmlRootPath + @"\" + element.GetAttribute("file");
			// The path is xmlRootPath, a backslash and the file attribute, so root R and file
			// "res.xml" give R\res.xml. Any load failure is reported as not found.
			XmlDocument resDoc = new XmlDocument();
			try
			{
				resDoc.Load(resPath);
			}
			catch
			{
				this.SetLastError(ErrorMessageManager.XMLERROR_XML_NOT_FOUND);
				return false;
			}
			if(resDoc.DocumentElement.Name != "fileopenfunctionres")
			{
				SetLastError(ErrorMessageManager.XMLERROR_INVALID_ELEMENT_NAME);
				return false;
			}
			// The resource root goes through the same base parse, so it can hold the same child
			// elements as the main element.
			return base.Parse(resDoc.DocumentElement);
		}

		protected virtual bool ParseDialogTitle(XmlElement element)
		{
			string titleText = element.GetAttribute("text");
			if(titleText.Equals(""))
			{
				this.SetLastError(ErrorMessageManager.XMLERROR_INVALID_ATTRIBUTE_VALUE);
				return false;
			}
			bool ret = this.fileOpenFunc.SetDialogTitle(titleText);
			if(!ret)
			{
				this.lastError = this.fileOpenFunc.LastError;
				return false;
			}
			return ret;
		}

		protected virtual bool ParseFilterIndex(XmlElement element)
		{
			string filterIndxName = element.GetAttribute("indexname");
			if(filterIndxName.Equals(""))
			{
				this.SetLastError(ErrorMessageManager.XMLERROR_INVALID_ATTRIBUTE_VALUE);
				return false;
			}
			bool ret = this.fileOpenFunc.SetFilterIndex(filterIndxName);
			if(!ret)
			{
				this.lastError = this.fileOpenFunc.LastError;
				return false;
			}
			return ret;
		}

		//lastErrorへエラー値を設定
		private int GetLastError(int errorCode)
		{
			// Adds an extra sub-error code on top of the module's base codes.
			return (errorCode + ErrorMessageManager.MAINERRORCODE + ErrorMessageManager.FILE_LOGIC + ErrorMessageManager.FILE_LOGIC_SUBERRORCODE);
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
		
	}
}
