/*
 * Parses a <vdataman> element: it checks the tag name and the keyname and dataman attributes,
 * wraps the data manager stored in the document under dataman in a new CmdViewDataManager, and
 * registers that under keyname. SetDocument must be called first, because Parse uses doc. The
 * element's children are then left to the base class dispatcher, since this class adds no tag
 * handlers of its own.
 */
using System;
using System.Windows.Forms;
using MEXE02CommonLib;
using System.Xml;

namespace VT1Lib
{
    public class VariableMonitorViewDataManagerParserImpl : MonitorTestViewDataManagerBaseParserImpl, IDocumentSetter
    {
        protected IDocument doc = null;

        //コンストラクタ
        public VariableMonitorViewDataManagerParserImpl()
            : base()
        {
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
            // lastError is reset at the start so that a failure from an earlier call isn't
            // reported for this one.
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

            bool ret = doc.SetProperty(keyName, vdataMan);
            if (ret == false)
            {
                // A key the document refuses passes the document's own LastError through instead
                // of a local code.
                lastError = doc.LastError;
                return ret;
            }

            #region ロジック作成＆登録
            util = new VT1ParserUtil(doc);
            ret = base.Parse(element);
            #endregion

            return ret;
        }

        //エラーコード設定
        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 9568256;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
