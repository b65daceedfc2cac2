/*
 * Holds the layout settings of one parts group. All values are fixed at construction and read
 * through properties; only the offset and the table of the group's own items can be replaced
 * afterwards.
 */
using System.Collections;
using System.Drawing;

namespace MEXE02CommonLib
{
    /// <summary>
    /// A group of parts (GroupBox or plain UserControl) at one grid position. CtrlTbl holds the
    /// group's own items keyed "X{n}Y{m}". A negative width, height or padding means not given.
    /// </summary>
    public class PartsGroupStructItem
    {
        protected Point setPoint;
        protected int tabNo;
        protected string baseName;
        protected string addCtlName;
        protected int gropWidth;
        protected int gropHeight;
        protected int paddingRight;
        protected int paddingBottom;
        protected bool groupBoxType;
        /// <summary>
        /// Zero until a caller sets OffsetSize. Size is a value type, so the getter returns a copy,
        /// and the offset changes only when a whole new Size is assigned.
        /// </summary>
        protected Size offsetSize = new Size(0, 0);
        /// <summary>
        /// Each instance gets its own empty table. The setter stores the given reference, so the
        /// caller and this item then share one table.
        /// </summary>
        protected Hashtable ctrlTbl = new Hashtable();

        /// <summary>
        /// Stores the arguments as given without checking them, so a negative size or padding is
        /// kept unchanged.
        /// </summary>
        public PartsGroupStructItem(Point setPoint, int tabNo, string baseName, string addCtlName,
            int gropWidth, int gropHeight, int paddingRight, int paddingBottom, bool groupBoxType)
        {
            this.setPoint = setPoint;
            this.tabNo = tabNo;
            this.baseName = baseName;
            this.addCtlName = addCtlName;
            this.gropWidth = gropWidth;
            this.gropHeight = gropHeight;
            this.paddingRight = paddingRight;
            this.paddingBottom = paddingBottom;
            this.groupBoxType = groupBoxType;
        }

        public Point SetPoint       { get { return setPoint; } }
        public int TabNo            { get { return tabNo; } }
        public string BaseName      { get { return baseName; } }
        public string AddCtlName    { get { return addCtlName; } }
        public int GropWidth        { get { return gropWidth; } }
        public int GropHeight       { get { return gropHeight; } }
        public int PaddingRight     { get { return paddingRight; } }
        public int PaddingBottom    { get { return paddingBottom; } }
        /// <summary>true: the group is a GroupBox, false: a plain UserControl.</summary>
        public bool GroupBoxType    { get { return groupBoxType; } }
        public Size OffsetSize
        {
            get { return offsetSize; }
            set { offsetSize = value; }
        }
        /// <summary>
        /// Returns the stored table itself, not a copy, so entries added through this getter change
        /// the group's own items.
        /// </summary>
        public Hashtable CtrlTbl
        {
            get { return ctrlTbl; }
            set { ctrlTbl = value; }
        }
    }
}
