/*
 * Builds a history-dialog view manager from an XML definition and hands it back as the parse
 * result. The base parser routes elements through parseElementTable: ParseCreateViewMan creates a
 * HistoryDialogManagerImpl from the view objects util supplies and registers it in the document
 * under keyname. ParseViewWaitParam then passes four integer attributes to that manager, so it
 * needs the manager to exist first. Each failure stores an error code in lastError and returns
 * false.
 */
using System;
using System.Xml;
using System.Windows.Forms;

using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    ///////////////////////////////////////////////////////////////////////////////
    public class HistoryDialog2ManagerParserImpl : ViewManagerParserImpl
    {
        /// <summary>
        /// Stays null until ParseCreateViewMan succeeds, so GetParseSynsesisObject returns null
        /// before that.
        /// </summary>
        protected HistoryDialogManagerImpl historyDlgMan = null;

        public HistoryDialog2ManagerParserImpl() : base()
        {
            // 要素パース処理の追加
            parseElementTable.Add("viewwaitparam", new ParseElement(ParseViewWaitParam));
        }

        // Node解析
        public override bool Parse(XmlElement element)
        {
            return base.Parse(element);
        }

        // パース結果のオブジェクト取得
        public override object GetParseSynsesisObject()
        {
            return historyDlgMan;
        }

        //--------------------------------------------------------------	
        /// <summary>
        /// historydialogの処理を行う
        /// </summary>
        /// <param name="element">viewmanaegrの情報</param>
        /// <returns>historydialogの処理を行うManagerを生成</returns>
        // parseelementdeletgateで使用される。
        protected override bool ParseCreateViewMan(XmlElement element)
        {
            IViewManager viewmanager;
            object resource;
            object data;
            object command;

            // view managerの情報取得
            if (!util.GetViewObj(element, out viewmanager, out resource, out data, out command))
            {
                lastError = util.LastError;
                return false;
            }

            // The casts require util to return objects of these exact types; any other type throws
            // InvalidCastException here instead of returning false.
            historyDlgMan = new HistoryDialogManagerImpl(keyname,
                (ResourceManager)resource, (HistoryDialogDataManager)data, (CmdDataManagerImpl)command);

            historyDlgMan.SetDocument(doc);

            // documentに登録
            if (!this.doc.SetProperty(keyname, historyDlgMan))
            {
                lastError = doc.LastError;
                return false;
            }

            return true;
        }

        //--------------------------------------------------------------	
        /// <summary>
        /// viewwaitparamの値を取得してviewmanagerに設定
        /// </summary>
        /// <param name="element">viewwaitparamの情報</param>
        /// <returns>値を代入</returns>	
        protected virtual bool ParseViewWaitParam(XmlElement element)
        {
            const string attcycle = "cycle";
            const string attcnt = "cnt";
            const string attmargin = "margin";
            const string attmaxcnt = "maxcnt";

            // 必須属性の存在を確認する
            String cycle = element.GetAttribute(attcycle);
            String cnt = element.GetAttribute(attcnt);
            String margin = element.GetAttribute(attmargin);
            String maxcnt = element.GetAttribute(attmaxcnt);

            // GetAttribute returns an empty string for an absent attribute, so a missing attribute
            // and an empty one are both rejected with code 290.
            if (cycle.Equals("") || cnt.Equals("") || maxcnt.Equals("") || margin.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            try
            {
                int cycleInt = Int32.Parse(cycle);
                int cntInt = Int32.Parse(cnt);
                int marginInt = Int32.Parse(margin);
                int maxcntInt = Int32.Parse(maxcnt);

                return historyDlgMan.SetViewWaitParameter(cycleInt, cntInt, marginInt, maxcntInt);
            }
            // 数値変換に失敗
            catch
            {
                SetLastError(290);
                return false;
            }
        }

        private int GetLastError(int errorCode)
        {
            // Adds a fixed offset to the local code, so 290 becomes 290 + 402653184 + 14024704 =
            // 416678178.
            return errorCode + 402653184 + 14024704;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

    } // class HistoryDialog2ManagerParserImpl : ViewManagerParserImpl
}//	namespace VT1Lib
