/*
 * Reads a "vdataman" XML element into a HistoryTabControlViewDataManagerImpl, registered in the
 * document under the element's keyname. It then reads child elements, each of which builds a view
 * logic object and registers it with that manager. The constructor adds handlers for "codeio",
 * "gridedit" and "gridstr" to the table that maps element names to handlers. Each handler keeps
 * its new logic in synthesisObject, and "gridstr" relies on that field holding the
 * GridEditMonitorViewLogic just built by its enclosing "gridedit". A failure returns false and
 * either sets an offset code or copies the code of the object that failed.
 */
namespace VT1Lib
{
    using System;
    using System.Xml;
    using MEXE02CommonLib;


    /// <summary>
    /// <br>Class Name   : VT1Lib.HistoryTabControlViewDataManagerParserImpl</br>
    /// .<br></br>
    /// <br>Note         : VT1Lib.HistoryTabControlViewDataManagerParserImpl[柔軟性テンプレート]</br>
    /// <br>Date         : 2007.***</br>
    /// </summary>
    public class HistoryTabControlViewDataManagerParserImpl : AlarmHistoryViewDataManagerBaseParserImpl
    {
        public HistoryTabControlViewDataManagerParserImpl()
            : base()
        {
            // ParseGridEdit looks up its own children in this same name-to-handler table.
            base.parseElementTable.Add("codeio", new ParseElement(this.ParseCodeIo));
            base.parseElementTable.Add("gridedit", new ParseElement(this.ParseGridEdit));
            base.parseElementTable.Add("gridstr", new ParseElement(this.ParseGridStr));
        }

        /// <summary>
        /// ビュー定義ファイルの記述内容が正しいかチェックし、
        /// VT1Lib.HistoryTabControlViewDataManagerImplを生成してDocumentにセットします
        /// </summary>
        /// <param name="element">XmlElement</param>
        /// <returns></returns>
        public override bool Parse(XmlElement element)
        {
            this.lastError = 0;

            // Only an element named exactly "vdataman" is accepted; any other name fails with
            // local code 289.
            if (element.Name != "vdataman")
            {
                // タグ名が"vdataman"でない場合にはエラー
                this.SetLastError(289);
                return false;
            }

            // キー名を取得
            string keyname = element.GetAttribute("keyname");
            // 使用するCmdDataManagerImplのキー名を取得
            string datamanKeyname = element.GetAttribute("dataman");

            // GetAttribute returns an empty string for a missing attribute, so an absent attribute
            // and an empty one both fail with local code 290.
            if (keyname.Equals("") || datamanKeyname.Equals(""))
            {
                // キー名、CmdDataManagerImplのキー名が記述されていない
                this.SetLastError(290);
                return false;
            }

            // CmdDataManagerImplのインスタンスを取得
            dataMan = (CmdDataManagerImpl)this.doc.GetProperty( datamanKeyname);

            // VT1Lib.HistoryTabControlViewDataManagerImplを生成
            vdataMan = new HistoryTabControlViewDataManagerImpl(dataMan);

            // Documentに生成したVT1Lib.HistoryTabControlViewDataManagerImplを
            // [キー名 , VT1Lib.HistoryTabControlViewDataManagerImpl]の組み合わせで登録する            
            bool ret = doc.SetProperty(keyname, vdataMan);
            if (ret == false)
            {
                // A failed registration copies the document's own error code unchanged.
                this.lastError = ((ILastError)doc).LastError;
                return ret;
            }
            util = new VT1ParserUtil(doc);
            // base.Parse runs last, once vdataMan, dataMan and util are set. The handlers in this
            // class read vdataMan and dataMan.
            ret = base.Parse(element);
            return ret;
        }

        #region ParseBaseImpl virtual method

