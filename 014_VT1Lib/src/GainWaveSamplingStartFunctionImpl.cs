/*
 * Runs wave sampling on a background thread. DoFunction starts OnDoFunction, which builds the
 * upload command list and then repeats a cycle until cancel, error or single mode. Each cycle
 * waits for the trigger while sampling, uploads, copies each group's int array into the data
 * manager, and sets the status. Each status change also redraws the view. EndProcess sets the
 * final status, shows any error and calls EndSampling. Cancel, called from another thread, sets
 * isCancel, cancels both logics and waits for the worker. The two threads share isCancel,
 * lastError and isSelfErrorStop.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /**
     * <summary>サンプリング開始機能を実装するクラス。</summary>
     * <history>Rev0.1 2009/4/16</history>
     */
    public class GainWaveSamplingStartFunctionImpl : IFunctionEx
    {
    #region クラス定数
        /// <summary>
        /// Signature of the two setters stored in LgcTbl.
        /// </summary>
        private delegate void SetLogic(object o);
        /// <summary>波形処理状態</summary>
        public enum WaveStatus
        {
            /// <summary>
            /// Passed as int to the data manager's SetStatus.
            /// </summary>
            SamplingEnd = 0,        // サンプリング終了
            SamplingStop = 1,       // サンプリング中断
            WaitingUpload = 2,      // アップロード待ち
            WaitingTrigger = 3      // トリガ条件待ち
        }

    #endregion
    #region メンバ

        /// <summary>中断判断フラグ</summary>
        private Boolean breakOperation;

        /// <summary>エラーコード</summary>
        private int lastError;

        /// <summary>
        /// Supplies the view manager and the single-mode flag, receives the sampled data and
        /// status, and is given by the parser.
        /// </summary>
        private GainTuningDataManagerImpl dataMan;

        /// <summary>ビューマネージャ</summary>
        private IWaveViewManager viewMan;

        /// <summary>波形サンプリング処理ロジック</summary>
        private WaveSamplingLogic waveSamplingLgc;

        /// <summary>波形アップロード処理ロジック</summary>
        private WaveUploadLogic waveUploadLgc;

        /// <summary>サンプリング処理中断操作判断フラグ</summary>
        private bool isCancel;

        /// <summary>機能エラー停止処理実行フラグ</summary>
        private bool isSelfErrorStop;

        /// <summary>機能エラー停止発行エラーコード格納</summary>
        private int mainError;

        /// <summary>サンプリングエラー時発行エラー</summary>
        private int samplingErrorCode;

        /// <summary>機能エラー時発行エラー</summary>
        private int waveStopErrorCode;
 
        /// <summary>サンプリング処理を実行する別スレッド</summary>
        private Thread startThread;

        /// <summary>エラーメッセージマネージャ</summary>
        private ErrorMessageManager errMesManager
            = ErrorMessageManager.GetErrorMessageManager();

        /// <summary>
        /// Holds only the keys WaveSamplingLogic and WaveUploadLogic.
        /// </summary>
        private Hashtable LgcTbl = new Hashtable();

    #endregion

    #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataMan">波形データマネージャ</param>
        public GainWaveSamplingStartFunctionImpl(GainTuningDataManagerImpl dataMan)
        {
            // The manager must be non-null, because OnDoFunction reads its ViewManager.
            this.dataMan = dataMan;


            // These keys must match the keyname values in the XML.
            LgcTbl.Add("WaveSamplingLogic", new SetLogic(SetWaveSampLgc));
            LgcTbl.Add("WaveUploadLogic", new SetLogic(SetWaveUploadLgc));
        }
    #endregion

    #region 外部メソッド

        /// <summary>
        /// 中断処理
        /// </summary>
        public void Cancel()
        {
            // 機能エラーによる停止処理後は処理を行わない。
            if (this.isSelfErrorStop) return;

            // Set before the logics are cancelled, so the worker exits after Sampling returns
            // rather than going on to upload.
            this.isCancel = true;

            // サンプリング中断処理
            waveSamplingLgc.Cancel();
            // A cancel error is recorded only when no error is stored yet, so the first error is
            // the one kept.
            if (this.lastError == 0 && waveSamplingLgc.LastError != 0)
            {
                // mainError records which headline code applies to this stop.
                mainError = waveStopErrorCode;									// 中断エラー
                lastError = waveSamplingLgc.LastError;
            }

            // アップロード中断処理
            waveUploadLgc.Cancel();
            // Same first-error-wins rule for the upload cancel.
            if (this.lastError == 0 && waveUploadLgc.LastError != 0)
            {
                mainError = waveStopErrorCode;									// 中断エラー
                lastError = waveUploadLgc.LastError;
            }

            // 中断時は処理待ち
            this.dataMan.SetStatus((int)WaveStatus.SamplingStop);

            // Waits while keeping the calling thread's message queue running until the worker
            // ends. DoFunction must have run first, since startThread is used here.
            while (this.startThread.IsAlive)
            {
                Application.DoEvents();
            }
        }

        /// <summary>
        /// サンプリング中断処理
        /// </summary>
        public void ErrorStop(int code)
        {
            return;
        }

        /// <summary>
        /// ロジック登録処理
        /// </summary>
        /// <param name="key">ロジックのキー名</param>
        /// <param name="o">ロジック</param>
        public bool AddLogic(string key, object o)
        {
            // Only null is checked; the key must be one of the two in LgcTbl.
            if (o == null)
            {
                SetLastError(800);
                return false;
            }

            ((SetLogic)this.LgcTbl[key])(o);

            return true;
        }

        /// <summary>
        /// 中断操作判定フラグプロパティ
        /// </summary>
        /// <value>ture:中断実施 / false:中断停止</value>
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

        /// <summary>
        /// ロジック設定チェック処理
        /// </summary>
        /// <returns>チェック結果(ture:OK / false:NG)</returns>
        public bool CheckSetLogic()
        {
            bool result = true;

            // Both logics are required, because OnDoFunction and Cancel call them without null
            // checks.
            if (this.waveSamplingLgc == null
                || this.waveUploadLgc == null)
            {
                SetLastError(800);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// サンプリング開始処理
        /// </summary>
        /// <returns>成功 / 失敗</returns>
        public bool DoFunction()
        {
            // Always true: failures surface later through EndProcess's dialog and LastError.
            bool result = true;
            this.startThread = new Thread(this.OnDoFunction);
            this.startThread.Name = "WaveSamplingStart";
            // A background thread does not keep the process alive on exit.
            this.startThread.IsBackground = true;
            this.startThread.Start();

            // ステータスを確実に「サンプリング中」にしてから抜ける 
            while (!this.startThread.IsAlive)
            {
                // Spins until the worker is alive. It also breaks if the worker already stopped,
                // so the wait cannot hang after a very short run.
                if ((this.startThread.ThreadState & System.Threading.ThreadState.Stopped) > 0)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// エラーコードプロパティ
        /// </summary>
        /// <value>エラーコード</value>
        public int LastError
        {
            get
            {
                return this.lastError;
            }
        }

        /// <summary>
        /// サンプリングとアップロードを繰り返し実行する（別スレッドで動作）。
        /// </summary>
        public void OnDoFunction()
        {
            bool loopStopFlg = false;

            // Resets the per-run state, so flags and errors from a previous run do not carry over.
            mainError = samplingErrorCode;            // メインエラー
            lastError = 0;
            this.isCancel = false;
            this.isSelfErrorStop = false;

            // GRAFキャプチャータグ作成
            this.waveUploadLgc.CreateWaveUploadCommandItemList();


            // ビューマネージャをキャストする。
            this.viewMan = (IWaveViewManager)this.dataMan.ViewManager;

            // サンプリングとアップロードをうまく制御する。
            while (!this.isCancel && !loopStopFlg)
            {
                // A view failure stored by UpdateStatus does not stop the loop; EndProcess reports
                // it.
                this.UpdateStatus((int)WaveStatus.WaitingTrigger);

                Debug.WriteLine("Sampling Start");

                // 波形サンプリング処理実行
                if (waveSamplingLgc.Sampling() == false)
                {
                    // A sampling failure ends the loop with the logic's code.
                    lastError = waveSamplingLgc.LastError;
                    break;
                }
                // A cancel during Sampling exits before any upload.
                if (this.isCancel)
                {
                    break;
                }

                Debug.WriteLine("Sampling End");

                this.UpdateStatus((int)WaveStatus.WaitingUpload);

                // 波形アップロード処理実行
                if (waveUploadLgc.Upload() == false)
                {
                    // An upload failure ends the loop with the logic's code.
                    lastError = waveUploadLgc.LastError;
                    break;
                }

            // Results are applied only if no cancel arrived during the upload.
            if (!isCancel)
            {
                // アップロードデータ（Hashtable）を取得する。
                Hashtable dat = waveUploadLgc.GetWaveDatas();
                // Null data leaves the loop without setting an error, so EndProcess treats the run
                // as a normal end or a cancel.
                if (dat == null)
                {
                    break;
                }

                // ハッシュテーブルの内容を見て、反映する。
                IDictionaryEnumerator enumHash = dat.GetEnumerator();
                // Each entry maps a group id string to its int[] samples. The break below leaves
                // only this enumeration; the status update and single-mode check still run.
                while (enumHash.MoveNext())
                {
                    string gid = (string)enumHash.Key;
                    int[] datAry = (int[])enumHash.Value;
                    if (dataMan.SetSamplingData(gid, datAry) == false)
                    {
                        this.lastError = this.dataMan.LastError;
                        break;
                    }
                }

                this.UpdateStatus((int)WaveStatus.SamplingEnd);

                Debug.WriteLine("Sampling End Upload");

                // Single mode does one cycle; otherwise cycles repeat until cancel or error.
                if (this.dataMan.IsSingleMode)
                {
                    loopStopFlg = true;					// シングルモードはループ抜ける
                }
            }
            }	// while(!cancel && !loopend)

            // Runs on the worker thread for every way out of the loop.
            this.EndProcess();
        }

        /**
         * <summary>終了処理</summary>
         * <return>成功 / 失敗</return>
         */
        private bool EndProcess()
        {
            // An error takes priority over a cancel. isSelfErrorStop makes any later Cancel return
            // at once.
            if (lastError != 0)
            {
                // プログレッシブ表示に何かしらのエラーが発生した時
                // 波形表示エリア（黒い四角）を描画する。

                this.UpdateStatus((int)WaveStatus.SamplingStop);

                this.isSelfErrorStop = true;

                // Draws the view's error state before the error dialog is shown.
                this.viewMan.ErrorSampling();

                // Shows headline code 5729 (offset) together with the detail code.
                errMesManager.SetError(GetLastError(5729), lastError, MessageBoxButtons.OK);
            }
            else if (this.isCancel)
            {
                // 中断ボタンが押下された場合

                this.UpdateStatus((int)WaveStatus.SamplingStop);
            }
            else
            {
                // 正常には波形取得できた。

                this.UpdateStatus((int)WaveStatus.SamplingEnd);
            }

			// サンプリング終了処理（ボタンのロック解除などを行うため）
			this.viewMan.EndSampling();

			// Always true; OnDoFunction ignores the result.
			return true;
        }

        /// <summary>
        /// サンプリング状態を更新する。
        /// </summary>
        private void UpdateStatus(int status)
        {
            // The status is stored first and the view is then redrawn from it. A redraw failure
            // overwrites lastError, so the view manager must implement ILastError.
            this.dataMan.SetStatus(status);
            if (!this.viewMan.UpdateView())
            {
                this.lastError = ((ILastError)this.viewMan).LastError;
            }
        }

        /// <summary>
        /// サンプリング処理中断エラーコードを設定します。
        /// </summary>
        /// <value>エラーコード</value>
        public int SamplingErrorCode
        {
            set
            {
                // Becomes mainError at the start of each run.
                this.samplingErrorCode = value;
            }
        }

        /// <summary>
        /// 機能エラー幹事を設定します。（機能エラー停止）
        /// </summary>
        /// <value>エラーコード</value>
        public int WaveStopErrorCode
        {
            set
            {
                // Becomes mainError when a cancel records an error.
                this.waveStopErrorCode = value;
            }
        }

        private void SetWaveSampLgc(Object o)
        {
            // A wrong logic type throws InvalidCastException when AddLogic calls this setter.
            this.waveSamplingLgc = (WaveSamplingLogic)o;
        }

        private void SetWaveUploadLgc(Object o)
        {
            this.waveUploadLgc = (WaveUploadLogic)o;
        }

        private int GetLastError(int errorCode)
        {
            // For example, 5729 becomes 5729 + 402653184 + 38338560 = 440997473.
            return errorCode + 402653184 + 38338560;
        }

        /// <summary>
        /// エラーコードを設定します。
        /// </summary>
        /// <param name="errorCode">セットしたいエラーコード</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    #endregion

    }
}
