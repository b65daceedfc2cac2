/*
 * Builds the history-view data manager for the alarm-history screen from a "vdataman" XML element.
 * It registers that manager in the document and then wires up view logic for each supported child
 * tag. Parse needs the document from SetDocument, reads the data manager named by the element,
 * wraps it in a HistoryViewDataManager and stores it under "keyname". A handler is looked up by
 * element name in parseElementTable. Builder handlers such as history, gridedit and the
 * code/refbuff tags put a new object in synthesisObject and register it with vdataMan. Handlers
 * such as monhistory, codemessage, gridstr and bitdig2 cast synthesisObject and add to it, so they
 * rely on a matching builder having run before them. Failures return false and leave a code in
 * lastError, either offset locally or copied unchanged from the object that failed.
 */
using System;

using MEXE02CommonLib;
using VTCommonLib;

using System.Xml;

namespace VT1Lib
{
	/// <summary>
	/// 異常履歴参照画面用ビューデータマネージャ生成する。     
	/// </summary>
	public class AlarmHistoryViewDataManagerParserImpl : MonitorTestViewDataManagerBaseParserImpl,IDocumentSetter
	{

		/// <summary>
		/// Set only by SetDocument; Parse and every handler that reads properties dereference it,
		/// so SetDocument must run before Parse.
		/// </summary>
		protected IDocument doc;

		/// <summary>
		/// Each delegate is created from a virtual method, so it binds to the most-derived
		/// override; a subclass overriding a handler needs no change to this table.
		/// </summary>
		public AlarmHistoryViewDataManagerParserImpl()
		{
			//異常履歴参照用の解析メソッドを追加する。
			parseElementTable.Add("history", new ParseElement( ParseAlarmHistory));
			parseElementTable.Add("monhistory", new ParseElement(ParseMonHistory));
			parseElementTable.Add("codemessage", new ParseElement(ParseCodeMessage));
			parseElementTable.Add("codecouse", new ParseElement(ParseCodeCouse));
			parseElementTable.Add("codemeasures", new ParseElement(ParseCodeMeasures));
			// Keys must match the XML tag names exactly as spelled here, including "codecouse" and
			// "codedirectio".
			parseElementTable.Add("codedirectio", new ParseElement(ParseCodeDirectIo));
			parseElementTable.Add("codenetio", new ParseElement(ParseCodeNetIo));

			// IOビット取得
			parseElementTable.Add("bitdig2", new ParseElement(ParseBitDig2));

			// 異常履歴参照の新バージョン
			parseElementTable.Add("history2", new ParseElement(ParseAlarmHistory2));

			// ISO00001要因対策用バッファからの値を取得する機能追加 START
			parseElementTable.Add("codecouserefbuff", new ParseElement(ParseCodeCauseRefBuff));
			parseElementTable.Add("codemeasuresrefbuff", new ParseElement(ParseCodeMeasureRefBuff));
			parseElementTable.Add("bitdigrefbuff", new ParseElement(ParseBitDigRefBuff));
			// ISO00001要因対策用バッファからの値を取得する機能追加 END

			// グリッドエディット
			parseElementTable.Add("gridedit", new ParseElement(ParseGridEdit));
			// GridEditString
			parseElementTable.Add("gridstr", new ParseElement(ParseGridStr));
		}

		/// <summary>
		/// Also copies the document's XML root path into the inherited xmlRootPath, so both must be
		/// set together before parsing.
		/// </summary>
		public void SetDocument( IDocument doc )
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}


