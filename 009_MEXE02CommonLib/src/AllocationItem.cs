/*
 * Stores a WinForms control together with a size, a location point and an offset size. All of them
 * are fixed at construction and exposed only through getters.
 */
using System.Windows.Forms;
using System.Drawing;

namespace MEXE02CommonLib
{
    public class AllocationItem
    {
        /// <summary>
        /// Keeps a reference to the control, while Size and Point are structs copied in at
        /// construction.
        /// </summary>
        private Control ctl;

        private Size size;

        private Point point;

        private Size offset;

        public AllocationItem(Control ctl, Size size, Point point, Size offset)
        {
            this.ctl = ctl;
            this.size = size;
            this.point = point;
            this.offset = offset;
        }
        public Control CtlObject    { get { return ctl; } }
        public Size Size            { get { return size; } }
        public Point Point          { get { return point; } }
        public Size Offest          { get { return offset; } }
    }
}
