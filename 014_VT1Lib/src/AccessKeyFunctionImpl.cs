/*
 * Runs a read sequence through a registered code logic object, then refreshes the view, and
 * reports any failure as an error message. A builder registers the logic with AddLogic and can
 * verify it with CheckSetLogic; DoFunction uses the logic without a null check, so that check must
 * pass first. A failing step's code is kept in lastError. Before it reaches the shared error
 * message manager, it may be remapped through the table filled by AddSwapMessageCode.
 */
using System.Windows.Forms;
using MEXE02CommonLib;
namespace VT1Lib
{
	/// <summary>
	/// 名前キーアクセスファンクションクラス
	/// </summary>
	#region AccessKeyFunctionImpl
	public class AccessKeyFunctionImpl: IFunction ,IAddLogic ,ILastError ,ISwapMessageCode
	{
        private ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
		/// <summary>
		/// FunctionImplコンストラクタ
		/// </summary>
		/// <param name="dataMan">DataManagerImpl</param>
		public AccessKeyFunctionImpl( CmdDataManagerImpl dataMan )
		{
			this.dataMan = dataMan;
		}
		/// <summary>
		/// 関数登録
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="o">クラスオブジェクト</param>
		/// <returns>成功ならtrue</returns>
		public bool AddLogic( string key, object o )
		{
			// The key is ignored, and a later call replaces the earlier logic. An object that is
			// not an ICodeLogic throws InvalidCastException here.
			codeLgc = (ICodeLogic)o;
			return true;
		}

		/// <summary>
		/// ロジック登録有無チェック
		/// </summary>
		/// <returns>成功ならtrue</returns>
		public bool CheckSetLogic()
		{
			bool b = true;
			if( codeLgc == null )
			{
				SetLastError( 800 );
				b = false;
			}
			return b;
		}

		/// <summary>
		/// 中断
		/// </summary>
		public bool BreakOperation
		{
			get { return breakOperation; }
			set { breakOperation = value; }
		}
		/// <summary>
		/// func実行
		/// </summary>
		/// <returns></returns>
		public bool DoFunction()
		{
			bool ret = false;
			// Cleared first so LastError reflects only this run.
			lastError = 0;
		
			Cursor.Current = Cursors.WaitCursor;
            // Steps run in order: reset, read code, read history, then update the view. The first
            // failure stops the chain, and the LastError of the object that failed is kept.
            ret = codeLgc.ResetHistory();
            if (!ret)
            {
                lastError = codeLgc.LastError;
            }
            else
            {
                ret = codeLgc.ReadCode();
                if( ret == false )
                {
                    lastError = codeLgc.LastError;
                }
                else
                {
                    ret = codeLgc.ReadHistory();
                    if (ret == false)
                    {
                        lastError = codeLgc.LastError;
                    }
                    else
                    {
                        IViewManager viewMan = dataMan.ViewManager;
                        if (viewMan == null)
                        {
                            SetLastError(5394);
                            ret = false;
                        }
                        else
                        {
                            ret = viewMan.UpdateView();
                            if (ret == false)
                            {
                                lastError = viewMan.LastError;
                            }
                        }
                    }
                }
            }
			// Restored on each return path of the chain, but not if a step throws.
			Cursor.Current = Cursors.Default;
			if( ret == false )
			{
				if( dataMan.CheckPortError( lastError ) == false )
				{
					int errCode = 5672;
					// Only the low 16 bits are looked up. A lastError of 0x12340005 matches an
					// entry added for 5, and that entry's mapped code is offset by GetLastError
					// and replaces the default 5672.
					if( swapMessageCodeTbl.ContainsKey( lastError & 0xffff ) )
					{
						errCode = GetLastError( (int)swapMessageCodeTbl[ lastError & 0xffff ] );
					}
					errMesManager.SetError(errCode, lastError,
						MessageBoxButtons.OK);
				}
			}
			return ret;
		}
		/// <summary>
		/// lastError
		/// </summary>
		public int LastError
		{
			get { return lastError; }
		}
		#region ISwapMessageCode メンバ

		public bool AddSwapMessageCode(int orgCode, int newCode)
		{
			// Duplicates are refused with error 801, so the first mapping added for a code stays
			// in force.
			if( swapMessageCodeTbl.ContainsKey( orgCode ) )
			{
				SetLastError( 801 );
				return false;
			}
			swapMessageCodeTbl.Add( orgCode, newCode );
			return true;
		}

		#endregion

		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 26017792;
		}
		
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}



		private bool breakOperation;
		private int lastError;
		private ICodeLogic codeLgc;
        protected System.Collections.Hashtable swapMessageCodeTbl = new System.Collections.Hashtable();
        private CmdDataManagerImpl dataMan;
}
	#endregion
}