		/// <summary>
		/// Steps run in a fixed order: tag check, attribute check, data-manager lookup, creation
		/// and registration of vdataMan, creation of util, then base parsing. Handlers invoked
		/// later use dataMan, vdataMan and util, so these must exist first.
		/// </summary>
		public override bool Parse(System.Xml.XmlElement element)
		{
			// Cleared so a successful parse reports 0 rather than a code left from an earlier
			// call.
			lastError = 0;

			// 対象タグ確認
			if( element.Name != "vdataman" )
			{
				// Local codes are offset by SetLastError, so 289 is stored as 433914145.
				SetLastError(289);
				return false;
			}

			//ビューデータマネジャ用のvdataman属性を取得する。
			string keyName = element.GetAttribute("keyname");
			// GetAttribute returns an empty string for a missing attribute, so absent and empty
			// attributes are both rejected below.
			string dataManKeyName = element.GetAttribute("dataman");

			//vdataman属性の確認
			if (keyName.Equals("") || dataManKeyName.Equals(""))
			{
				// Stored as 290 + 433913856 = 433914146; the same code is used by every handler
				// for missing or bad attributes.
				SetLastError(290);
				return false;
			}

			//vdataman属性からデータマネージのオブジェクトを取得
			dataMan = (CmdDataManagerImpl)doc.GetProperty(dataManKeyName);
			//取得したデータマネジャから異常履歴参照用ビューデータマネージャを生成する。
			vdataMan = new HistoryViewDataManager(dataMan);
			
			//取得できない場合エラー
			bool result = doc.SetProperty(keyName, vdataMan);
			// If the document refuses the key, the document's own error code is copied unchanged,
			// without the local offset.
			if (!result)
			{
				lastError = ((ILastError)doc).LastError;
				return result;
			}


			// ユーティリティクラスのインスタンスを生成する
			util = new VT1ParserUtil( doc ) ;
			
			//上位クラスの解析処理を実行する。
			result = base.Parse(element);

			// Success therefore depends on both the registration above and the base parsing of the
			// element.
			return result;
		}


		/// <summary>
		/// Needs a GridEditMonitorViewLogic in synthesisObject, normally built by an enclosing
		/// gridedit element; any other object there makes the cast throw InvalidCastException.
		/// </summary>
		protected virtual bool ParseGridStr( System.Xml.XmlElement element )
		{
			//属性取得
			string commandky = element.GetAttribute("commandky");	//コマンド
			// Column and row are the starting cell in the grid for the commands listed in
			// commandky.
			string StrCol = element.GetAttribute("col");			//開始X列
			string StrRow = element.GetAttribute("row");			//開始Y行
			// Optional; passed through as an empty string when absent.
			string encoding = element.GetAttribute("encoding");		// 文字コード指定

			//属性確認
			if( commandky.Equals("") ||StrCol.Equals("")||StrRow.Equals("") )
			{
				SetLastError(290);
				return false;
			}

			// Column and row must be decimal integer text; non-numeric text throws FormatException
			// from Convert instead of setting error 290.
			int col = System.Convert.ToInt32( StrCol );
			int row = System.Convert.ToInt32( StrRow );

			// マルチバイト対応   半角".",":","@"付きコマンドデータを"|"で結合しておき、ここで分解する
			string[] commandStringArray = commandky.Split('|');

			//GridEditStringの登録
			bool result = ((GridEditMonitorViewLogic)synthesisObject).AddGridEditStringTable(commandStringArray ,row,col,encoding);
			if(!result)
			{
				// The logic object's code is copied unchanged, without this class's offset.
				lastError = ((GridEditMonitorViewLogic)synthesisObject).LastError;
			}

			return result;
		}

