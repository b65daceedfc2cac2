using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace MEXE02
{
	/// <summary>
	/// SelectSystemDialog3 that also runs application functions on its own events
	/// (eventtofunctionkey eventname="Shown" functionkey="...").
	/// </summary>
	public class SelectSystemDialog4 : SelectSystemDialog3
	{
		public SelectSystemDialog4(IApplication app) : base(app)
		{
		}

		/// <summary>
		/// Runs app function functionKey whenever the dialog raises event eventName.
		/// </summary>
		public bool AddFunction(string eventName, string functionKey)
		{
			EventInfo info = GetType().GetEvent(eventName);
			if(info == null || info.EventHandlerType != typeof(EventHandler))
			{
				SetLastError(0x122);
				return false;
			}
			info.AddEventHandler(this, new EventHandler((s, e) =>
			{
				IFunction func = app.GetFunction(functionKey);
				if(func != null)
				{
					func.DoFunction();
				}
			}));
			return true;
		}

		protected override int GetLastError(int errorCode)
		{
			return errorCode + (int)LibraryCode.MEXE02_EXE + (int)ClassCode.SELECTSYSTEMDIALOG4;
		}
	}
}
