/*
 * Toggles the visibility of one named client-window control and keeps the matching menu item's
 * check mark in step with it. The parser supplies the control name and the key name through
 * AddControlName. DoFunction reads the ClientWindowManager and ClientMenuManager from the
 * document's properties and caches each on first use. AddLogic and CheckSetLogic accept anything.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace MEXE02
{
	public class ClientWindowControlVisibleFunctionImpl : IFunction,IAddLogic,ILastError
	{
		private bool breakOperation;
		private int lastError;
		private ClientMenuManager menuMan;
		private ClientWindowManager clientWinMan;
		private IDocument doc;
		private string ctrlName="";
		private string funcKeyName="";
		/// <summary>
		///  コンストラクタ
		/// </summary>
		/// <param name="doc">ドキュメントインターフェイス</param>
		public ClientWindowControlVisibleFunctionImpl(IDocument doc)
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
			// Inverts the current state: a hidden control becomes visible and its menu item
			// checked, a visible one becomes hidden and unchecked.
			bool val=clientWinMan.GetControlVisible(ctrlName);
			if(val==false)
			{
				val=true;
			}
			else
			{
				val=false;
			}
			clientWinMan.SetControlVisible(ctrlName,val);
			if(menuMan==null)
				menuMan=(ClientMenuManager)doc.GetProperty("ClientMenuManager");
			bool res=menuMan.SetMenuItemChecked(funcKeyName,val);
			// The visibility has already changed when the menu update fails; the result and the
			// copied error code describe only the menu step.
			if(!res)
			{
				lastError=menuMan.LastError;
			}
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
		///  可視/不可視を切り替えるコントロール名をセットするメソッド
		/// </summary>
		/// <param name="ctrlName">コントロール名</param>
		/// <param name="keyname">ファンクションのキー名</param>
		public bool AddControlName(string ctrlName,string keyname)
		{
			this.ctrlName=ctrlName;
			this.funcKeyName=keyname;
			return true;
		}
		private int GetLastError(int errorCode)
		{
			return (errorCode + (int)DOCUMENT_LEVEL.FORM + (int)MODULE_ID.CLIENT_CONTROL_VISIBLE_FUNCTION);
		}
		private void SetLastError(int errorCode)
		{
			lastError=GetLastError(errorCode);
		}
	}
}
