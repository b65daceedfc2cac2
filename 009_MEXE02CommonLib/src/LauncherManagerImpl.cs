/*
 * Builds launchers from registered assembly and class names, one per key for each MDI client
 * window, and keeps at most one launcher shown. ShowLauncher finds the active ClientWindow and
 * creates the launcher on first use through CreateLauncher. It then hides the previous launcher
 * and shows the new one. Disposing by Guid tears down all of a window's launchers. Error codes are
 * offset by 0xD90000.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace MEXE02CommonLib
{
	/// <summary>
	/// ランチャー管理クラス。ランチャーはキー名で登録した型から、クライアントウィンドウごとに作る。
	/// ランチャーのイベントはそのクライアントウィンドウ（IFunctionEventReceiver）に通知する。
	/// </summary>
	public class LauncherManagerImpl : ILauncherContainer, ILastError
	{
		protected IApplication app = null;
		// ランチャーキー名 → string[]{assembly, class, resman, vdataman}
		protected Hashtable launcherTypeTable = new Hashtable();
		// クライアントウィンドウの Guid → (ランチャーキー名 → ILauncher)
		protected Hashtable windowLauncherTable = new Hashtable();
		/// <summary>
		/// Holds every launcher created, across all windows. DisposeLauncher(ILauncher) removes
		/// entries from it.
		/// </summary>
		protected ArrayList launcherList = new ArrayList();
		/// <summary>
		/// The single launcher on screen, or null. Every ShowLauncher call hides it first.
		/// </summary>
		protected ILauncher shownLauncher = null;
		protected int lastError = 0;

		public LauncherManagerImpl(IApplication app)
		{
			this.app = app;
		}

		public int LastError
		{
			get { return lastError; }
		}

		/// <summary>
		/// ランチャーの型を登録する。resman / vdataman はアプリケーションのプロパティ名（空可）。
		/// </summary>
		public virtual bool AddLauncherType(string key, string assemblyName, string className, string resManName, string vdataManName)
		{
			lastError = 0;
			// Empty names or a key that is already registered fail with 290, stored as 0xD90122.
			// Empty resman and vdataman names are accepted.
			if(key.Equals("") || assemblyName.Equals("") || className.Equals("") || launcherTypeTable.ContainsKey(key))
			{
				SetLastError(290);
				return false;
			}
			launcherTypeTable.Add(key, new string[] { assemblyName, className, resManName, vdataManName });
			return true;
		}

		/// <summary>
		/// アクティブなクライアントウィンドウにキー名のランチャーを表示する。
		/// </summary>
		public virtual bool ShowLauncher(string key)
		{
			lastError = 0;
			// Fails with 393 when no MDI child is active or the active child is not a
			// ClientWindow.
			ClientWindow clientWin = ((Form)app.FrameWindow).ActiveMdiChild as ClientWindow;
			if(clientWin == null)
			{
				SetLastError(393);
				return false;
			}
			Hashtable launchers = (Hashtable)windowLauncherTable[clientWin.Guid];
			if(launchers == null)
			{
				launchers = new Hashtable();
				windowLauncherTable.Add(clientWin.Guid, launchers);
			}
			ILauncher launcher = (ILauncher)launchers[key];
			if(launcher == null)
			{
				launcher = CreateLauncher(key, clientWin);
				// When creation fails, CreateLauncher has already set lastError. The window's
				// table stays without this key, so a later call tries again.
				if(launcher == null)
					return false;
				launchers.Add(key, launcher);
			}
			HideLauncher();
			// Point.Empty converted to screen coordinates places the launcher at the client
			// window's top-left corner.
			launcher.SetLocation(clientWin.PointToScreen(Point.Empty));
			launcher.ShowLauncher();
			shownLauncher = launcher;
			return true;
		}

		protected virtual ILauncher CreateLauncher(string key, ClientWindow clientWin)
		{
			string[] type = (string[])launcherTypeTable[key];
			if(type == null)
			{
				SetLastError(396);
				return null;
			}
			ILauncher launcher = AssemblyManager.GetInstance().CreateInstance(type[0], type[1]) as ILauncher;
			if(launcher == null)
			{
				// Reached when the instance was not created or is not an ILauncher.
				SetLastError(864);
				return null;
			}
			// as passes null when the property is absent or of another type. All setters run
			// before Initialize.
			launcher.SetResourceManager(app.GetProperty(type[2]) as ResourceManager);
			launcher.SetViewDataManager(app.GetProperty(type[3]) as IViewDataManager);
			launcher.SetEventReciever(clientWin);
			launcher.Initialize();
			AddLauncher(launcher);
			return launcher;
		}

		/// <summary>
		/// 表示中のランチャーを隠す。
		/// </summary>
		public virtual void HideLauncher()
		{
			if(shownLauncher != null)
			{
				shownLauncher.Hide();
				shownLauncher = null;
			}
		}

		/// <summary>
		/// クライアントウィンドウ（Guid）のランチャーをすべて破棄する。
		/// </summary>
		public virtual void DisposeLauncher(string guid)
		{
			Hashtable launchers = (Hashtable)windowLauncherTable[guid];
			if(launchers == null)
				return;
			// Enumerating launchers.Values is fine here, because DisposeLauncher(ILauncher)
			// changes only launcherList and shownLauncher, not this table.
			foreach(ILauncher launcher in launchers.Values)
			{
				DisposeLauncher(launcher);
			}
			windowLauncherTable.Remove(guid);
		}

		public virtual void AddLauncher(ILauncher launcher)
		{
			launcherList.Add(launcher);
		}

		public virtual void DisposeLauncher(ILauncher launcher)
		{
			// Going through HideLauncher clears shownLauncher, so it never points at a disposed
			// launcher.
			if(shownLauncher == launcher)
				HideLauncher();
			else
				launcher.Hide();
			if(launcher is IDisposable)
				((IDisposable)launcher).Dispose();
			launcherList.Remove(launcher);
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 0xD90000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
