/*
 * Lists nine alignments stored as short, where each value is three times the horizontal index plus
 * the vertical index, e.g. CENTER_BOTTOM = 3 + 2 = 5.
 */
using MEXE02CommonLib;
using VTCommonLib;
using System.Windows.Forms;

namespace VT1Lib {
	internal enum ALIGNMENT : short
	{
		LEFT_TOP = 0,
		LEFT_CENTER = 1,
		LEFT_BOTTOM = 2,
		CENTER_TOP = 3,
		CENTER_CENTER = 4,
		CENTER_BOTTOM = 5,
		RIGHT_TOP = 6,
		RIGHT_CENTER = 7,
		RIGHT_BOTTOM = 8
	}
}
