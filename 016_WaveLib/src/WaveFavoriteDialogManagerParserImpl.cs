/*
 * Parses the favorite dialog's view manager element. The base ViewManagerParserImpl supplies
 * keyname, doc and util. This class overrides ParseCreateViewMan to build a
 * WaveFavoriteDialogManagerImpl from the objects ParserUtil.GetViewObj resolves, and to register
 * it in the document. It also adds a viewwaitparam handler that passes timing values to that
 * manager.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
namespace WaveLib
{
    public class WaveFavoriteDialogManagerParserImpl : ViewManagerParserImpl {
        protected WaveFavoriteDialogManagerImpl WaveFavDlgMan = null;
        public WaveFavoriteDialogManagerParserImpl()
            : base()
        {
            this.parseElementTable.Add("viewwaitparam", new ParseElement(this.ParseViewWaitParam));
        }
        public override bool Parse(XmlElement element)
        {
            return base.Parse(element);
        }
        public override object GetParseSynsesisObject()
        {
            return this.WaveFavDlgMan;
        }
        protected override bool ParseCreateViewMan(XmlElement element)
        {
            IViewManager2 Manager = null;
            object ImageList = null;
            object resMan = null;
            object vdataMan = null;
            // On failure the ParserUtil error code is passed on unchanged.
            if (!this.util.GetViewObj(element, out Manager, out resMan, out vdataMan, out ImageList))
            {
                this.lastError = util.LastError;
                return false;
            }
            // The last object GetViewObj returns (dataman) is the data manager.
            this.WaveFavDlgMan = new WaveFavoriteDialogManagerImpl(this.keyname,
                                        (ResourceManager)resMan,
                                        (WaveFavoriteDialogViewDataManagerImpl)vdataMan,
                                        (WaveFavoriteDataManagerImpl)ImageList);
            // SetDocument runs before the manager is stored, and a rejected registration returns
            // the document's own error code.
            this.WaveFavDlgMan.SetDocument(this.doc);
            if (doc.SetProperty(this.keyname, this.WaveFavDlgMan) == false)
            {
                this.lastError = doc.LastError;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Requires cycle, cnt, margin and maxcnt as integers and forwards them to the dialog
        /// manager, which stores them until the dialog is built. WaveFavDlgMan must already exist,
        /// so this element is only usable after ParseCreateViewMan succeeded.
        /// </summary>
        protected virtual bool ParseViewWaitParam(XmlElement element)
        {
            string cycle = element.GetAttribute("cycle");
            string cnt = element.GetAttribute("cnt");
            string margin = element.GetAttribute("margin");
            string maxcnt = element.GetAttribute("maxcnt");
            if ((cycle.Equals("")) || (cnt.Equals("")) || (maxcnt.Equals("")) || (margin.Equals("")))
            {
                this.SetLastError((int)ErrorCode.XmlAttribute);
                return false;
            }
            // int.Parse throws on non-numeric text or a value beyond int range, and the catch maps
            // any exception here to the XmlAttribute error. For example, cycle="30" gives 30,
            // while cycle="3.5" fails.
            try
            {
                int icycle = int.Parse(cycle);
                int icnt = int.Parse(cnt);
                int imargin = int.Parse(margin);
                int imaxcnt = int.Parse(maxcnt);
                return this.WaveFavDlgMan.SetViewWaitParameter(icycle, icnt, imargin, imaxcnt);
            }
            catch
            {
                this.SetLastError((int)ErrorCode.XmlAttribute);
                return false;
            }
        }
        private int GetLastError(int errorCode)
        {
            return errorCode + 268435456 + 10944512;
        }
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
