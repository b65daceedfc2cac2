/*
 * Holds placement values for one tab control that are fixed at construction, plus an offset and a
 * page list that stay settable afterwards. The offset starts at 0,0 and the page list starts
 * empty.
 */
using System.Collections;
using System.Drawing;

namespace MEXE02CommonLib
{
    /// <summary>
    /// A tab control at one grid position. TabPageList holds one Hashtable of items per page, in
    /// page order. A negative width or height means not given.
    /// </summary>
    public class TabControlStructItem
    {
        protected Point setPoint;
        protected int tabNo;
        protected string baseName;
        protected string addCtlName;
        protected int width;
        protected int height;
        /// <summary>
        /// Starts with no offset and, unlike the constructor values, can be changed after creation.
        /// </summary>
        protected Size offsetSize = new Size(0, 0);
        /// <summary>
        /// The setter swaps the whole list, so code holding the previous ArrayList keeps its old
        /// pages.
        /// </summary>
        protected ArrayList tabPageList = new ArrayList();

        public TabControlStructItem(Point setPoint, int tabNo, string baseName, string addCtlName,
            int width, int height)
        {
            this.setPoint = setPoint;
            this.tabNo = tabNo;
            this.baseName = baseName;
            this.addCtlName = addCtlName;
            this.width = width;
            this.height = height;
        }

        public Point SetPoint       { get { return setPoint; } }
        public int TabNo            { get { return tabNo; } }
        public string BaseName      { get { return baseName; } }
        public string AddCtlName    { get { return addCtlName; } }
        public int Width            { get { return width; } }
        public int Height           { get { return height; } }
        public Size OffsetSize
        {
            get { return offsetSize; }
            set { offsetSize = value; }
        }
        public ArrayList TabPageList
        {
            get { return tabPageList; }
            set { tabPageList = value; }
        }
    }
}
