/*
 * Parses a "vdataman" element into a CmdViewDataManager over the command data manager named by its
 * dataman attribute, and registers it in the document under keyname. It registers no handlers of
 * its own and relies on the masked handlers of the base class. Those handlers depend on the
 * dataMan, vdataMan and util set here, so Parse must precede them. SetDocument must be called
 * before Parse.
 */
using System;
using MEXE02CommonLib;
using VTCommonLib;
using System.Xml;

namespace VT1Lib
{
	/// <summary>
	///	マスク付可変倍率付きモニタ画面用のデータマネジャをXMLから生成するパーサーです。
	/// </summary>
	public class VariableMaskedMonitorViewDataManagerParserImpl : VariableMaskedMonitorViewDataManagerBaseParserImpl, IDocumentSetter
	{
		/// <summary>
		/// Document set by SetDocument; Parse reads the command data manager from it and registers
		/// the new manager in it.
		/// </summary>
		protected IDocument doc;

        /// <summary>
        /// 初期化処理をします。
        /// </summary>
        public VariableMaskedMonitorViewDataManagerParserImpl() : base()
        {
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
        /// XML要素から「VariableMaskedMonitorViewDataManagerImpl」クラスを生成します。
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
            // keyname and dataman are both required.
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
            // Children are handled only after the manager is registered and util exists.
            return result;
        }

        /// <summary>
        /// 最後のエラーコードの生成
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>最後のエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // Adds LOADLOGIC_ERRORCODE and the 771 << 16 offset of this parser.
            return (errorCode + LOADLOGIC_ERRORCODE) + LP_VAR_MASK_MON_VIEW_DATA_MAGER;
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
