using System;
using System.Windows.Forms;

namespace MEXE02CommonLib
{
	/// <summary>
	/// Finds controls by name in the window a control sits in.
	/// </summary>
	public class ControlOperationUtil
	{
		/// <summary>
		/// Searches the controls around ctrl for the one named name: first among the children of
		/// ctrl's parent, then of each parent further up, so the nearest one is found.
		/// </summary>
		public Control SearchControlParent(Control ctrl, string name)
		{
			for (Control parent = ctrl.Parent; parent != null; parent = parent.Parent)
			{
				Control found = SearchControl(parent.Controls, null, name);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// Depth-first search of controls for the one named name, passing over except.
		/// </summary>
		public Control SearchControl(Control.ControlCollection controls, Control except, string name)
		{
			foreach (Control ctrl in controls)
			{
				if (ctrl != except && ctrl.Name == name)
					return ctrl;
				Control found = SearchControl(ctrl.Controls, except, name);
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
