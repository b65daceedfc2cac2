using System;
using System.Collections.Generic;

namespace VT1Lib
{
	/// <summary>
	/// テーブルで送信バッファを複数バッファ持つCmdDataManager2クラス
	/// </summary>
	public class CmdDataManager2WithSelectableBufferImpl : CmdDataManager2Impl
	{
		/// <summary>
		/// 選択可能なバッファの定義
		/// </summary>
		protected Dictionary<int, Dictionary<int, int>> selectableBuffer =
			new Dictionary<int, Dictionary<int, int>>();
		/// <summary>
		/// 現在のバッファ
		/// </summary>
		protected Dictionary<int, int> currentBuffer;

		/// <summary>
		/// バッファが初期状態のときのレングス
		/// </summary>
		protected int initBufferSize;
		/// <summary>
		/// 各バッファに登録される初期値
		/// </summary>
		protected int initBuffVal;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="initBufferSize"></param>
		/// <param name="initBuffVal"></param>
		public CmdDataManager2WithSelectableBufferImpl(MEXE02CommonLib.IDocument doc, int initBufferSize, int initBuffVal)
			: base(doc)
		{
			this.initBufferSize = initBufferSize;
			this.initBuffVal = initBuffVal;

			// 初期バッファを書き込み
			InitializeCurrentBuffer(initBufferSize, initBuffVal);
		}

		/// <summary>
		/// 現在バッファの初期化
		/// </summary>
		/// <param name="initBufferSize"></param>
		/// <param name="initBuffVal"></param>
		protected void InitializeCurrentBuffer(int initBufferSize, int initBuffVal)
		{
			// The buffer is rebuilt with keys 0 to initBufferSize-1, all holding initBuffVal. For
			// example, size 3 and value 0 give {0:0, 1:0, 2:0}. A size of zero or less leaves it
			// empty.
			currentBuffer = new Dictionary<int, int>();
			for (int i = 0; i < initBufferSize; i++)
			{
				currentBuffer.Add(i, initBuffVal);
			}
		}

		/// <summary>
		/// テーブルの値の設定
		/// </summary>
		/// <param name="index"></param>
		/// <param name="number"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public bool SetTableValue(int index, int number, int value)
		{
			Dictionary<int, int> table;
			//テーブル存在確認
			if (selectableBuffer.ContainsKey(index))
			{
				table = selectableBuffer[index];
			}
			else
			{
				// テーブルの新規生成
				table = new Dictionary<int, int>();
				selectableBuffer.Add(index, table);
			}
			// A value already set for the same number is replaced; the last one written is kept.
			if (table.ContainsKey(number))
			{
				table.Remove(number);
			}
			table.Add(number, value);
			return true;
		}
		/// <summary>
		/// バッファのポインタを指定する
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public bool SetCurrentBuffer(int index)
		{
			//バッファの存在チェック
			if (!selectableBuffer.ContainsKey(index))
			{
				// An unknown index leaves the current buffer unchanged and sets code 128.
				SetLastError(128);
				return false;
			}
			// currentBuffer then refers to the stored table itself, so later SetTableValue calls
			// on that index show through it.
			currentBuffer = selectableBuffer[index];
			return true;
		}

		/// <summary>
		/// 現在のバッファの値の取得
		/// </summary>
		/// <param name="number"></param>
		/// <returns></returns>
		public int GetBufferIntValue(int number)
		{
			//返却値
			int result = -1;
			//値の保管先
			int value;
			//保持値確認
			if (!currentBuffer.TryGetValue(number, out value))
			{
				SetLastError(128);
				return result;
			}
			try
			{
				result = value;
			}
			catch(InvalidCastException)
			{
				SetLastError(2562);
			}
			return result;
		}

		/// <summary>
		/// エラーコードをセットする
		/// </summary>
		/// <param name="errorCode"></param>
		/// <returns></returns>
		private int GetLastError(int errorCode)
		{
			// Offset specific to this class; see the matching offset in its parser.
			return (errorCode + 402653184 + 53477376);
		}

		/// <summary>
		/// エラーコードをセットする
		/// </summary>
		/// <param name="errorCode"></param>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
