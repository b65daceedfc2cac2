/*
 * Builds the dialog manager from XML configuration elements and then gives it wait-view timing
 * values. The base parser sends each element through parseElementTable. ParseCreateViewMan creates
 * the manager from the objects that util.GetViewObj returns and registers it in the document under
 * keyname. ParseViewWaitParam then passes four integer attributes to that same manager, so the
 * create element must be parsed before any viewwaitparam element. GetParseSynsesisObject returns
 * the manager once it has been built.
 */
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// View登録Manager生成用パーサ
    /// </summary>
    public class ElectroDamperInformationDialogManagerParserImpl : ViewManagerParserImpl
    {
        /// <summary>
        /// ダイヤログ表示用管理クラス
        /// </summary>
        protected ElectroDamperInformationDialogManagerImpl ElectroDampDlgMan;

        /// <summary>
        /// コンストラクター
        /// </summary>
        public ElectroDamperInformationDialogManagerParserImpl()
            : base()
        {
            // Adds a handler for viewwaitparam elements next to any handlers the base constructor
            // registers.
            this.parseElementTable.Add("viewwaitparam", new ParseElement(ParseViewWaitParam));
        }

        /// <summary>
        /// パース結果を返します。
        /// </summary>
        public override object GetParseSynsesisObject()
        {
            // Null until ParseCreateViewMan has succeeded.
            return this.ElectroDampDlgMan;
        }

        /// <summary>
        /// View登録用管理クラス生成要素をパースします。
        /// </summary>
        /// <param name="element">パースする要素</param>
        /// <returns>パースに成功したらtrue</returns>
        protected override bool ParseCreateViewMan(XmlElement element)
        {
            IViewManager viewMan = null;
            object vm2 = null;
            object viewDataMan = null;
            object dataMan = null;

            if (!this.util.GetViewObj(element, out viewMan, out vm2, out viewDataMan, out dataMan))
            {
                this.lastError = this.util.LastError;
                return false;
            }

            // The casts assume GetViewObj returned these concrete types; any other type throws
            // InvalidCastException here.
            this.ElectroDampDlgMan = new ElectroDamperInformationDialogManagerImpl(this.keyname,
                (ResourceManagerForIPartsView2)vm2, (ElectroDamperInformationDialogViewDataManagerImpl)viewDataMan,
                (ElectroDamperInformationDataManagerImpl)dataMan);
            this.ElectroDampDlgMan.SetDocument(this.doc);

            // Registering under keyname makes the manager reachable through the document; on
            // failure the document's own error code is copied rather than a local one.
            if (!this.doc.SetProperty(this.keyname, this.ElectroDampDlgMan))
            {
                this.lastError = ((ILastError)this.doc).LastError;
                return false;
            }

            return true;
        }

        /// <summary>
        /// WaitViewパラメータ設定要素をパースします。
        /// </summary>
        /// <param name="element">パースする要素</param>
        /// <returns>パースに成功したらtrue</returns>
        protected virtual bool ParseViewWaitParam(XmlElement element)
        {
            string cycle = element.GetAttribute("cycle");        // WaitView処理を行うタイマーの間隔(ミリ秒)
            string cnt = element.GetAttribute("cnt");            // WaitView処理が1回行われるまでのタイマー間隔間隔

            string margin = element.GetAttribute("margin");      // TurnOff予定秒数をクリアするまでの時間(秒)
            string maxCnt = element.GetAttribute("maxcnt");      // WaitViewを続行する最大カウント数(1カウント=WaitView間隔)

            // XmlElement.GetAttribute returns an empty string for a missing attribute, so any
            // absent attribute fails with code 290.
            if (cycle.Equals("") || cnt.Equals("") || maxCnt.Equals("") || margin.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // Both cases reach the catch and give 290: int.Parse throwing on non-numeric or
            // out-of-range text, and a null manager because no create element was parsed earlier.
            try
            {
                int waitViewCycle = int.Parse(cycle);
                int waitViewCnt = int.Parse(cnt);
                int waitViewMargin = int.Parse(margin);
                int waitViewMaxCnt = int.Parse(maxCnt);

                // A false result from the manager is passed on without lastError being set here.
                return this.ElectroDampDlgMan.SetViewWaitParameter(waitViewCycle, waitViewCnt, waitViewMargin, waitViewMaxCnt);
            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }

        private int GetLastError(int errorCode)
        {
            // Adds fixed offsets to the local code, e.g. 290 becomes 290 + 0x18000000 +
            // 0x02950000; the view data manager uses 0x02960000 as its second offset.
            return errorCode + 0x18000000 + 0x02950000;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