        /// <summary>
        /// Builds an AlarmHistoryTabControlViewLogicImpl from the data manager, the CodeManager
        /// named by codeman and the history name. It registers that one object under keyname twice:
        /// as initialize logic and as history update logic. If either registration fails, the view
        /// data manager's LastError is copied.
        /// </summary>
        protected override bool ParseAlarmHistory(XmlElement element)
        {
            string keyname = element.GetAttribute("keyname");
            string codeman = element.GetAttribute("codeman");
            string historyname = element.GetAttribute("historyname");
            // All three attributes are required. Any empty one fails with local code 290 before
            // any object is made.
            if (keyname.Equals("") || codeman.Equals("") || historyname.Equals(""))
            {
                // キー名が記述されていない
                this.SetLastError(290);
                return false;
            }

            // CodeManagerのインスタンスを取得
            CodeManager codeMan = (CodeManager)this.doc.GetProperty( codeman);

            // VT1Lib.AlarmHistoryTabControlViewLogicImplを生成
            this.synthesisObject = new AlarmHistoryTabControlViewLogicImpl(this.dataMan, codeMan, (HistoryViewDataManager)vdataMan, historyname);

            // ViewDataManagerにAlarmHistoryTabControlViewLogicImplを、[キー値 , AlarmHistoryTabControlViewLogicImpl]で設定
            if (this.vdataMan.AddInitializeLogic(keyname, (AlarmHistoryTabControlViewLogicImpl)this.synthesisObject) != true)
            {
                this.lastError = this.vdataMan.LastError;
                return false;
            }
            // ViewDataManagerにAlarmHistoryTabControlViewLogicImplを、[キー値 , AlarmHistoryTabControlViewLogicImpl]で設定
            if (((HistoryViewDataManager)vdataMan).AddUpdateHistoryLogic(keyname, (AlarmHistoryTabControlViewLogicImpl)this.synthesisObject) != true)
            {
                this.lastError = this.vdataMan.LastError;
                return false;
            }

            // base.Parse then runs on the same element, and its result is this method's result.
            return base.Parse(element);
        }

        /// <summary>
        /// Follows the same pattern as ParseAlarmHistory, but builds a
        /// CodeCauseTabControlViewLogicImpl and registers it only as initialize logic.
        /// </summary>
        protected override bool ParseCodeCouse(XmlElement element)
        {
            // キー名 
            string keyname = element.GetAttribute("keyname");

            // CodeManager名 
            string codeman = element.GetAttribute("codeman");
            // 履歴名 
            string historyname = element.GetAttribute("historyname");
            if (keyname.Equals("") || codeman.Equals("") || historyname.Equals(""))
            {
                // キー名が記述されていない
                this.SetLastError(290);
                return false;
            }

            // CodeManagerのインスタンスを取得
            CodeManager codeMan = (CodeManager)this.doc.GetProperty( codeman);

            // VT1Lib.CodeCauseTabControlViewLogicImplを生成
            this.synthesisObject = new CodeCauseTabControlViewLogicImpl((HistoryViewDataManager)vdataMan, codeMan,historyname);

            // ViewDataManagerにCodeCauseTabControlViewLogicImplを、[キー値 , CodeCauseTabControlViewLogicImpl]で設定
            if (this.vdataMan.AddInitializeLogic(keyname, (CodeCauseTabControlViewLogicImpl)this.synthesisObject) != true)
            {
                this.lastError = this.vdataMan.LastError;
                return false;
            }
            return base.Parse(element);
        }

        /// <summary>
        /// Follows the same pattern, but builds a CodeMeasureTabControlViewLogicImpl and registers
        /// it only as initialize logic.
        /// </summary>
        protected override bool ParseCodeMeasures(XmlElement element)
        {
            // キー名 
            string keyname = element.GetAttribute("keyname");
            // CodeManager名 
            string codeman = element.GetAttribute("codeman");
            // 履歴名 
            string historyname = element.GetAttribute("historyname");
            if (keyname.Equals("") || codeman.Equals("") || historyname.Equals(""))
            {
                // キー名が記述されていない
                this.SetLastError(290);
                return false;
            }

            // CodeManagerのインスタンスを取得
            CodeManager codeMan = (CodeManager)this.doc.GetProperty( codeman);

            // VT1Lib.CodeMeasureTabControlViewLogicImplを生成
            this.synthesisObject = new CodeMeasureTabControlViewLogicImpl((HistoryViewDataManager)vdataMan, codeMan,historyname);

            // ViewDataManagerにCodeMeasureTabControlViewLogicImplを、[キー値 , CodeMeasureTabControlViewLogicImpl]で設定
            if (this.vdataMan.AddInitializeLogic(keyname, (CodeMeasureTabControlViewLogicImpl)this.synthesisObject) != true)
            {
                this.lastError = this.vdataMan.LastError;
                return false;
            }
            return base.Parse(element);
        }

        /// <summary>
        /// codeio情報の解析を行います。
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseCodeIo(XmlElement element)
        {
            // キー名 
            string keyname = element.GetAttribute("keyname");
            string historyname = element.GetAttribute("historyname");
            string historycol = element.GetAttribute("historycol");
            // A codeio element needs keyname, historyname and historycol. No CodeManager is looked
            // up for it.
            if (keyname.Equals("") || historyname.Equals("") || historycol.Equals(""))
            {
                // キー名が記述されていない
                this.SetLastError(290);
                return false;
            }
            this.synthesisObject = new CodeIoTabControlViewLogicImpl((HistoryViewDataManager)vdataMan, historyname, historycol);
            if (this.vdataMan.AddInitializeLogic(keyname, (CodeIoTabControlViewLogicImpl)this.synthesisObject) != true)
            {
                this.lastError = this.vdataMan.LastError;
                return false;
            }
            return base.Parse(element);
        }

