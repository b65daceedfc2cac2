/*
 * Builds an ExWaveViewDataManager from a "viewdata" XML element and publishes it in the document
 * under the element's keyname. Parse checks the element and its required attributes, finds the
 * wave data manager named by dataname, creates the view manager with a WaveCmdSetLogic2 attached,
 * stores it in the document, and only then hands the element to the base parser. The child
 * handlers registered in the constructor load extra logic objects from assemblies, set the
 * function name, and map event names to function keys, all on the manager created in that Parse
 * call. SetDocument must be called before Parse, because Parse reads and writes properties through
 * the document.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using MEXE02CommonLib;
using System.Reflection;

namespace WaveLib
{
	/// <summary>
	/// ExWaveViewDataManager WZbþ°Ì—p ParserImpl
	/// AbuËß°xmlpsXV<ViewData keyname=|ExWaveViewDataManagerParserImpl|> 
	/// </summary>
	public class ExWaveViewDataManagerParserImpl : ParserImpl , IDocumentSetter
	{
		/// <summary>
		/// Set by SetDocument; Parse dereferences it without a null check.
		/// </summary>
		protected IDocument doc;
		/// <summary>
		/// Created in Parse before the base parser runs, so the child handlers can use it.
		/// </summary>
		protected ExWaveViewDataManager waveViewDataMan;

		#region constructor
		/// <summary>
		/// Handlers are keyed by lower-case element name.
		/// </summary>
		public ExWaveViewDataManagerParserImpl()
		{
			this.parseElementTable.Add(
				"loadlogic",
				new ParseElement(ParseLoadLogic));
			this.parseElementTable.Add(
				"datadef",
				new ParseElement(ParseDataDef));
			this.parseElementTable.Add(
				"eventtofunctionkey",
				new ParseElement(ParseEventToFunctionKey));

		}
		#endregion // end constructor
		
		#region public method
		/// <summary>
		///  doc set‚É‘®«Ìß“ù‚Ì”äŽr(·½°®:O‚ðÁ‚³‚È‚¢‚Æ‚¢‚¯‚È‚¢?)
		/// </summary>
		/// <param name="doc"></param>
		public void SetDocument(IDocument doc)
		{
			// The document's root path is copied into the base parser along with the document.
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			this.lastError = 0;
			// The element name is compared exactly, so any other case is rejected.
			if(element.Name != "viewdata")
			{
				this.SetLastError(
					(int)ExWaveViewDataManagerParserImplError.ERR_INVALID_ELEMENT_PARSE);
				return false;
			}

			// •K{:cf.xmlÌßÌßpropertyHashtable‚ÌŽQÆ”]
			string keyName = element.GetAttribute("keyname");
			// GetAttribute returns an empty string for a missing attribute, so both a missing and
			// an empty keyname fail here.
			if(keyName.Equals(""))
			{
				this.SetLastError(
					(int)ExWaveViewDataManagerParserImplError.ERR_INVALID_ELEMENT_ATTRIBUTE);
				return false;
			}
			// •K{:‘¼undoc‚Æ‚è˜a
			string dataName = element.GetAttribute("dataname");
			if(dataName.Equals(""))
			{
				this.SetLastError(
					(int)ExWaveViewDataManagerParserImplError.ERR_INVALID_ELEMENT_ATTRIBUTE);
				return false;
			}

			// ”vÝBase—p‚Ì½Þ®þ‚Ì‘²Ý½Ä
			IWaveDataManager waveDataMan =
				(IWaveDataManager)this.doc.GetProperty(dataName);

			// A virtual factory, so a subclass can supply a derived manager while keeping the same
			// parsing steps.
			this.waveViewDataMan = this.CreateViewDataManager(waveDataMan);

			// XmlElement‚ÌÝÄÍÞÝ¥Ò²Ìß ‚t‚w‚l‚ª•K—v‚Æˆê”ŠŒÄ‚ñ‚¾
			// ‰½‚Ìbase½Þ®þ‚Ù‚µ•ªÞÁ°À‚Ì°ÏÌß Gear set
			WaveCmdSetLogic2 waveCmdSet =
				new WaveCmdSetLogic2(waveDataMan, waveViewDataMan);

			// The command logic must be attached before anything else is configured; on failure
			// the manager's error code is copied and nothing is published.
			bool flag = this.waveViewDataMan.SetLogic(waveCmdSet);
			if(flag == false)
			{
				this.lastError = this.waveViewDataMan.LastError;
				return flag;
			}

			// ^•íÊ‚t‚w‚láÏ¯ÄÐ³ÌßÌßÅØ²Ù°Ä‚Ì‚‚­‚¿
			// keyname‚æ‚èÊÞ®³ÄÞÌßÊÞÛÌÞµpName•t‚·‚é
			flag = this.doc.SetProperty(keyName, waveViewDataMan);
			// A failed publish takes the document's error code and stops before child elements are
			// read.
			if(flag == false)
			{
				this.lastError = ((ILastError)this.doc).LastError;
				return flag;
			}
			// êklogiclistauProperty“úŽQÆuDcf.xmlÌßÌß
			this.util = new ParserUtil(this.doc);

			// Child elements are parsed only after the manager exists and is published, since
			// every handler writes into it.
			flag = base.Parse(element);
			// ^ŒpÊÞÖ°É‚¢Žró‚¯‚Á‚ÄdParse‚µŒ‹‰Ê‚ð•Ô‚·)

			return flag;
		}
		// ‰½‚©XV
		public override object GetParseSynsesisObject()
		{
			// Returns the manager built by the last Parse, or null if none ran.
			return this.waveViewDataMan;
		}
		#endregion

		#region protected method
		/// <summary>
		/// Each call builds a new manager around the given data manager.
		/// </summary>
		protected virtual ExWaveViewDataManager CreateViewDataManager(IWaveDataManager waveDataMan)
		{
			return new ExWaveViewDataManager(waveDataMan);
		}

		/// <summary>
		/// •K{:
		/// ”z—ñŽO‰ñÀÞÝÄÞ:Logic loaduPropertyŽæ“¾
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		protected virtual bool ParseLoadLogic(XmlElement element)
		{
			// Only keyname is checked; assembly and class names pass unchecked to the assembly
			// manager.
			string lAssemblyName =
				element.GetAttribute("logicassembly");
			string lClassName =
				element.GetAttribute("logicclass");

			string lKeyName =
				element.GetAttribute("keyname");
			if(lKeyName.Equals(""))
			{
				this.SetLastError(
					(int)ExWaveViewDataManagerParserImplError.ERR_INVALID_ELEMENT_ATTRIBUTE);
				return false;
			}

			object instance;

			// assemblyload
			instance = AssemblyManager.GetInstance().CreateInstance(
				lAssemblyName, lClassName);
			// 1-st: set Document
			((IDocumentSetter)instance).SetDocument(this.doc);
			// 2-nd: parse []
			bool flag = ((IParser)instance).Parse(element);
			// The loaded object gets the document before it parses its element, then its own error
			// code is copied back on failure.
			if(flag == false)
			{
				this.lastError = ((ILastError)instance).LastError;
				return flag;
			}
			// The object that object's parser built is registered on the manager under keyname,
			// not the parser itself.
			object obInstance =
				((IParser)instance).GetParseSynsesisObject();

			this.waveViewDataMan.AddLogic(
				lKeyName, obInstance);
			return true;
		}

		/// <summary>
		/// ‚w‚l‚ðØº°ÄÞ
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		protected virtual bool ParseDataDef(XmlElement element)
		{
			// keyname ‘®«‚ª‚È‚¢ (ÊÞŽ¯¸:C#,VB)
			// ®Éname»²Ý•t‚Æ‚¯(dataname ‚àÛ¯)
			string funcName = element.GetAttribute("funcname");
			// A missing or empty funcname fails the element.
			if(funcName.Equals(""))
			{
				this.SetLastError(
					(int)ExWaveViewDataManagerParserImplError.ERR_INVALID_ELEMENT_ATTRIBUTE);
				return false;
			}

			// A later datadef element overwrites an earlier one.
			this.waveViewDataMan.FuncName =funcName;

			return true;
		}

		protected virtual bool ParseEventToFunctionKey(XmlElement element)
		{
			// Any exception while reading the element is reported as an XML read error.
			try
			{
				string eventName =
					element.GetAttribute("eventname");
				string functionKey =
					element.GetAttribute("functionkey");
				// Both attributes are required.
				if(eventName.Equals("") || functionKey.Equals(""))
				{
					this.SetLastError(
						(int)ExWaveViewDataManagerParserImplError.ERR_INVALID_ELEMENT_ATTRIBUTE);
					return false;
				}
				// A duplicate event name returns false with the error recorded on the manager, not
				// on this parser.
				return this.waveViewDataMan.AddEventNameToFunctionKeyNameTable(
					eventName, functionKey);
			}
			catch 
			{
				this.SetLastError(
					(int)ExWaveViewDataManagerParserImplError.ERR_READ_XMLFILE);
				return false;
			}
		}
		#endregion

		#region parivate method
		/// <summary>
		/// Same scheme as the manager's error codes, but with a different fixed offset, so parser
		/// and manager codes do not collide.
		/// </summary>
		private int GetLastError(int errorCode)
		{
			return (errorCode 
				+ 268435456
				+ 7602176);
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
