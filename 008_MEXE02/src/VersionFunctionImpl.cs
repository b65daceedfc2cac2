/*
 * Shows a dialog form, supplied through AddLogic, as a modal window owned by the application's
 * frame window. AddLogic must have stored a form before DoFunction is called.
 */
using MEXE02CommonLib;
using System.Windows.Forms;

namespace MEXE02
{
	// WIN202 バージョン情報ファンクション
	public class VersionFunctionImpl : IFunction, IAddLogic, ILastError
	{
		private bool breakOperation;
		private int lastError;
		private IApplication app;
		private Form dlg;
		
		public VersionFunctionImpl(IApplication app)
		{
			this.app = app;
		}

		#region IAddLogic のメンバ
		public bool AddLogic(string key, object o)
		{
			// オブジェクトがnullならエラー
			if (o == null)
			{
				SetLastError(360);
				return false;
			}

			// The key is ignored and any non-null object is kept; an object that is not a Form
			// makes this cast throw InvalidCastException.
			dlg = (Form)o;
			

			// 情報を返す
			return true;
		}

		#endregion
		#region IFunction のメンバ
		public bool BreakOperation
		{
			get
			{
				return this.breakOperation;
			}
			set
			{
				this.breakOperation = value;
			}
		}

		public bool CheckSetLogic()
		{
			// This reports false even after a form has been set.
			return false;
		}

		public bool DoFunction()
		{
			dlg.ShowDialog(app.FrameWindow);
			return true;
		}
		#endregion

		#region ILastError のメンバ
		public int LastError
		{
			get
			{
				return lastError;
			}
			
		}

		#endregion

		#region other
		private int GetLastError(int errorCode)
		{
			return errorCode + 0x4000000 + 0x270000;
		}


		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		#endregion
	}
}
