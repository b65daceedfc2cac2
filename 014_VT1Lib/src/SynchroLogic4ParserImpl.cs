/*
 * Parses a "synchrologic" or "loadlogic" element into a SynchroLogic4. Parse creates the logic
 * object and the parser utility, then base.Parse walks the element and calls the handlers
 * registered for "rebootverifyrange", "rangeinfo" and "range". After that, CheckSetLogic confirms
 * that ranges and the compatibility check were supplied. Each "range" child maps a range number to
 * a list of edit data manager names.
 */
using System;
using System.Xml;

namespace VT1Lib
{
    public class SynchroLogic4ParserImpl : VT1ParserImpl
    {
        public SynchroLogic4ParserImpl()
            :base()
        {
            this.parseElementTable.Add("rebootverifyrange",
                new MEXE02CommonLib.ParseElement(this.ParseRebootVerifyRange));

            this.parseElementTable.Add("rangeinfo",
                new MEXE02CommonLib.ParseElement(this.ParseRangeInfo));
            this.parseElementTable.Add("range",
                new MEXE02CommonLib.ParseElement(this.ParseRange));
        }

        #region abstract の定義
        public override bool Parse(System.Xml.XmlElement element)
        {
            this.lastError = 0;

            if (element.Name != "synchrologic" && element.Name != "loadlogic") { this.SetLastError(289); return false; }
            // keyname must be present, but its value is not used here.
            if (element.GetAttribute("keyname").Equals("")) { this.SetLastError(290); return false; }
            this.synthesisObject = new SynchroLogic4( this.gm );
            
            this.util = new VT1ParserUtil(this.gm);

            // CheckSetLogic runs only when base.Parse succeeded; otherwise the error set during
            // base.Parse is kept.
            bool flg = base.Parse(element);
            if (flg)
            {
                flg = ((MEXE02CommonLib.IAddLogic)this.synthesisObject).CheckSetLogic();
                if (!flg)
                {
                    this.lastError = ((MEXE02CommonLib.IAddLogic)this.synthesisObject).LastError;
                    return flg;
                }
            }

            return flg;
        }
        public override object GetParseSynsesisObject()
        {
            return this.synthesisObject;
        }
        #endregion

        #region 文章解析
        protected virtual bool ParseRebootVerifyRange(System.Xml.XmlElement element)
        {
            string rebootRange = element.GetAttribute("range");
            if (rebootRange.Equals("")) { this.SetLastError(290); return false; }

            bool flg = ( ( SynchroLogic4 )this.synthesisObject ).AddRebootVerifyRange(rebootRange);
            if (!flg)
            {
                this.lastError = ((SynchroLogic4)this.synthesisObject).LastError;
            }
            return flg;
        }

        protected virtual bool ParseRangeInfo(System.Xml.XmlElement element)
        {
            // This calls VT1ParserImpl.Parse directly, not this class's override. The element-name
            // check and the creation of a new SynchroLogic4 are therefore skipped, and the
            // children are parsed into the existing object.
            return base.Parse(element);
        }

        protected virtual bool ParseRange(System.Xml.XmlElement element)
        {
            // The reset is needed because failure is detected through util.LastError rather than a
            // null result. A code left over from an earlier call would otherwise fail this range.
            this.util.LastError = 0;
            string rangeStr = element.GetAttribute("no");
            if (rangeStr.Equals("")) { this.SetLastError(290); return false; }

            string[] editMans = util.MakeSeparatorArryAsString( element, "editmans" );
            if (this.util.LastError != 0) 
            { 
                this.lastError = util.LastError; 
                return false;
            }

            // For example, <range no="2" .../> stores its names under "2". A second element with
            // no="2" fails with 802 from AddEditManTable.
            bool flg = ( ( SynchroLogic4 )this.synthesisObject ).AddEditManTable(rangeStr, editMans);
            if (!flg)
            {
                this.lastError = ((SynchroLogic4)this.synthesisObject).LastError;
            }
            return flg;
        }
        #endregion

        #region エラー
        /// <summary>
        /// Example: 289 becomes 0x1A5C0000 + 0x121 = 0x1A5C0121.
        /// </summary>
        private int GetLastError(int errorCode) { return (errorCode + 0x18000000 + 0x25C0000); }

        private void SetLastError(int errorCode) { this.lastError = this.GetLastError(errorCode); }
        #endregion
    }
}
