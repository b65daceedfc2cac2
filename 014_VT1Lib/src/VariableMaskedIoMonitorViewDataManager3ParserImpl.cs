/*
 * Parses a "vdataman" element into a CmdViewDataManager over an existing command data manager,
 * registers it in the document, and builds colour display logic from its children. SetDocument
 * must run before Parse, and Parse before any child handler, because the handlers use dataMan,
 * vdataMan and util. "moncolorsum" builds a SumColorViewLogicImpl from three bit numbers.
 * "moncolorr", "moncolorg" and "moncolorb" share ParseMonColor and differ only in the colour name
 * passed. Each colour object gets the command data manager and is registered in vdataMan as an
 * updater.
 */
using System;
using System.Drawing;
using VTCommonLib;
using MEXE02CommonLib;
using System.Windows.Forms;
using System.Xml;

namespace VT1Lib
{
	/// <summary>
	/// 変数マスクモニタ画面用ロジックをXMLから生成する
	/// </summary>
	public class VariableMaskedIoMonitorViewDataManager3ParserImpl : VariableMaskedMonitorViewDataManagerBaseParserImpl, IDocumentSetter
	{
		/// <summary>
		/// Document set by SetDocument; Parse reads the command data manager from it and registers
		/// the new manager in it.
		/// </summary>
		protected IDocument doc;

		/// <summary>
		/// 初期化処理をします。
		/// </summary>
		public VariableMaskedIoMonitorViewDataManager3ParserImpl()
		{
			parseElementTable.Add("bitdig", new ParseElement(ParseBitDig));					//	bit表示表現
			parseElementTable.Add("moncolorsum", new ParseElement(ParseMonColorSum));		//	モニタ表示色変え（合成）
			parseElementTable.Add("moncolorr", new ParseElement(ParseMonColorR));			//	モニタ表示色変え（赤）
			parseElementTable.Add("moncolorg", new ParseElement(ParseMonColorG));			//	モニタ表示色変え（緑）
			parseElementTable.Add("moncolorb", new ParseElement(ParseMonColorB));			//	モニタ表示色変え（青）
		}

		/// <summary>
		/// IDocumentインタフェースの参照を受取っています。
		/// </summary>
		/// <param name="doc">IDocumentインタフェースの参照</param>
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;	//	パラメータで渡されたXMLファイルのルートパスを解析時に設定を行う。（親クラスと子クラス間での生成・解析・設定値の共有化に対する変更）
		}

		/// <summary>
		/// XML要素から「VariableMaskedIoMonitorViewDataManager3Impl」クラスを生成します。
		/// </summary>
		/// <param name="element">XML要素</param>
		/// <returns>[正 ]処理成功、[偽 ]処理失敗。必要なパラメータがない 。</returns>
		public override bool Parse(System.Xml.XmlElement element)
		{
			// Clears any error from an earlier element.
			lastError = 0;
			//  生成
			if (element.Name != "vdataman")
			{
				// Any element name other than vdataman is rejected before anything is created.
				SetLastError(EC_NOVDATAMAN);
				return false;
			}

			string dataManagerKeyName = element.GetAttribute("keyname");
			string commandDataManagerKeyName = element.GetAttribute("dataman");
			// keyname names the new view manager, and dataman names the existing command data
			// manager; both are required.
			if (dataManagerKeyName.Equals("") || commandDataManagerKeyName.Equals(""))
			{
				SetLastError(EC_DENIEDPARAM);
				return false;
			}

			//  ドキュメントからコマンドデータマネジャー取得
			dataMan = (CmdDataManagerImpl)doc.GetProperty(commandDataManagerKeyName);

			//  試験画面専用データマネジャのインスタンス作成
			vdataMan = new CmdViewDataManager(dataMan);

			//  ドキュメントに文字列をキーとして登録
			bool result = doc.SetProperty(dataManagerKeyName, vdataMan);
			// On a failed registration, the document's error code is kept without this parser's
			// offset.
			if (result == false)
			{
				lastError = doc.LastError;
				return result;
			}

			//  ユーティリティ
			util = new VT1ParserMaskedUtil(doc);

			//  ベースクラスの処理
			result = base.Parse(element);
			return result;
		}

		/// <summary>
		/// bit表示表現と桁設定の解析
		/// </summary>
		/// <param name="element">動的リリードデータマネジメントを解析するXmlNode</param>
		/// <returns>[正 ]変数型情報の取得。</returns>
		protected virtual bool ParseBitDig(System.Xml.XmlElement element)
		{
			// On success the utility's object becomes synthesisObject and parsing continues
			// through base.Parse; on failure the utility's error code is copied.
			if (((VT1ParserMaskedUtil)util).ParseBitDig(element, vdataMan, dataMan) == false)
			{
				lastError = util.LastError;
				return false;
			}

			synthesisObject = ((VT1ParserMaskedUtil)util).SynthesisObject;
			return base.Parse(element);
		}

