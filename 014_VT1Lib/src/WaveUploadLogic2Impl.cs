/*
 * Replaces the four separate uploads with one WaveTransferEx command stream, where each response
 * carries eight samples of eight one-bit Io channels (IoA to IoH) and four value channels
 * (VariableA to VariableD). The constructor adds the eight new arrays to waveDataTable, makes
 * WaveTransferEx the only entry of waveUploadCommandTable, and swaps in WaveUploadStatusEx, so the
 * inherited OnUploadResponse finishes when that one key is complete. The call order is the same as
 * in the base class: AddCycleCount for WaveTransferEx, then CreateWaveUploadCommandItemList, then
 * Upload.
 */
using System;
using System.Collections;
using MEXE02CommonLib;
using VT1Lib;
using VTCommonLib;
using System.Windows.Forms;

namespace VT1Lib
{
	/// <summary>
	/// VT1_V2波形アップロードロジック
	/// </summary>
	public class WaveUploadLogic2Impl : WaveUploadLogic
	{
		#region メンバ定義
		//波形選択情報のキー
		protected const string IOC = "IoC";
		/// <summary>
		/// IoC to IoH and VariableC/D key only waveDataTable; WaveTransferEx is the one command
		/// key.
		/// </summary>
		protected const string IOD = "IoD";
		protected const string IOE = "IoE";
		protected const string IOF = "IoF";
		protected const string IOG = "IoG";
		protected const string IOH = "IoH";
		protected const string VARIABLEC = "VariableC";
		protected const string VARIABLED = "VariableD";
		protected const string WAVETRANSFEREX = "WaveTransferEx";

		/// <summary>
		/// IoCの波形データの領域
		/// </summary>
		protected int[] ioDataC;
		/// <summary>
		/// IoDの波形データの領域
		/// </summary>
		protected int[] ioDataD;
		/// <summary>
		/// IoEの波形データの領域
		/// </summary>
		protected int[] ioDataE;
		/// <summary>
		/// IoFの波形データの領域
		/// </summary>
		protected int[] ioDataF;
		/// <summary>
		/// IoGの波形データの領域
		/// </summary>
		protected int[] ioDataG;
		/// <summary>
		/// IoHの波形データの領域
		/// </summary>
		protected int[] ioDataH;
		/// <summary>
		/// VariableCの波形データの領域
		/// </summary>
		protected int[] variableDataC;
		/// <summary>
		/// VariableDの波形データの領域
		/// </summary>
		protected int[] variableDataD;
	
		/// <summary>
		/// IoCの波形アップロードコマンド
		/// </summary>
		protected ArrayList cmdItemIoC;
		/// <summary>
		/// IoDの波形アップロードコマンド
		/// </summary>
		protected ArrayList cmdItemIoD;
		/// <summary>
		/// IoEの波形アップロードコマンド
		/// </summary>
		protected ArrayList cmdItemIoE;
		/// <summary>
		/// IoFの波形アップロードコマンド
		/// </summary>
		protected ArrayList cmdItemIoF;
		/// <summary>
		/// IoGの波形アップロードコマンド
		/// </summary>
		protected ArrayList cmdItemIoG;
		/// <summary>
		/// IoHの波形アップロードコマンド
		/// </summary>
		protected ArrayList cmdItemIoH;
		/// <summary>
		/// VariableCの波形アップロードコマンド
		/// </summary>
		protected ArrayList cmdItemVariableC;
		/// <summary>
		/// VariableDの波形アップロードコマンド
		/// </summary>
		protected ArrayList cmdItemVariableD;
		/// <summary>
		/// WaveTransferExの波形アップロードコマンド
		/// </summary>
		protected ArrayList cmdItemWaveTranseferEx;

