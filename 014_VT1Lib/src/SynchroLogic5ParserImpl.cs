/*
 * Parses a "synchrologic" or "loadlogic" element into a SynchroLogic5 and checks that it is
 * complete. Parse creates the logic object and a VT1ParserUtil, then base.Parse runs the handlers
 * for "rebootverifyrange", "rangeinfo" and "range". Afterwards, CheckSetLogic confirms that the
 * parameter comparison logic and at least one range were supplied. Each "range" child maps a range
 * number to edit data manager names.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class SynchroLogic5ParserImpl : VT1ParserImpl
    {
        public SynchroLogic5ParserImpl()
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

            // The name check (289) and keyname check (290) run before the logic object is created,
            // so a rejected element leaves synthesisObject as it was.
            if (element.Name != "synchrologic" && element.Name != "loadlogic") { this.SetLastError(289); return false; }
            if (element.GetAttribute("keyname").Equals("")) { this.SetLastError(290); return false; }
            this.synthesisObject = new SynchroLogic5( this.gm );
            
            this.util = new VT1ParserUtil(this.gm);

            bool flg = base.Parse(element);
            if (flg)
            {
                // This runs only when base.Parse succeeded, so an error from a child handler is
                // kept.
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

            bool flg = ( ( SynchroLogic5 )this.synthesisObject ).AddRebootVerifyRange(rebootRange);
            if (!flg)
            {
                this.lastError = ((SynchroLogic5)this.synthesisObject).LastError;
            }
            return flg;
        }

        protected virtual bool ParseRangeInfo(System.Xml.XmlElement element)
        {
            // This calls VT1ParserImpl.Parse directly rather than this override, so no new
            // SynchroLogic5 is created and the nested "range" elements fill the current object.
            return base.Parse(element);
        }

        protected virtual bool ParseRange(System.Xml.XmlElement element)
        {
            // Cleared first because failure is detected through util.LastError rather than a null
            // array, and a stale code would otherwise fail this range.
            this.util.LastError = 0;
            string rangeStr = element.GetAttribute("no");
            if (rangeStr.Equals("")) { this.SetLastError(290); return false; }

            string[] editMans = util.MakeSeparatorArryAsString( element, "editmans" );
            if (this.util.LastError != 0) 
            { 
                this.lastError = util.LastError; 
                return false;
            }

            // The "no" text is the key, for example "1". A repeated number is rejected by
            // AddEditManTable with 802.
            bool flg = ( ( SynchroLogic5 )this.synthesisObject ).AddEditManTable(rangeStr, editMans);
            if (!flg)
            {
                this.lastError = ((SynchroLogic5)this.synthesisObject).LastError;
            }
            return flg;
        }
        #endregion

        #region エラー
        /// <summary>
        /// Example: 290 becomes 0x1A690000 + 0x122 = 0x1A690122.
        /// </summary>
        private int GetLastError(int errorCode) { return (errorCode + 0x18000000 + 0x2690000); }

        private void SetLastError(int errorCode) { this.lastError = this.GetLastError(errorCode); }
        #endregion
    }
}