		/// <summary>
		/// モニタ表示色変え 解析と生成
		/// </summary>
		/// <param name="element">データ項目要素を含む階層要素</param>
		/// <returns>[正 ]条件ロジックの生成。</returns>
		protected virtual bool ParseMonColorSum(System.Xml.XmlElement element)
		{
			// 読み込むファイル内容
			// <moncolorsum commandky="CommandMonEdgeAnalyzerAll" redbit="5" greenbit="6" bluebit="4"/>

			string keyName = element.GetAttribute("keyname");
			string commandkey = element.GetAttribute("commandky");

			string stringBit = element.GetAttribute("redbit");
			string stringGreenBit = element.GetAttribute("greenbit");
			string stringBlueBit = element.GetAttribute("bluebit");

			// keyname, commandky and all three bit attributes must be non-empty.
			if (keyName.Equals("") || commandkey.Equals("") || stringBit.Equals("") || stringGreenBit.Equals("") || stringBlueBit.Equals("")) 
			{
				SetLastError(EC_DENIEDPARAM);
				return false;
			}
			int bit = 0;
			int green = 0;
			int blue = 0;
			// Each bit must parse as an int; redbit="5" greenbit="6" bluebit="4" passes 5, 6 and 4
			// to SumColorViewLogicImpl in that order.
			if (Int32.TryParse(stringBit, out bit) == false || Int32.TryParse(stringGreenBit, out green) == false || Int32.TryParse(stringBlueBit, out blue) == false)
			{
				SetLastError(EC_DENIEDPARAM);
				return false;
			}

			// 賢いクラスのインスタンス生成
			synthesisObject = new SumColorViewLogicImpl(commandkey, bit, green, blue);
			((SumColorViewLogicImpl)this.synthesisObject).SetDataManager(dataMan);

			// コマンドキーと生成した賢いクラスのインスタンスを登録（アップデータ）
			bool result = this.vdataMan.AddUpdateLogic(keyName, (IUpdateLogic)this.synthesisObject);
			// The object is registered only as an updater, and a failure copies the manager's
			// error code. Unlike ParseBitDig, this handler returns without calling base.Parse.
			if (result == false)
			{
				lastError = this.vdataMan.LastError;
			}
			return result;
		}

		/// <summary>
		/// モニタ表示色変え 解析と生成
		/// </summary>
		/// <param name="element">データ項目要素を含む階層要素</param>
		/// <returns>[正 ]条件ロジックの生成。</returns>
		protected virtual bool ParseMonColorR(System.Xml.XmlElement element)
		{
			// Color.Red.Name is "Red", so the logic receives the colour as a name string.
			return ParseMonColor(element, Color.Red.Name);
		}

		/// <summary>
		/// モニタ表示色変え 解析と生成
		/// </summary>
		/// <param name="element">データ項目要素を含む階層要素</param>
		/// <returns>[正 ]条件ロジックの生成。</returns>
		protected virtual bool ParseMonColorG(System.Xml.XmlElement element)
		{
			// Passes the name "Green".
			return ParseMonColor(element, Color.Green.Name);
		}

		/// <summary>
		/// モニタ表示色変え 解析と生成
		/// </summary>
		/// <param name="element">データ項目要素を含む階層要素</param>
		/// <returns>[正 ]条件ロジックの生成。</returns>
		protected virtual bool ParseMonColorB(System.Xml.XmlElement element)
		{
			// Passes the name "Blue".
			return ParseMonColor(element, Color.Blue.Name);
		}

		/// <summary>
		/// モニタ表示色変え 解析と生成
		/// </summary>
		/// <param name="element">データ項目要素を含む階層要素</param>
		/// <param name="color">色</param>
		/// <returns>[正 ]条件ロジックの生成。</returns>
		protected virtual bool ParseMonColor(System.Xml.XmlElement element, string color)
		{
			//これを読み込む　<moncolor commandky="CommandMonEdgeAnalyzerAll" bit="5"/>

			string keyName = element.GetAttribute("keyname");
			string commandkey = element.GetAttribute("commandky");
			// keyname, commandky and bit are all required.
			string stringBit = element.GetAttribute("bit");

			if (keyName.Equals("") || commandkey.Equals("") || stringBit.Equals(""))
			{
				SetLastError(EC_DENIEDPARAM);
				return false;
			}
			int work = 0;
			// bit must parse as an int; bit="5" passes 5 with the colour name to
			// ColorViewLogicImpl.
			if (Int32.TryParse(stringBit, out work) == false)
			{
				SetLastError(EC_DENIEDPARAM);
				return false;
			}

			// 賢いクラスのインスタンス生成
			synthesisObject = new ColorViewLogicImpl(commandkey, work, color);

			((ColorViewLogicImpl)this.synthesisObject).SetDataManager(dataMan);

			// コマンドキーと生成した賢いクラスのインスタンスを登録（アップデータ）
			bool result = this.vdataMan.AddUpdateLogic(keyName, (IUpdateLogic)this.synthesisObject);
			// As with moncolorsum, the object is registered only as an updater and the handler
			// returns without base.Parse.
			if (result == false)
			{
				lastError = this.vdataMan.LastError;
			}
			return result;
		}

		/// <summary>
		/// 最後のエラーコードの生成
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/// <returns>最後のエラーコード</returns>
		private int GetLastError(int errorCode)
		{
			// Adds LOADLOGIC_ERRORCODE and the 775 << 16 offset of this parser.
			return (errorCode + LOADLOGIC_ERRORCODE) + LP_VAR_MASK_IO_MON_VIEW_DATA_MAGER3;
		}

		/// <summary>
		/// エラーコードを設定します。
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
