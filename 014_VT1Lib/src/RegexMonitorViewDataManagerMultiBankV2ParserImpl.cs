/*
 * Builds a protocol-command view data manager from a vdataman element and fills it from child
 * elements. Parse checks the element and wraps the data manager named by the dataman attribute. It
 * stores the wrapper in the document under keyname, then creates the multi-bank util and runs the
 * base parser. The protocol, versioncontrol, bank and gridcode handlers registered in the
 * constructor all use dataMan, vdataMan or util, so they rely on Parse having set these first.
 * Each failure stores an error code and returns false.
 */
using System;
using System.Xml;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
	public class RegexMonitorViewDataManagerMultiBankV2ParserImpl:RegexMonitorViewDataManagerBaseParserImpl, IDocumentSetter
	{
		protected IDocument doc;

		public RegexMonitorViewDataManagerMultiBankV2ParserImpl()
		{
			parseElementTable.Add("protocol", new ParseElement(ParseProtocol));
			parseElementTable.Add("versioncontrol", new ParseElement(ParseVersionControl));
			parseElementTable.Add("bank", new ParseElement(ParseBank));
			parseElementTable.Add("gridcode", new ParseElement(ParseGridCode));
		}

		#region	IDocumentSetter メンバ

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		#endregion
		#region	IParser メンバ

		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			// Any other root element name is rejected with 289 before anything is created.
			if (element.Name != "vdataman") {
				// 要素がおかしい
				SetLastError(289);
				return false;
			}
			string keyName = element.GetAttribute("keyname");
			string dataManName = element.GetAttribute("dataman");
			if ((keyName.Equals("")) || (dataManName.Equals(""))) {
				// キーネームおよびプロパティ名がおかしい
				SetLastError(290);
				return false;
			}
			// VT1-MEXEプロトコル命令ビュー用データマネージャ作成
			dataMan = (CmdDataManagerImpl)doc.GetProperty(dataManName);
			vdataMan = new CmdViewDataManagerForIPartsView2V2(dataMan);
			// DocumentオブジェクトにFunction登録名で保存
			bool ret;
			// If storing fails, parsing stops here with the document's error, before util is
			// created and before any child element is handled.
			ret = doc.SetProperty(keyName, vdataMan);
			if (ret == false) {
				lastError = ((ILastError)doc).LastError;
				return ret;
			}
			util = new VT1ParserRegexMultiBankUtil(doc);
			ret = base.Parse(element);
			return ret;
		}

		protected virtual bool ParseProtocol(XmlElement element)
		{
			try {
				IProtocolManager protMan = (IProtocolManager)doc.GetProperty(
					"ProtocolManager");
				string version = element.GetAttribute("version");
				if (version.Equals("")) {
					// プロトコルバージョンがおかしい
					SetLastError(290);
					return false;
				}
				// The same version string goes into both the document's protocol manager and the
				// view data manager; an exception in either, including a failed cast, is reported
				// as 290.
				protMan.AddCommandVersionTable(version);
				((CmdViewDataManager2)vdataMan).AddCommandVersionTable(version);
				return base.Parse(element);
			} catch (Exception) {
				// 登録できない
				SetLastError(290);
				return false;
			}
		}

		protected virtual bool ParseVersionControl(XmlElement element)
		{
			try {
				string vcName = element.GetAttribute("name");
				if (vcName.Equals("")) {
					// バージョン管理名がない
					SetLastError(290);
					return false;
				}
				// If the lookup yields null, the next call throws and the catch reports 290.
				VersionControl vc = (VersionControl)doc.GetProperty(vcName);
				bool ret = vc.AddProtocolVersionControl(
					(IProtocolVersion)vdataMan);
				if (ret == false) {
					lastError =
						((ILastError)(IProtocolVersion)vdataMan).LastError;
				}
				((IProtocolVersion)vdataMan).ProtocolVersion =
					vc.ProtocolVersion;
				return ret;

			} catch (Exception) {
				// 登録できない
				SetLastError(290);
				return false;
			}
		}

		protected virtual bool ParseGridCode(XmlElement element)
		{
			try {
				string keyName = element.GetAttribute("keyname");
				string ky = element.GetAttribute("commandky");
				string row = element.GetAttribute("row");
				string col = element.GetAttribute("col");
				string codeManName = element.GetAttribute("codeman");
				if ((keyName.Equals("")) || (row.Equals(""))
						|| (col.Equals("")) || (ky.Equals("")) 
						|| (codeManName.Equals(""))) {
					// 属性が足りない
					SetLastError(290);
					return false;
				}
				// A non-numeric row or col throws a FormatException, which the catch below reports
				// as 864.
				int rowInt = Convert.ToInt32(row);
				int colInt = Convert.ToInt32(col);
				// コード登録用のコードマネージャを取得
				CodeManager codeMan = (CodeManager)doc.GetProperty(
						codeManName);
				if (codeMan == null) {
					// コードマネージャが見つからない
					SetLastError(393);
					return false;
				}
				synthesisObject = new GridCodeViewLogicImpl(
						ky, dataMan, rowInt, colInt, codeMan);
				((VT1ParserRegexUtil)util).
					CommonAttributeAnalize((MonitorViewLogic)synthesisObject,
						element);

				// For row 3 and col 12 the position key is "3-12". The same object is added as
				// initialize logic and then as update logic under keyName and this key, and the
				// first failure stops with vdataMan's error.
				string num = rowInt + "-" + colInt;
				IViewDataManagerForIPartsView2 vd =
					(IViewDataManagerForIPartsView2)vdataMan;
				if (vd.AddInitializeLogic(keyName, num,
						(IInitializeLogic)synthesisObject) == false) {
					lastError = vdataMan.LastError;
					return false;
				}
				if (vd.AddUpdateLogic(keyName, num,
						(IUpdateLogic)synthesisObject) == false) {
					lastError = vdataMan.LastError;
					return false;
				}
				return base.Parse(element);
			} catch (Exception) {
				// 登録できない
				SetLastError(864);
				return false;
			}
		}

		protected virtual bool ParseBank(XmlElement element)
		{
			// The cast requires util to be the VT1ParserRegexMultiBankUtil created in Parse; a
			// failure copies the util's error.
			bool ret = ((VT1ParserRegexMultiBankUtil)util).
					ParseBank(element, vdataMan, dataMan);
			if (ret == false) {
				lastError = util.LastError;
				return ret;
			}
			return base.Parse(element);
		}
		#endregion

		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184
						+ 59375616;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
