/*
 * Reads a view data manager definition into an ExCmdViewDataManager2, registers it in the document
 * under its keyname, and lets the base parser handle the child elements. On top of the base tags
 * it handles modelogic and modedata, which each add a mode and then parse an external XML file
 * into that mode's tables, and modedef, which switches back to a mode added earlier. Order
 * matters: logic and data are stored in whichever mode was selected last. ParseLoadLogic sorts
 * each loaded logic object by the interfaces it implements. SetDocument must be called before
 * Parse, because both use the stored document.
 */
using System;
using System.Xml;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// ExCmdViewDataManager2クラスを読み込むクラスです。
	/// </summary>
	public class ExIoViewDataManager2ParserImpl : IoMonitorTestViewDataManagerBaseParserImpl, IDocumentSetter
	{
		/// <summary>
		/// IDocument型のオブジェクト
		/// </summary>
		protected IDocument doc;

		/// <summary>
		/// ExIoViewDataManager2ParserImplクラスのコンストラクタです。
		/// </summary>
		public ExIoViewDataManager2ParserImpl() : base()
		{
			// base.Parse routes these tags here. The nested files parsed by ParseModeLogic and
			// ParseModeData go through this same table.
			parseElementTable.Add("modelogic", 
				new ParseElement(ParseModeLogic));
			parseElementTable.Add("modedata", 
				new ParseElement(ParseModeData));
			parseElementTable.Add("modedef",  
				new ParseElement(ParseModedef));
		}

		/// <summary>
		/// オブジェクトを追加します。
		/// </summary>
		/// <param name="doc">オブジェクト</param>
		public void SetDocument(IDocument doc)
		{
			this.doc            = doc;
			xmlRootPath         = doc.XmlRootPath;
		}

		#region IParser メンバ
		/// <summary>
		/// 各属性の値をチェック
		/// </summary>
		/// <returns>成功時にはtrue、そうでなければfalse</returns>
		/// <param name="element">読みこんだxmlデータ配列</param>
		public override bool Parse(XmlElement element)
		{
			lastError = 0;

			// Get Attribute
			string keyname	= element.GetAttribute("keyname");
			string datamanagerStr = element.GetAttribute("dataman");

			// The dataman attribute names the document property that holds the data manager. An
			// empty keyname or dataman stops here with error 290.
			if(keyname.Equals("") 
				|| datamanagerStr.Equals("")) {
                SetLastError(290);
				return false;
			}

			// データマネージャの取得
			dataMan = (CmdDataManagerImpl)doc.GetProperty(datamanagerStr);

			// Make CmdViewDataMangeri
			vdataMan = new ExCmdViewDataManager2(dataMan);

			// Add CmdViewDataManager 
			bool status  = doc.SetProperty(keyname, vdataMan);
			// If SetProperty fails, nothing is parsed and the document's error is returned.
			if(status == false) {
				lastError = doc.LastError;
				return status;
			}

			// util must exist before base.Parse, because the handlers below read attributes and
			// load logic through it.
			util = new VT1ParserUtil(doc);
			// Parse start
			status = base.Parse(element);

			return status;
		}

		/// <summary>
		/// 解析したオブジェクトを取得します。
		/// </summary>
		/// <returns>常にnull</returns>
		public override object GetParseSynsesisObject()
		{
			// The manager is only published through the document under keyname, so callers of this
			// method get null.
			return null;
		}

		#endregion

		#region 各パーサー
		/// <summary>
		/// LoadLogicの読みこみ
		/// </summary>
		/// <param name="element">xmlの要素</param>
		/// <returns>成功時にはtrue、そうでなければfalse</returns>
		protected override bool ParseLoadLogic(XmlElement element)
		{
			// KeyName
			string keyname	= element.GetAttribute("keyname");
			// An empty keyname is rejected before the logic is loaded.
			if(keyname.Equals("")) {
				SetLastError(290);
				return false;
			}

			// Load Function
			object o = util.LoadLogic(element);
			if(o == null) {
				lastError = util.LastError;
				return false;
			}

			// These checks do not exclude each other: an object that implements several interfaces
			// is registered in each matching table of the current mode under the same keyname.
			if(o is IUpdateLogic) {
				vdataMan.AddUpdateLogic(keyname, (IUpdateLogic)o);
			}
			if(o is IInitializeLogic) {
				vdataMan.AddInitializeLogic(keyname, (IInitializeLogic)o);
			}
			if(o is IUpdateResourceLogic) {
				((ExCmdViewDataManager2)vdataMan).AddUpdateResourceLogic(keyname, (IUpdateResourceLogic)o);
			}
			return true;
		}

		/// <summary>
		/// modelogicのパース
		/// </summary>
		/// <param name="element">xmlの要素</param>
		/// <returns>成功時にはtrue、そうでなければfalse</returns>
		protected virtual bool ParseModeLogic(XmlElement element)
		{
			// Get Attribute
			int mode      = util.GetAttrAsInt(element, "mode");
			// A nonzero util.LastError right after GetAttrAsInt means the mode could not be read,
			// so no mode is added.
			if(util.LastError != 0) {
				lastError = util.LastError;
				return false;
			}
			((ExCmdViewDataManager2)vdataMan).AddMode(mode);

			// Load LogicFile
			string		file		  = xmlRootPath + @"\" + element.GetAttribute("file");
			// The path is xmlRootPath, a backslash and the file attribute; for example, root "cfg"
			// and file "m1.xml" give "cfg\m1.xml".
			XmlDocument doc1          = new XmlDocument();
			// With no resolver, external resources referenced by the file are not fetched.
			doc1.XmlResolver          = null;
			try	{
				// Any load failure, whether the file is missing or the XML is bad, becomes error
				// 288.
				doc1.Load(file);
			}catch{
				SetLastError(288);
				return false;
			}
			XmlElement logicfileElement  = doc1.DocumentElement;

			// The loaded root is parsed with the same tag table, so its tags register logic into
			// the mode selected above. Unlike in ParseModeData, the root's name is not checked
			// here.
			return base.Parse(logicfileElement);
		}

		/// <summary>
		/// modedataのパース
		/// </summary>
		/// <param name="element">xmlの要素</param>
		/// <returns>成功時にはtrue、そうでなければfalse</returns>
		protected virtual bool ParseModeData(XmlElement element)
		{
			// Get Attribute
			int mode      = util.GetAttrAsInt(element, "mode");
			// AddMode runs through the virtual override, so the cast to ExCmdViewDataManager still
			// creates the resource table of ExCmdViewDataManager2.
			if(util.LastError != 0) {
				lastError = util.LastError;
				return false;
			}
			((ExCmdViewDataManager)vdataMan).AddMode(mode);

			// Load DataFile
			string		file		  = xmlRootPath + @"\" + element.GetAttribute("file");
			XmlDocument doc1          = new XmlDocument();
			doc1.XmlResolver          = null;
			try	{
				doc1.Load(file);
			}catch{
				SetLastError(288);
				return false;
			}
			XmlElement datafileElement  = doc1.DocumentElement;
			// A data file must have a root named data; any other root gives error 289, and the
			// mode added above remains.
			if(datafileElement.LocalName != "data") {
				SetLastError(289);
				return false;
			}

			return base.Parse(datafileElement);
		}

		/// <summary>
		/// modedefのパース
		/// </summary>
		/// <param name="element">xmlの要素</param>
		/// <returns>成功時にはtrue、そうでなければfalse</returns>
		protected virtual bool ParseModedef(XmlElement element)
		{
			// Get Attribute
            string mode = element.GetAttribute("mode");

			// An empty mode gives 290. Text that Convert.ToInt32 cannot read, such as "abc" or a
			// value outside the int range, throws and becomes 864.
			if(mode.Equals("")) {
                SetLastError(290);
				return false;
			}
			try {
				// モードの切り替え
				int iMode = Convert.ToInt32(mode);			
				// ChangeMode fails for a mode never added by modelogic or modedata, and its error
				// is passed up.
				bool status = ((ExCmdViewDataManager)vdataMan).ChangeMode(iMode);

				if(!status) {
					lastError = vdataMan.LastError;
				}
				return status;
			} catch {
                SetLastError(864);
				return false;
			}
		}
		#endregion


		/// <summary>
		/// 最終エラーの取得
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/// <returns></returns>
		private int GetLastError(int errorCode)
		{ return errorCode + (24<<24) + (270<<16); }

		/// <summary>
		/// 最終エラーの設定
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{ lastError = GetLastError(errorCode); }

	}
}