        /// <summary>
        /// GridEditMonitorViewLogicのオブジェクトを追加し、解析対象のパラメータをセットします。
        /// </summary>
        /// <param name="element"> 解析XmlElement </param>
        /// <returns> 成功/失敗 </returns>
        protected virtual bool ParseGridEdit(XmlElement element)
        {
            // キー名 
            string keyname = element.GetAttribute("keyname");
            // The key is the only required attribute. An empty key fails with local code 290
            // before the logic is made.
            if (keyname.Equals(""))
            {
                // キー名が記述されていない
                this.SetLastError(290);
                return false;
            }

            // GridEditMonitorViewLogicのインスタンスを生成
            this.synthesisObject = new GridEditMonitorViewLogic(dataMan, (HistoryViewDataManager)this.vdataMan);

            // ViewDataManagerにGridEditMonitorViewLogicを、[キー値 , GridEditMonitorViewLogic]で設定
            bool ret = ((HistoryViewDataManager)vdataMan).AddUpdateLogic(keyname, (GridEditMonitorViewLogic)this.synthesisObject);
            // The logic is registered as update logic, not initialize logic. It stays in
            // synthesisObject while the child elements below are parsed.
            if (ret == false)
            {
                this.lastError = this.vdataMan.LastError;
                return ret;
            }
            // XmlElementの解析用のループ
            XmlElement child;             // XmlElement子要素用
            ParseElement parseElement;    // XmlElementの解析用メソッドのデリゲート
            ret = true;

            // Each child is dispatched by element name through parseElementTable, and children
            // with no handler are skipped. The first child whose handler fails ends the loop with
            // false. With no children, the result is true.
            foreach (XmlElement childLoopVariable in element)
            {
                child = childLoopVariable;
                parseElement = (ParseElement)this.parseElementTable[child.Name];
                if (parseElement != null)
                {
                    ret = parseElement(child);
                    if (ret == false)
                    {
                        return false;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// GridEditMonitorViewLogic オブジェクトへ表評価文字列解析文字列をセットします
        /// </summary>
        protected virtual bool ParseGridStr(XmlElement element)
        {
            string command_str = element.GetAttribute("commandky");
            string col_point = element.GetAttribute("col");
            string row_point = element.GetAttribute("row");
            // commandky, col and row are required. encoding is optional and is passed on as an
            // empty string when absent.
            if (command_str.Equals("") || col_point.Equals("") || row_point.Equals(""))
            {
                // 必要なアトリビュート値が空白
                this.SetLastError(290);
                return false;
            }
            string encd = element.GetAttribute("encoding");          
            // Convert.ToInt32 throws FormatException on non-numeric text, so a bad col or row
            // raises an exception instead of returning false.
            int colpoint = Convert.ToInt32(col_point);
            int rowpoint = Convert.ToInt32(row_point);
            // The command string is split on '|'. For example, "A|B|C" gives three entries, and a
            // string with no '|' gives one entry.
            string[] command = command_str.Split('|');

            // GridEditMonitorViewLogicのAddGridEditStringTableメソッドで各パラメータをセットする
            bool ret = ((GridEditMonitorViewLogic)this.synthesisObject).AddGridEditStringTable(command, rowpoint, colpoint,encd);
            // The cast above expects synthesisObject to be the GridEditMonitorViewLogic set by
            // ParseGridEdit. A refusal copies that logic's own LastError.
            if (!(ret))
            {
                this.lastError = ((GridEditMonitorViewLogic)this.synthesisObject).LastError;
            }
            return ret;
        }
        #endregion ParseBaseImpl virtual method

        #region LastError Members

        /// <summary>
        /// 指定のエラーコードをMEXEのエラーに変更します
        /// </summary>
        private int GetLastError(int errorCode)
        {
            // Adds the local code to two fixed constants. For example, 290 becomes 290 + 402653184
            // + 58916864.
            return (errorCode + 402653184 + 58916864);
        }

        /// <summary>
        /// MEXEエラーコードをセットします
        /// </summary>
        /// <param name="errorCode"></param>
        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }

        #endregion
    }
}
