/*
 * Builds the view data manager for the electro-damper information dialog from an XML element and
 * fills it with display and edit logic for grid cells. SetDocument must come first, because Parse
 * reads the document to fetch the named data manager, registers a new
 * ElectroDamperInformationDialogViewDataManagerImpl under the element's keyname, and only then
 * hands over to the base parser. The constructor binds child element names to handler methods.
 * Each grid handler parses its attributes, builds one logic object bound to a row and column,
 * registers it on the shared vdataMan and then parses its own children. A failure returns false
 * and leaves an offset error code in lastError.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	public class ElectroDamperInformationDialogViewDataManagerParserImpl : RegexMonitorViewDataManagerBaseParserImpl, IDocumentSetter
	{
		/// <summary>
		/// Supplied by SetDocument; Parse and every handler read properties from it, so it must be
		/// set before parsing starts.
		/// </summary>
		protected IDocument doc;

		public ElectroDamperInformationDialogViewDataManagerParserImpl()
		{
			// Eight element names are bound here, each to the handler in this class that builds
			// the matching logic or setting.
			this.parseElementTable.Add("protocol", new ParseElement(this.ParseProtocol));
			this.parseElementTable.Add("versioncontrol", new ParseElement(this.ParseVersionControl));
			this.parseElementTable.Add("gridlocalmon", new ParseElement(this.ParseGridVariableLocalMon));
			this.parseElementTable.Add("gridlocalwordmon", new ParseElement(this.ParseGridLocalWordMon));
			this.parseElementTable.Add("gridlocalbytemon", new ParseElement(this.ParseGridLocalByteMon));
			this.parseElementTable.Add("gridlocalwordstringmon", new ParseElement(this.ParseGridLocalWordStringMon));
			this.parseElementTable.Add("gridedithex", new ParseElement(this.ParseGridEditHex));
			this.parseElementTable.Add("gridlocalcrcmon", new ParseElement(this.ParseGridLocalCrcCode));
		}

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			// The XML root path is taken from the document as well, so doc and xmlRootPath are
			// both in place before parsing.
			this.xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			// Cleared so that a successful run does not report an error left over from an earlier
			// one.
			this.lastError = 0;
			string dataManName = element.GetAttribute("dataman");
			string keyName = element.GetAttribute("keyname");
			// Both attributes are required; an empty one gives 290 with this parser's offset,
			// which is 0x1A970122.
			if (dataManName.Equals("") || keyName.Equals(""))
			{
				this.SetLastError(290);
				return false;
			}
			// The named document property must be an ElectroDamperInformationDataManagerImpl; any
			// other type makes this cast throw, and Parse has no catch around it.
			this.dataMan = (ElectroDamperInformationDataManagerImpl)this.doc.GetProperty(dataManName);
			// The new view data manager wraps dataMan, and every handler below adds its logic to
			// it.
			this.vdataMan = new ElectroDamperInformationDialogViewDataManagerImpl(this.dataMan);
			if (!this.doc.SetProperty(keyName, this.vdataMan))
			{
				// The document's own error code is copied unchanged, without this parser's offset.
				this.lastError = ((ILastError)this.doc).LastError;
				return false;
			}
			// The regex utility is created from the document before base.Parse, so it exists while
			// the child elements are parsed.
			this.util = new VT1ParserRegexUtil(this.doc);
			bool ret = base.Parse(element);
			return ret;
		}

		protected override bool ParseLoadLogic(XmlElement element)
		{
			string logicAssembly = element.GetAttribute("logicassembly");
			string logicClass = element.GetAttribute("logicclass");
			string keyName = element.GetAttribute("keyname");
			// Only keyname is checked; logicassembly and logicclass are passed to AssemblyManager
			// as read, whether empty or not.
			if (keyName.Equals(""))
			{
				this.SetLastError(290);
				return false;
			}
			AssemblyManager instance = AssemblyManager.GetInstance();
			// The loaded object is cast to IDocumentSetter and IParser, and it receives this
			// parser's document before it parses the same element.
			object logicParser = instance.CreateInstance(logicAssembly, logicClass);
			((IDocumentSetter)logicParser).SetDocument(this.doc);
			bool ret = ((IParser)logicParser).Parse(element);
			if (!ret)
			{
				// The loaded parser's error code is copied as it stands.
				this.lastError = ((ILastError)((IParser)logicParser)).LastError;
				return false;
			}
			object parseSynsesisObject = ((IParser)logicParser).GetParseSynsesisObject();
			// The three checks are independent, so an object that implements several of these
			// interfaces is registered once per role under the same key. An object that implements
			// none of them is dropped, and true is still returned.
			if (parseSynsesisObject is ISetLogic)
			{
				this.vdataMan.AddSetLogic(keyName, (ISetLogic)parseSynsesisObject);
			}
			if (parseSynsesisObject is IUpdateLogic)
			{
				this.vdataMan.AddUpdateLogic(keyName, (IUpdateLogic)parseSynsesisObject);
			}
			if (parseSynsesisObject is IInitializeLogic)
			{
				this.vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)parseSynsesisObject);
			}
			return true;
		}

		protected override bool ParseEventToFunctionKey(XmlElement element)
		{
			bool result;
			try
			{
				string eventName = element.GetAttribute("eventname");
				string functionKey = element.GetAttribute("functionkey");
				// Both attributes are required. An exception thrown while the entry is added
				// becomes 864 instead of propagating.
				if (eventName.Equals("") || functionKey.Equals(""))
				{
					this.SetLastError(290);
					result = false;
				}
				else
				{
					// The table's own result is returned; on false, lastError is not changed here.
					result = this.vdataMan.AddEventNameToFunctionKeyNameTable(eventName, functionKey);
				}
			}
			catch
			{
				this.SetLastError(864);
				result = false;
			}
			return result;
		}

		protected virtual bool ParseProtocol(XmlElement element)
		{
			bool result;
			try
			{
				// ProtocolManager is fetched from the document. Any exception in this block,
				// including a failed cast, is reported as 290, not 864.
				IProtocolManager protocolManager = (IProtocolManager)this.doc.GetProperty("ProtocolManager");
				string version = element.GetAttribute("version");
				if (version.Equals(""))
				{
					this.SetLastError(290);
					result = false;
				}
				else
				{
					// The same version string goes to both the shared protocol manager and this
					// view data manager, and then the child elements are parsed.
					protocolManager.AddCommandVersionTable(version);
					((CmdViewDataManager2)this.vdataMan).AddCommandVersionTable(version);
					result = base.Parse(element);
				}
			}
			catch
			{
				this.SetLastError(290);
				result = false;
			}
			return result;
		}

		protected virtual bool ParseVersionControl(XmlElement element)
		{
			bool result;
			try
			{
				string name = element.GetAttribute("name");
				if (name.Equals(""))
				{
					this.SetLastError(290);
					result = false;
				}
				else
				{
					VersionControl versionControl = (VersionControl)this.doc.GetProperty(name);
					bool ret = versionControl.AddProtocolVersionControl((IProtocolVersion)this.vdataMan);
					// Whether or not registration succeeds, the version control's ProtocolVersion
					// is copied to vdataMan next; only ret decides the result.
					if (!ret)
					{
						this.lastError = this.vdataMan.LastError;
					}
					((IProtocolVersion)this.vdataMan).ProtocolVersion = versionControl.ProtocolVersion;
					result = ret;
				}
			}
			catch
			{
				this.SetLastError(290);
				result = false;
			}
			return result;
		}

		protected virtual bool ParseGridVariableLocalMon(XmlElement element)
		{
			bool result;
			try
			{
				string keyName = element.GetAttribute("keyname");
				string gid = element.GetAttribute("gid");
				string units = element.GetAttribute("units");
				string range = element.GetAttribute("range");
				string decimalPlaces = element.GetAttribute("decimalplaces");
				string rowText = element.GetAttribute("row");
				string colText = element.GetAttribute("col");
				string format = element.GetAttribute("format");
				string unit = element.GetAttribute("unit");
				// format and unit may be empty. The other seven attributes are required, so
				// decimalplaces is always parsed below.
				if (keyName.Equals("") || units.Equals("") || range.Equals("") || decimalPlaces.Equals("") || rowText.Equals("") || colText.Equals("") || gid.Equals(""))
				{
					this.SetLastError(290);
					result = false;
				}
				else
				{
					// Convert.ToInt32 accepts decimal text only. Text such as "0x10" or "1.5"
					// throws FormatException and ends in the catch as 864.
					int row = Convert.ToInt32(rowText);
					int col = Convert.ToInt32(colText);
					// units becomes the size and range becomes the buffer size given to the logic
					// object; gid is parsed into the value passed as big_endian.
					int size = Convert.ToInt32(units);
					int buffSize = Convert.ToInt32(range);
					int big_endian = Convert.ToInt32(gid);
					int dot = 0;
					if (!decimalPlaces.Equals(""))
					{
						dot = Convert.ToInt32(decimalPlaces);
					}
					// The new logic object is also left in the shared synthesisObject field, where
					// it replaces the one built by the previous handler.
					this.synthesisObject = new GridLocalVariableMonitorViewLogicImpl(big_endian, size, buffSize, dot, (ElectroDamperInformationDataManagerImpl)this.dataMan, row, col, format, unit);
					// The cell key joins row and column with a dash, so row 3 and column 5 give
					// "3-5".
					string text = row + "-" + col;
					// The object is registered first as initialize logic and then as update logic,
					// under keyName and the cell key. The first refusal stops the chain and copies
					// vdataMan's error. Only full success goes on to the element's children.
					if (!((IViewDataManagerForIPartsView2)this.vdataMan).AddInitializeLogic(keyName, text, (IInitializeLogic)this.synthesisObject))
					{
						this.lastError = this.vdataMan.LastError;
						result = false;
					}
					else if (!((IViewDataManagerForIPartsView2)this.vdataMan).AddUpdateLogic(keyName, text, (IUpdateLogic)this.synthesisObject))
					{
						this.lastError = this.vdataMan.LastError;
						result = false;
					}
					else
					{
						result = base.Parse(element);
					}
				}
			}
			catch
			{
				this.SetLastError(864);
				result = false;
			}
			return result;
		}

		protected virtual bool ParseGridLocalWordMon(XmlElement element)
		{
			bool result;
			try
			{
				string keyName = element.GetAttribute("keyname");
				string gid = element.GetAttribute("gid");
				string wordNo = element.GetAttribute("wordno");
				string units = element.GetAttribute("units");
				string range = element.GetAttribute("range");
				string decimalPlaces = element.GetAttribute("decimalplaces");
				string rowText = element.GetAttribute("row");
				string colText = element.GetAttribute("col");
				string format = element.GetAttribute("format");
				string unit = element.GetAttribute("unit");
				// The required attributes are the same as for the plain grid monitor, plus a
				// required wordno that is passed to the word logic.
				if (keyName.Equals("") || units.Equals("") || range.Equals("") || decimalPlaces.Equals("") || rowText.Equals("") || colText.Equals("") || gid.Equals("") || wordNo.Equals(""))
				{
					this.SetLastError(290);
					result = false;
				}
				else
				{
					int row = Convert.ToInt32(rowText);
					int col = Convert.ToInt32(colText);
					int size = Convert.ToInt32(units);
					int buffSize = Convert.ToInt32(range);
					int dot = 0;
					int wordno = Convert.ToInt32(wordNo);
					int big_endian = Convert.ToInt32(gid);
					if (!decimalPlaces.Equals(""))
					{
						dot = Convert.ToInt32(decimalPlaces);
					}
					// The argument order differs from GridLocalVariableMonitorViewLogicImpl: the
					// gid value and word number come first, then the data manager, cell, format,
					// unit, size, buffer size and decimals.
					this.synthesisObject = new GridLocalVariableWordMonitorViewLogicImpl(big_endian, wordno, (ElectroDamperInformationDataManagerImpl)this.dataMan, row, col, format, unit, size, buffSize, dot);
					string text = row + "-" + col;
					if (!((IViewDataManagerForIPartsView2)this.vdataMan).AddInitializeLogic(keyName, text, (IInitializeLogic)this.synthesisObject))
					{
						this.lastError = this.vdataMan.LastError;
						result = false;
					}
					else if (!((IViewDataManagerForIPartsView2)this.vdataMan).AddUpdateLogic(keyName, text, (IUpdateLogic)this.synthesisObject))
					{
						this.lastError = this.vdataMan.LastError;
						result = false;
					}
					else
					{
						result = base.Parse(element);
					}
				}
			}
			catch
			{
				this.SetLastError(864);
				result = false;
			}
			return result;
		}

		protected virtual bool ParseGridLocalByteMon(XmlElement element)
		{
			bool result;
			try
			{
				string keyName = element.GetAttribute("keyname");
				string gid = element.GetAttribute("gid");
				string byteNo = element.GetAttribute("byteno");
				string units = element.GetAttribute("units");
				string range = element.GetAttribute("range");
				string decimalPlaces = element.GetAttribute("decimalplaces");
				string rowText = element.GetAttribute("row");
				string colText = element.GetAttribute("col");
				string format = element.GetAttribute("format");
				string unit = element.GetAttribute("unit");
				// Mirrors the word handler, with byteno in place of wordno.
				if (keyName.Equals("") || units.Equals("") || range.Equals("") || decimalPlaces.Equals("") || rowText.Equals("") || colText.Equals("") || gid.Equals("") || byteNo.Equals(""))
				{
					this.SetLastError(290);
					result = false;
				}
				else
				{
					int row = Convert.ToInt32(rowText);
					int col = Convert.ToInt32(colText);
					int size = Convert.ToInt32(units);
					int buffSize = Convert.ToInt32(range);
					int dot = 0;
					int byteno = Convert.ToInt32(byteNo);
					int big_endian = Convert.ToInt32(gid);
					if (!decimalPlaces.Equals(""))
					{
						dot = Convert.ToInt32(decimalPlaces);
					}
					this.synthesisObject = new GridLocalVariableByteMonitorViewLogicImpl(big_endian, byteno, (ElectroDamperInformationDataManagerImpl)this.dataMan, row, col, format, unit, size, buffSize, dot);
					string text = row + "-" + col;
					if (!((IViewDataManagerForIPartsView2)this.vdataMan).AddInitializeLogic(keyName, text, (IInitializeLogic)this.synthesisObject))
					{
						this.lastError = this.vdataMan.LastError;
						result = false;
					}
					else if (!((IViewDataManagerForIPartsView2)this.vdataMan).AddUpdateLogic(keyName, text, (IUpdateLogic)this.synthesisObject))
					{
						this.lastError = this.vdataMan.LastError;
						result = false;
					}
					else
					{
						result = base.Parse(element);
					}
				}
			}
			catch
			{
				this.SetLastError(864);
				result = false;
			}
			return result;
		}

		protected virtual bool ParseGridEditHex(XmlElement element)
		{
			bool result;
			try
			{
				string keyName = element.GetAttribute("keyname");
				string gid = element.GetAttribute("gid");
				string rowText = element.GetAttribute("row");
				string colText = element.GetAttribute("col");
				string format = element.GetAttribute("format");
				// Edit cells need only keyname, gid, row and col; format is optional.
				if (keyName.Equals("") || gid.Equals("") || rowText.Equals("") || colText.Equals(""))
				{
					this.SetLastError(290);
					result = false;
				}
				else
				{
					int row = Convert.ToInt32(rowText);
					int col = Convert.ToInt32(colText);
					int big_endian = Convert.ToInt32(gid);
					// An edit cell gets set logic only, with no initialize or update logic.
					this.synthesisObject = new GridEditableHexValueSetLogic(big_endian, (ElectroDamperInformationDataManagerImpl)this.dataMan, row, col, format);
					string view = row + "-" + col;
					// AddSetLogic with a cell key is called on the concrete view data manager
					// type, not through IViewDataManagerForIPartsView2.
					if (!((ElectroDamperInformationDialogViewDataManagerImpl)this.vdataMan).AddSetLogic(keyName, view, (ISetLogic)this.synthesisObject))
					{
						this.lastError = this.vdataMan.LastError;
						result = false;
					}
					else
					{
						result = base.Parse(element);
					}
				}
			}
			catch
			{
				this.SetLastError(864);
				result = false;
			}
			return result;
		}

		protected virtual bool ParseGridLocalWordStringMon(XmlElement element)
		{
			bool result;
			try
			{
				string keyName = element.GetAttribute("keyname");
				string rowText = element.GetAttribute("row");
				string colText = element.GetAttribute("col");
				string gid = element.GetAttribute("gid");
				string wordNo = element.GetAttribute("wordno");
				string format = element.GetAttribute("format");
				string maskStr = element.GetAttribute("maskstr");
				string unit = element.GetAttribute("unit");
				string units = element.GetAttribute("units");
				string range = element.GetAttribute("range");
				string decimalPlaces = element.GetAttribute("decimalplaces");
				// Unlike the other monitors, format is required here, while unit and maskstr may
				// be empty; maskstr is passed through as text.
				if (keyName.Equals("") || rowText.Equals("") || colText.Equals("") || gid.Equals("") || wordNo.Equals("") || format.Equals("") || units.Equals("") || range.Equals("") || decimalPlaces.Equals(""))
				{
					this.SetLastError(290);
					result = false;
				}
				else
				{
					int row = Convert.ToInt32(rowText);
					int col = Convert.ToInt32(colText);
					int wordno = Convert.ToInt32(wordNo);
					int size = Convert.ToInt32(units);
					int buffSize = Convert.ToInt32(range);
					// decimalplaces was checked to be non-empty above, so it is parsed directly
					// without a default.
					int dot = Convert.ToInt32(decimalPlaces);
					int big_endian = Convert.ToInt32(gid);
					this.synthesisObject = new GridLocalVariableWordStringMonitorViewLogicImpl(big_endian, wordno, (ElectroDamperInformationDataManagerImpl)this.dataMan, row, col, format, unit, size, buffSize, dot, maskStr);
					string text = row + "-" + col;
					if (!((IViewDataManagerForIPartsView2)this.vdataMan).AddInitializeLogic(keyName, text, (IInitializeLogic)this.synthesisObject))
					{
						this.lastError = this.vdataMan.LastError;
						result = false;
					}
					else if (!((IViewDataManagerForIPartsView2)this.vdataMan).AddUpdateLogic(keyName, text, (IUpdateLogic)this.synthesisObject))
					{
						this.lastError = this.vdataMan.LastError;
						result = false;
					}
					else
					{
						result = base.Parse(element);
					}
				}
			}
			catch
			{
				this.SetLastError(864);
				result = false;
			}
			return result;
		}

		protected virtual bool ParseGridLocalCrcCode(XmlElement element)
		{
			bool result;

			try
			{
				string keyName = element.GetAttribute("keyname");
				string gid = element.GetAttribute("gid");
				string rowText = element.GetAttribute("row");
				string colText = element.GetAttribute("col");
				string unit = element.GetAttribute("unit");
				string format = element.GetAttribute("format");
				
				// Only keyname, gid, row and col are required; unit and format may be empty.
				if (keyName.Equals("") || gid.Equals("") || rowText.Equals("") || colText.Equals(""))
				{
					this.SetLastError(290);
					result = false;
					// Returns at once, before any logic object is built or registered.
					return result;
				}
				int row = Convert.ToInt32(rowText);
				int col = Convert.ToInt32(colText);
				int big_endian = Convert.ToInt32(gid);
				// Built only from the gid value, data manager, cell, format and unit; no size,
				// range or decimals are used.
				this.synthesisObject = new GridLocalErrorCodeMonitorViewLogicImpl(big_endian, (ElectroDamperInformationDataManagerImpl)this.dataMan, row, col, format, unit);
				string view = row + "-" + col;
				if (!((IViewDataManagerForIPartsView2)this.vdataMan).AddInitializeLogic(keyName, view, (IInitializeLogic)this.synthesisObject))
				{
					this.lastError = this.vdataMan.LastError;
					result = false;
				}
				else if (!((IViewDataManagerForIPartsView2)this.vdataMan).AddUpdateLogic(keyName, view, (IUpdateLogic)this.synthesisObject))
				{
					this.lastError = this.vdataMan.LastError;
					result = false;
				}
				else
				{
					result = base.Parse(element);
				}
				return result;
			}
			catch
			{
				// After an exception, the error is set and control falls through to the false
				// return below.
				this.SetLastError(864);
			}
			result = false;
			return result;
		}

		private int GetLastError(int errorCode)
		{
			// Adds this parser's fixed base to a code: 290 becomes 290 + 0x1A970000 = 0x1A970122,
			// which is the value each SetLastError call here stores.
			return errorCode + 0x18000000 + 0x2970000;
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = this.GetLastError(errorCode);
		}
	}
}
