/*
 * Shows one Form as a modal dialog owned by the application's frame window. The form is attached
 * through AddLogic, which must run before DoFunction, and every DoFunction call reopens that same
 * form instance. CheckSetLogic always returns false.
 */
using System.Windows.Forms;
using MEXE02CommonLib;
namespace MEXE02
{
	/// <summary>
	/// IFunctionインターフェイスを実装する、共通ダイアログを表示するクラス
	/// </summary>
	public class CommonOptionFunctionImpl: IFunction ,IAddLogic ,ILastError
	{
		protected bool breakOperation;
		protected int lastError;
		protected IApplication app;
		protected  Form dlg;

		/// <summary>
		///  コンストラクタ
		/// </summary>
		public CommonOptionFunctionImpl(IApplication app)
		{
			this.app=app;
		}
		/// <summary>
		/// 表示するダイアログの設定
		/// </summary>
		/// <param name="key">キー名</param>
		/// <param name="o">ダイアログ</param>
		public virtual bool AddLogic(string key,object o)
		{
			if(o==null)
			{
				SetLastError((int)ApplicationERROR.PARAMETER);
				return false;
			}
			// Any non-null object is cast to Form here, so an object of another type throws
			// InvalidCastException instead of returning false.
			dlg =(Form)o;
			return true; 
		}
		/// <summary>
		///IFunction実装メソッド
		/// </summary>
		public virtual bool BreakOperation
		{
			set{breakOperation=value;}
			get{return breakOperation;}
		}
		/// <summary>
		/// IAddLogic実装メソッド
		/// </summary>
		public virtual bool CheckSetLogic()
		{
			return false;
		}
		/// <summary>
		/// IFunction実装メソッド
		/// </summary>
		public virtual bool DoFunction()
		{
			// ShowDialog blocks until the form closes; its dialog result is not used and the
			// method returns true.
			dlg.ShowDialog(app.FrameWindow);
			return true;
		}
		/// <summary>
		/// ILastError実装メソッド
		/// </summary>
		public virtual int LastError
		{
			get{return lastError;}
		}
		private int GetLastError(int errorCode)
		{
			return (errorCode +(int)MODULE_ID.COMMON_OPTION_FUNCTION+(int)PARSER_LEVEL.FORM);
		}
		private void SetLastError(int errorCode)
		{
			lastError=GetLastError(errorCode);
		}
	}
}