		/// <summary>
		/// グリッドエディットの属性情報を解析する。
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		protected virtual bool ParseGridEdit( System.Xml.XmlElement element )
		{
			//属性取得
			string keyName = element.GetAttribute("keyname");
			
			//属性確認
			if(keyName.Equals(""))
			{
				// Only keyname is required here; the grid logic is built from the data manager
				// already set by Parse.
				SetLastError(290);
				return false;
			}
			//合成パターンのクラス
			synthesisObject = new GridEditMonitorViewLogic(dataMan,(HistoryViewDataManager)vdataMan);
			//ビューデータマネジャに登録する
			//pdataManをHistoryViewDataManでキャストしているのは、MsFlexGridを常時更新するためです
			bool result = ((HistoryViewDataManager)vdataMan).AddUpdateLogic(keyName,(IUpdateLogic)synthesisObject);

			// On failure, synthesisObject still holds the new grid logic even though it was not
			// registered.
			if (!result)
			{
				lastError = vdataMan.LastError;
				return result;
			}

			//XML洗濯繰り返し
			foreach( XmlElement elem in element.SelectNodes("*") )
			{
				// Children are dispatched through the same table; tags with no handler are
				// skipped. The first handler returning false stops the loop. Unlike most builder
				// handlers, this one does not call base.Parse.
				ParseElement parseElement = (ParseElement)parseElementTable[elem.Name];
				if( parseElement != null ){
					if( !parseElement( elem ) ){
						return false;
					}
				}
			}

			// Reached when registration succeeded and every recognised child succeeded.
			return true;
		}


		/// <summary>
		/// 異常履歴参照用の解析処理を実行する。
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		protected virtual bool ParseAlarmHistory(System.Xml.XmlElement element) 
		{

			//属性取得
			string keyName = element.GetAttribute("keyname");
			// Names the document property holding the CodeManager used to turn alarm codes into
			// text.
			string codemanKeyName = element.GetAttribute("codeman");

			
			//属性確認
			if (keyName.Equals("") || codemanKeyName.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			
			CodeManager codMan;
			codMan = (CodeManager)doc.GetProperty(codemanKeyName);

			//合成パターンのクラス
			synthesisObject = new AlarmHistoryViewLogic(dataMan, codMan,(HistoryViewDataManager)vdataMan);

			//ビューデータマネジャに登録する
			//pdataManをHistoryViewDataManでキャストしているのは、異常リセットイメージを参照しないからです
			bool result = ((HistoryViewDataManager)vdataMan).AddUpdateHistoryLogic(keyName,(IUpdateLogic)synthesisObject);

			// AddUpdateHistoryLogic rejects an empty name or a name already in its history table
			// with error 480, so two history elements sharing a keyname fail here.
			if (!result)
			{
				lastError = vdataMan.LastError;
				return result;
			}

			//初期処理メソッド用登録
			result = vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject);

			// The same object is also registered as initialize logic under the same keyname; this
			// only runs if the update registration succeeded.
			if (!result)
			{
				lastError = vdataMan.LastError;
				return result;
			}

			// Children processed from here, such as monhistory and codemessage, cast
			// synthesisObject to AlarmHistoryViewLogic and add rows to the object just built.
			return base.Parse(element);
		}


		/// <summary>
		/// 異常履歴参照用の解析処理を実行する。
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		protected virtual bool ParseAlarmHistory2(System.Xml.XmlElement element) 
		{

			//属性取得
			string keyName = element.GetAttribute("keyname");
			// Same attributes and registration steps as ParseAlarmHistory; only the logic class
			// differs.
			string codemanKeyName = element.GetAttribute("codeman");

			
			//属性確認
			if (keyName.Equals("") || codemanKeyName.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			
			CodeManager codMan;
			codMan = (CodeManager)doc.GetProperty(codemanKeyName);

			//合成パターンのクラス
			synthesisObject = new AlarmHistoryViewLogic2(dataMan, codMan,(HistoryViewDataManager)vdataMan);

			//ビューデータマネジャに登録する
			//pdataManをHistoryViewDataManでキャストしているのは、異常リセットイメージを参照しないからです
			bool result = ((HistoryViewDataManager)vdataMan).AddUpdateHistoryLogic(keyName,(IUpdateLogic)synthesisObject);

			// A duplicate keyname is rejected here even if the earlier entry came from a "history"
			// element, because both use the same history table.
			if (!result)
			{
				lastError = vdataMan.LastError;
				return result;
			}

			//初期処理メソッド用登録
			result = vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject);

			if (!result)
			{
				lastError = vdataMan.LastError;
				return result;
			}


			// Child parsing continues with the AlarmHistoryViewLogic2 object held in
			// synthesisObject.
			return base.Parse(element);
		}


