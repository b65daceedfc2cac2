/*
 * Toggles one panel of a named split container in the client window. It then updates the matching
 * menu check mark and records the resulting state in the registry under ClientWindow and
 * TreeViewVisible. The control, panel and function key names come from the parser through
 * AddControlName. The window and menu managers are read from the document's properties on first
 * use and cached.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace MEXE02
{
	public class ClientWindowSplitContainerControlVisibleFunctionImpl : IFunction,IAddLogic,ILastError,IMemoryRelease
	{
		private bool breakOperation;
		private int lastError;
		private ClientMenuManager menuMan;
		private ClientWindowManager clientWinMan;
		private IDocument doc;
		private string ctrlName="";
		private string panelName="";
		private string funcKeyName="";
		/// <summary>
		/// The registry manager is obtained once, when the instance is constructed.
		/// </summary>
		private RegistryManager regMan=RegistryManager.GetRegistryManager();
		/// <summary>
		///  コンストラクタ
		/// </summary>
		/// <param name="doc">ドキュメントインターフェイス</param>
		public ClientWindowSplitContainerControlVisibleFunctionImpl(IDocument doc)
		{
			this.doc=doc;
		}
		/// <summary>
		///  IAddLogicメソッド
		/// </summary>
		public bool AddLogic(string key,object o)
		{
			return true;
		}
		/// <summary>
		///  IFunctionメソッド
		/// </summary>
		public bool BreakOperation
		{
			set{breakOperation=value;}
			get{return breakOperation;}
		}
		/// <summary>
		///  CheckSetLogicメソッド
		/// </summary>
		public bool CheckSetLogic()
		{
			return true;
		}
		/// <summary>
		///  IFunctionメソッド
		/// </summary>
		public bool DoFunction()
		{
			lastError=0;
			if(clientWinMan==null)
				clientWinMan=(ClientWindowManager)doc.GetProperty("ClientWindowManager");
			// Reads the panel's current state, inverts it and writes it back with
			// SetSplitContainerControlVisible.
			bool val=clientWinMan.GetSplitContainerControlVisible(ctrlName,panelName);
			if(val==false)
			{
				val=true;
			}
			else
			{
				val=false;
			}
			clientWinMan.SetSplitContainerControlVisible(ctrlName,panelName,val);
			if(menuMan==null)
				menuMan=(ClientMenuManager)doc.GetProperty("ClientMenuManager");
			// The menu check is the inverse of the value just passed to
			// SetSplitContainerControlVisible; passing true leaves the item unchecked.
			bool res=menuMan.SetMenuItemChecked(funcKeyName,!val);
			if(!res)
			{
				lastError=menuMan.LastError;
			}
			// Runs even when the menu update failed, and stores the same inverse value: passing
			// true to the container stores "False", since bool.ToString yields "True" or "False".
			regMan.AddRegistryValue("ClientWindow","TreeViewVisible",(val==true ? false :true).ToString());
			return res;
		}
		/// <summary>
		///  ILastErrorメソッド
		/// </summary>
		public int LastError
		{
			get{return lastError;}
		}
		/// <summary>
		///  可視/不可視を切り替えるコントロール名とパネル名をセットするメソッド
		/// </summary>
		/// <param name="ctrlName">コントロール名</param>
		/// <param name="panelName">パネル名</param>
		/// <param name="keyname">ファンクションのキー名</param>
		public bool AddControlName(string ctrlName,string panelName,string keyname)
		{
			this.ctrlName=ctrlName;
			this.panelName=panelName;
			this.funcKeyName=keyname;
			return true;
		}
		private int GetLastError(int errorCode)
		{
			return (errorCode + (int)DOCUMENT_LEVEL.FORM + (int)MODULE_ID.CLIENT_SPLITCONTAINER_CONTROL_VISIBLE_FUNCTION);
		}
		private void SetLastError(int errorCode)
		{
			lastError=GetLastError(errorCode);
		}
		/// <summary>
		///  メンバ変数を強制的にNULLにする
		/// </summary>
		public virtual void MemoryRelease()
		{
			MemoryRelease release=new MemoryRelease();
			release.MemRelease(this);
		}
	}
}
