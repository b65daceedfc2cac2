using System;
using System.Collections;
using MEXE02CommonLib;
namespace VT1Lib
{
	/// <summary>
	/// 階調数/ビット計算と結果使用ロジッククラス
	/// </summary>
	public class CalcResultUsedLogic : DoLogicBase,IDocumentSetter,ISwapMessageCode
	{
		#region フィールド
		/// <summary>
		/// ドキュメントクラス
		/// </summary>
		IDocument doc;

		/// <summary>
		/// 小数点桁数読込ロジック
		/// </summary>
		protected DecimalPlacesMultiLogic2 decimalPlacesLogic;

		/// <summary>
		/// 入替え用データ格納ハッシュテーブル
		/// </summary>
		Hashtable swapdataTable;

		/// <summary>
		/// 入替え用データリスト格納ハッシュテーブル
		/// </summary>
		Hashtable swapdataList = new Hashtable();

		/// <summary>
		/// エラーメッセージコード入替え用コードテーブル
		/// </summary>
		protected Hashtable swapMessageCodeTbl = new Hashtable();
		/// <summary>
		/// コマンドデータクラス1
		/// </summary>
		ICommandData cmd1;
		/// <summary>
		/// コマンドデータクラス2
		/// </summary>
		ICommandData cmd2;

		/// <summary>
		/// コマンドデータ取得キー1
		/// </summary>
		string cmdKey1;
		/// <summary>
		/// コマンドデータ取得キー2
		/// </summary>
		string cmdKey2;

		#endregion
		
		#region メソッド
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="cmdKey1">コマンドキー1</param>
		/// <param name="cmdKey2">コマンドキー2</param>
		public CalcResultUsedLogic(string cmdKey1,string cmdKey2)
		{
			this.cmdKey1 = cmdKey1;
			this.cmdKey2 = cmdKey2;
		}

		/// <summary>
		/// ロジッククラスを追加する
		/// </summary>
		/// <param name="key">取得キー</param>
		/// <param name="o">追加クラス</param>
		/// <returns><c>true</c>:成功、<c>false</c>:失敗</returns>
		public override bool AddLogic(string key, object o)
		{
			bool ret = false;	// 返却値

			// 小数点桁数読込ロジックか？
			if (o is DecimalPlacesMultiLogic2)
			{
				decimalPlacesLogic = (DecimalPlacesMultiLogic2)o;
				ret = true;
			}
			else
			{
				// Only a DecimalPlacesMultiLogic2 is accepted; any other object is rejected with
				// an error.
				SetLastError(800);
			}

			return ret;
		}

		/// <summary>
		/// ロジッククラスのチェック
		/// </summary>
		/// <returns><c>true</c>:成功、<c>false</c>:失敗</returns>
		public override bool CheckSetLogic()
		{
			bool ret = true;
			// 小数点桁数読込ロジックか？
			if (decimalPlacesLogic == null)
			{
				// DoLogic dereferences decimalPlacesLogic, so this check has to pass before
				// DoLogic runs.
				SetLastError(805);
				ret = false;
			}

			return ret;
		}

		#region IDocumentSetterメンバ

		/// <summary>
		/// ドキュメントクラスのセットを行う
		/// </summary>
		/// <param name="doc">ドキュメントクラス</param>
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
		}
		#endregion

		#region xmlタグ設定用メソッド

		/// <summary>
		/// メッセージ入替え用コードの設定
		/// </summary>
		public bool AddSwapMessageCode(int orgCode, int newCode)
		{
			// 設定要素登録済み？
			if (swapMessageCodeTbl.ContainsKey(orgCode))
			{
				// 登録済み例外エラー
				SetLastError(801);
				return false;
			}

			swapMessageCodeTbl.Add(orgCode, newCode);
			return true;
		}

		/// <summary>
		/// 入替えデータリスト追加
		/// </summary>
		/// <param name="listName">リスト名</param>
		public bool AddSwapList(string listName)
		{
			if (swapdataList.ContainsKey(listName))
			{
				SetLastError(302);
				return false;
			}

			// Each new list becomes the target of the AddSwapData calls that follow. Swap entries
			// therefore belong to the list added most recently before them.
			swapdataTable = new Hashtable();
			swapdataList.Add(listName, swapdataTable);
			return true;
		}

		/// <summary>
		/// 入替えデータ追加
		/// </summary>
		/// <param name="srcvalue">元の値</param>
		/// <param name="newvalue">入替え後の値</param>
		public bool AddSwapData(int srcvalue, int newvalue)
		{
			// This writes into the list added most recently. A duplicate source value within that
			// list is rejected, and the first mapping is kept.
			if (swapdataTable.ContainsKey(srcvalue))
			{
				SetLastError(302);
				return false;
			}

			swapdataTable.Add(srcvalue, newvalue);
			return true;
		}

		#endregion

		#region IDoLogicメンバ

		/// <summary>
		/// 処理を行う
		/// </summary>
		public override bool DoLogic()
		{
			int res_x;
			int res_y;
			int offset;

			// Both command data objects are fetched once and then cached for later calls.
			if (cmd1 == null || cmd2 == null)
			{
				// プロトコルデータクラスを取得
				IProtocolManager pMan = (IProtocolManager)doc.GetProperty("ProtocolManager");

				// データクラスを取得
				cmd1 = pMan.GetCommandData(cmdKey1);
				cmd2 = pMan.GetCommandData(cmdKey2);
				// If either key is unknown, nothing is cached, so the lookup is retried on the
				// next call.
				if (cmd1 == null || cmd2 == null)
				{
					SetLastError(5745);
					return false;
				}
			}

			// データを取得
			res_x = cmd1.ResData;

			// 入替えが必要なデータか？
			Hashtable tbl = (Hashtable)swapdataList[cmdKey1];
			// Lists are looked up by command key, so only a list named exactly cmdKey1 swaps
			// res_x. Values with no entry pass through unchanged.
			if (tbl != null)
			{
				// 入替え
				if (tbl.ContainsKey(res_x))
				{
					res_x = (int)tbl[res_x];
				}
			}

			// データを取得
			res_y = cmd2.ResData;

			// 入替えが必要なデータか？
			tbl = (Hashtable)swapdataList[cmdKey2];
			if (tbl != null)
			{
				// 入替え
				if (tbl.ContainsKey(res_y))
				{
					res_y = (int)tbl[res_y];
				}
			}

			// The offset is 4 * 2^x * 2^y. For example, x = 1 and y = 2 gives 4 * 2 * 4 = 32.
			offset = (int)(4 * Math.Pow(2, res_x) * Math.Pow(2, res_y));
			// Length must be set before ReadDecimalPlaces, which runs next.
			decimalPlacesLogic.Length = offset;

			if (!decimalPlacesLogic.ReadDecimalPlaces())
			{
				// エラー内容を設定
				lastError = decimalPlacesLogic.LastError;

				// リソース入替が必要ならば入替える
				if (swapMessageCodeTbl.ContainsKey(lastError & 0xFFFF))
				{
					lastError = GetLastError((int)swapMessageCodeTbl[(lastError & 0xFFFF)]);
				}

				return false;
			}

			return true;
		}
		#endregion


		#region エラーデータ操作メソッド

		/// <summary>
		/// エラー番号をlastErrorにセットされる値に変換し返します。
		/// </summary>
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 19267584;
		}

		/// <summary>
		/// エラーコード番号を設定します。
		/// </summary>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		#endregion

		#endregion

	}
}