		/// <summary>
		/// 2005/11/16 savedata対応用  要因対策バッファを参照する実装
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		protected virtual bool ParseBitDigRefBuff(System.Xml.XmlElement element)
		{

			//属性取得
			string keyName = element.GetAttribute("keyname");
			string bitNoStr = element.GetAttribute("bitno");
			string actiLevelStr = element.GetAttribute("activelevel");
			// Here all three numeric attributes are checked with TryParse, so a missing or
			// non-numeric value gives error 290 instead of an exception.
			string idxStr = element.GetAttribute("idx");

			int idx;
			int bitNo;
			// All three are assigned by TryParse inside the condition; they are read only after
			// every parse has succeeded.
			int activeLevel;

			//属性確認
			if (keyName.Equals("") 
				|| !int.TryParse(bitNoStr, out bitNo)
				|| !int.TryParse(idxStr, out idx)
				|| !int.TryParse(actiLevelStr, out activeLevel) ){
				// For example, bitno "3", activelevel "1" and idx "x" fail on idx and are stored
				// as 433914146.
				SetLastError(290);
				return false;
			}

			// ビューシナリオが履歴参照から要因対策用バッファを参照した値を参照するモードの場合は
			// bufferSelectableImplから値を取得する
			if( !(dataMan is CmdDataManager2WithSelectableBufferImpl))
			{
				// Checked after the attributes, so bad attributes report 290 even when the data
				// manager is the wrong kind. Here the code is stored as 433916418.
				SetLastError(2562);
				return false;				
			}

			//合成パターンのクラス
			synthesisObject = new BitDigitalViewLogicAccessingBufferImpl(   (CmdDataManager2WithSelectableBufferImpl)dataMan,
																					idx,
																					bitNo,
																					activeLevel);
			//ビューデータマネジャに登録する
			//pdataManをHistoryViewDataManでキャストしているのは、異常リセットイメージを参照しないからです
            bool result = ((HistoryViewDataManager)vdataMan).AddUpdateLogic(keyName, (IUpdateLogic)synthesisObject);

			// AddUpdateLogic is used rather than AddUpdateHistoryLogic, so this logic joins the
			// normal update table, not the history table.
			if (!result)
			{
				lastError = vdataMan.LastError;
				return result;
			}

			//初期処理メソッド用登録
			result = vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject);

			// Initialize registration reuses keyname and runs only if the update registration
			// succeeded.
			if (!result)
			{
				lastError = vdataMan.LastError;
				return result;
			}

