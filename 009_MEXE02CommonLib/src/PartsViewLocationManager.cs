using System;
using System.Collections;
using System.Drawing;

namespace MEXE02CommonLib
{
    /// <summary>
    /// Lays out the parts of a parts view. The view managers hand over AllocationItems ordered
    /// row by row (grid Y, then X); each row starts below the lowest part of the rows above and
    /// its parts follow each other from the left. With UniformX the items come column by column
    /// and the roles swap: each column starts right of the widest part of the columns before it,
    /// so all parts of a column share one X, and its parts follow each other downwards.
    /// Every part is preceded by its offset.
    /// </summary>
    public class PartsViewLocationManager
    {
        protected bool uniformX;
        protected Size usedAreaSize = new Size(0, 0);

        public PartsViewLocationManager()
        {
        }

        public PartsViewLocationManager(bool uniformX)
        {
            this.uniformX = uniformX;
        }

        /// <summary>
        /// true: parts are laid out column by column (same X within a column).
        /// </summary>
        public bool UniformX
        {
            get { return uniformX; }
        }

        /// <summary>
        /// Area taken by the last top-level layout (right and bottom edge of its parts).
        /// </summary>
        public Size UsedAreaSize
        {
            get { return usedAreaSize; }
        }

        /// <summary>
        /// Forgets the previous layout before the parts of a group or tab page are laid out.
        /// </summary>
        public virtual void InitManager()
        {
            usedAreaSize = new Size(0, 0);
        }

        /// <summary>
        /// Places the controls of the AllocationItems and returns the controls in the same order.
        /// isGroup is true for the contents of a group or tab page, whose size the caller works
        /// out itself; only a top-level layout sets UsedAreaSize.
        /// </summary>
        public virtual ArrayList AdjustLocation(ArrayList allocList, bool isGroup)
        {
            ArrayList ctlList = new ArrayList();
            bool first = true;
            int line = 0;           // grid row (grid column with UniformX) being filled
            int lineStart = 0;      // pixel start of that line across it
            int lineEnd = 0;        // farthest edge reached by any line so far
            int along = 0;          // pixel position reached along the line
            int usedWidth = 0;
            int usedHeight = 0;

            foreach (object obj in allocList)
            {
                AllocationItem item = obj as AllocationItem;
                if (item == null)
                {
                    continue;
                }
                int itemLine = uniformX ? item.Point.X : item.Point.Y;
                if (first || itemLine != line)
                {
                    first = false;
                    line = itemLine;
                    lineStart = lineEnd;
                    along = 0;
                }

                Point loc;
                if (uniformX)
                {
                    loc = new Point(lineStart + item.Offest.Width, along + item.Offest.Height);
                    along = loc.Y + item.Size.Height;
                    lineEnd = Math.Max(lineEnd, loc.X + item.Size.Width);
                }
                else
                {
                    loc = new Point(along + item.Offest.Width, lineStart + item.Offest.Height);
                    along = loc.X + item.Size.Width;
                    lineEnd = Math.Max(lineEnd, loc.Y + item.Size.Height);
                }
                item.CtlObject.Location = loc;
                usedWidth = Math.Max(usedWidth, loc.X + item.Size.Width);
                usedHeight = Math.Max(usedHeight, loc.Y + item.Size.Height);
                ctlList.Add(item.CtlObject);
            }

            if (!isGroup)
            {
                usedAreaSize = new Size(usedWidth, usedHeight);
            }
            return ctlList;
        }
    }
}
