using System.Drawing;

namespace MEXE02CommonLib
{
    /// <summary>
    /// One part of a parts view as read from the layout file: the class to create, its grid
    /// position ("X{n}Y{m}"), size, offset, tab order and base name. A negative width or height
    /// keeps the control's own value.
    /// </summary>
    public class ControlStructItem
    {
        protected string assembly;
        protected string className;
        protected Point setPoint;
        protected Size size;
        protected Size offsetSize = new Size(0, 0);
        protected int tabNo;
        protected string baseName;
        protected bool tabStop;

        public ControlStructItem(string assembly, string className, Point setPoint, Size size,
            int tabNo, string baseName, bool tabStop)
        {
            this.assembly = assembly;
            this.className = className;
            this.setPoint = setPoint;
            this.size = size;
            this.tabNo = tabNo;
            this.baseName = baseName;
            this.tabStop = tabStop;
        }

        public string Assembly      { get { return assembly; } }
        public string ClassName     { get { return className; } }
        /// <summary>Grid position (column, row), not pixels.</summary>
        public Point SetPoint       { get { return setPoint; } }
        public Size Size            { get { return size; } }
        /// <summary>Space left before the part, in pixels.</summary>
        public Size OffsetSize
        {
            get { return offsetSize; }
            set { offsetSize = value; }
        }
        public int TabNo            { get { return tabNo; } }
        public string BaseName      { get { return baseName; } }
        public bool TabStop         { get { return tabStop; } }
    }
}
