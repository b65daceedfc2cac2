/*
 * Builds an ExCmdDataManagerImpl from a "dataman" XML element, registers it in the document under
 * the element's keyname, and then lets the base parser walk the element's children. SetDocument
 * must run before Parse, because Parse reads the document's DataManager and calls SetProperty, and
 * ParseGeneralCommand uses the ProtocolManager captured in SetDocument. The constructor maps the
 * child tags loadfunc, data and generalcommand to handler methods. loadfunc adds a function to the
 * new manager, data loads a nested element through VT1ParserUtil and parses it recursively, and
 * generalcommand passes the element and the protocol manager to VT1ParserUtil. Each step sets
 * lastError and returns false when it fails.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// ExCmdDataManagerクラスを読み込むクラスです。
	/// </summary>
	public class ExCmdDataManagerParserImpl : ParserImpl, IDocumentSetter
	{
		/// <summary>
		/// IDocument型のオブジェクト
		/// </summary>
		protected IDocument doc;

		/// <summary>
		/// ExCmdDataManagerImpl型のオブジェクト
		/// </summary>
		protected ExCmdDataManagerImpl exCmdDataMan;

		/// <summary>
		/// protocol管理クラス
		/// </summary>
		protected IProtocolManager				protMan;

		/// <summary>
		/// ParserUtil型のオブジェクト
		/// </summary>
		protected VT1ParserUtil vt1Util;
		
		/// <summary>
		/// ExCmdDataManagerParserImplクラスのコンストラクタです。
		/// </summary>
		public ExCmdDataManagerParserImpl() : base()
		{
			// base.Parse dispatches child elements through this table by tag name to the handler
			// methods below.
			parseElementTable.Add("loadfunc", 
				new ParseElement(ParseLoadFunc));
			parseElementTable.Add("data", 
				new ParseElement(ParseData));
			parseElementTable.Add("generalcommand", 
				new ParseElement(ParseGeneralCommand));
		}

		/// <summary>
		/// オブジェクトを追加します。
		/// </summary>
		/// <param name="doc">オブジェクト</param>
		public void SetDocument(IDocument doc)
		{
			this.doc            = doc;
			// Cached here because ParseGeneralCommand needs it long after SetDocument. A non-null
			// property of another type makes this cast throw.
			protMan				= (IProtocolManager)doc.GetProperty("ProtocolManager");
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

            // Only a root named dataman is accepted. Any other name gives error 289 with this
            // class's prefix: 289 + (24<<24) + (191<<16) = 415170849.
            if (element.Name != "dataman")
            {
                SetLastError(289);
				return false;
            }

			// Get Attribute
			string keyname  = element.GetAttribute("keyname");
			string viewman  = element.GetAttribute("viewman");

			// Both attributes must be non-empty: keyname is the document key the manager is stored
			// under, and viewman is passed on to the manager.
			if(keyname.Equals("") || viewman.Equals("")) {
                SetLastError(290);
				return false;
			}

			// DataManager
			DataManager dataMan = (DataManager)doc.GetProperty("DataManager");

			// Make ExCmdDataManagerImpl
			exCmdDataMan = new ExCmdDataManagerImpl(doc, dataMan);
			exCmdDataMan.SetViewManagerName(viewman);

			// Add ExCmdDataManagerImpl 
			bool status  = doc.SetProperty(keyname, exCmdDataMan);
			// On failure the document's error code is passed up unchanged, and no child elements
			// are parsed.
			if(status == false) {
				lastError = doc.LastError;
				return status;
			}

			// Both util and vt1Util must be set before base.Parse: ParseLoadFunc calls util, while
			// ParseData and ParseGeneralCommand call vt1Util. Both fields point at the same
			// object.
			vt1Util    = new VT1ParserUtil(doc);
			this.util  = vt1Util;

			// Parse start
			status = base.Parse(element);

			return status;
		}

		/// <summary>
		/// 解析したオブジェクトを取得します。
		/// </summary>
		/// <returns>解析したオブジェクト</returns>
		public override object GetParseSynsesisObject()
		{
			// Holds the manager built by the latest Parse call that reached its construction step,
			// or null if none did.
			return exCmdDataMan;
		}

		#endregion

		#region 内部メソッド

		/// <summary>
		/// Loadfuncのパース
		/// </summary>
		/// <param name="element">xmlの要素</param>
		/// <returns>成功時にはtrue、そうでなければfalse</returns>
		protected virtual bool ParseLoadFunc(XmlElement element)
		{
			// Get Attribute
			string keyname      = element.GetAttribute("keyname");

			// An empty keyname stops before the function is loaded, so nothing is added to the
			// manager.
			if(keyname.Equals("")) {
                SetLastError(290);
				return false;
			}

			// Load Function 
			object o = util.LoadFunc(element);
			// A null result means the function could not be loaded, and the utility's error is
			// passed up.
			if(o == null) {
				lastError = util.LastError;
				return false;
			}
	
			// Add Function
			if(!exCmdDataMan.AddFunction(keyname, (IFunction)o)) {
				lastError = exCmdDataMan.LastError;
				return false;
			}

			return true;
		}

		/// <summary>
		/// dataのパース
		/// </summary>
		/// <param name="element">xmlの要素</param>
		/// <returns>成功時にはtrue、そうでなければfalse</returns>
		protected virtual bool ParseData(XmlElement element)
		{
			// Load DataFile
			XmlElement ciElement = vt1Util.ParseData(element);
			// The element returned by ParseData is fed back into base.Parse, so its children go
			// through the same tag table, including nested data tags.
			if(ciElement == null) {
				lastError = vt1Util.LastError;
				return false;
			}

			return base.Parse(ciElement);
		}

		/// <summary>
		/// GeneralCommandのパース
		/// </summary>
		/// <param name="element">xmlの要素</param>
		/// <returns>成功時にはtrue、そうでなければfalse</returns>
		protected virtual bool ParseGeneralCommand(XmlElement element)
		{
			// Any exception from ParseGeneralCommand becomes error 290 of this class, while an
			// ordinary false keeps the utility's own error.
			try {
				bool status = vt1Util.ParseGeneralCommand(element, protMan);
				if(status == false) {
					lastError = vt1Util.LastError;
				}
				return status;

			} catch {
				SetLastError(290);
				return false;
			}
		}
		/// <summary>
        /// 最終エラーの取得
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/// <returns></returns>
		private int GetLastError(int errorCode)
		{ return errorCode + (24<<24) + (191<<16); }

		/// <summary>
        /// 最終エラーの設定
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{ lastError = GetLastError(errorCode); }

		#endregion
	}
}
