/*
 * Builds a GainTuningMonitorViewDataManager from a "vdataman" XML element. It checks the element
 * name and the keyname and dataman attributes, looks up the data manager in the document, and
 * stores the new manager in the document under keyname. It then lets the inherited Parse handle
 * the child elements through the handler table. The var and parammon children load a logic parser
 * by assembly and class name, parse the child, and register the result under the child's keyname.
 * The eventtofunctionkey children fill the event-to-function map. SetDocument must be called
 * before Parse because doc is used throughout.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using System.Reflection;

namespace WaveLib
{
	public class GainTuningMonitorViewDataManagerParserImpl : Parser2Impl, IDocumentSetter
	{
		protected IDocument doc;
		protected GainTuningMonitorViewDataManager gainTuningMonitorViewDataMan = null;
		public GainTuningMonitorViewDataManagerParserImpl()
		{
			// Registers handlers for the child element names var, parammon and eventtofunctionkey
			// in the inherited table.
			parseElementTable.Add("var", new ParseElement(ParseVariable));
			parseElementTable.Add("parammon", new ParseElement(ParseParamMon));
			parseElementTable.Add("eventtofunctionkey", new ParseElement(ParseEventToFunctionKey));
		}

		// IDocumentSetterインターフェースの実装
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			// Copies the document's root path into the inherited xmlRootPath field.
			xmlRootPath = doc.XmlRootPath; 
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;

			if(element.Name != "vdataman"){
				SetLastError(ErrorCodes.ERROR_NOT_FIND_NODE);
				return false;
			}

			string keyname = element.GetAttribute("keyname");
			string dataKeyName = element.GetAttribute("dataman");
			if(keyname.Equals("") || dataKeyName.Equals("")) {
				SetLastError(ErrorCodes.ERROR_PARSE_FAIL);
				return false;
			}

			// The object stored under the dataman key must be a BasicDataManager, or this cast
			// throws.
			BasicDataManager dataMan = (BasicDataManager)doc.GetProperty(dataKeyName);
			gainTuningMonitorViewDataMan = new GainTuningMonitorViewDataManager(dataMan);
			// The manager is registered before its children are parsed, so it stays in the
			// document even if a later child fails.
			bool rt = doc.SetProperty(keyname, gainTuningMonitorViewDataMan);
			if(!rt) {
				lastError = ((ILastError)doc).LastError;
				return rt;
			}
			// util is created with the current document just before the inherited parse runs.
			util = new ParserUtil(doc);
			rt = base.Parse(element);
			return rt;
		}

		public override object GetParseSynsesisObject()
		{
			// Returns null until Parse has reached the point of creating the manager.
			return gainTuningMonitorViewDataMan;
		}

		// parseElementTableのデリゲートに登録するメソッド群
		// <var>
		protected virtual bool ParseVariable(XmlElement element)
		{
			string logicassembly = element.GetAttribute("logicassembly");
			string logicclass = element.GetAttribute("logicclass");
			string keyname = element.GetAttribute("keyname");

			if(keyname.Equals("")) {
				SetLastError(ErrorCodes.ERROR_PARSE_FAIL);
				return false;
			}
			
			// The loaded class must implement IDocumentSetter, IParser and ILastError, because it
			// is cast to each of them.
			object wk = AssemblyManager.GetInstance().CreateInstance(logicassembly, logicclass);
			((IDocumentSetter)wk).SetDocument(doc);
			if(!((IParser)wk).Parse(element)) {
				lastError = ((ILastError)((IParser)wk)).LastError;
				return false;
			}

			object lgc = ((IParser)wk).GetParseSynsesisObject();
			// A logic that implements both interfaces goes into both tables under the same
			// keyname.
			if(lgc is IUpdateLogic) {
				gainTuningMonitorViewDataMan.AddUpdateLogic(keyname, (IUpdateLogic)lgc);
			}
			if(lgc is IInitializeLogic){
				gainTuningMonitorViewDataMan.AddInitializeLogic(keyname, (IInitializeLogic)lgc);
			}
			return true;
		}

		// <paramMon>
		protected virtual bool ParseParamMon(XmlElement element)
		{
			string logicassembly = element.GetAttribute("logicassembly");
			string logicclass = element.GetAttribute("logicclass");
			string keyname = element.GetAttribute("keyname");

			if(keyname.Equals("")) {
				SetLastError(ErrorCodes.ERROR_PARSE_FAIL);
				return false;
			}
			
			object wk = AssemblyManager.GetInstance().CreateInstance(logicassembly, logicclass);
			((IDocumentSetter)wk).SetDocument(doc);
			// On failure, the child parser's error code is copied unchanged and is not offset by
			// this class's base.
			if(!((IParser)wk).Parse(element)) {
				lastError = ((ILastError)((IParser)wk)).LastError;
				return false;
			}

			object lgc = ((IParser)wk).GetParseSynsesisObject();
			if(lgc is IUpdateLogic) {
				gainTuningMonitorViewDataMan.AddUpdateLogic(keyname, (IUpdateLogic)lgc);
			}
			if(lgc is IInitializeLogic){
				gainTuningMonitorViewDataMan.AddInitializeLogic(keyname, (IInitializeLogic)lgc);
			}
			return true;
		}

		// <eventToFunctionKey>
		protected virtual bool ParseEventToFunctionKey(XmlElement element)
		{
			try{
				// error checking
				string eventName = element.GetAttribute("eventname");
				string functionKey = element.GetAttribute("functionkey");
				if(eventName.Equals("") || functionKey.Equals("")) { 
					SetLastError(ErrorCodes.ERROR_PARSE_FAIL);
					return false;
				}

				// If the event name is a duplicate, the error code is set on the manager rather
				// than on this parser.
				return gainTuningMonitorViewDataMan.AddEventNameToFunctionKeyNameTable(eventName, functionKey);
			}
			catch {
				// Any exception ends here, including the one thrown if the manager has not been
				// created yet.
				SetLastError(ErrorCodes.ERROR_PARSE_EVENTTOVIEW);
				return false;
			}
		}
		//---------------------


		// エラー処理関係
		private int GetLastError(int errorCode) 
		{
			// Same scheme as in the manager, but using this parser's own class base.
			errorCode += LibraryBaseErrorCode.BASE + WaveLibraryErrorCodeBase.GainTuningMonitorViewDataManagerParserImpl;
			return errorCode;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
