using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// DataSetLogic の概要の説明です。
	/// </summary>
	public class DataSetLogicImpl : UpdateTextBoxLogicBaseImpl
	{
		// 編集ビューマネージャ名	
		protected string				editViewManagerName;
		// 編集データマネージャ	
		protected IEditDataManager2	editDataMan;
		// Global ID
		protected int gid;
		// 加算値	
		protected int addValue;
		// ControlOperationUtil	
		protected ControlOperationUtil util;
		// 入力コントロール名
		protected string inControlName="";
		// 出力コントロール名
		protected string outControlName="";
		// Control	
		protected TextBox inControl;
		// Control
		protected TextBox outControl;

		/// <summary>
		/// The decimalPlaces field is used by ConvertToViewData and ConvertToDocData in the base
		/// class.
		/// </summary>
		public DataSetLogicImpl( string editViewManagerName, IEditDataManager2 editDataMan, int gid, int addValue, int decimalPlaces )
		{
			// ロジック名をインスタンス変数に保存する	
			this.editViewManagerName = editViewManagerName;
			// 編集データマネージャの参照をインスタンスへ代入する	
			this.editDataMan = editDataMan;
			this.gid = gid;
			this.addValue = addValue;
			this.decimalPlaces = decimalPlaces;
			// ControlOperationUtil インスタンスを生成する
			util = new ControlOperationUtil();

		}

		/// <summary>
		/// ロジックを追加します。このロジックでは何も行いません。
		/// </summary>
		/// <param name="key">オブジェクトの用途を表すキーを入力します</param>
		/// <param name="o">渡したいオブジェクトを入力します</param>
		/// <returns>
		/// true : 成功
		/// false : 失敗
		/// </returns>
		public override bool AddLogic (string key, object o)
		{
			return true;
		}

		/// <summary>
		/// ロジックがセットされているかどうかを確認するメソッドです。
		/// </summary>
		/// <returns>
		/// true : 成功
		/// false : 失敗
		/// </returns>
		public override bool CheckSetLogic ()
		{
			return true;
		}

		/// <summary>
		/// 初期化を行います。
		/// </summary>
		/// <param name="ctrl">テキストボックスコントロール</param>
		/// <returns>
		/// true : 成功
		/// false : 失敗
		/// </returns>
		public override bool InitializeControl (Control ctrl)
		{
			// コントロールが取得できていなければコントロールを取得する	
			if (inControl == null || outControl == null)
			{
				// コントロールの検索
				TextBox tempInControl = util.SearchControlParent (ctrl, inControlName) as TextBox;
				// Both text boxes must be found; if either is missing, neither field is set and
				// the call fails with 5676, so a later call searches again.
				TextBox tempOutControl = util.SearchControlParent (ctrl, outControlName) as TextBox;
				if (tempInControl == null || tempOutControl == null)
				{
					SetLastError (5676);
					return false;
				}
				inControl = tempInControl;
				outControl = tempOutControl;
			}
			return true;
		}

		/// <summary>
		/// 初期化を行います。
		/// </summary>
		public override bool Initialize (Control ctrl)
		{
			// Update uses outControl, so the controls have to be resolved first; otherwise Update
			// would dereference null.
			if (!InitializeControl (ctrl))
			{
				return false;
			}

			// テキストボックスを更新
			return this.Update (ctrl);
		}

		/// <summary>
		/// ロジックインスタンスのファイナライズを行います。
		/// </summary>
		/// <returns>
		/// true : 成功
		/// false : 失敗
		/// </returns>
		public override bool Finalize ()
		{
			return true;
		}

		/// <summary>
		/// 画面上のコントロールを更新します。
		/// </summary>
		/// <returns>
		/// true : 成功
		/// false : 失敗
		/// </returns>
		public override bool Update(object ctrl)
		{
			// コントロールへの値セットを行う
			// Global ID を渡して値を取る	
			int currentValue = ((IEditDataManager) editDataMan).GetValue (gid);
			// コントロールへセットする	
			outControl.Text = ConvertToViewData (currentValue);
			// true を返す	
			return true;
		}

		/// <summary>
		/// 項目タグ設定ロジックメソッド
		/// </summary>
		/// <remarks>
		///  [<input>テキストボックスx値]+[<input>カウンター値変化]を編集データマネージャへ渡す
		/// </remarks>
		/// <returns>
		/// true : 成功
		/// false : 失敗
		/// </returns>
		public override bool DoLogic ()
		{
			// コントロールからの値を読み込む	
			string valueT = inControl.Text;
			// 編集データマネージャに値を書き込んで	
			// 編集ビューマネージャを起動し直す	
			// コントロールから値を数値にする	
			int value = ConvertToDocData (valueT) + addValue;
			// 編集ビューマネージャをインスタンス変数代入しておく	
			editDataMan.EditViewManagerName = editViewManagerName;
			// The manager has to know the edit view name before SetValue, since UpdateEditView
			// depends on it. If the write fails, the text box and view stay untouched.
			if (!((IEditDataManager) editDataMan).SetValue (gid, value))
			{
				lastError = (editDataMan as ILastError).LastError;
				return false;
			}
			// コントロールへ値をセットする	
			outControl.Text = ConvertToViewData (value);
			// 編集ビュー更新	
			editDataMan.UpdateEditView ();
			// ロジックの目的に整ったところで true を返す	
			return true;
		}

		/// <summary>
		/// コントロール名を設定するメソッド
		/// </summary>
		public void SetInOutControlName(string inname, string outname)
		{
			inControlName = inname;
			outControlName = outname;
		}

		// ////////////////////////////////////////////////////////////////
		// 非公開メソッド
		// ////////////////////////////////////////////////////////////////

		/// <summary>
		/// lastError に記録する値を算出する
		/// </summary>
		/// <param name="errorCode">加工前エラーコード値</param>
		/// <returns>lastError に記録する値</returns>
		private int GetLastError (int errorCode)
		{
			// For example, 5676 becomes 5676 + 402653184 + 37683200 = 440342060.
			return errorCode + 402653184 + 37683200;
		}

		/// <summary>
		/// 指定したエラーコードを lastError に記録させる
		/// </summary>
		/// <param name="errorCode">加工前エラーコード値</param>
		private void SetLastError (int errorCode)
		{
			lastError = GetLastError (errorCode);
		}
	}
}
