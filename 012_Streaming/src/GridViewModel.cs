/*
 * Holds the grid's vertical and horizontal division counts and raises that axis's change event
 * whenever a count is set to a different value.
 */
using System;
using System.Windows.Forms;

namespace Streaming
{
    public class GridViewModel
    {
        private int vDivs;
        private int hDivs;
        public event Action VDivisionsChanged;
        public event Action HDivisionsChanged;

        public GridViewModel(int defaultVDivs, int defaultHDivs)
        {
            // The setters run here before any handler can be attached, so neither event fires for
            // the starting counts. Subscribers must read those counts directly.
            VerticalDivisions = defaultVDivs;
            HorizontalDivisions = defaultHDivs;
        }

        public int VerticalDivisions
        {
            get
            {
                return vDivs;
            }
            set
            {
                if (vDivs != value)
                {
                    vDivs = value;
                    if (VDivisionsChanged != null) { VDivisionsChanged(); }
                }
            }
        }

        public int HorizontalDivisions
        {
            get
            {
                return hDivs;
            }
            set
            {
                if (hDivs != value)
                {
                    hDivs = value;
                    if (HDivisionsChanged != null) { HDivisionsChanged(); }
                }
            }
        }

    }
}
