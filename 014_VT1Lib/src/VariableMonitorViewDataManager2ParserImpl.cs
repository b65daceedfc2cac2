/*
 * Parses a <vdataman> element into a CmdViewDataManager that wraps the command data manager stored
 * in the document under the dataman attribute, and registers it there under keyname. SetDocument
 * must run before Parse, because both steps go through doc. Parse then passes the element to the
 * base dispatcher, which uses parseElementTable to route <monmspc> children to ParseMonMechaSpec.
 * That method builds one monitor logic object and adds it to the shared vdataMan as both
 * initialize and update logic.
 */
using System;
using System.Windows.Forms;
using MEXE02CommonLib;
using System.Xml;

namespace VT1Lib
{
    public class VariableMonitorViewDataManager2ParserImpl : MonitorTestViewDataManagerBaseParserImpl, IDocumentSetter
    {
        protected IDocument doc = null;

        //コンストラクタ
        public VariableMonitorViewDataManager2ParserImpl()
            : base()
        {
            parseElementTable.Add("monmspc", new ParseElement(this.ParseMonMechaSpec));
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
            lastError = (int)ParserMessages.NOT_ERROR;

            if (element.Name != "vdataman")
            {//<vdataman>じゃない
                SetLastError(289);
                return false;
            }

            //属性読み取り
            string keyName = element.GetAttribute("keyname");
            string dataManName = element.GetAttribute("dataman");
            if ((keyName.Equals(""))
                || (dataManName.Equals("")))
            {
                //属性が不正
                SetLastError((int)ParserMessages.ERROR_ATTRIBUTE);
                return false;
            }

            //view dataMaanを作成、Documentにセット
            dataMan = (CmdDataManagerImpl)(doc.GetProperty(dataManName));
            vdataMan = new CmdViewDataManager(dataMan);

            // The view manager is registered before any child is parsed, so it stays in the
            // document even if a later child fails.
            bool ret = doc.SetProperty(keyName, vdataMan);
            if (ret == false)
            {
                lastError = doc.LastError;
                return ret;
            }

            #region ロジック作成＆登録
            // util must be set before base.Parse, because ParseMonMechaSpec casts it to
            // VT1ParserUtil to read the common attributes.
            util = new VT1ParserUtil(doc);
            ret = base.Parse(element);
            #endregion

            return ret;
        }

        //以下「特定」パーサ
        //<monmspc>パース（レベルごとに「相対」パースに注意）
        protected virtual bool ParseMonMechaSpec(XmlElement element)
        {
            try
            {
                //属性読み取り
                string keyName = element.GetAttribute("keyname");
                string cmdKey = element.GetAttribute("commandky");
                int val;
                // val must be an int string; "abc" or a missing attribute makes check false, and
                // the element fails as ERROR_ATTRIBUTE.
                bool check = int.TryParse(element.GetAttribute("val"), out val);
                if ((keyName.Equals(""))
                    || (cmdKey.Equals(""))
                    || (check == false))
                {
                    //属性が不正
                    SetLastError((int)ParserMessages.ERROR_ATTRIBUTE);
                    return false;
                }

                //計算情報がありえない値
                if (Enum.IsDefined(typeof(MEC_CALC), val) == false)
                {
                    // Reached when val is a valid int but not a defined MEC_CALC value, so it is
                    // reported the same way as a missing attribute.
                    SetLastError((int)ParserMessages.ERROR_ATTRIBUTE);
                    return false;
                }
                //ロジック作成、パース、登録
                synthesisObject = new MonitorViewLogicMspcImpl(cmdKey, dataMan, doc, (MEC_CALC)val);
                ((VT1ParserUtil)util).CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);	//”監視項目”共通属性取得
                // The same object is registered twice under keyName, once as initialize logic and
                // once as update logic; if either add fails, vdataMan's LastError is copied and
                // parsing stops.
                bool ret = vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject);
                if (ret == false)
                {
                    lastError = vdataMan.LastError;
                    return ret;
                }
                ret = vdataMan.AddUpdateLogic(keyName, (IUpdateLogic)synthesisObject);
                if (ret == false)
                {
                    lastError = vdataMan.LastError;
                    return ret;
                }

                //リターン
                return base.Parse(element);
            }
            catch
            {
                //エラー
                SetLastError(864);
                // Any exception thrown above, including one from the nested base.Parse or a failed
                // cast, ends here as local code 864 instead of propagating.
                return false;
            }
        }

        //エラーコード設定
        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 30605312;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
