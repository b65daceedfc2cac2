/*
 * Uploads wave data through a single command type, WaveTransferEx, split into as many indexed
 * requests as the sampling cycle needs. CreateWaveUploadCommandItemList fills the request list,
 * and it must run before Upload sends that list through WriteMulti and blocks on manualEvent.
 * OnSaveDataResponseEx decodes each successful reply into a block of 32 samples in the shared
 * waveDataTable arrays. The WaveUploadStatusEx counter is read before each reply is stored and
 * advanced after it, so it both chooses the block and marks completion once every request has been
 * answered.
 */
using System;
using System.Collections;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	///  ウエーブ情報
	///  生値、メタ情報を取得する処理を定義する
	/// </summary>
	public class WaveUploadLogicExImpl : WaveUploadLogic
	{
        protected const string WAVETRANSFEREX = "WaveTransferEx";

        /// <summary>
        /// The only entry of waveUploadCommandTable; CreateWaveUploadCommandItemList fills it, and
        /// Upload sends it as a whole.
        /// </summary>
        protected ArrayList cmdItemWaveTranseferEx;
        
		protected SaveRequestResponseHandler saveRequestResponseHandlerEx = null;
		/// <summary>
		/// 構築処理(引数付き)
		/// </summary>
		/// <param name="samplingCycle">サンプリング周期</param>
		/// <param name="timer">タイムアウト時間</param>
		/// <param name="protMan">プロトコルマネージャ</param>
		public WaveUploadLogicExImpl(int samplingCycle, int timer, IProtocolManager protMan) : base(samplingCycle, timer, protMan)
		{
            cmdItemWaveTranseferEx = new ArrayList();
            // Clearing first drops any entries already present, which leaves WaveTransferEx as the
            // only command.
            waveUploadCommandTable.Clear();
            waveUploadCommandTable.Add(WAVETRANSFEREX, cmdItemWaveTranseferEx);
            waveUploadStatus = new WaveUploadStatusEx();

            saveRequestResponseHandlerEx = new SaveRequestResponseHandler(OnSaveDataResponseEx);
		}

        /// <summary>
        /// ウエーブアップロードコマンドリストを作成する
        /// </summary>
        public override void CreateWaveUploadCommandItemList()
        {
            int axis = protMan.GetAxis();
            foreach (string cmdName in waveUploadCommandTable.Keys)	//各コマンド毎
            {
                ArrayList cmdItemList = (ArrayList)waveUploadCommandTable[cmdName];
                cmdItemList.Clear();

                //コマンドのサイクルカウント数を取得
                ICommandData cmdData = protMan.GetCommandData(cmdName);
                // Needs a cycle count stored under the command name; a count of 0 makes the
                // division below throw.
                int count = (int)cycleCountTable[cmdName];
                int responseSize = ((CommandData)cmdData).Protocol.GetResponseSize();

                //サンプリング数分、データを取得するコマンドを生成する
                int divideNum = samplingCycle / count;
                for (int i = 0; i < divideNum; ++i)
                {
                    // The request index is written into the shared command data before each
                    // command is built, so every byte array carries its own index; after the loop,
                    // the field holds the last index.
                    cmdData.CmdData01 = (short)i;
                    byte[] array = ((CommandData)cmdData).Protocol.GetWriteCommand(axis, cmdData);
                    CommandItem cmdItem = new CommandItem(cmdName, array, responseSize);
                    cmdItemList.Add(cmdItem);
                }
            }
        }

		/// <summary>
		/// ウエーブアップロード
		/// </summary>
		/// <returns>処理できたか(true:成功)</returns>
		public override bool Upload()
		{
			processState = OPERATION;
			lastError = 0;
			waveUploadStatus.Clear();

			manualEvent.Reset();
			// The whole list is sent under one key, and replies go to
			// commandRequestResponseHandler and OnSaveDataResponseEx.
			SendDataIdItem ret = protMan.WriteMulti(cmdItemWaveTranseferEx, WAVETRANSFEREX, commandRequestResponseHandler, saveRequestResponseHandlerEx);
			if (SetSendData(ret) == true)
			{
				processState = WAITRESPONSE;
				manualEvent.WaitOne();
			}

			processState = NORUN;

			//送信データリストに保持している残りの送信データの削除
			if (sendDataList.Count != 0)
			{
				IEnumerator e = sendDataList.GetEnumerator();
				while (e.MoveNext())
				{
					ret = (SendDataIdItem)e.Current;
					if (ret != null)
					{
						protMan.DeleteSendData(ret);
					}
				}
				sendDataList.Clear();
			}

			//エラーがあれば(レスポンスのコードが違っているか、データのアップロードに失敗した場合)失敗
			if (lastError != 0)
			{
				return false;
			}
			return true;
		}

        /// <summary>
        /// Handles one reply: ProcessResponse decodes it into cmdData, and the fields are then
        /// copied out. A reply with a nonzero result is neither stored nor counted.
        /// </summary>
        public virtual void OnSaveDataResponseEx(int result, string commandKey, byte[] response)
        {
            if (result == 0)
            {
                WaveExCommandData cmdData = (WaveExCommandData)protMan.GetCommandData(commandKey);
                cmdData.Protocol.ProcessResponse(cmdData, response);

                //ウエーブ格納のオフセットを計算
                int offset = waveUploadStatus.GetCount(commandKey) * 32;
                int[] IOA = (int[])waveDataTable[WaveUploadLogic.IOA];
                int[] IOB = (int[])waveDataTable[WaveUploadLogic.IOB];
                int[] VariableA = (int[])waveDataTable[WaveUploadLogic.VARIABLEA];
                int[] VariableB = (int[])waveDataTable[WaveUploadLogic.VARIABLEB];

                // Bit i of IoA goes to sample offset + i; for example, an IoA of 0x3 sets the
                // first two samples to 1. All 32 bits are used, the sign bit included.
                int data = cmdData.IoA;
                for (int i = 0; i < 32; ++i)
                {
                    IOA[i + offset] = data & 0x01;
                    data >>= 1;
                }

                data = cmdData.IoB;
                for (int i = 0; i < 32; ++i)
                {
                    IOB[i + offset] = data & 0x01;
                    data >>= 1;
                }

                //格納
                for (int i = 0; i < 32; ++i)
                {
                    VariableA[i + offset] = cmdData.GetValueA(i);
                    VariableB[i + offset] = cmdData.GetValueB(i);
                }

                waveUploadStatus.IncrementCount(commandKey);
                ArrayList keyValArray = (ArrayList)waveUploadCommandTable[commandKey];
                // Completion comes when the replies reach the number of built commands; if no
                // command was built, the first reply already completes it.
                if (waveUploadStatus.GetCount(commandKey) >= keyValArray.Count)
                {
                    waveUploadStatus.SetFlag(commandKey);
                }
            }
        }
        
        private int GetLastError(int errorCode)
		{
            return errorCode + VT1LibOffset.VT1_ERROR_OFFSET + 21037056;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

        /// <summary>
        /// Counts and flags only the WaveTransferEx key; any other key is ignored and reads as 0.
        /// </summary>
        protected class WaveUploadStatusEx : WaveUploadStatus
        {
            protected bool wave = false;
            protected int waveCount = 0;

            public WaveUploadStatusEx()
            { }

            public override void SetFlag(string io)
            {
                if (io == WAVETRANSFEREX)
                {
                    wave = true;
                }
            }

            public override void IncrementCount(string io)
            {
                if (io == WAVETRANSFEREX)
                {
                    ++waveCount;
                }
            }

            public override int GetCount(string io)
            {
                int ret = 0;
                if (io == WAVETRANSFEREX)
                {
                    ret = waveCount;
                }
                return ret;
            }

            public override void Clear()
            {
                wave = false;
                waveCount = 0;
            }

            public override bool IsComplete
            {
                get { return wave; }
            }
        }
	}
}
