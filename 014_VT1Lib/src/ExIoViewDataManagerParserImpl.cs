/*
 * Reads a view data manager definition into an ExCmdViewDataManager with per-mode logic tables and
 * registers it in the document under its keyname. Besides the base tags it handles modedata, which
 * adds a mode and parses an external data file into it, and modedef, which switches to a mode
 * added earlier. Elements are handled in document order, so the mode selected last decides where
 * later registrations go. SetDocument has to run before Parse.
 */
using System;
using System.Xml;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// ExCmdViewDataManagerクラスを読み込むクラスです。
	/// </summary>
	public class ExIoViewDataManagerParserImpl : IoMonitorTestViewDataManagerBaseParserImpl, IDocumentSetter
	{
		/// <summary>
		/// IDocument型のオブジェクト
		/// </summary>
		protected IDocument doc;

		/// <summary>
		/// ExIoViewDataManagerParserImplクラスのコンストラクタです。
		/// </summary>
		public ExIoViewDataManagerParserImpl() : base()
		{
			// base.Parse routes these tags here, including tags found inside files loaded by
			// ParseModeData.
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

			// Both attributes are required. Error 290 here becomes 290 + (24<<24) + (79<<16) =
			// 407830818.
			if(keyname.Equals("") 
				|| datamanagerStr.Equals("")) {
                SetLastError(290);
				return false;
			}

			// データマネージャの取得
			dataMan = (CmdDataManagerImpl)doc.GetProperty(datamanagerStr);

			// Make CmdViewDataMangeri
			vdataMan = new ExCmdViewDataManager(dataMan);

			// Add CmdViewDataManager 
			bool status  = doc.SetProperty(keyname, vdataMan);
			// If the document refuses the manager, parsing stops with the document's error.
			if(status == false) {
				lastError = doc.LastError;
				return status;
			}

			// Set before base.Parse, because ParseModeData reads the mode through util.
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
			// The manager can only be reached as a document property.
			return null;
		}

		#endregion

		/// <summary>
		/// modedataのパース
		/// </summary>
		/// <param name="element">xmlの要素</param>
		/// <returns>成功時にはtrue、そうでなければfalse</returns>
		protected virtual bool ParseModeData(XmlElement element)
		{
			// Get Attribute
			int mode      = util.GetAttrAsInt(element, "mode");
			// A mode that cannot be read stops before any table is created.
			if(util.LastError != 0) {
				lastError = util.LastError;
				return false;
			}
			((ExCmdViewDataManager)vdataMan).AddMode(mode);

			// Load DataFile
			string		file		  = xmlRootPath + @"\" + element.GetAttribute("file");
			XmlDocument doc1          = new XmlDocument();
			// No resolver is set, so references to external resources in the file are not
			// followed.
			doc1.XmlResolver          = null;
			try	{
				doc1.Load(file);
			}catch{
				// Every load failure, whether the file is missing or not well-formed, maps to 288.
				SetLastError(288);
				return false;
			}
			XmlElement ciElement  = doc1.DocumentElement;
			// Only a data root is accepted; the mode has already been added even when this check
			// fails.
			if(ciElement.LocalName != "data") {
				SetLastError(289);
				return false;
			}

			return base.Parse(ciElement);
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

			// An empty mode gives 290. A non-numeric or out-of-range mode makes Convert.ToInt32
			// throw and gives 864. A mode that was never added gives the manager's own error.
			if(mode.Equals("")) {
                SetLastError(290);
				return false;
			}
			try {
				// モードの切り替え
				int iMode = Convert.ToInt32(mode);			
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

		/// <summary>
		/// 最終エラーの取得
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/// <returns></returns>
		private int GetLastError(int errorCode)
		{ return errorCode + (24<<24) + (79<<16); }

		/// <summary>
		/// 最終エラーの設定
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{ lastError = GetLastError(errorCode); }

	}
}
