/*
 * Shows a dialog through an IDialogManager attached by AddLogic, and CheckSetLogic fails until a
 * manager is attached. DoFunction asks the manager to create the form once and keeps it, then
 * calls ShowMyDialog on every run. Cancel and ErrorStop hide that form.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace MEXE02
{
	/// <summary>
	/// 基本設定ダイアログ表示用クラス
	/// </summary>
	public class DialogFunctionImpl : IFunctionEx,IFunction,IAddLogic ,ILastError
	{
		private bool breakOperation;
		private int lastError;
		private IDialogManager dlgMan;
		private Form formDlg;
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DialogFunctionImpl()
		{
		}
		/// <summary>
		/// IFunctionExクラスのメソッド
		/// </summary>
		public void Cancel()
		{
			if(formDlg!=null)
				formDlg.Hide();
		}
		/// <summary>
		/// IFunctionExクラスのメソッド
		/// </summary>
		public void ErrorStop(int code)
		{
			// ErrorStop expects DoFunction to have created the form already; unlike Cancel, it
			// does not check for null.
			formDlg.Hide();
		}
		/// <summary>
		/// IAddLogicクラスのメソッド
		/// </summary>
		public bool AddLogic(string key,object o)
		{
			if(key==""||o==null)
			{
				SetLastError((int)FunctionParserERROR.PARAMETER);
				return false;
			}
			// The key is only checked for emptiness. The object must be an IDialogManager, and a
			// later call replaces the manager attached earlier.
			if(!(o is IDialogManager))
			{
				SetLastError((int)FunctionParserERROR.PARAMETER);
				return false;
			}

			dlgMan=(IDialogManager)o;
			return true;
		}
		/// <summary>
		/// IFunctionクラスのメソッド
		/// </summary>
		public bool BreakOperation
		{
			set{breakOperation=value;}
			get{return breakOperation;}
		}
		/// <summary>
		/// IAddLogicクラスのメソッド
		/// </summary>
		public bool CheckSetLogic()
		{
			if(dlgMan==null)
			{
				SetLastError((int)FunctionParserERROR.PARAMETER);
				return false;
			}
			return true;
		}
		/// <summary>
		/// IFunctionクラスのメソッド
		/// </summary>
		public bool DoFunction()
		{
			lastError=0;
			if(formDlg==null)
			{
				formDlg=dlgMan.CreateDialog();
			}
			if(!dlgMan.ShowMyDialog())
			{
				lastError=dlgMan.LastError;
				return false;
			}
			return true;
		}
		/// <summary>
		/// ILastErrorクラスのメソッド
		/// </summary>
		public int LastError
		{
			get{return lastError;}
		}
		private int GetLastError(int errorCode)
		{
			return (errorCode +(int)MODULE_ID.DIALOG_FUNCTION+(int)FUNCTION_LEVEL.IMPLEMENT);
		}
		private void SetLastError(int errorCode)
		{
			lastError=GetLastError(errorCode);
		}
	}
}
