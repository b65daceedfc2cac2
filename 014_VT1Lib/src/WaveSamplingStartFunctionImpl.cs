using System.Collections;
using System.Threading;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// WaveSamplingStartFunctionImpl is a class that has WaveSampling process.
	/// </summary>
	public class WaveSamplingStartFunctionImpl : IFunctionEx, IFunction, IAddLogic, ILastError
	{
		/// <summary>
		/// SetLogicで実行する処理の勧告を行います。
		/// </summary>
		/// <param name="o">設定するオブジェクト</param>
		protected delegate void SetLogic(object o);
		/// <summary>
		/// 操作処理を行う場合に<c>true</c>、そうでない場合<c>false</c>
		/// </summary>
		protected bool			breakOperation = false;
		/// <summary>
		/// 最終エラーコード。正常の場合は<c>0</c>、以外はエラーコード。
		/// </summary>
		protected int			lastError = CommClassLibErrCode.NO_ERROR;
		/// <summary>
		/// IWaveDataManagerオブジェクト
		/// </summary>
		protected IWaveDataManager	dataMan;
		/// <summary>
		/// IWaveViewManagerオブジェクト
		/// </summary>
		protected IWaveViewManager viewMan;
		/// <summary>
		/// WaveSamplingLogicオブジェクト
		/// </summary>
		protected WaveSamplingLogic	waveSamplingLgc;
		/// <summary>
		/// WaveUploadLogicオブジェクト
		/// </summary>
		protected WaveUploadLogic	waveUploadLgc;
		/// <summary>
		/// 停止情報。Cancelを呼び出した場合<c>true</c>。
		/// </summary>
		protected bool isCancel = false;
		/// <summary>
		/// エラーによる終了。・・・Cancelを呼び出さない。
		/// </summary>
		protected bool isSelfErrorStop = false;

		/// <summary>
		/// パーサーから
		/// waveSamplingLgc、waveUploadLgcの設定処理のデリゲート登録用の文字列を絞り込むのに使用する。
		/// </summary>
		protected Hashtable LgcTbl = new Hashtable();

		/// <summary>
		/// エラーメンバ
		/// </summary>
		protected int			mainError = 0;

		/// <summary>
		///  発生エラー部固有エラーコード 
		/// </summary>
		protected int		samplingErrorCode = 0;

		/// <summary>
		///  エラー時コマンド発行エラー時のエラーコード 
		/// </summary>
		protected int		waveStopErrorCode = 0;

		/// <summary>
		/// 操作状態クラス
		/// 此の中の一つの処理を実行し終わったら、処理完了となる
		/// </summary>
		public enum WaveStatus
		{
			/// <summary>
			/// 正常終了
			/// </summary>
			SamplingEnd = 0,
			/// <summary>
			/// 途中で中止したことによる終了
			/// </summary>
			SamplingStop = 1,
			/// <summary>
			/// Uploadをウェイトしている状態
			/// </summary>
			WaitingUpload,
			/// <summary>
			/// Samplingのトリガ待ち状態
			/// </summary>
			WaitingTrigger,
		}

		/// <summary>
		/// スレッド管理 
		/// </summary>
		protected Thread startThread;


		/// <summary>
		/// エラー管理
		/// </summary>
		protected ErrorMessageManager errMesManager =
			ErrorMessageManager.GetErrorMessageManager();


		/// <summary>
		/// WaveSamplingStartFunctionImpl constructor
		/// </summary>
		/// <param name="dataMan">IWaveDataManager instance</param>
		public WaveSamplingStartFunctionImpl(WaveDataManagerImpl dataMan)
		{
			this.dataMan = dataMan;
			// The keys "WaveSamplingLogic" and "WaveUploadLogic" are the only names AddLogic
			// accepts.
			LgcTbl.Add( "WaveSamplingLogic", new SetLogic(SetWaveSampLgc) );
			LgcTbl.Add( "WaveUploadLogic", new SetLogic(SetWaveUploadLgc) );
		}

		/// <summary>
		/// 処理を強制中止する。
		/// </summary>
		public virtual void Cancel()
		{
			// After EndProcess has stopped on an error, a cancel is ignored so that the recorded
			// error and status stay as they are.
			if ( isSelfErrorStop )
			{
				// エラーによる自動停止後は何もしない。
				return;
			}

			// isCancel is set before the logic objects are cancelled so that the worker loop exits
			// at its next check instead of starting an upload.
			isCancel = true;
			waveSamplingLgc.Cancel();

			// Only the first error is kept; an error from sampling takes precedence over one from
			// upload.
			if (lastError == CommClassLibErrCode.NO_ERROR
				&& waveSamplingLgc.LastError != CommClassLibErrCode.NO_ERROR )
			{
				// コマンド送信中にエラーとなり終了した場合
				mainError = waveStopErrorCode;
				lastError = waveSamplingLgc.LastError;
			}
			waveUploadLgc.Cancel();
			if (lastError == CommClassLibErrCode.NO_ERROR
				&& waveUploadLgc.LastError != CommClassLibErrCode.NO_ERROR )
			{
				// コマンド送信中にエラーとなり終了した場合
				mainError = waveStopErrorCode;
				lastError = waveUploadLgc.LastError;
			}

			//更新処理
			dataMan.SetStatus( (int)WaveStatus.SamplingStop );
			// The UI thread pumps messages while it waits, because the worker calls view updates
			// that may need the UI thread; a null startThread throws here if DoFunction was never
			// called.
			while ( startThread.IsAlive )
			{
				// スレッドが終了されるまで待つ
				Application.DoEvents();
			}
		}

		/// <summary>
		/// エラーによる停止時に呼び出される。
		/// </summary>
		/// <param name="code">停止要因コード</param>
		public virtual void ErrorStop( int code )
		{
		}

		/// <summary>
		/// ライブラリ利用者（プログラム製作者）が登録する
		/// waveSamplingLgc,waveUploadLgcに登録するDelegateを登録するクラスを登録する
		/// </summary>
		/// <param name="key">登録するDelegate名</param>
		/// <param name="o">登録するオブジェクト</param>
		/// <returns>成功したとき<c>true</c></returns>
		public virtual bool AddLogic( string key, object o )
		{
			if ( o == null )
			{
				SetLastError( 800 );
				return false;
			}
			((SetLogic)LgcTbl[key])( o );
			return true;
		}

		/// <summary>
		/// 処理を中止するかを設定する,又はその値を取得する
		/// BreakOperationをtrueまたはfalseを代入したあと、設定する
		/// BreakOperationを参照すると、中断操作の設定状態を取得できる。
		/// </summary>
		public virtual bool BreakOperation
		{
			get{return breakOperation;}
			set{breakOperation = value;}
		}

		/// <summary>
		/// ライブラリ利用者（プログラム製作者）が登録する
		/// waveSamplingLgc,waveUploadLgcが設定されているかを確認する。
		/// </summary>
		/// <returns>未設定の場合:<c>false</c>			<br></br>
		/// それ以外は<c>true</c>
		/// </returns>
		public virtual bool CheckSetLogic()
		{
			bool ret = true;
			// Both logic objects must be registered before DoFunction; OnDoFunction does not check
			// them.
			if (waveSamplingLgc == null || waveUploadLgc == null)
			{
				SetLastError( 800 );
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// Execute uploading function and return the status.
		/// サンプリングスレッドを開始する
		/// </summary>
		/// <returns>
		/// 常に<c>true</c>
		/// </returns>
		public virtual bool DoFunction()
		{
			bool ret = true;

			// スレッドを生成し、開始する
			startThread = new Thread( new ThreadStart(OnDoFunction) );
			startThread.Name = "WaveSamplingStart";
			startThread.IsBackground = true;
			startThread.Start();
			// This busy-waits until the thread is running, or has already stopped, so that Cancel
			// sees IsAlive correctly.
			while ( !startThread.IsAlive )
			{
				if ( (startThread.ThreadState & System.Threading.ThreadState.Stopped) != 0 )
				{
					break;
				}
			}

			return ret;
		}

		/// <summary>
		/// 最終エラーコードを取得する。
		/// </summary>
		/// <returns>0：無エラー
		/// 0以外：エラーコード</returns>
		public virtual int LastError
		{
			get{return lastError;}
		}

		/// <summary>
		/// サンプリングを実行するスレッディングの割り込み操作
		/// </summary>
		///<seealso cref="Thread"/>
		public virtual void OnDoFunction()
		{
			bool bOnce = false;
			// mainError is reset to the sampling code for each run; Cancel may switch it to the
			// stop code.
			mainError = samplingErrorCode;	
			lastError = CommClassLibErrCode.NO_ERROR;
			isCancel = false;
			isSelfErrorStop = false;
			
			// アップロードのリクエストのキーを事前生成しておく
			waveUploadLgc.CreateWaveUploadCommandItemList();

			// ビューマネージャを取得する
			viewMan = (IWaveViewManager)((DataManagerBaseImpl)dataMan).ViewManager;
			// The loop repeats sampling, upload and data storage until it is cancelled, fails, or
			// runs once in single mode.
			while(!isCancel && !bOnce)
			{
				// サンプリング開始
				//実行中はボタンを書き換える。
				UpdateStatus( (int)WaveStatus.WaitingTrigger );
				if(!waveSamplingLgc.Sampling())
				{
					lastError = waveSamplingLgc.LastError;
					break;
				}
				// A cancel can end Sampling without error; this check stops the upload from
				// starting after a cancel.
				if( isCancel ) break;
			
				//実行中はボタンを書き換える。
				UpdateStatus( (int)WaveStatus.WaitingUpload );
				//アップロード開始
				if(!waveUploadLgc.Upload())
				{
					lastError = waveUploadLgc.LastError;
					break;
				}
				if( isCancel ) break;

				//取得したデータを登録
				Hashtable waveData = waveUploadLgc.GetWaveDatas();
					// waveData==nullは中断エラーの時に返る
				if (waveData == null)
				{
					break;
				}


				IDictionaryEnumerator enu = waveData.GetEnumerator();
				while ( enu.MoveNext() )
				{
					string tempKey = (string)enu.Key;
					int[] intData = (int[])enu.Value;
					// A storage failure stops storing the remaining channels, but the outer loop
					// still continues unless another condition ends it.
					if ( !dataMan.SetSamplingData ( tempKey, intData ) )
					{
						lastError = ((DataManagerBaseImpl)dataMan).LastError;
						break;
					}
				}

				//実行終了後はボタンを書き換える。
				UpdateStatus( (int)WaveStatus.SamplingEnd );
				//シングルモードの場合は1回でループを抜ける
				if (dataMan.IsSingleMode)
				{
					bOnce = true;
				}
			}

			//目盛り重畳でビュー操作を行うため、EndSamplingを呼ぶ
			EndProcess();
			
		}

		/// <summary>
		/// エラーをチェックして状態を更新し、処理を終了する
		/// </summary>
		/// <returns>
		/// 常に<c>true</c>
		/// </returns>
		protected virtual bool EndProcess()
		{
			// エラーならば
			if ( lastError != CommClassLibErrCode.NO_ERROR )
			{
				// An error takes precedence over a cancel; isSelfErrorStop makes a later Cancel do
				// nothing.
				UpdateStatus( (int)WaveStatus.SamplingStop );
				isSelfErrorStop = true;
				viewMan.ErrorSampling();
			}
			else if(isCancel)
			{
				UpdateStatus( (int)WaveStatus.SamplingStop );
			}
			// エラーじゃなければ正常終了
			else
			{
				UpdateStatus( (int)WaveStatus.SamplingEnd );
			}
			// EndSampling is called on every exit path, whether the run ended by error, cancel or
			// success.
			viewMan.EndSampling();

			return true;
		}

		/// <summary>更新処理</summary>
		/// <param name="status">状態</param>
		protected virtual void UpdateStatus( int status )
		{
			dataMan.SetStatus( status );

			// A view update failure overwrites lastError, so the loop's next Sampling error check
			// can be masked or a success can become an error.
			if( !viewMan.UpdateView() )
			{
				lastError = viewMan.LastError;
			}
		}

		/// <summary>
		/// 発生エラー部固有のエラーコードを設定する。
		/// </summary>
		public virtual int SamplingErrorCode
		{
			set { this.samplingErrorCode = value; }
		}

		/// <summary>
		/// エラー時コマンド発行処理エラー時のエラーコードを設定する。
		/// </summary>
		public virtual int WaveStopErrorCode
		{
			set { this.waveStopErrorCode = value; }
		}

		/// <summary>
		/// waveSamplingLgcにキャストして登録する
		/// </summary>
		/// <param name="o">object型</param>
		protected virtual void SetWaveSampLgc (object o)
		{
			waveSamplingLgc = (WaveSamplingLogic)o;
		}

		/// <summary>
		/// waveUploadLgcにキャストして登録する
		/// </summary>
		/// <param name="o">object型</param>
		protected virtual void SetWaveUploadLgc (object o)
		{
			waveUploadLgc = (WaveUploadLogic)o;
		}
		
		/// <summary>
		///  ドキュメントエラーコードからライブラリの最終エラーへ変換します。
		/// </summary>
		///  <param name="errorCode"> ドキュメントのエラーコード </param>
		///  <returns> ライブラリの最終エラー情報 </returns>
		private int GetLastError( int errorCode )
		{
			return errorCode + (int)ErrorMessageManager.ID.CmdList + (int)ErrorMessageManager.AccessPoint.WaveSamplingStartFunction;
		}

		/// <summary>
		///  ドキュメントエラーコードからライブラリの最終エラーへ変換して格納する。
		/// </summary>
		///  <param name="errorCode">ドキュメントのエラーコード</param>
		private void SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode );
		}
	}
}
