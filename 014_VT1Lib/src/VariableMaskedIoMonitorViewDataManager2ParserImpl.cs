/*
 * Parses a "vdataman" element into a CmdViewDataManager wrapped around an existing command data
 * manager, registers it in the document and builds display logic from its children. SetDocument
 * must run before Parse. Parse must run before any child handler, since it sets the dataMan,
 * vdataMan and util that the handlers use. Besides the masked handlers from the base class, this
 * parser handles two more elements. "bitdig" is passed to VT1ParserMaskedUtil. "monmspc" builds a
 * MonitorViewLogicMspcImpl and registers it as both initializer and updater under one key.
 */
using System;
using MEXE02CommonLib;
using VTCommonLib;
using System.Xml;

namespace VT1Lib
{
	/// <summary>
	///	マスク付可変倍率付モニタ画面用のデータマネジャをXMLから生成するパーサーです。
	/// </summary>
	public class VariableMaskedIoMonitorViewDataManager2ParserImpl : VariableMaskedMonitorViewDataManagerBaseParserImpl, IDocumentSetter
	{
		/// <summary>
		/// Document set by SetDocument; Parse reads the command data manager from it and registers
		/// the new manager in it.
		/// </summary>
		protected IDocument doc;

        /// <summary>
        /// 初期化処理をします。
        /// </summary>
        public VariableMaskedIoMonitorViewDataManager2ParserImpl()
        {
            parseElementTable.Add("bitdig", new ParseElement(ParseBitDig));					//	bit表示表現
			parseElementTable.Add("monmspc", new ParseElement(ParseMonMechaSpec));			//  モニタ機種仕様置き換え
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
        /// XML要素から「VariableMaskedIoMonitorViewDataManager2Impl」クラスを生成します。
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
            // On a failed registration, the document's own error code is kept without this
            // parser's offset.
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
			// The utility builds the object. On success it becomes synthesisObject, so later
			// handlers can act on it, and parsing continues through base.Parse.
			if (((VT1ParserMaskedUtil)util).ParseBitDig(element, vdataMan, dataMan) == false)
			{
				// The utility's error code is copied without adding any offset.
				lastError = util.LastError;
				return false;
			}

			synthesisObject = ((VT1ParserMaskedUtil)util).SynthesisObject;
			return base.Parse(element);
		}

		/// <summary>
		/// モニタ機種仕様置き換え処理解析と生成 
		/// </summary>
		protected virtual bool ParseMonMechaSpec(System.Xml.XmlElement element)
		{
			try
            {
                string keyName = element.GetAttribute("keyname");

                string commandKey = element.GetAttribute("commandky");

                int work;
                // val must be an integer that is a defined MEC_CALC value, and keyname and
                // commandky must be non-empty.
                bool result = Int32.TryParse(element.GetAttribute("val"), out work);

                if (keyName.Equals("") || commandKey.Equals("") || result == false)
                {
                    SetLastError(EC_DENIEDPARAM);
                    return false;
                }

                if (Enum.IsDefined(typeof(MEC_CALC), work) == false)
                {
                    SetLastError(EC_DENIEDPARAM);
                    return false;
                }

                //  賢いクラスのインスタンス生成
                synthesisObject = new MonitorViewLogicMspcImpl(commandKey, dataMan, doc, (MEC_CALC)work);

				//	共通文字セットの解析処理と設定
				((VT1ParserMaskedUtil)util).CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);
				
                //  試験画面用データマネジャのキーと生成したインスタンスを登録（イニシャライザ）
                result = vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject);
                // The object is registered as initializer first and then as updater under the same
                // key; if the first registration fails, the second isn't tried.
                if (result == false)
                {
					lastError = vdataMan.LastError;
					return result;
                }
                //  試験画面用データマネジャのキーと生成したインスタンスを登録（アップデータ）
                result = vdataMan.AddUpdateLogic(keyName, (IUpdateLogic)synthesisObject);
                if (result == false)
                {
					lastError = vdataMan.LastError;
					return result;
                }

                return base.Parse(element);
            }
            catch
            {
                // Any exception in this handler is reported as EC_BADSTRING rather than
                // EC_DENIEDPARAM.
                SetLastError(EC_BADSTRING);
                return false;
            }
		}
		
        /// <summary>
        /// 最後のエラーコードの生成
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>最後のエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // Adds LOADLOGIC_ERRORCODE and the 774 << 16 offset of this parser.
            return (errorCode + LOADLOGIC_ERRORCODE) + LP_VAR_MASK_IO_MON_VIEW_DATA_MAGER2;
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
