/*
 * Uploads a sampled waveform from the device as four channels, IoA, IoB, VariableA and VariableB,
 * each an int array of samplingCycle entries. AddCycleCount must register, for every key, how many
 * samples one command covers before CreateWaveUploadCommandItemList splits the cycle into per-key
 * command lists. Upload then sends the four lists in turn with protMan.WriteMulti and blocks on
 * manualEvent. The save handlers decode each response into the arrays and count it in
 * waveUploadStatus, and OnUploadResponse releases the wait on an error or once all four keys are
 * complete. Cancel, from another thread, can release the wait early.
 */
using System;
using System.Collections;
using System.Threading;
using MEXE02CommonLib;
using VT1Lib;
using VTCommonLib;
using System.Windows.Forms;

namespace VT1Lib
{
	/// <summary>
	/// VT1_V2波形アップロードロジック
	/// </summary>
	public class WaveUploadLogic : IWaveLogic, ILastError
	{
		#region メンバ定義
		//波形選択情報のキー
		protected const string IOA = "IoA";
		/// <summary>
		/// These strings are the keys of waveDataTable, waveUploadCommandTable and cycleCountTable,
		/// and are also passed to protMan as command keys for GetCommandData and WriteMulti.
		/// </summary>
		protected const string IOB = "IoB";
		protected const string VARIABLEA = "VariableA";
		protected const string VARIABLEB = "VariableB";
		/// <summary>
		/// マルチ処理の状況
		/// </summary>
		protected WaveUploadStatus waveUploadStatus;
		/// <summary>
		/// コマンドのサンプリングサイクルごとの分割数のコレクション
		/// </summary>
		protected Hashtable cycleCountTable;
		/// <summary>
		///サンプリングサイクル
		/// </summary>
		protected readonly int samplingCycle;
		/// <summary>
		/// 発生エラー
		/// </summary>
		protected int lastError;
		/// <summary>
		/// CommandProtocolManager
		/// </summary>
		protected IProtocolManager protMan;
		/// <summary>
		/// 波形データのコレクション
		/// </summary>
		protected Hashtable waveDataTable;
		/// <summary>
		/// IoAの波形データの領域
		/// </summary>
		protected int[] ioDataA;
		/// <summary>
		/// IoBの波形データの領域
		/// </summary>
		protected int[] ioDataB;
		/// <summary>
		/// VariableAの波形データの領域
		/// </summary>
		protected int[] variableDataA;
		/// <summary>
		/// VariableBの波形データの領域
		/// </summary>
		protected int[] variableDataB;
	
