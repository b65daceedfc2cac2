/*
 * Builds a WaveFavoriteImportExportDialogDataManager from a "vdataman" XML element. It wraps the
 * data manager named by the "dataman" attribute and registers the result in the application under
 * "keyname". Child elements are then passed by base.Parse to the handlers in parseElementTable.
 * SetApplication must run before Parse, and Parse must run before any child handler, because the
 * handlers use app, vdataMan and util.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace WaveLib
{
	public class WaveFavoriteImportExportDialogDataManagerParserImpl : ParserImpl, IApplicationSetter {
		protected IApplication app = null;
		protected WaveFavoriteImportExportDialogDataManager  vdataMan= null;

		public WaveFavoriteImportExportDialogDataManagerParserImpl() {
			// Child element names routed by base.Parse to the handlers below.
			parseElementTable.Add("loadlogic",  new ParseElement(ParseLoadLogic));
			parseElementTable.Add("eventtofunctionkey",  new ParseElement(ParseEventToFunctionKey));
		}

		//--------------------IApplicationSetter Member-------------------------------------		
		public void SetApplication(IApplication app) {
			this.app = app;
			xmlRootPath = app.XmlRootPath;
		}
		//  visitor メソッド
		//派生クラスがParseの動作を追加・切り替えるとき残常実行前の初期化，解析エレメントルートの取得
		//にオーバーライドすることができる　実行後は後始末
		public override bool Parse(XmlElement element) {
			if(element.Name != "vdataman") {
				SetLastError(289);//WaveFavoriteImportExportDialogDataManagerParserなのにelementがちがう
				return false;
			}			
			string ket_key = element.GetAttribute("keyname");
			string dataMan_key = element.GetAttribute("dataman");
			if( ket_key.Equals("")  || dataMan_key.Equals("") ) {
				SetLastError(290);//名前がない
				return false;
			}
			// The property must hold a WaveFavoriteImportExportDataManager; any other type makes
			// the cast throw.
			WaveFavoriteImportExportDataManager dataMan = (WaveFavoriteImportExportDataManager)(app.GetProperty(dataMan_key));
			if(dataMan == null) {
				SetLastError(362);//データマネージャが取得できない
				return false;
			}
			vdataMan = new WaveFavoriteImportExportDialogDataManager(dataMan);
			if(  !app.SetProperty(ket_key, vdataMan) ) {
				//set error
				SetLastError(362);//プロパティが登録できない
				return false;
			}
			//実行時にここでXmlRootPathが設定されていないことに注意．
			util = new ParserUtil(app);
			return base.Parse(element);
		}

		protected virtual bool ParseLoadLogic(XmlElement element) {
			string ctrl_name = element.GetAttribute("keyname");
			if( ctrl_name.Equals("") ) {
				SetLastError(290);//名前がない
				return false;
			}
			// A null result means util failed, so its LastError is copied as is, without this
			// class's offset.
			object lgc = util.LoadLogic(element);
			if(lgc == null) {
				lastError = util.LastError;
				return false;
			}
			//update
			if(lgc is IUpdateLogic) {
				// An object implementing both interfaces is registered in both tables. An object
				// implementing neither is accepted silently with true.
				if(!vdataMan.AddUpdateLogic(ctrl_name, (IUpdateLogic)(lgc))) {
					lastError = vdataMan.LastError;
					return false;
				}
			}
			//initialize
			if(lgc is IInitializeLogic) {
				if(!vdataMan.AddInitializeLogic(ctrl_name, (IInitializeLogic)(lgc))) {
					lastError = vdataMan.LastError;
					return false;
				}
			}
			return true;
		}

		protected virtual bool ParseEventToFunctionKey(XmlElement element) {
			try {
				string eventName = element.GetAttribute("eventname");
				string funcKeyName = element.GetAttribute("functionkey");
				if( eventName.Equals("") || funcKeyName.Equals("") ) {
					SetLastError(290);//名前がない
					return false;
				}
				// This always returns true, so a duplicate event name does not fail parsing.
				return vdataMan.AddEventNameToFunctionKeyNameTable(eventName, funcKeyName);
			}
			catch {
				// Any exception inside the block, including one from a missing vdataMan, is
				// reported as 864.
				SetLastError(864);//パーサエラー
				return false;
			}			
		}

		/// <summary>
		/// Same scheme as the other classes, with this parser's own offset.
		/// </summary>
		private int GetLastError(int errorCode) {
			////FavoriteImportExportParserError
			return (errorCode + 268435456 + 12910592);
		}	
		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}
	}
}