			// Child elements are handed to the base parser with the buffer bit logic in
			// synthesisObject.
			return base.Parse(element);
		}


		/// <summary>
		/// 2005/11/16 savedata対応用 要因対策バッファを参照する実装
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		protected virtual bool ParseCodeMeasureRefBuff(System.Xml.XmlElement element)
		{

			//属性取得
			string keyName = element.GetAttribute("keyname");
			string codemanKeyName = element.GetAttribute("codeman");
			// idx selects the entry read from the selectable buffer and must be an integer.
			string idxStr = element.GetAttribute("idx");

			int idx;
			
			//属性確認
			if (keyName.Equals("") || codemanKeyName.Equals("")
				|| !int.TryParse(idxStr, out idx ))
			{
				SetLastError(290);
				return false;
			}
			
			CodeManager codMan;
			// The code manager is fetched before the buffer check, so the property lookup happens
			// even when the handler then fails with 2562.
			codMan = (CodeManager)doc.GetProperty(codemanKeyName);

			// ビューシナリオが履歴参照から要因対策用バッファを参照した値を参照するモードの場合は
			// bufferSelectableImplから値を取得する
			if( !(dataMan is CmdDataManager2WithSelectableBufferImpl))
			{
				// Requires a data manager that has a selectable buffer.
				SetLastError(2562);
				return false;				
			}

			//合成パターンのクラス
			synthesisObject = new CodeMeasureViewLogicAccessingBufferImpl(   codMan
																					,(CmdDataManager2WithSelectableBufferImpl)dataMan
																					, idx);


			//ビューデータマネジャに登録する
			//pdataManをHistoryViewDataManでキャストしているのは、異常リセットイメージを参照しないからです
			bool result = ((HistoryViewDataManager)vdataMan).AddUpdateLogic(keyName,(IUpdateLogic)synthesisObject);

			// Registration follows the same update-then-initialize sequence as the other buffer
			// handlers.
			if (!result)
			{
				lastError = vdataMan.LastError;
				return result;
			}

			//初期処理メソッド用登録
			result = vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject);

			if (!result)
			{
				lastError = vdataMan.LastError;
				return result;
			}

			// Child parsing continues with the measure-buffer logic in synthesisObject.
			return base.Parse(element);
		}

		/// <summary>
		/// 2005/11/16 savedata対応用 要因対策バッファを参照する実装
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		protected virtual bool ParseCodeCauseRefBuff(System.Xml.XmlElement element)
		{

			//属性取得
			string keyName = element.GetAttribute("keyname");
			string codemanKeyName = element.GetAttribute("codeman");
			// Same attribute rules as the measures buffer handler; only the logic class differs.
			string idxStr = element.GetAttribute("idx");

			int idx;
			
			//属性確認
			if (keyName.Equals("") || codemanKeyName.Equals("")
				|| !int.TryParse(idxStr, out idx ))
			{
				SetLastError(290);
				return false;
			}
			
			CodeManager codMan;
			codMan = (CodeManager)doc.GetProperty(codemanKeyName);

			// ビューシナリオが履歴参照から要因対策用バッファを参照した値を参照するモードの場合は
			// bufferSelectableImplから値を取得する
			if( !(dataMan is CmdDataManager2WithSelectableBufferImpl))
			{
				// Stored as 433916418, the same code as in the other buffer handlers.
				SetLastError(2562);
				return false;				
			}

			//合成パターンのクラス
			synthesisObject = new CodeCauseViewLogicAccessingBufferImpl(   codMan
																					,(CmdDataManager2WithSelectableBufferImpl)dataMan
																					, idx);


			//ビューデータマネジャに登録する
			//pdataManをHistoryViewDataManでキャストしているのは、異常リセットイメージを参照しないからです
			bool result = ((HistoryViewDataManager)vdataMan).AddUpdateLogic(keyName,(IUpdateLogic)synthesisObject);

			// A failure here leaves the initialize registration untried.
			if (!result)
			{
				lastError = vdataMan.LastError;
				return result;
			}

			//初期処理メソッド用登録
			result = vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject);

			if (!result)
			{
				lastError = vdataMan.LastError;
				return result;
			}

			// Child elements are parsed with the cause-buffer logic in synthesisObject.
			return base.Parse(element);
		}


		/// <summary>
		/// 履歴データ用の解析処理を実行する。
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		protected virtual bool ParseMonHistory(System.Xml.XmlElement element)
		{

            //属性取得
            string commandKeyName = element.GetAttribute("commandky");
            string colStr = element.GetAttribute("col");
            string rowStr = element.GetAttribute("row");

            // Only commandky, col and row are required; format, decimalplaces and type are
            // optional.
            if (commandKeyName.Equals("") || colStr.Equals("") || rowStr.Equals(""))
            {
                SetLastError(290);
                return false;
            }

			string Format = element.GetAttribute("format");
			string strDecimalPlaces = element.GetAttribute("decimalplaces");
			int DecimalPlaces = 0;
			// An absent decimalplaces gives 0; a present value must be integer text or Convert
			// throws.
			if (strDecimalPlaces != "")
			{
				DecimalPlaces = Convert.ToInt32(strDecimalPlaces);
			}

			string type = element.GetAttribute("type");
			
			int col = Convert.ToInt32(colStr);
			int row = Convert.ToInt32(rowStr);

			// Needs an AlarmHistoryViewLogic in synthesisObject from an enclosing history element;
			// this adds one column entry for the command at the given cell.
			bool result = ((AlarmHistoryViewLogic)synthesisObject).AddHistoryTable( commandKeyName
																						,row
																						,col
																						,DecimalPlaces
																						,Format
																						,type);
			if (!result)
			{
				// Copied unchanged from the logic object, without the local offset.
				lastError = ((AlarmHistoryViewLogic)synthesisObject).LastError;
			}

			return result;
		}

		/// <summary>
		/// 履歴コードメッセージ用の属性情報を解析する。
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		protected virtual bool ParseCodeMessage( System.Xml.XmlElement element )
		{

			//属性取得
			string commandKeyName = element.GetAttribute("commandky");
			string colStr = element.GetAttribute("col");
			string rowStr = element.GetAttribute("row");
			string colMessageStr = element.GetAttribute("colmessage");
			// Where the message text for the code is shown, separate from where the value itself
			// goes.
			string rowMessageStr = element.GetAttribute("rowmessage");
			
			//属性確認
			if( commandKeyName.Equals("")
				||colStr.Equals("")
				||rowStr.Equals("")
				||colMessageStr.Equals("")
				||rowMessageStr.Equals("") )
			{
				SetLastError( 290 );
				return false;
			}


			string Format = element.GetAttribute("format");
			string strDecimalPlaces = element.GetAttribute("decimalplaces");
			int DecimalPlaces = 0;
			if (strDecimalPlaces != "")
			{
				DecimalPlaces = Convert.ToInt32(strDecimalPlaces);
			}

			string type = element.GetAttribute("type");
			
			
			int col = Convert.ToInt32( colStr );
			int row = Convert.ToInt32( rowStr );
			int colMessage = Convert.ToInt32( colMessageStr );
			int rowMessage = Convert.ToInt32( rowMessageStr );

			// The command is first added as an ordinary history column, exactly as in
			// ParseMonHistory.
			bool result = ((AlarmHistoryViewLogic)synthesisObject).AddHistoryTable( commandKeyName
																						,row
																						,col
																						,DecimalPlaces
																						,Format
																						,type);
			// A failure here returns at once, so no message entry is added for a command with no
			// column.
			if(!result)
			{
				lastError = ((AlarmHistoryViewLogic)synthesisObject).LastError;
				return false;
			}

			// Then the same command is linked to its message cell.
			result = ((AlarmHistoryViewLogic)synthesisObject).AddCodeMessageTable
							(	commandKeyName
								,rowMessage
								,colMessage
							)	;
			if(!result)
			{
				lastError = ((AlarmHistoryViewLogic)synthesisObject).LastError;
			}

			return result;
		}


		/// <summary>
		/// 履歴要因用の解析処理を実行する。
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		protected virtual bool ParseCodeCouse(System.Xml.XmlElement element)
		{
			//属性取得
			string keyName = element.GetAttribute("keyname");
			string codemanKeyName = element.GetAttribute("codeman");

			//属性確認
			if (keyName.Equals("") || codemanKeyName.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			//属性からコードマネージャ取得
			CodeManager codMan;
			// The code manager is passed to the cause logic together with the history manager.
			codMan = (CodeManager)doc.GetProperty(codemanKeyName);

			//合成パターンのクラス
			synthesisObject = new CodeCauseViewLogic2Impl((HistoryViewDataManager)vdataMan, codMan);

			//個別処理メソッド用登録
			bool result = vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject);

			// This logic is registered only as initialize logic, not as update logic.
			if (!result)
			{
				lastError = vdataMan.LastError;
				return result;
			}

			//正常に登録できた
			return base.Parse(element);
		}


		/// <summary>
		/// Reads the same two attributes and follows the same steps as ParseCodeCouse, but builds
		/// the measures logic.
		/// </summary>
		protected virtual bool ParseCodeMeasures(System.Xml.XmlElement element)
		{
			//属性取得
			string keyName = element.GetAttribute("keyname");
			string codemanKeyName = element.GetAttribute("codeman");

			//属性確認
			if (keyName.Equals("") || codemanKeyName.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			//属性からコードマネージャ取得
			CodeManager codMan;
			// The code manager is fetched and handed to the measures logic unchecked.
			codMan = (CodeManager)doc.GetProperty(codemanKeyName);

			//合成パターンのクラス
			synthesisObject = new CodeMeasuresViewLogic2Impl((HistoryViewDataManager)vdataMan, codMan);

			//個別処理メソッド用登録
			bool result = vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject);

			if (!result)
			{
				// The manager's code is copied unchanged.
				lastError = vdataMan.LastError;
				return result;
			}

			//正常に登録できた
			return base.Parse(element);
		}



		/// <summary>
		/// 履歴直接入出力値用の解析処理を実行する。
		/// ※ 各制御機器でオーバーライドすること。
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		protected virtual bool ParseCodeDirectIo(System.Xml.XmlElement element)
		{
			//属性取得
			string keyName = element.GetAttribute("keyname");


			//属性確認
			if (keyName.Equals(""))
			{
				// Only keyname is needed; the logic reads from the history manager alone.
				SetLastError(290);
				return false;
			}

			//合成パターンのクラス
			synthesisObject = new CodeDirectIoViewLogicImpl((HistoryViewDataManager)vdataMan);

			//個別処理メソッド用登録
			bool result = vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject);

			// As with the other code handlers, only initialize registration is done.
			if (!result)
			{
				lastError = vdataMan.LastError;
				return result;
			}

			//正常に登録できた
			return base.Parse(element);
		}



		/// <summary>
		/// 履歴ネット入出力値用の解析処理を実行する。
		/// ※ 各制御機器でオーバーライドすること。
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		protected virtual bool ParseCodeNetIo(System.Xml.XmlElement element)
		{
			//属性取得
			string keyName = element.GetAttribute("keyname");

			//属性確認
			if (keyName.Equals(""))
			{
				// Same structure as ParseCodeDirectIo, building the network I/O logic instead.
				SetLastError(290);
				return false;
			}

			//合成パターンのクラス
			synthesisObject = new CodeNetIoViewLogicImpl((HistoryViewDataManager)vdataMan);

			//個別処理メソッド用登録
			bool result = vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject);

			// Failure codes come unchanged from vdataMan.
			if (!result)
			{
				lastError = vdataMan.LastError;
				return result;
			}

			//正常に登録できた
			return base.Parse(element);
		}



		/// <summary>
		/// IOビット取得用の解析処理を実行する。
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		protected virtual bool ParseBitDig2(System.Xml.XmlElement element)
		{
			//属性取得
			string keyName = element.GetAttribute("keyname");
			// bitno is passed on as text without any numeric check.
			string bitNo = element.GetAttribute("bitno");

			//属性確認
			if (keyName.Equals("") || bitNo.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			//使用するリソースを加える
			bool result = ((IResourceData)synthesisObject).AddResource(keyName, bitNo);

			// synthesisObject must implement both IResourceData and ILastError; it is whatever the
			// most recent builder handler created.
			if (!result)
			{
				lastError = ((ILastError)synthesisObject).LastError;
				return result;
			}

			// Returns without calling base.Parse, so children of a bitdig2 element are not
			// processed.
			return true;
		}


		/// <summary>
		/// エラーコードを返す。
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/// <returns></returns>
		private int GetLastError(int errorCode)
		{
			// Adds a fixed offset of 433913856, so code 290 becomes 433914146.
			return ( errorCode + 402653184 + 31260672 ) ;
		}

		/// <summary>
		/// エラーコードを設定する。
		/// </summary>
		/// <param name="errorCode"></param>
		private void SetLastError(int errorCode)
		{
			// Every error set through this method carries the offset; codes copied from other
			// objects bypass it.
			lastError = GetLastError( errorCode );
		}
	}
}
