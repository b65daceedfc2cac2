/*
 * Adds the parts table and location manager to the view-object lookup: the base overload resolves
 * the view, resource, view-data and data managers, then the element's "partstbl" and "locman"
 * named objects are resolved.
 */
using System.Xml;

namespace MEXE02CommonLib
{
    /// <summary>
    /// ParserUtil 拡張：パーツテーブル（partstbl）とロケーションマネージャ（locman）も取得します。
    /// </summary>
    public class ParserUtilEx : ParserUtil
    {
        public ParserUtilEx(IDocument doc) : base(doc)
        {
        }

        public ParserUtilEx(IApplication app) : base(app)
        {
        }

        public virtual bool GetViewObj(XmlElement element, out IViewManager topViewMan,
            out object resMan, out object vdataMan, out object dataMan,
            out object partsTbl, out object locMan)
        {
            // Both extra outs are set to null first, so they are defined even when the base lookup
            // fails and the method returns early.
            partsTbl = null;
            locMan = null;
            if (!GetViewObj(element, out topViewMan, out resMan, out vdataMan, out dataMan))
            {
                return false;
            }
            // Both lookups must succeed, and if "partstbl" fails then "locman" is never looked up
            // and stays null.
            return GetNamedObject(element, "partstbl", out partsTbl)
                && GetNamedObject(element, "locman", out locMan);
        }
    }
}