		/// <summary>
		/// WaveTransferExのデータ保存メッセージ送信リクエストレスポンスハンドラ
		/// </summary>
		protected SaveRequestResponseHandler saveRequestResponseHandlerEx;
		#endregion
		#region コンストラクタ
		/// <summary>
		/// WaveUploadLogic2Implのコンストラクタです。
		/// </summary>
		/// <param name="samplingCycle">サンプリングサイクル</param>
		/// <param name="timer">タイマー</param>
		/// <param name="protMan">protMan</param>
		public WaveUploadLogic2Impl(int samplingCycle, int timer, IProtocolManager protMan)
			: base(samplingCycle, timer, protMan)
		{
			this.ioDataC = new int[samplingCycle];
			this.ioDataD = new int[samplingCycle];
			this.ioDataE = new int[samplingCycle];
			this.ioDataF = new int[samplingCycle];
			this.ioDataG = new int[samplingCycle];
			this.ioDataH = new int[samplingCycle];
			this.variableDataC = new int[samplingCycle];
			this.variableDataD = new int[samplingCycle];
			this.waveDataTable.Add(IOC, this.ioDataC);
			this.waveDataTable.Add(IOD, this.ioDataD);
			this.waveDataTable.Add(IOE, this.ioDataE);
			this.waveDataTable.Add(IOF, this.ioDataF);
			this.waveDataTable.Add(IOG, this.ioDataG);
			this.waveDataTable.Add(IOH, this.ioDataH);
			this.waveDataTable.Add(VARIABLEC, this.variableDataC);
			this.waveDataTable.Add(VARIABLED, this.variableDataD);
			this.cmdItemWaveTranseferEx = new ArrayList();
			// Removes the base class's four command lists, so CreateWaveUploadCommandItemList
			// builds only the WaveTransferEx list and only that key needs a cycle count.
			this.waveUploadCommandTable.Clear();
			this.waveUploadCommandTable.Add(WAVETRANSFEREX, cmdItemWaveTranseferEx);
			// Replaces the base status object, so the inherited handlers and OnUploadResponse now
			// track only WaveTransferEx progress.
			this.waveUploadStatus = new WaveUploadStatusEx();
			this.saveRequestResponseHandlerEx = new SaveRequestResponseHandler(OnSaveDataResponseEx);
		}
		#endregion
		#region publicメソッド
		/// <summary>
		/// 波形アップロードコマンドのリストを作成する。
		/// </summary>
		public override void CreateWaveUploadCommandItemList()
		{
			int axis = this.protMan.GetAxis();

			foreach(string key in this.waveUploadCommandTable.Keys)
			{
				ArrayList cmdItemList = (ArrayList)this.waveUploadCommandTable[key];
				cmdItemList.Clear();
				ICommandData commandData = this.protMan.GetCommandData(key);
				int withValueCount = (int)(this.cycleCountTable[key]);
				int responseSize = ((CommandData)commandData).Protocol.GetResponseSize();

				int cycleCount = this.samplingCycle / withValueCount;

				for(int i = 0; i < cycleCount; i++)
				{
					// Unlike the base class, CmdData01 is the command's block number, not a sample
					// offset. Example: samplingCycle 256 with a count of 8 gives 32 commands
					// numbered 0 to 31.
					commandData.CmdData01 = (short)i;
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
		public override bool Upload()
		{
			this.processState = (int)State.Wait;
			this.lastError = 0;

			this.waveUploadStatus.Clear();

			this.manualEvent.Reset();
			// Only one batch is sent: OnSaveDataResponseEx handles the data, and the inherited
			// OnUploadResponse handles completion and errors.
			SendDataIdItem sendDataIdItem = this.protMan.WriteMulti(this.cmdItemWaveTranseferEx, WAVETRANSFEREX, this.commandRequestResponseHandler, this.saveRequestResponseHandlerEx);
			if(this.SetSendData(sendDataIdItem))
			{
				// Marks the upload as blocked, which Cancel waits for before releasing the event.
				this.processState = (int)State.SetWait;
				this.manualEvent.WaitOne();
			}
			this.processState = (int)State.NoProcess;

			// Cleanup and the result work as in the base Upload.
			if(this.sendDataList.Count != 0)
			{
				foreach(SendDataIdItem item in this.sendDataList)
				{
					if(item != null)
					{
						this.protMan.DeleteSendData(item);
					}
				}
				this.sendDataList.Clear();
			}

			if(this.lastError != 0)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// 波形データEx部分の送信のレスポンスに対するハンドラ
		/// </summary>
		/// <param name="result">処理結果</param>
		/// <param name="commandKey">コマンドキー</param>
		/// <param name="response">レスポンスデータ</param>
		public virtual void OnSaveDataResponseEx(int result, string commandKey, byte[] response)
		{
			if(result == 0)
			{
				WaveEx2CommandDataImpl wavEx2 = (WaveEx2CommandDataImpl)this.protMan.GetCommandData(commandKey);
				wavEx2.Protocol.ProcessResponse(wavEx2, response);

				// Eight samples per response, so the first index is the count of earlier responses
				// times 8; the arrays fill exactly when the registered count is 8 and
				// samplingCycle is a multiple of it.
				int startIndex = this.waveUploadStatus.GetCount(commandKey) * 8;

				// The arrays come from waveDataTable, which holds the same arrays as the fields.
				int[] ioDataA   = (int[])this.waveDataTable[IOA];
				int[] ioDataB   = (int[])this.waveDataTable[IOB];
				int[] ioDataC   = (int[])this.waveDataTable[IOC];
				int[] ioDataD   = (int[])this.waveDataTable[IOD];
				int[] ioDataE   = (int[])this.waveDataTable[IOE];
				int[] ioDataF   = (int[])this.waveDataTable[IOF];
				int[] ioDataG   = (int[])this.waveDataTable[IOG];
				int[] ioDataH   = (int[])this.waveDataTable[IOH];
				int[] valueDataA = (int[])this.waveDataTable[VARIABLEA];
				int[] valueDataB = (int[])this.waveDataTable[VARIABLEB];
				int[] valueDataC = (int[])this.waveDataTable[VARIABLEC];
				int[] valueDataD = (int[])this.waveDataTable[VARIABLED];
				byte io;
				for(int index = 0; index < 8; index ++)
				{
					// Bit 0 of the sample's Io byte goes to IoA, bit 1 to IoB, and so on up to bit
					// 7 for IoH. Example: io 0x05 sets IoA and IoC to 1 and the other six to 0.
					io = wavEx2.GetIo(index);
					ioDataA[index + startIndex] = io & 0x01;
					io = (byte)(io >> 1);
					ioDataB[index + startIndex] = io & 0x01;
					io = (byte)(io >> 1);
					ioDataC[index + startIndex] = io & 0x01;
					io = (byte)(io >> 1);
					ioDataD[index + startIndex] = io & 0x01;
					io = (byte)(io >> 1);
					ioDataE[index + startIndex] = io & 0x01;
					io = (byte)(io >> 1);
					ioDataF[index + startIndex] = io & 0x01;
					io = (byte)(io >> 1);
					ioDataG[index + startIndex] = io & 0x01;
					io = (byte)(io >> 1);
					ioDataH[index + startIndex] = io & 0x01;

					// The four value channels take the sample's values as wavEx2 returns them.
					valueDataA[index + startIndex] = wavEx2.GetValueA(index);
					valueDataB[index + startIndex] = wavEx2.GetValueB(index);
					valueDataC[index + startIndex] = wavEx2.GetValueC(index);
					valueDataD[index + startIndex] = wavEx2.GetValueD(index);
				}
				this.waveUploadStatus.IncrementCount(commandKey);

				ArrayList cmdItemList = (ArrayList)this.waveUploadCommandTable[commandKey];
				// Complete once the counted responses equal the number of WaveTransferEx commands
				// built.
				if(this.waveUploadStatus.GetCount(commandKey) >= cmdItemList.Count)
				{
					this.waveUploadStatus.SetFlag(commandKey);
				}
			}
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
			// Example: errorCode 1 gives 427360257.
			return (errorCode + 402653184 + 24707072);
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
		protected class WaveUploadStatusEx : WaveUploadLogic.WaveUploadStatus
		{
			/// <summary>
			/// WaveTransferExのデータの送信が終了していればtrue
			/// </summary>
			protected bool wave;
			/// <summary>
			/// WaveTransferExのデータの送信が終了した数をカウントする
			/// </summary>
			protected int waveCount;
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public WaveUploadStatusEx()
			{
			}
			/// <summary>
			/// 指定したデータの送信終了情報のフラグを設定する。
			/// </summary>
			/// <param name="io">指定したデータ</param>
			public override void SetFlag(string io)
			{
				// Only WaveTransferEx is tracked; calls with the base keys change nothing.
				if(io == WAVETRANSFEREX)
				{
					this.wave = true;
				}
			}
			/// <summary>
			/// 指定したデータの送信が終了した数をインクリメントする
			/// </summary>
			/// <param name="io">指定したデータ</param>
			public override void IncrementCount(string io)
			{
				if(io == WAVETRANSFEREX)
				{
					this.waveCount++;
				}
			}
			/// <summary>
			/// 指定したデータの送信が終了した数をカウントする
			/// </summary>
			/// <param name="io">指定したデータ</param>
			/// <returns>送信が終了したデータの数</returns>
			public override int GetCount(string io)
			{
				// Any other key yields 0.
				int count = 0;
				if(io == WAVETRANSFEREX)
				{
					count = this.waveCount;
				}
				return count;
			}
			/// <summary>
			/// 情報を初期化する。
			/// </summary>
			public override void Clear()
			{
				this.wave = false;
				this.waveCount = 0;
			}

			/// <summary>
			/// 全データの送信が完了しているかを調べる。
			/// </summary>
			public override bool IsComplete
			{
				get
				{
					// Complete as soon as the WaveTransferEx flag is set; the base class's four
					// flags play no part.
					return this.wave;
				}
			}
		}
		#endregion
	}
}
