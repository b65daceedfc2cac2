/*
 * Builds a VariableMonitorViewLogic from XML. Parse looks up the command data manager named by
 * dataname in the document, and the base dispatcher then sends each <data> child to ParseData,
 * which reads unit, range and commandky and creates the logic object. GetParseSynsesisObject hands
 * that object to the caller afterwards. SetDocument must run first, and Parse must run before
 * ParseData, because ParseData uses the dataMan that Parse stores.
 */
using System;
using MEXE02CommonLib;
using System.Xml;

namespace VT1Lib
{
    //”変数監視項目”ロジックパーサ実装
    public class VariableMonitorViewLogicParserImpl : ParserImpl, IDocumentSetter
    {
        protected IDocument doc = null;
        protected VariableMonitorViewLogic variableMonitorViewLgc;
        protected CmdDataManagerImpl dataMan;

        public VariableMonitorViewLogicParserImpl()
            : base()
        {
            parseElementTable.Add("data", new ParseElement(this.ParseData));
        }

        //ドキュメントセット
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        //パース
        public override bool Parse(XmlElement element)
        {
            //属性読み取り、チェック
            string dataName = element.GetAttribute("dataname");
            if (dataName.Equals(""))
            {
                //受信データの参照名が未セット
                SetLastError((int)ParserMessages.ERROR_ATTRIBUTE);
                return false;
            }

            //コマンドデータマネージャ取得、セット
            lastError = (int)ParserMessages.NOT_ERROR;
            // An object of another type under dataName makes this cast throw out of Parse; no
            // catch surrounds it.
            dataMan = (CmdDataManagerImpl)(doc.GetProperty(dataName));

            //パースユーティリティ
            util = new VT1ParserUtil(doc);

            return base.Parse(element);
        }

        //合致したロジック取得IF
        public override object GetParseSynsesisObject()
        {
            // This stays null until a <data> child is parsed; with several <data> children, only
            // the last one's logic is kept.
            return variableMonitorViewLgc;
        }

        //以下”特定”パーサ
        //<data>
        protected virtual bool ParseData(XmlElement element)
        {
            //属性読み取り、チェック
            string unit = element.GetAttribute("unit");
            string range = element.GetAttribute("range");
            string commandKey = element.GetAttribute("commandky");
            if ((unit.Equals(""))
                ||(range.Equals(""))
                || (commandKey.Equals("")))
            {
                SetLastError((int)ParserMessages.ERROR_ATTRIBUTE);
                return false;
            }

            try
            {
                // Convert.ToInt32 throws on text such as "1.5" or on values beyond the int range,
                // and the catch turns that into local code 864.
                int unitVal = Convert.ToInt32(unit);    //単位
                int rangeVal = Convert.ToInt32(range);  //レンジ
                variableMonitorViewLgc = new VariableMonitorViewLogic(unitVal, rangeVal, commandKey, dataMan);
            }
            catch
            {
                //エラー
                SetLastError(864);
                return false;
            }

            return true;
        }

        //エラーコード設定
        private int GetLastError(int errorCode)
        {
            // Adds a fixed per-class offset to every local code before it is stored in lastError.
            return errorCode + 402653184 + 9699328;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
