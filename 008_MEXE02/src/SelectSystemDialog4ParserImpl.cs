/*
 * Parses a "selectsystemdialog" element into a SelectSystemDialog4 and attaches it, under the
 * element's keyname, to the function named by funcname. The base parser then walks the element's
 * children: loaded logic goes to AddLogic, and "eventtofunctionkey" children go to AddFunction on
 * that same object. CheckSetLogic decides the final result. SetApplication must run before Parse,
 * which reads app.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace MEXE02
{
	/// <summary>
	/// SelectSystemDialog4ParserImpl の概要の説明です。
	/// </summary>
	public class SelectSystemDialog4ParserImpl : Parser2Impl, IApplicationSetter
	{
		protected IApplication app;

		/// <summary>
		/// SelectSystemDialog4ParserImpl のインスタンスを初期化します。
		/// </summary>
		public SelectSystemDialog4ParserImpl()
		{
			parseElementTable.Add("eventtofunctionkey", new ParseElement(ParseEventToFunctionKey));
		}

		public void SetApplication(IApplication app)
		{
			this.app = app;
			xmlRootPath = app.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			if(element.Name != "selectsystemdialog")
			{
				SetLastError(289);
				return(false);
			}
        
			string funcName = element.GetAttribute("funcname");
			string keyName = element.GetAttribute("keyname");

			if(funcName.Equals("") || keyName.Equals(""))
			{
				SetLastError(289);
				return(false);
			}

			// The object is created and registered before base.Parse because ParseLoadLogic and
			// ParseEventToFunctionKey cast synthesisObject to SelectSystemDialog4 and add to it.
			synthesisObject = new SelectSystemDialog4(app);

			IFunction func = app.GetFunction(funcName);
			if(!func.AddLogic(keyName, synthesisObject))
			{
				lastError = func.LastError;
				return false;
			}

			util = new ParserUtil(app);

			if(!base.Parse(element))
				return(false);

			// The check runs only after every child element has been added, so it sees the
			// complete set of logic and function keys.
			bool result = ((SelectSystemDialog4)synthesisObject).CheckSetLogic();
			if(!result)
				lastError = ((SelectSystemDialog4)synthesisObject).LastError;
			return(result);
		}

		protected override bool ParseLoadLogic(XmlElement element)
		{
			string keyName = element.GetAttribute("keyname");
			if(keyName.Equals(""))
			{
				SetLastError(290);
				return(false);
			}

			object obj = util.LoadLogic(element);
			if(obj == null)
			{
				lastError = util.LastError;
				return(false);
			}

			if(!((SelectSystemDialog4)synthesisObject).AddLogic(keyName, obj))
			{
				lastError = ((SelectSystemDialog4)synthesisObject).LastError;
				return(false);
			}

			return(true);
		}

		protected virtual bool ParseEventToFunctionKey(XmlElement element)
		{
			try
			{
				string eventName = element.GetAttribute("eventname");
				string functionKey = element.GetAttribute("functionkey");
				if(eventName.Equals("") || functionKey.Equals(""))
				{
					SetLastError(290);
					return(false);
				}

				return(((SelectSystemDialog4)synthesisObject).AddFunction(eventName, functionKey));
			}
			catch
			{
				// Any exception in the block is reported as code 864, including a failed cast of
				// synthesisObject.
				SetLastError(864);
				return(false);
			}
		}
    
		private int GetLastError(int errorCode)
		{
			// Adds a fixed high byte and a per-class byte above the 16-bit code: 289 (0x121)
			// becomes 0x04580121.
			return(errorCode + (0x04 * 0x1000000) + (0x58 * 0x10000));
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
