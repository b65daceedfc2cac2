using System.Collections;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{	
	/// <summary>
	/// ファンクションを管理するクラスです。
	/// </summary>
	public class DataWriteFunctionImpl : IFunctionPrm, IFunction, IAddLogic, ILastError, IConfirmingMessageCode, IErrorMessageCode, ISwapMessageCode
	{
		// 自動戻り処理を停止したかどうかの保存用	
		protected bool breakOperation;
		// エラーコードの保存用	
		protected int lastError;
		// 実行時エラーメッセージのタイトル識別値の保存	
		protected int errorTitleCode;
		// 実行の確認時に表示するメッセージの識別値の保存	
		protected int chkMessageCode;
		// スウェップコードテーブル	
		protected Hashtable swapMessageCodeTbl = new Hashtable ();
		// エラーメッセージマネージャ	
		protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager ();
		// ロジックの配列の保存用変数	
		protected ArrayList doLogicArray = new ArrayList();

		/// <summary>
		/// 登録されたロジックを実行する
		/// </summary>
		/// <remark>
		/// 確認メッセージが設定されている場合はメッセージを表示し、結果が Yes の場合のみ登録されたロジックを順に実行します。
		/// </remark>
		/// <param name="ctl">ファンクションが実装されているコントロール</param>
		/// <returns>
		/// true : 成功
		/// false : 失敗
		/// </returns>
		public virtual bool DoFunction (Control ctl)
		{
			// A zero code means no confirmation. Answering anything other than Yes cancels the
			// function but still reports success.
			if (chkMessageCode != 0)
			{
				// 確認アラートを表示
				DialogResult result = errMesManager.SetError (chkMessageCode, MessageBoxButtons.YesNo);

				// メッセージボックスの返値が Yes ではない場合は
				// 以下の処理を行わない
				if (result != DialogResult.Yes)
				{
					return true;
				}
			}

			// With no registered logic this returns false, although the parser's CheckSetLogic
			// rejects that case.
			bool result2 = false;

			// 登録されているロジックの DoLogic メソッドを順に呼んでいく
			for (int i = 0; i < doLogicArray.Count; i++)
			{
				DoLogicBase doLogic = (DoLogicBase) doLogicArray[i];

				// ロジックを実装しているクラスが
				// IInitializeControl インターフェースを実装していたら
				// コントロールの初期化処理を行う
				result2 = true;
				if (doLogic is IInitializeControl)
				{
					result2 = ((IInitializeControl) doLogic).InitializeControl (ctl);
				}

				// A text box that is not found fails with the logic's error, and the logic is not run.
				result2 = result2 && doLogic.DoLogic ();
				if (!result2)
				{
					int mesCode = doLogic.LastError;
					// スウェップ対象のコードかどうかのチェック
					if (swapMessageCodeTbl.ContainsKey (mesCode & 0xffff))
					{
						// スウェップ対象なら、スウェップ先のコードを保存
						mesCode = GetLastError ((int) swapMessageCodeTbl[mesCode & 0xffff]);
					}
					// エラーメッセージを表示する
					errMesManager.SetError (errorTitleCode, mesCode, MessageBoxButtons.OK);
					// Execution stops at the first failing logic, and the logics already run are
					// not undone.
					break;
				}
			}

			return result2;
		}

		/// <summary>
		/// DoLogicメソッドに渡すロジックを設定するメソッドです
		/// </summary>
		/// <remarks>
		/// key に設定できる文字列は「ExecutionLogic」のみです。
		/// o が DoLogicBase を継承していないときは内部でエラー処理します。
		/// </remarks>
		public virtual bool AddLogic (string key, object o)
		{
			// A non-DoLogicBase object is rejected with 800. A valid object with any key other
			// than "ExecutionLogic" is accepted but silently dropped.
			if (!(o is DoLogicBase))
			{
				SetLastError (800);
				return false;
			}

			// 実行ロジックを配列に追加する
			if (key == "ExecutionLogic")
			{
				doLogicArray.Add (o);
			}

			return true;
		}
	
		/// <summary>
		/// Yes(OK) ボタンが押されて実行が終了されたときに
		/// 自動で戻らない場合のプロパティ
		/// </summary>
		public virtual bool BreakOperation
		{
			set
			{
				breakOperation = value;
			}
			get
			{
				return breakOperation;
			}
		}

		/// <summary>
		/// ロジックが入っているか確認するメソッド
		/// </summary>
		/// <returns>
		/// true : 成功
		/// false : 失敗
		/// </returns>
		public virtual bool CheckSetLogic ()
		{
			bool result = true;

			// 登録されたロジック数が０個の場合はエラーにする
			if (doLogicArray.Count == 0)
			{
				SetLastError (800) ;
				result = false;
			}

			return result;
		}


		/// <summary>
		/// コントロールを指定しない場合は何も行わない
		/// </summary>
		/// <returns>
		/// true : 成功
		/// false : 失敗
		/// </returns>
		public virtual bool DoFunction ()
		{
			return true;
		}


		/// <summary>
		/// DLL内で使用した最終エラーコードを参照する
		/// </summary>
		public virtual int LastError
		{
			get
			{
				return lastError;
			}
		}

		/// <summary>
		/// 実行確認時に出るメッセージの識別値をセットする
		/// </summary>
		public virtual int ConfirmingMessageCode
		{
			set
			{
				chkMessageCode = value;
			}
		}

		/// <summary>
		/// 実行時エラーメッセージの識別値をセットする
		/// </summary>
		/// <remarks>
		/// DoLogicメソッドで取得したエラーメッセージコードと
		/// 置換コードテーブルの参照値をマッチングさせ自動でメッセージ
		/// を生成する。
		/// </remarks>
		public virtual int ErrorMessageCode
		{
			set
			{
				// The title code is stored already rebased, whereas the confirming message code is
				// used raw.
				errorTitleCode = GetLastError (value);
			}
		}

		/// <summary>
		/// スウェップするメッセージコードを登録する
		/// </summary>
		/// <remarks>
		/// ロジックが返したエラーコードが orgCode と一致した場合、
		/// newCode のメッセージで置き換えて表示します。
		/// 同じ orgCode を重複して登録することはできません。
		/// </remarks>
		/// <param name="orgCode">変換前のエラーコード</param>
		/// <param name="newCode">変換後のエラーコード</param>
		/// <returns>
		/// true : 成功
		/// false : 失敗
		/// </returns>
		public virtual bool AddSwapMessageCode (int orgCode, int newCode)
		{
			// Duplicate orgCode values are refused with 801, so the first mapping wins.
			if (swapMessageCodeTbl.ContainsKey (orgCode))
			{
				SetLastError (801);
				return false;
			}

			swapMessageCodeTbl.Add (orgCode, newCode);

			return true;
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
			return errorCode + 402653184 + 37355520;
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
