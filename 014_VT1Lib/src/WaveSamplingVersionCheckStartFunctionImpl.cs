/*
 * Finishes a version-check sampling run: EndProcess sets the sequence status from lastError and
 * isCancel, then always calls viewMan.EndSampling. On an error it takes the low 16 bits of the
 * sampling logic's error, looks them up in swapMessageCodeTbl (filled through AddSwapMessageCode),
 * and shows the mapped code through errMesManager.
 */
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// VT1バージョンチェック機能（プロトコルV2付加仕様バージョン02）:サンプリング開始用クラス。
	/// </summary>
	public class WaveSamplingVersionCheckStartFunctionImpl : WaveSamplingStartFunctionImpl, ISwapMessageCode
	{
		/// <summary>
		/// 各サンプリング開始因子ハンドラのエラーコードとサンプリング処理で発生したエラーコードのマップテーブル。
		/// </summary>
		protected Hashtable swapMessageCodeTbl = new Hashtable ();

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="dataMan">波形データマネージャ</param>
		public WaveSamplingVersionCheckStartFunctionImpl (WaveDataManagerImpl dataMan) : base (dataMan)
		{
		}

		/// <summary>
		/// サンプリングの終了処理を行います。
		/// </summary>
		/// <returns>処理結果</returns>
		protected override bool EndProcess ()
		{
			// An error takes priority over a cancel; both end in TripStop, but only the error path
			// stops cyclic communication and shows the error screen.
			if (this.lastError != 0)
			{
				//シーケンスステータスをエラー停止状態に更新。
				this.UpdateStatus (ViewStatusValue.TripStop);
				//周期通信を停止する。
				this.isSelfErrorStop = true;
				//サンプリング異常時の画面処理
				this.viewMan.ErrorSampling ();

				//エラーコードを取得。
				int errCode = this.waveSamplingLgc.LastError & 0xFFFF;
				// Example: a logic error of 0x12340007 masks to 7; a message is shown and
				// lastError cleared only if 7 was registered, otherwise lastError stays nonzero.
				if(this.swapMessageCodeTbl.ContainsKey (errCode))
				{
					//表示処理
					this.SetLastError((int)this.swapMessageCodeTbl [errCode]);
					// lastError now holds the mapped code plus this class's offset and is passed
					// as the detail code.
					this.errMesManager.SetError(this.GetLastError(VT1ErrorCode.WaveSamplingFail), this.lastError, MessageBoxButtons.OK);
					this.lastError = 0;
				}
			}
			else if (this.isCancel)
			{
				//シーケンスステータスをトリップ停止状態に更新。
				this.UpdateStatus (ViewStatusValue.TripStop);
			}
			else
			{
				//シーケンスステータスを対象なし状態に更新。
				this.UpdateStatus (ViewStatusValue.NoState);
			}
			//サンプリングの終了処理の呼び出し。
			this.viewMan.EndSampling ();

			return true;
		}

		#region ISwapMessageCodeメンバ

		/// <summary>
		/// 元コードと交換後のエラーコードのハッシュテーブルへ交換先のエラーコードを追加する。
		/// </summary>
		/// <param name="orgCode">エラーコード。キー。</param>
		/// <param name="newCode">交換後のエラーコード。バリュー。</param>
		/// <returns>処理結果</returns>
		public bool AddSwapMessageCode (int orgCode, int newCode)
		{
			//既に、同一キーでテーブルに登録されている交換の情報が存在するかチェック。
			if (this.swapMessageCodeTbl.ContainsKey (orgCode))
			{
				// A duplicate key is rejected, not overwritten, so the first mapping for a code
				// wins.
				this.SetLastError (VT1ErrorCode.DupSwapCodeData);
				return false;
			}

			//登録。
			this.swapMessageCodeTbl.Add (orgCode, newCode);
			return true;
		}
		#endregion
		#region privateメソッド

		/// <summary>
		/// エラーコードから、出力エラーコードを求める。
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/// <returns>出力エラーコード</returns>
		private int GetLastError(int errorCode)
		{
			// Example: errorCode 1 gives 469106689.
			return (errorCode + 402653184 + 66453504);
		}
		
		/// <summary>
		/// エラーコードから、出力エラーコードを生成して、内部エラーコードに設定する。
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{
			this.lastError = this.GetLastError(errorCode);
		}
		#endregion
	}
}
