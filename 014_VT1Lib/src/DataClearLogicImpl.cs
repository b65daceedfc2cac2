using System.Collections;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// DataClearLogic の概要の説明です。
	/// </summary>
	public class DataClearLogicImpl : UpdateTextBoxLogicBaseImpl
	{
		// 編集ビューマネージャ名	
		protected string				editViewManagerName;
		// 編集データマネージャ	
		protected IEditDataManager2		editDataMan;
		// Global ID
		protected int gid;
		/// GidArray
		protected ArrayList gidArray = new ArrayList ();
		// ControlOperationUtil	
		protected ControlOperationUtil util;
		// コントロールネーム格納用	
		protected string outControlName = "";
		// Control	
		protected TextBox outControl;

		public DataClearLogicImpl(string editViewManagerName, IEditDataManager2 editDataMan, int gid, int decimalPlaces)
		{
			// ロジック名をインスタンス変数に保存する	
			this.editViewManagerName = editViewManagerName;
			// 編集データマネージャの参照をインスタンスへ代入する
			this.editDataMan = editDataMan;
			this.gid = gid;
			// InitializeValue takes a list, so the single gid is wrapped in one at construction.
			gidArray.Add (gid);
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
			if (outControl == null)
			{
				// コントロールの検索
				TextBox tempOutControl = util.SearchControlParent (ctrl, outControlName) as TextBox;
				// Until an outctl tag sets outControlName, the search is for an empty name and
				// fails with 5676; the field is left null, so a later call retries.
				if ( tempOutControl == null )
				{
					SetLastError (5676);
					return false;
				}
				outControl = tempOutControl;
			}
			return true;
		}

		/// <summary>
		/// 初期化を行います。
		/// </summary>
		public override bool Initialize (Control ctrl)
		{
			// Update writes to outControl, so the control must be resolved first.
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

			return true;
		}

		/// <summary>
		/// 設定された値を0クリアする
		/// </summary>
		/// <returns>
		/// true : 成功
		/// false : 失敗
		/// </returns>
		public override bool DoLogic ()
		{
			// 編集データマネージャに値を書き込んで、
			// 編集ビューマネージャを起動し直す
			// 編集データマネージャをインスタンス変数代入しておく
			editDataMan.EditViewManagerName = editViewManagerName;
			((IEditDataManager) editDataMan).InitializeValue (gidArray);
			// The value is read back after initialization, not assumed to be 0, so the text box
			// shows whatever the manager set.
			int currentValue = ((IEditDataManager) editDataMan).GetValue (gid);
			// コントロールへ値をセットする
			outControl.Text = ConvertToViewData (currentValue);
		
			// 編集ビュー更新
			editDataMan.UpdateEditView ();

			// ロジックの目的に整ったところで true を返す
			return true;
		}

		/// <summary>
		/// コントロール名を設定するメソッド
		/// </summary>
		public void SetOutControlName (string outname)
		{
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
			// For example, 5676 becomes 5676 + 402653184 + 37552128 = 440210988.
			return errorCode + 402653184 + 37552128;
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
