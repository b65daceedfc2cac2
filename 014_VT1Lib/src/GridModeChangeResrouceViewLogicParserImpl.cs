/*
 * Reads the settings for one grid cell's mode-change resource display from XML and builds a
 * GridModeChangeResrouceViewLogicImpl for that cell. The new logic is registered with a view data
 * manager as both the initialize logic and the update logic of the cell. SetDocument must run
 * first, since Parse reads document properties and SetDocument also sets xmlRootPath. The command
 * data manager and the view data manager are looked up in the document by the names given in the
 * dataman and vdataman attributes.
 */
using System;
using System.Reflection;
using System.Xml;

using MExC = MEXE02CommonLib;
using StdExc = System.Exception;

namespace VT1Lib
{
    public class GridModeChangeResrouceViewLogicParserImpl : MExC.Parser2Impl, MExC.IDocumentSetter
    {
        #region Members

        protected MExC.IDocument doc;

        /// <summary>
        /// CmdDataManager用
        /// </summary>
        protected CmdDataManagerImpl dataMan;

        /// <summary>
        /// CmdViewDataManager用
        /// </summary>
        protected CmdViewDataManager vdataMan; 

        #endregion

        #region method

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GridModeChangeResrouceViewLogicParserImpl()
        {
        }

        /// <summary>
        /// <para>機能  ： ドキュメントの設定</para>
        /// </summary>
        /// <param name="doc"></param>
        public void SetDocument(MExC.IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// <para>機能　：　XmlElementから必要な情報を取り出しGridModeChangeResrouceViewLogicParserImplを使用して内部更新処理を設定するクラスのパーサクラス</para>
        /// </summary>
        /// <param name="element">自分のタグに相当する部分のXML文書</param>
        /// <returns>処理の成否</returns>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            // 属性の取り出し
            string keyname = element.GetAttribute("keyname");
            string cmdKey = element.GetAttribute("commandkey");
            string cmdKey2 = element.GetAttribute("commandkey2");
            // row and col must be decimal integer text, because they are passed straight to
            // Convert.ToInt32 below.
            string row = element.GetAttribute("row");
            string col = element.GetAttribute("col");
            string unit = element.GetAttribute("unit");
            string format = element.GetAttribute("format");
            string viewDataManager = element.GetAttribute("vdataman");
            string dataManager = element.GetAttribute("dataman");

            string swapValue = element.GetAttribute("swapvalue");
            string swapRes = element.GetAttribute("swapres");

            // 必須項目のチェック
            if (keyname.Equals("") || cmdKey.Equals("") || row.Equals("") || col.Equals(""))
            {
                SetLastError(290); // XML構成不正
                return false;
            }

            //スワップ用の項目は存在するかどうか？
            if (cmdKey2.Equals("") ^ (swapRes.Equals("") || swapValue.Equals("")))
            {
                // commandkey2 without both swapres and swapvalue fails here, and so do both swap
                // attributes without commandkey2. Leaving out all three passes, so the swap
                // settings are optional.
                SetLastError(290); // XML構成不正
                return false;
            }

            // "vdataman"に指定されている文字列で管理操作クラス(CmdViewDataManagerImpl)のテーブルから対応するオブジェクトを抜き出して保持
            CmdViewDataManager ViewDataManager = (CmdViewDataManager)doc.GetProperty(viewDataManager);
            this.dataMan = (CmdDataManagerImpl)doc.GetProperty(dataManager);
            // Both managers must be found. dataMan is kept in a field and is also handed to the
            // new logic object.
            if (ViewDataManager == null || this.dataMan == null)
            {
                SetLastError(290); // XML構成不正
                return false;
            }

            // 文字列から数値への変換
            int rowPos = Convert.ToInt32(row);
            int colPos = Convert.ToInt32(col);
            int iswapvalue = 0;
            // An absent or non-numeric swapvalue leaves iswapvalue at 0, and 0 is what the logic
            // receives.
            bool checkparse =int.TryParse(swapValue, out iswapvalue);

            // 合成クラスのインスタンスを生成
            synthesisObject = new GridModeChangeResrouceViewLogicImpl(cmdKey,cmdKey2,this.dataMan, rowPos, colPos, unit, format, swapRes, iswapvalue);
            ((GridModeChangeResrouceViewLogicImpl)synthesisObject).SetDocument(doc);

            // ViewDataManagerに初期化ロジックと更新ロジックを登録
            string ctrlName = rowPos + "-" + colPos;
            // The control name joins row and column, so row 2 and column 3 give "2-3". The same
            // keyname and control name key both registrations, and the first one that fails
            // returns the view data manager's error code.
            if (!((MExC.IViewDataManagerForIPartsView2)ViewDataManager).AddInitializeLogic(keyname, ctrlName, (MExC.IInitializeLogic)synthesisObject))
            {
                lastError = ViewDataManager.LastError;
                return false;
            }
            if (!((MExC.IViewDataManagerForIPartsView2)ViewDataManager).AddUpdateLogic(keyname, ctrlName, (MExC.IUpdateLogic)synthesisObject))
            {
                lastError = ViewDataManager.LastError;
                return false;
            }

            //  ParserUtilの作成
            util = new MExC.ParserUtil(doc);

            // ParserUtil is created only after both registrations succeed, just before the base
            // class parses the children.
            return base.Parse(element);
        }

        /// <summary>
        /// ResourceViewLogicParserImplで生成したインスタンスを取得する
        /// </summary>
        /// <returns>
        /// 成功 :インスタンス　　　失敗 :null
        /// </returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        /// <summary>
        /// エラーコードを取得する
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>実際に使用されるエラーコードを返す。</returns>
        private int GetLastError(int errorCode)
        {
            // Each code is shifted into this class's range, e.g. 290 (0x122) becomes 0x1B150122.
            return errorCode + 0x18000000 + 0x03150000;
        }

        /// <summary>
        /// ラストエラーの設定
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