		/// <summary>
		/// 波形アップロードコマンド
		/// </summary>
		protected Hashtable waveUploadCommandTable;
		/// <summary>
		/// IoAの波形アップロードコマンド
		/// </summary>
		protected ArrayList cmdItemIoA;
		/// <summary>
		/// IoBの波形アップロードコマンド
		/// </summary>
		protected ArrayList cmdItemIoB;
		/// <summary>
		/// VariableAの波形アップロードコマンド
		/// </summary>
		protected ArrayList cmdItemVariableA;
		/// <summary>
		/// VariableBの波形アップロードコマンド
		/// </summary>
		protected ArrayList cmdItemVariableB;
		/// <summary>
		/// 送信したCommandItemのリスト
		/// </summary>
		protected ArrayList sendDataList;
		/// <summary>
		/// 波形アップロード終了待ちイベント
		/// </summary>
		protected ManualResetEvent manualEvent;
		/// <summary>
		/// 処理状態
		/// </summary>
		protected int processState;
		/// <summary>
		/// 波形アップロード中断のタイムアウト
		/// </summary>
		protected int cancelTimeout;
		/// <summary>
		/// 波形アップロード中断用タイマー
		/// </summary>
		protected System.Threading.Timer cancelTimer;
		/// <summary>
		/// メッセージ送信リクエストレスポンスハンドラ
		/// </summary>
		protected CommandRequestResponseHandler commandRequestResponseHandler;
		/// <summary>
		/// Ioデータ保存メッセージ送信リクエストレスポンスハンドラ
		/// </summary>
		protected SaveRequestResponseHandler saveRequestResponseHandlerIo;
		/// <summary>
		/// Variableデータ保存メッセージ送信リクエストレスポンスハンドラ
		/// </summary>
		protected SaveRequestResponseHandler saveRequestResponseHandlerVariable;
		#endregion
		#region コンストラクタ
		/// <summary>
		/// WaveUploadLogicのコンストラクタです。
		/// </summary>
		/// <param name="samplingCycle">サンプリングサイクル</param>
		/// <param name="timer">タイマー</param>
		/// <param name="protMan">protMan</param>
		public WaveUploadLogic(int samplingCycle, int timer, IProtocolManager protMan)
		{
			this.protMan = protMan;
			this.samplingCycle = samplingCycle;
			this.cancelTimeout = timer;
			// Each array holds one value per sample, and the response handlers write into these
			// same arrays, so a new Upload overwrites the previous data in place.
			this.ioDataA = new int[samplingCycle];
			this.ioDataB = new int[samplingCycle];
			this.variableDataA = new int[samplingCycle];
			this.variableDataB = new int[samplingCycle];
			this.waveDataTable = new Hashtable();
			this.waveDataTable.Add(IOA, this.ioDataA);
			this.waveDataTable.Add(IOB, this.ioDataB);
			this.waveDataTable.Add(VARIABLEA, this.variableDataA);
			this.waveDataTable.Add(VARIABLEB, this.variableDataB);
			this.cmdItemIoA = new ArrayList();
			this.cmdItemIoB = new ArrayList();
			this.cmdItemVariableA = new ArrayList();
			this.cmdItemVariableB = new ArrayList();
			this.waveUploadCommandTable = new Hashtable();
			this.waveUploadCommandTable.Add(IOA, this.cmdItemIoA);
			this.waveUploadCommandTable.Add(IOB, this.cmdItemIoB);
			this.waveUploadCommandTable.Add(VARIABLEA, this.cmdItemVariableA);
			this.waveUploadCommandTable.Add(VARIABLEB, this.cmdItemVariableB);
			this.cycleCountTable = new Hashtable();
			this.waveUploadStatus = new WaveUploadStatus();
			// Created disarmed (infinite due time and period); only Cancel arms it.
			this.cancelTimer = new System.Threading.Timer(new System.Threading.TimerCallback(CancelTimeup), null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
			this.commandRequestResponseHandler = new CommandRequestResponseHandler(OnUploadResponse);
			this.saveRequestResponseHandlerIo = new SaveRequestResponseHandler(OnIoSaveDataResponse);
			this.saveRequestResponseHandlerVariable = new SaveRequestResponseHandler(OnVariableSaveDataResponse);
			this.sendDataList = new ArrayList();
			this.manualEvent = new ManualResetEvent(false);
			this.processState = (int)State.NoProcess;
		}
		#endregion
		#region publicメソッド
		/// <summary>
		/// 波形アップロードコマンドごとの分割数を登録する。
		/// </summary>
		/// <param name="cmdKey">波形アップロードコマンドのキー</param>
		/// <param name="cycleCount">分割数</param>
		/// <returns>処理結果</returns>
		public virtual bool AddCycleCount(string cmdKey, int cycleCount)
		{
			// A repeated key keeps its first count, and the method returns true either way.
			if(!this.cycleCountTable.ContainsKey(cmdKey))
			{
				this.cycleCountTable.Add(cmdKey, cycleCount);
			}

			return true;
		}
		/// <summary>
		/// 波形アップロードコマンドのリストを作成する。
		/// </summary>
		public virtual void CreateWaveUploadCommandItemList()
		{
			int axis = this.protMan.GetAxis();

			foreach(string key in this.waveUploadCommandTable.Keys)
			{
				ArrayList cmdItemList = (ArrayList)this.waveUploadCommandTable[key];
				cmdItemList.Clear();
				ICommandData commandData = this.protMan.GetCommandData(key);
				// Unboxing throws if no count was registered for the key, and a count of 0 makes
				// the division below throw DivideByZeroException.
				int withValueCount = (int)(this.cycleCountTable[key]);
				int responseSize = ((CommandData)commandData).Protocol.GetResponseSize();

				// Integer division: samplingCycle 256 with withValueCount 32 gives 8 commands; any
				// remainder is dropped, and the last samples get no command.
				int cycleCount = this.samplingCycle / withValueCount;

				for(int i = 0; i < cycleCount; i++)
				{
					// The shared commandData is changed on each pass and serialized at once, so
					// each CommandItem carries its own start offset (0, 32, 64 ... 224 in the
					// example above); the short cast wraps offsets above 32767.
					commandData.CmdData01 = (short)(i * withValueCount);
					byte[] cmdByte = ((CommandData)commandData).Protocol.GetWriteCommand(axis, commandData);
					CommandItem cmdItem = new CommandItem(key, cmdByte, responseSize);
					cmdItemList.Add(cmdItem);
				}
			}
		}
		/// <summary>
		/// 波形アップロード
		/// </summary>
		/// <returns>処理結果</returns>
		public virtual bool Upload()
		{
			// Marked busy before sending so that Cancel and OnUploadResponse see an upload in
			// progress.
			this.processState = (int)State.Wait;
			this.lastError = 0;

			this.waveUploadStatus.Clear();

			// Reset before any send, so a Set from a response that arrives while later batches are
			// still being sent is not wiped out.
			this.manualEvent.Reset();
			// Each batch is sent only if the previous WriteMulti returned an item; a null result
			// records protMan's error and skips the wait, so Upload returns false without
			// blocking.
			SendDataIdItem sendDataIdItem = this.protMan.WriteMulti(this.cmdItemIoA, IOA, this.commandRequestResponseHandler, this.saveRequestResponseHandlerIo);
			if(this.SetSendData(sendDataIdItem))
			{
				sendDataIdItem = this.protMan.WriteMulti(this.cmdItemIoB, IOB, this.commandRequestResponseHandler, this.saveRequestResponseHandlerIo);
				if(this.SetSendData(sendDataIdItem))
				{
					sendDataIdItem = this.protMan.WriteMulti(this.cmdItemVariableA, VARIABLEA, this.commandRequestResponseHandler, this.saveRequestResponseHandlerVariable);
					if(this.SetSendData(sendDataIdItem))
					{
						sendDataIdItem = this.protMan.WriteMulti(this.cmdItemVariableB, VARIABLEB, this.commandRequestResponseHandler, this.saveRequestResponseHandlerVariable);
						if(this.SetSendData(sendDataIdItem))
						{
							// SetWait is set just before blocking; Cancel spins until it sees this
							// value.
							this.processState = (int)State.SetWait;
							this.manualEvent.WaitOne();
						}
					}
				}
			}
			this.processState = (int)State.NoProcess;

			if(this.sendDataList.Count != 0)
			{
				// Every item stored by SetSendData is handed back to protMan, whether the upload
				// finished, failed or was cancelled, and the list is emptied for the next call.
				foreach(SendDataIdItem item in this.sendDataList)
				{
					if(item != null)
					{
						this.protMan.DeleteSendData(item);
					}
				}
				this.sendDataList.Clear();
			}

			// A cancel does not set lastError, so a cancelled upload with no response error
			// returns true.
			if(this.lastError != 0)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// 送信したデータをリストに登録する。
		/// </summary>
		/// <param name="sendDataIdItem">送信データ情報</param>
		/// <returns>処理結果</returns>
		protected virtual bool SetSendData(SendDataIdItem sendDataIdItem)
		{
			if(sendDataIdItem == null)
			{
				this.lastError = this.protMan.LastError;
				return false;
			}
			this.sendDataList.Add(sendDataIdItem);
			return true;
		}
		/// <summary>
		/// 波形アップロードを中断する。
		/// </summary>
		public virtual void Cancel()
		{
			if(this.processState == (int)State.NoProcess)
			{
				return;
			}

			// The timer bounds the spin below: if Upload never reaches SetWait, CancelTimeup
			// forces it after cancelTimeout milliseconds.
			this.cancelTimer.Change(this.cancelTimeout, System.Threading.Timeout.Infinite);

			while(this.processState != (int)State.SetWait)
			{
				// DoEvents keeps the UI thread processing messages while it waits.
				Application.DoEvents();
			}

			// A due time of 0 runs CancelTimeup once more right away, which only sets SetWait
			// again; Set then releases Upload's WaitOne.
			this.cancelTimer.Change(0, System.Threading.Timeout.Infinite);
			this.manualEvent.Set();
		}
		/// <summary>
		/// CancelTimeオブジェクトがトリガー状態になるとセットするスレッドプールのスレッドによって実行されるイベントハンドラ
		/// </summary>
		/// <param name="obj">null</param>
		protected virtual void CancelTimeup(object obj)
		{
			// Runs on a thread-pool thread started by cancelTimer.
			this.processState = (int)State.SetWait;
		}
		/// <summary>
		/// 波形データIO部分の送信のレスポンスに対するハンドラ
		/// </summary>
		/// <param name="result">処理結果</param>
		/// <param name="commandKey">コマンドキー</param>
		/// <param name="response">レスポンスデータ</param>
		public virtual void OnIoSaveDataResponse(int result, string commandKey, byte[] response)
		{
			if(result == 0)
			{
				CommandData cmdData = (CommandData)this.protMan.GetCommandData(commandKey);
				((GeneralCommandProtocolFormatterImpl)cmdData.Protocol).ProcessResponse(cmdData, response);

				int[] wave = (int[])this.waveDataTable[commandKey];
				// Each response carries 32 samples, so the count of earlier responses times 32 is
				// the first index; this matches the command offsets only when the count registered
				// for the key is 32.
				int startIndex = this.waveUploadStatus.GetCount(commandKey) * 32;
				int readData = cmdData.ResData;

				// One bit per sample, lowest bit first. Example: ResData 5 (binary 101) gives 1,
				// 0, 1, then 29 zeros.
				for(int index = 0; index < 32; index++)
				{
					wave[index + startIndex] = readData & 0x0001;
					readData = readData >> 1;
				}

				this.waveUploadStatus.IncrementCount(commandKey);

				ArrayList cmdItemList = (ArrayList)this.waveUploadCommandTable[commandKey];
				// Once the decoded responses reach the number of commands built for this key, the
				// key is marked complete.
				if(this.waveUploadStatus.GetCount(commandKey) >= cmdItemList.Count)
				{
					this.waveUploadStatus.SetFlag(commandKey);
				}
			}
		}
		/// <summary>
		/// 波形データVariable部分の送信のレスポンスに対するハンドラ
		/// </summary>
		/// <param name="result">処理結果</param>
		/// <param name="commandKey">コマンドキー</param>
		/// <param name="response">レスポンスデータ</param>
		public virtual void OnVariableSaveDataResponse(int result, string commandKey, byte[] response)
		{
			if(result == 0)
			{
				CommandData cmdData = (CommandData)this.protMan.GetCommandData(commandKey);
				((GeneralCommandProtocolFormatterImpl)cmdData.Protocol).ProcessResponse(cmdData, response);

				int[] wave = (int[])this.waveDataTable[commandKey];
				// Two values per response, from ResData01 and ResData23, so the indexes match the
				// command offsets only when the count registered for the key is 2.
				int startIndex = this.waveUploadStatus.GetCount(commandKey) * 2;
				wave[startIndex] = cmdData.ResData01;
				wave[startIndex + 1] = cmdData.ResData23;
				this.waveUploadStatus.IncrementCount(commandKey);

				ArrayList cmdItemList = (ArrayList)this.waveUploadCommandTable[commandKey];
				if(this.waveUploadStatus.GetCount(commandKey) >= cmdItemList.Count)
				{
					this.waveUploadStatus.SetFlag(commandKey);
				}
			}
		}
		/// <summary>
		/// 波形アップロードメッセージ送信のレスポンスに対するハンドラ
		/// </summary>
		/// <param name="result">処理結果</param>
		public virtual void OnUploadResponse(int result)
		{
			// Responses that arrive after Upload has returned to NoProcess are ignored.
			if(this.processState == (int)State.NoProcess)
			{
				return;
			}

			// An error releases the wait at once; after Upload returns, the remaining responses
			// are ignored by the check above.
			if(result != 0)
			{
				this.lastError = result;
				this.manualEvent.Set();
			}

			// IsComplete needs the flag of every key, and only the save handlers set those flags.
			if(this.waveUploadStatus.IsComplete)
			{
				this.manualEvent.Set();
			}
		}
		/// <summary>
		/// 波形データを取得する。
		/// </summary>
		/// <returns>受信した波形データ</returns>
		public virtual Hashtable GetWaveDatas()
		{
			// Returns the table itself with the live arrays, not a copy.
			return this.waveDataTable;
		}
		#endregion
		#region プロパティ
		/// <summary>
		/// 発生エラーを返す。
		/// </summary>
		public virtual int LastError
		{
			get{return this.lastError;}
		}
		#endregion

		/// <summary>
		/// このクラスで送信した送信データの送信先データID付き送信データをリストにして返す。
		/// </summary>
		/// <returns>送信先データID付き送信データ</returns>
		public ArrayList GetSendDataList()
		{
			// Outside Upload this list is empty, because Upload clears it after deleting the sent
			// data.
			return this.sendDataList;
		}
		#region privateメソッド

		/// <summary>
		/// エラーコードから、出力エラーコードを求める。
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/// <returns>出力エラーコード</returns>
		private int GetLastError(int errorCode)
		{
			// Example: errorCode 1 gives 413663233.
			return (errorCode + 402653184 + 11010048);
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
		#region class WaveUploadStatus
		/// <summary>
		/// 各データの送信終了のフラグを管理する。
		/// </summary>
		protected class WaveUploadStatus
		{
			/// <summary>
			/// IOAのデータの送信が終了していればtrue
			/// </summary>
			protected bool ioA;
			/// <summary>
			/// IOBのデータの送信が終了していればtrue
			/// </summary>
			protected bool ioB;
			/// <summary>
			/// VariableAのデータの送信が終了していればtrue
			/// </summary>
			protected bool variableA;
			/// <summary>
			/// VariableBのデータの送信が終了していればtrue
			/// </summary>
			protected bool variableB;
			/// <summary>
			/// IoAのデータの送信が終了した数をカウントする
			/// </summary>
			protected int ioACount;
			/// <summary>
			/// IoBのデータの送信が終了した数をカウントする
			/// </summary>
			protected int ioBCount;
			/// <summary>
			/// VariableAのデータの送信が終了した数をカウントする
			/// </summary>
			protected int variableACount;
			/// <summary>
			/// variableBのデータの送信が終了した数をカウントする
			/// </summary>
			protected int variableBCount;
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public WaveUploadStatus()
			{
			}
			/// <summary>
			/// 指定したデータの送信終了情報のフラグを設定する。
			/// </summary>
			/// <param name="io">指定したデータ</param>
			public virtual void SetFlag(string io)
			{
				// Keys other than the four constants are ignored.
				if(io == IOA)
				{
					this.ioA = true;
				}
				else if(io == IOB)
				{
					this.ioB = true;
				}
				else if(io == VARIABLEA)
				{
					this.variableA = true;
				}
				else if(io == VARIABLEB)
				{
					this.variableB = true;
				}
			}
			/// <summary>
			/// 指定したデータの送信が終了した数をインクリメントする
			/// </summary>
			/// <param name="io">指定したデータ</param>
			public virtual void IncrementCount(string io)
			{
				if(io == IOA)
				{
					this.ioACount++;
				}
				else if(io == IOB)
				{
					this.ioBCount++;
				}
				else if(io == VARIABLEA)
				{
					this.variableACount++;
				}
				else if(io == VARIABLEB)
				{
					this.variableBCount++;
				}
			}
			/// <summary>
			/// 指定したデータの送信が終了した数をカウントする
			/// </summary>
			/// <param name="io">指定したデータ</param>
			/// <returns>送信が終了したデータの数</returns>
			public virtual int GetCount(string io)
			{
				// An unknown key yields 0.
				int count = 0;
				switch(io)
				{
					case IOA:
						count = this.ioACount;
						break;
					case IOB:
						count = this.ioBCount;
						break;
					case VARIABLEA:
						count = this.variableACount;
						break;
					case VARIABLEB:
						count = this.variableBCount;
						break;
				}
				return count;
			}
			/// <summary>
			/// 情報を初期化する。
			/// </summary>
			public virtual void Clear()
			{
				// Called at the start of each Upload so counts and flags from an earlier run do
				// not carry over.
				this.ioA = false;
				this.ioB = false;
				this.variableA = false;
				this.variableB = false;
				this.ioACount = 0;
				this.ioBCount = 0;
				this.variableACount = 0;
				this.variableBCount = 0;
		}

			/// <summary>
			/// 全データの送信が完了しているかを調べる。
			/// </summary>
			public virtual bool IsComplete
			{
				get{return this.ioA && this.ioB && this.variableA && this.variableB;}
			}
		}
		#endregion
		#region enum処理状態
		// Names the derived upload logics use for the same states
		protected const int NORUN = (int)State.NoProcess;
		protected const int OPERATION = (int)State.Wait;
		protected const int WAITRESPONSE = (int)State.SetWait;

		/// <summary>
		/// Upload moves from NoProcess to Wait while sending, to SetWait while blocked, and back to
		/// NoProcess; CancelTimeup can also force SetWait.
		/// </summary>
		protected enum State
		{
			/// <summary>
			/// 処理なし
			/// </summary>
			NoProcess,
			/// <summary>
			/// 波形アップロード処理待ち
			/// </summary>
			Wait,
			/// <summary>
			/// 波形アップロード中断待ち
			/// </summary>
			SetWait
		}
		#endregion
	}
}
