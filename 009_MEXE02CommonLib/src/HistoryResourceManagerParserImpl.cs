/*
 * Registers handlers for fixedcol, fixedrow and context elements, each writing into the
 * HistoryResourceManager supplied by CreateResourceManager. Headings are appended in document
 * order. Context entries need a non-empty name that is unique.
 */
using System.Xml;

namespace MEXE02CommonLib
{
    /// <summary>
    /// Resources of a history view: resdef texts as ResourceManagerParserImpl, plus the grid headings
    /// (fixedcol / fixedrow text, in order) and the context menu texts (context name text).
    /// </summary>
    public class HistoryResourceManagerParserImpl : ResourceManagerParserImpl
    {
        public HistoryResourceManagerParserImpl()
        {
            parseElementTable.Add("fixedcol", new ParseElement(this.ParseFixedCol));
            parseElementTable.Add("fixedrow", new ParseElement(this.ParseFixedRow));
            parseElementTable.Add("context", new ParseElement(this.ParseContext));
        }

        protected override ResourceManager CreateResourceManager()
        {
            return new HistoryResourceManager();
        }

        /// <summary>
        /// Always succeeds. A missing text attribute adds an empty heading, which still counts
        /// toward FixedCols.
        /// </summary>
        protected virtual bool ParseFixedCol(XmlElement element)
        {
            ((HistoryResourceManager)synthesisObject).AddFixedCol(element.GetAttribute("text"));
            return true;
        }

        protected virtual bool ParseFixedRow(XmlElement element)
        {
            ((HistoryResourceManager)synthesisObject).AddFixedRow(element.GetAttribute("text"));
            return true;
        }

        protected virtual bool ParseContext(XmlElement element)
        {
            string name = element.GetAttribute("name");
            // This check keeps empty names out of AddContextInfo. The failure is 0x122 plus
            // 0x8E0000, giving 0x8E0122.
            if (name.Equals(""))
            {
                SetLastError(0x122);
                return false;
            }
            if (!((HistoryResourceManager)synthesisObject).AddContextInfo(name, element.GetAttribute("text")))
            {
                // A duplicate name surfaces as the manager's 0x8D012E, with no further offset.
                lastError = ((HistoryResourceManager)synthesisObject).LastError;
                return false;
            }
            return true;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x8E0000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
