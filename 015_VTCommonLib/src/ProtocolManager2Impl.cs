using System;
using System.Collections;
using MEXE02CommonLib;

namespace VTCommonLib
{
	/// <summary>
	/// ProtocolManagerインターフェースの実装クラスです
	/// </summary>
	public class ProtocolManager2Impl: IProtocolManager, ILastError, IProtocolVersion, IDocumentSetter, IMemoryRelease
	{
		// Port
		/// <summary>
		/// ポートマネージャ
		/// </summary>
		protected IPortManager  portMan  = null;

		/// <summary>
		/// コマンドデータテーブル
		/// </summary>
		/// <remarks>
		/// versionNo(string), コマンドデータテーブル(Hashtable) のハッシュテーブル
		/// </remarks>
		protected Hashtable commandVersionTable = new Hashtable();

		/// <summary>
		/// Command table of the current protocol version; AddCommandVersionTable and the
		/// ProtocolVersion setter switch which entry of commandVersionTable it points to, and
		/// AddCommandData, GetCommandData and the V2 command paths all use whichever table is
		/// current.
		/// </summary>
		protected Hashtable cmdDataTable = null;
		
		protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();

		/// <summary>
		/// Fetched lazily from the document's DataManager property by the V1 data response
		/// handlers; it stays null until the first such reply after SetDocument, and remains null
		/// when the document has none.
		/// </summary>
		protected IDataManager dataMan = null;

		/// <summary>
		/// コマンドキュー管理
		/// </summary>
		/// <remarks>
		/// ProtocolManagerで所有する
		/// </remarks>
		protected ICommandQueueManager cmdQueueManager;

		/// <summary>
		/// リトライ回数
		/// </summary>

		protected int retryCountMax = 0;

		// axis
		protected int axis = 0;

		/// <summary>コマンド送信スレッドにてコマンド送信応答による書き込み完了を待つスレッド</summary>
		protected WriteWaitThread writeWaitThread = null;

		/// <summary>
		/// レスポンスデータ配列（リスト）
		/// </summary>
		protected ArrayList ResponseArray = new ArrayList();

		/// <summary>
		/// エラー情報
		/// </summary>
		protected int lastError = 0;
	
		/// <summary>
		/// キャンセル実行関数
		/// </summary>
		/// <remarks>
		/// Cancelメソッドの引数を保存して、OnCancelResponseに渡すために、保存する
		/// </remarks>
		protected CancelResponseHandler cancelResponseHandler = null;

		/// <summary>
		/// キャンセル処理
		/// </summary>
		protected bool isCancel = false;

		/// <summary>
		/// コマンド送信に関する応答処理
		/// </summary>
		protected CommandResponseHandler writeCommandResponseHandler = null;

		/// <summary>
		/// データ送信に関する応答処理
		/// </summary>
		protected CommandResponseHandler writeDataResponseHandler = null;

		/// <summary>
		/// コマンド受信に関する応答処理
		/// </summary>
		protected CommandResponseHandler readCommandResponseHandler = null;

		/// <summary>
		/// データ受信に関する応答処理
		/// </summary>
		protected CommandResponseHandler readDataResponseHandler = null;

		/// <summary>
		/// Bound to the V1 OnWriteCommandResponse whatever ProtocolVersion is set; WriteSP passes
		/// it as its per-item handler.
		/// </summary>
		protected CommandResponseHandler loginCommandResponseHandler = null;
		
		/// <summary>
		/// 書き込み要求の応答レスポンスハンドラ
		/// </summary>
		protected CommandRequestResponseHandler writeCommandRequestResponseHandler = null;

		/// <summary>
		/// Key whose command data the V1 data response handlers fall back on when there is no data
		/// manager or, for reads, the reply key is not a number; the WriteMulti overloads that take
		/// a key or a Data array set it before queuing.
		/// </summary>
		protected string dataCmdKey = "";
		protected string latestLoginCommandKey = "";

		/// <summary>
		/// Current protocol version; V1 and V2 select both the response handler set and how
		/// MakeCommandItemList builds packets. The constructor registers the first command table
		/// under its starting value.
		/// </summary>
		protected string protocolVersion = "";

		/// <summary>書き込み命令送信中断エスケープ用デリゲート参照ハッシュテーブル</summary>
		protected Hashtable escapeHanlerHash = new Hashtable();

		/// <summary>
		/// Item count of the latest batch built by a SetCommandMulti or data WriteMulti call; reset
		/// to 0 first, so a failed build reports 0.
		/// </summary>
		protected int sendDataCount = 0;

		/// <summary>
		/// Gids to leave out of data requests; null means nothing is excluded. Checked for every
		/// Data entry in both protocol paths.
		/// </summary>
		protected ArrayList excludeIdLists = null;

		/// <summary>
		/// Maps V1 and V2 to a four-entry handler list in the fixed order write command, write
		/// data, read command, read data; the ProtocolVersion setter relies on that order.
		/// </summary>
		protected Hashtable responseHandlerTable = new Hashtable();

		/// <summary>
		/// Address items keyed by FullAddress here and by Name below; AddAddressItem keeps the two
		/// tables in step, so every item is in both or in neither.
		/// </summary>
		protected Hashtable addressItemTableForAddresSearch = new Hashtable();
		protected Hashtable addressItemTableForNameSearch = new Hashtable();
		/// <summary>
		/// Highest Gid the V1 data path sends; larger Gids are skipped without an error.
		/// </summary>
		protected int maxId = 4095;

		/// <summary>
		/// Copied into dataCmdKey by the Data array WriteMulti overloads.
		/// </summary>
		protected string dataRWCommandKey = "";
		/// <summary>
		/// Command codes by name; MakeV2CommandItemList reads the NonAddressRead, FullAddressRead,
		/// NonAddressWrite and FullAddressWrite entries, so all four must be added before a V2 data
		/// request or unboxing a missing entry throws.
		/// </summary>
		protected Hashtable dataRWCommandKeyTable = new Hashtable();
		/// <summary>
		/// Latest batch of CommandData2 keyed by each packet's first ID; MakeV2CommandItemList
		/// replaces it with a new table on every call.
		/// </summary>
		protected Hashtable dataRWCommandBuffer = new Hashtable();
		/// <summary>
		/// Batch buffers per queue entry, keyed by RWCommandBufferKey, so replies for an older
		/// batch still find their formatters after a newer batch has replaced dataRWCommandBuffer.
		/// </summary>
		protected Hashtable dataRWCommandBufferByQueue = new Hashtable();
		
		// コマンドキューのレベル
		protected enum QueueLevel
		{	LoginKeep = 0,
			PollingMulti = 1,
			AdvancedPollingMulti = 2,
			Streaming = 3,
			WriteMulti = 4,
			NVPollingMulti = 5,
			NVWriteMulti = 6,
			/// <summary>
			/// ClearSendData clears response handlers only below this level, so entries here and at
			/// WriteWaitSP stay until Write or WriteSP delete them after waiting.
			/// </summary>
			WriteWait = 7,
			WriteWaitSP = 8,
		}
		
		// 送信データ種別
		protected enum RequestState
		{
			/// <summary>
			/// Chooses GetReadCommand or GetWriteCommand in V1 and the read or write packet
			/// formatters in V2.
			/// </summary>
			ReadData = 0,
			WriteData = 1,
		}

		/// <summary>
		///  コンストラクタ
		/// </summary>
		/// <param name="portMan"></param>
		/// <param name="cmdQueueMan"></param>
		public ProtocolManager2Impl( IPortManager portMan, ICommandQueueManager cmdQueueMan)
		{
			this.portMan = portMan;
			this.cmdQueueManager = cmdQueueMan;

			cmdDataTable = new Hashtable();
			// The first command table is registered under the starting protocolVersion, so
			// AddCommandData calls made before any AddCommandVersionTable fill this table.
			commandVersionTable.Add(protocolVersion, cmdDataTable);

			writeWaitThread = new WriteWaitThread();

			// キュー管理にコマンドレスポンスハンドラを設定する
			SynchronizedResponseHandler syncResponse = new SynchronizedResponseHandler(OnSynchronizedResponseHandler);

			// The queue manager has to implement ISynchronizedResponseSetter as well; the cast
			// throws otherwise.
			ISynchronizedResponseSetter sr = (ISynchronizedResponseSetter)cmdQueueManager;
			
			//Version1
			ArrayList resList = new ArrayList();
			// The order of these four handlers matters: the ProtocolVersion setter reads them back
			// by index 0 to 3.
			resList.Add( new CommandResponseHandler(OnWriteCommandResponse) );
			resList.Add( new CommandResponseHandler(OnWriteDataResponse) );
			resList.Add( new CommandResponseHandler(OnReadCommandResponse) );
			resList.Add( new CommandResponseHandler(OnReadDataResponse) );
			responseHandlerTable.Add("V1", resList);
	
			//Version2
			resList = new ArrayList();
			resList.Add( new CommandResponseHandler(OnWriteCommandResponse2) );
			resList.Add( new CommandResponseHandler(OnWriteDataResponse2) );
			resList.Add( new CommandResponseHandler(OnReadCommandResponse2) );
			resList.Add( new CommandResponseHandler(OnReadDataResponse2) );
			responseHandlerTable.Add("V2", resList);

			loginCommandResponseHandler = new CommandResponseHandler(OnWriteCommandResponse);

			// Synchronous Write calls pass this to the queue, so completion of their entry goes to
			// the wait thread instead of a caller callback.
			writeCommandRequestResponseHandler = new CommandRequestResponseHandler(writeWaitThread.OnWriteWaitResponse);

			// From here on the queue reports each finished entry to OnSynchronizedResponseHandler.
			sr.SetSynchronizedResponse( syncResponse );

			// One response table and one escape table per queue level; QueueLevel values reach
			// WriteWaitSP = 8, so QueueLevelMax has to be at least 9 or lookups at the higher
			// levels fail.
			for(int i = 0; i < cmdQueueMan.QueueLevelMax; i++)
			{
				ResponseArray.Add( new Hashtable() );
				escapeHanlerHash.Add( i, new Hashtable() );
			}

			ClearLastError();
		}

		/// <summary>
		/// ドキュメントを設定します
		/// <para>ドキュメントからデーターマネージャを取得するために保持します</para>
		/// </summary>
		/// <param name="doc"></param>
		public virtual void SetDocument(IDocument doc)
		{
			// Only stored here; the data manager is taken from it on the first V1 data reply.
			this.doc = doc;
		}

		protected IDocument doc = null;

		/// <summary>
		/// エラー情報
		/// </summary>
		protected virtual void ClearLastError()
		{
			lastError = 0;
		}

		private int GetLastError(int errorCode)
		{
			// Moves a local code into this module's range: 302 becomes 302 + 0x14000000 + 0x250000
			// = 0x1425012E.
			return errorCode + 0x14000000 + 0x250000;
		}
		
		private void SetLastError(int errorCode)
		{
			// Codes set through here are always offset; OpenPort and ClosePort copy the port
			// manager's code as it is.
			lastError = GetLastError(errorCode);
		}

		public virtual bool AddCommandVersionTable(string versionNo)
		{
			// Creates the table on the first use of a version and reuses it after that; either way
			// it becomes current, so the following AddCommandData calls fill that version's table.
			// The method always returns true.
			if(!commandVersionTable.ContainsKey(versionNo))
			{
				Hashtable cmdTable = new Hashtable();
				commandVersionTable.Add(versionNo, cmdTable);
				cmdDataTable = cmdTable;
			}
			else
			{
				cmdDataTable = (Hashtable)commandVersionTable[versionNo];
			}

			return true;
		}

		/// <summary>
		/// コマンドデータを追加する
		/// </summary>
		/// <param name="cmdKey"></param>
		/// <param name="cmdData"></param>
		/// <returns></returns>
		/// <remarks>
		/// commandDataTableにcmdKey, cmdDataのペアで保存する。すでに同じになっているとき（２度目の呼び出し）は、保存しない。
		/// </remarks>
		public virtual bool AddCommandData(string cmdKey, object cmdData)
		{
			ClearLastError();
			// A key already present keeps its first data, and the second call still reports
			// success.
			if(cmdDataTable.ContainsKey(cmdKey))
				return true;

			cmdDataTable.Add(cmdKey, cmdData);
			return true;
		}

		public virtual bool AddAddressItem(AddressItem addressItem)
		{
			ClearLastError();

			// A clash on either the address or the name rejects the item with 302 and leaves both
			// tables unchanged, so lookups by address and by name never disagree.
			if(addressItemTableForAddresSearch.ContainsKey(addressItem.FullAddress) 
				|| addressItemTableForNameSearch.ContainsKey(addressItem.Name))
			{
				SetLastError(302);
				return false;
			}

			addressItemTableForAddresSearch.Add(addressItem.FullAddress, addressItem);
			addressItemTableForNameSearch.Add(addressItem.Name, addressItem);
			return true;
		}

		public bool AddCommandKey(string commandKey)
		{
			// Only one key is kept; a later call replaces it.
			dataRWCommandKey = commandKey;
			return true;
		}

		public bool AddCommandKey(string commandKey, byte commandCode)
		{
			// A duplicate name fails with 302 and the first code stays.
			if(dataRWCommandKeyTable.ContainsKey(commandKey))
			{
				SetLastError(302);
				return false;
			}

			dataRWCommandKeyTable.Add(commandKey, commandCode);

			return true;
		}
		
		/// <summary>
		/// プロトコルのバージョン情報
		/// </summary>
		public virtual string ProtocolVersion
		{
			get { return protocolVersion; }
			set 
			{
				// The value must be a key of responseHandlerTable, V1 or V2, or list is null and
				// reading its handlers fails; cmdDataTable becomes null unless
				// AddCommandVersionTable registered this version beforehand.
				protocolVersion = value; 
				cmdDataTable = (Hashtable)commandVersionTable[protocolVersion];

				ArrayList list = (ArrayList)responseHandlerTable[protocolVersion];
				// Indexes follow the order the constructor used: 0 write command, 1 write data, 2
				// read command, 3 read data.
				writeCommandResponseHandler = (CommandResponseHandler)list[0];
				writeDataResponseHandler = (CommandResponseHandler)list[1];
				readCommandResponseHandler = (CommandResponseHandler)list[2];
				readDataResponseHandler = (CommandResponseHandler)list[3];
				return;
			}
		}
		public virtual bool OpenPort(int axis)
		{
			ClearLastError();
			// The axis is stored before opening and goes into every V1 command built afterwards.
			this.axis = axis;
			bool result = portMan.OpenPort();
			// The port manager's own error code is copied without the module offset.
			lastError = ((ILastError)portMan).LastError;
			
			// Only a V2 queue manager of this concrete type has a frame counter, and it restarts
			// on every open.
			if(protocolVersion == "V2" && cmdQueueManager is CommandQueueManager2Impl)
			{
				((CommandQueueManager2Impl)cmdQueueManager).ResetFrameCount();
			}
			return result;
		}
		public virtual bool ClosePort()
		{
			bool result = portMan.ClosePort();
			lastError = ((ILastError)portMan).LastError;
			return result;
		}
		public bool IsOpen
		{
			get { return portMan.IsOpen; }
		}

		/// <summary>
		/// ログイン維持処理のコマンドセット
		/// </summary>
		/// <param name="cmdKeys"></param>
		/// <param name="crrh"></param>
		/// <returns></returns>
		public virtual SendDataIdItem LoginKeep(string[] cmdKeys, CommandRequestResponseHandler crrh)
		{
			ClearLastError();
			
			int timerQueueLevel = (int)QueueLevel.LoginKeep;
			// Every queued request here has the same shape: queue at a fixed level, return null
			// with lastError set on failure, otherwise also register crrh as the escape handler so
			// completion still reaches it after the response table is cleared.
			SendDataIdItem sid = SetCommandMulti(timerQueueLevel, cmdKeys, crrh, null, writeCommandResponseHandler);

			if(sid == null)
				return null;

			SetEscapeResposeHandler(timerQueueLevel, sid.Id, crrh);
			
			return sid;
		}

		/// <summary>
		/// ポーリング処理のコマンドセット
		/// </summary>
		/// <param name="cmdKeys"></param>
		/// <param name="crrh"></param>
		/// <returns></returns>
		public virtual SendDataIdItem PollingMulti(string[] cmdKeys, CommandRequestResponseHandler crrh)
		{
			ClearLastError();
			
			int queueLevel = (int)QueueLevel.PollingMulti;
			// The write command handler checks each reply and passes it to its command data but
			// never calls a save handler, which matches passing no srrh.
			SendDataIdItem sid = SetCommandMulti(queueLevel, cmdKeys, crrh, null, writeCommandResponseHandler);
			
			if(sid == null)
				return null;

			SetEscapeResposeHandler(queueLevel, sid.Id, crrh);
			
			return sid;
		}
		
		/// <summary>
		/// 高速ポーリング処理のコマンドセット
		/// </summary>
		/// <param name="cmdKeys"></param>
		/// <param name="crrh"></param>
		/// <returns></returns>
		public virtual SendDataIdItem AdvancedPollingMulti(string[] cmdKeys, CommandRequestResponseHandler crrh)
		{
			ClearLastError();
			
			int queueLevel = (int)QueueLevel.AdvancedPollingMulti;
			// Differs from PollingMulti only in the queue level used.
			SendDataIdItem sid = SetCommandMulti(queueLevel, cmdKeys, crrh, null, writeCommandResponseHandler);
			
			if(sid == null)
				return null;

			SetEscapeResposeHandler(queueLevel, sid.Id, crrh);
			
			return sid;
		}

		/// <summary>
		/// 画面上にあるコマンドを一括で送る
		/// </summary>
		/// <param name="cmdItemList"></param>
		/// <param name="crrh"></param>
		public virtual SendDataIdItem WriteMulti(ArrayList cmdItemList, string cmdKey, CommandRequestResponseHandler crrh)
		{
			ClearLastError();
			// Set before queuing because the V1 data response handlers read it for each reply.
			dataCmdKey = cmdKey;
			int queueLevel = (int)QueueLevel.WriteMulti;
			// The write data handler never calls a save handler, which matches passing no srrh.
			SendDataIdItem sid = SetCommandMulti(queueLevel, cmdItemList, crrh, null, writeDataResponseHandler);
			
			if(sid == null)
				return null;
		
			SetEscapeResposeHandler(queueLevel, sid.Id, crrh);
			
			return sid;
		}

		/// <summary>
		/// 画面上にあるコマンドを一括で送る
		/// </summary>
		/// <param name="cmdItemList"></param>
		/// <param name="crrh"></param>
		public virtual SendDataIdItem WriteMulti(ArrayList cmdItemList, string cmdKey, CommandRequestResponseHandler crrh, SaveRequestResponseHandler srrh)
		{
			ClearLastError();
			dataCmdKey = cmdKey;
			int queueLevel = (int)QueueLevel.WriteMulti;
			// Although this is a write, the read data handler is used so that each good reply is
			// passed to srrh.
			SendDataIdItem sid = SetCommandMulti(queueLevel, cmdItemList, crrh, srrh, readDataResponseHandler);
			
			if(sid == null)
				return null;
		
			SetEscapeResposeHandler(queueLevel, sid.Id, crrh);
			
			return sid;
		}

		public virtual SendDataIdItem WriteMulti(Data[] datas, CommandRequestResponseHandler crrh)
		{
			ClearLastError();
			// Reset first so a failed build leaves SendDataCount at 0.
			sendDataCount = 0;

			// Builds write packets with 62 and 41 as the range and scattered-list limits for
			// ContinuityIdCheck; the V1 path does not use these limits.
			ArrayList commandItemList = MakeCommandItemList(datas, 62, 
				41, RequestState.WriteData);

			// null means the build failed: an unknown protocol version or, in V2, a missing
			// address item.
			if(commandItemList == null)
				return null;

			// An empty list, such as when every entry is excluded, fails with 5121 instead of
			// queuing nothing.
			if(commandItemList.Count == 0)
			{
				SetLastError(5121);
				return null;
			}

			sendDataCount = commandItemList.Count;

			dataCmdKey = dataRWCommandKey;

			int queueLevel = (int)QueueLevel.WriteMulti;

			SendDataIdItem sid = SetCommandMulti(queueLevel, commandItemList, crrh,	null, writeDataResponseHandler);
			
			if(sid == null)
				return null;

			// Pins the batch buffer just built to this queue entry, so its replies keep finding
			// their formatters after the next batch replaces dataRWCommandBuffer.
			KeepRWCommandBuffer(sid);
			SetEscapeResposeHandler(queueLevel, sid.Id, crrh);
			
			return sid;
		}

		public virtual SendDataIdItem WriteMulti(Data[] datas, CommandRequestResponseHandler crrh, SaveRequestResponseHandler srrh)
		{
			ClearLastError();
			sendDataCount = 0;

			// This overload builds read packets, with limits 62 and 13, and uses the read data
			// handler, so each good reply is passed to srrh.
			ArrayList commandItemList = MakeCommandItemList(datas, 62, 
				13, RequestState.ReadData);

			if(commandItemList == null)
				return null;

			if(commandItemList.Count == 0)
			{
				SetLastError(5121);
				return null;
			}

			sendDataCount = commandItemList.Count;

			dataCmdKey = dataRWCommandKey;

			int queueLevel = (int)QueueLevel.WriteMulti;

			SendDataIdItem sid = SetCommandMulti(queueLevel, commandItemList, crrh,	srrh, readDataResponseHandler);
			
			if(sid == null)
				return null;

			KeepRWCommandBuffer(sid);
			SetEscapeResposeHandler(queueLevel, sid.Id, crrh);
			
			return sid;
		}
		
		/// <summary>
		/// 画面上に表示されているコマンドを一括で送る
		/// </summary>
		/// <param name="cmdKeys"></param>
		/// <param name="crrh"></param>
		public virtual SendDataIdItem WriteMulti(string[] cmdKeys, CommandRequestResponseHandler crrh)
		{
			ClearLastError();
			int queueLevel = (int)QueueLevel.WriteMulti;
			// Unlike the Data array overloads, dataCmdKey is left as it was, because command key
			// replies are looked up under their own keys.
			SendDataIdItem sid = SetCommandMulti(queueLevel, cmdKeys, crrh, null, writeCommandResponseHandler);
			
			if(sid == null)
				return null;

			SetEscapeResposeHandler(queueLevel, sid.Id, crrh);
			
			return sid;
		}

		/// <summary>
		/// 画面上に表示されているコマンドを一括で送る
		/// </summary>
		/// <param name="cmdKeys"></param>
		/// <param name="crrh"></param>
		public virtual SendDataIdItem WriteMulti(string[] cmdKeys, CommandRequestResponseHandler crrh, SaveRequestResponseHandler srrh)
		{
			ClearLastError();
			int queueLevel = (int)QueueLevel.WriteMulti;

			// The read command handler is used so each good reply goes to its command data and
			// then to srrh.
			SendDataIdItem sid = SetCommandMulti(queueLevel, cmdKeys, crrh, srrh, readCommandResponseHandler);
			if(sid == null)
				return null;

			SetEscapeResposeHandler(queueLevel, sid.Id, crrh);
			
			return sid;
		}

		/// <summary>
		/// データ連続収集の要求
		/// </summary>
		/// <param name="cmdKeys"></param>
		/// <param name="crrh"></param>
		/// <param name="srrh"></param>
		/// <returns></returns>
		public virtual SendDataIdItem WriteStreaming(string[] cmdKeys, CommandRequestResponseHandler crrh, SaveRequestResponseHandler srrh)
		{
			ClearLastError();
			int queueLevel = (int)QueueLevel.Streaming;
			// Streaming uses the read command handler so that every reply is passed to srrh.
			SendDataIdItem sid = SetCommandMulti(queueLevel, cmdKeys, crrh, srrh, readCommandResponseHandler);

			if(sid == null)
				return null;
		
			SetEscapeResposeHandler(queueLevel, sid.Id, crrh);
			
			return sid;
		}
		
		/// <summary>
		/// NVゲートウェイ経由でのポーリングの要求
		/// </summary>
		/// <param name="cmdKeys"></param>
		/// <param name="crrh"></param>
		/// <returns></returns>
		public virtual SendDataIdItem NvPollingMulti(string[] cmdKeys, CommandRequestResponseHandler crrh)
		{
			ClearLastError();
			int queueLevel = (int)QueueLevel.NVPollingMulti;
			// Same shape as PollingMulti, at the NVPollingMulti level.
			SendDataIdItem sid = SetCommandMulti(queueLevel, cmdKeys, crrh, null, writeCommandResponseHandler);
			
			if(sid == null)
				return null;

			SetEscapeResposeHandler(queueLevel, sid.Id, crrh);
			
			return sid;
		}
		
		/// <summary>
		/// NVゲートウェイ経由での書き込み
		/// </summary>
		/// <param name="cmdKeys"></param>
		/// <param name="crrh"></param>
		/// <returns></returns>
		public virtual SendDataIdItem NVWriteMulti(string[] cmdKeys, CommandRequestResponseHandler crrh)
		{
			ClearLastError();
			int queueLevel = (int)QueueLevel.NVWriteMulti;
			// Writes at the NVWriteMulti level and, like the key array WriteMulti, passes no srrh.
			SendDataIdItem sid = SetCommandMulti(queueLevel, cmdKeys, crrh, null, writeCommandResponseHandler);
			
			if(sid == null)
				return null;
            
			SetEscapeResposeHandler(queueLevel, sid.Id, crrh);
			
			return sid;
		}

		/// <summary>
		/// コマンドの送信完了を待つスレッドに送信を依頼する
		/// </summary>
		/// <param name="cmdKey"></param>
		/// <returns></returns>
		public virtual int Write(string cmdKey)
		{
			int result = 0;

			ClearLastError();
			int queueLevel = (int)QueueLevel.WriteWait;
			// The single key is wrapped in a one-element array to use the shared queuing path; the
			// wait count is that array's length, 1.
			string[] cmdKeys = new string[]{cmdKey};
			// The wait state is reset before queuing, since the queue can answer as soon as the
			// command is set.
			writeWaitThread.EventReset();
            // Completion goes to the wait thread through writeCommandRequestResponseHandler
            // instead of a caller callback.
            SendDataIdItem sid = SetCommandMulti(queueLevel, cmdKeys, writeCommandRequestResponseHandler, null, writeCommandResponseHandler);

			// When queuing fails, lastError already holds the offset code and is returned without
			// waiting.
			if(sid == null)
				result = lastError;
			else
			{
				// Blocks until the wait thread returns and then removes the entry; ClearSendData
				// leaves WriteWait entries alone, so this delete is what frees them.
				result = writeWaitThread.WriteWait(cmdKeys.Length);
				DeleteSendData(sid);
			}
			return result;
		}

		/// <summary>
		/// コマンドの送信完了を待つスレッドに送信を依頼する
		/// </summary>
		/// <param name="cmdItemList"></param>
		/// <returns></returns>
		public virtual int Write(ArrayList cmdItemList)
		{
			ClearLastError();
			int queueLevel = (int)QueueLevel.WriteWait;
			writeWaitThread.EventReset();
			SendDataIdItem sid = SetCommandMulti(queueLevel, cmdItemList, writeCommandRequestResponseHandler, null, writeCommandResponseHandler);
			// The item count is passed to the wait, one per queued command.
			int ret = writeWaitThread.WriteWait(cmdItemList.Count);

			if(sid != null)
				DeleteSendData(sid);
			
			return ret;
		}

		/// <summary>
		/// コマンドの送信完了を待つスレッドに送信を依頼する
		/// </summary>
		/// <param name="cmdKey"></param>
		/// <returns></returns>
		public virtual int WriteSP(string cmdKey)
		{
			ClearLastError();
			ArrayList cmdItemList = new ArrayList();
			// The item is built from the command table in V1 form whatever ProtocolVersion is set;
			// an unknown key returns the offset 5154 code.
			CommandItem cmdItem = GetCommandItem(cmdKey);
			if(cmdItem == null)
				return lastError;
			cmdItemList.Add(cmdItem);
			int queueLevel = (int)QueueLevel.WriteWaitSP;
			writeWaitThread.EventReset();
			// WriteWaitSP keeps these apart from normal Write entries, and
			// loginCommandResponseHandler checks the reply with the V1 write command handler.
			SendDataIdItem sid = SetCommandMulti(queueLevel, cmdItemList, writeCommandRequestResponseHandler, null, loginCommandResponseHandler);
			int ret = writeWaitThread.WriteWait(cmdItemList.Count);

			if(sid != null)
				DeleteSendData(sid);

			return ret;
		}
		
		/// <summary>
		/// コマンドを一括でサンドする設定
		/// </summary>
		/// <param name="queueLevel"></param>
		/// <param name="cmdKeys"></param>
		/// <param name="crrh"></param>
		/// <returns></returns>
		protected virtual SendDataIdItem SetCommandMulti(int queueLevel, string[] cmdKeys, CommandRequestResponseHandler crrh,  
			SaveRequestResponseHandler srrh, CommandResponseHandler commandResponseHandler)
		{
			// Reset so a failed build reports 0 items.
			sendDataCount = 0;
			ArrayList commandItemList = MakeCommandItemList(cmdKeys);
			if(commandItemList == null)
				return null;
		
			// An empty key array gives an empty list and fails with 5121.
			if(commandItemList.Count == 0)
			{
				SetLastError(5121);
				return null;
			}
			sendDataCount = commandItemList.Count;
			return SetCommandMulti(queueLevel, commandItemList, crrh, srrh, commandResponseHandler);
		}

		/// <summary>
		/// コマンドを一括でサンドする設定
		/// </summary>
		/// <param name="queueLevel"></param>
		/// <param name="cmdItemList"></param>
		/// <param name="crrh"></param>
		/// <returns></returns>
		protected virtual SendDataIdItem SetCommandMulti(int queueLevel, ArrayList cmdItemList, CommandRequestResponseHandler crrh,  
			SaveRequestResponseHandler srrh, CommandResponseHandler commandResponseHandler)
		{
			// The queue sends at once: the handler is added under the lock the response takes, so a
			// quick response finds it.
			lock(ResponseArray)
			{
			// The queue returns a negative id on failure, which becomes 5155.
			int queueId = cmdQueueManager.SetCommandList(queueLevel, cmdItemList, commandResponseHandler);

			if(queueId < 0)
			{
				SetLastError(5155);
				return null;
			}

			// A queue id already present at this level, or a level past ResponseArray, fails
			// registration with 5136.
			if(!AddResponseHandler(queueLevel, queueId, crrh, srrh))
				return null;

			// Level and id together identify the entry for DeleteSendData and for the per-queue
			// buffer key.
			return new SendDataIdItem(queueLevel, queueId);
			}
		}

		protected virtual ArrayList MakeWriteCommandItemList(string[] cmdKeys)
		{
			SortCommandIdList(cmdKeys);
			return null;
		}

		protected virtual ArrayList SortCommandIdList(string[] cmdKeys)
		{
			foreach(string cmdKey in cmdKeys)
			{
				if(GetCommandItem(cmdKey) == null)
					return null;
			}

			return null;
		}

		protected virtual ArrayList MakeReadCommandItemList(string[] cmdKeys)
		{

			return null;
		}

		protected virtual ArrayList MakeCommandItemList(string[] cmdKeys)
		{
			ArrayList commandItemList = new ArrayList();
			
			// V2 packet numbers start at 0 for each batch and follow key order; as a byte the
			// counter wraps back to 0 after 255 items.
			byte idCount = 0;

			foreach(string key in cmdKeys)
			{
				CommandItem cmdItem = null;

				// V1 uses the command's stored write command; V2 builds a packet from its
				// formatter and its address items.
				if(protocolVersion == "V1")
				{
					cmdItem = GetCommandItem(key);
				}
				else if(protocolVersion == "V2")
				{
					cmdItem = GetCommandItem2(idCount, key);
				}
				else
				{
					// Any other version fails the whole list with 5154.
					SetLastError(5154);
					return null;
				}

				// A missing key fails the whole list; the helper has already set 5154.
				if(cmdItem == null)
					return null;
		
				commandItemList.Add(cmdItem);
				idCount++;
			}

			return commandItemList;
		}

		protected virtual ArrayList MakeCommandItemList(Data[] datas, int contLen, 
			int discontLen, RequestState status)
		{
			ArrayList commandItemList = null;

			// ProtocolVersion V1の処理
			if(protocolVersion == "V1")
			{
				commandItemList = new ArrayList();
				// V1 sends one packet per Data entry, keyed by its Gid as text, which the V1 data
				// handlers parse back to find the Data.
				for(int i = 0; i < datas.Length; i++)
				{
					Data dt = datas[i];

					// Gids above maxId are skipped before the exclude check.
					if(dt.Gid > maxId)
						continue;

					if(excludeIdLists != null)
					{
						if(excludeIdLists.Contains(dt.Gid))
							continue;
					}

					string key = dt.Gid.ToString();

					// The Data's protocol must be a DataCommandProtocolFormatterImpl or the cast
					// throws.
					DataCommandProtocolFormatterImpl protocol = (DataCommandProtocolFormatterImpl)dt.Protocol;
					byte[] cmdSeq = null;
					if(status == RequestState.ReadData)
					{
						cmdSeq = protocol.GetReadCommand(axis, dt);
					}
					else if(status == RequestState.WriteData)
					{
						cmdSeq = protocol.GetWriteCommand(axis, dt);
					}

					// The expected reply size comes from the protocol, not from the built command.
					int resLength = dt.Protocol.GetResponseSize();

					CommandItem item = new CommandItem(key, cmdSeq, resLength);
					commandItemList.Add(item);
				}
			}
			else if(protocolVersion == "V2")
			{
				// Exclusions are counted first so gidArray gets exactly one slot per kept entry;
				// this path does not filter by maxId.
				int cnt = 0;
				if(excludeIdLists != null)
				{
					for(int i = 0; i < datas.Length; i++)
					{
						if(excludeIdLists.Contains(datas[i].Gid))
							cnt++;
					}
				}

				Hashtable dataMap = new Hashtable();

				int[] gidArray = new int[datas.Length - cnt];
				int exCnt = 0;
				for(int i = 0; i < datas.Length; i++)
				{
					if(excludeIdLists != null)
					{
						if(excludeIdLists.Contains(datas[i].Gid))
							continue;
					}

					gidArray[exCnt++] = datas[i].Gid;
					// dataMap lets the write section find each Data by Gid; Hashtable.Add throws
					// if two kept entries share a Gid.
					dataMap.Add(datas[i].Gid, datas[i]);
				}

				// ContinuityIdCheck needs ascending order to find runs.
				Array.Sort(gidArray);

				// contLen caps the length of a range packet; runs of discontLen IDs or fewer go
				// into scattered-list packets.
				Hashtable idDatas = ContinuityIdCheck(gidArray, contLen, discontLen);
				commandItemList = MakeV2CommandItemList(idDatas, dataMap, status);
			}

			// Stays null for a version other than V1 or V2, and the callers treat that as failure.
			return commandItemList;
		}

		/// <summary>
		/// Builds one packet per range and then one per scattered list, all sharing one packet
		/// number counter that starts at 0. Each packet's key is its first ID, and its CommandData2
		/// is stored under that key in dataRWCommandBuffer so the V2 data response handlers can
		/// find it. A new buffer is started for each batch, and the data WriteMulti overloads keep it
		/// per queue entry. An AddressItem missing for any ID aborts the whole list with null.
		/// </summary>
		protected virtual ArrayList MakeV2CommandItemList(Hashtable idDatas, Hashtable dataArray, 
			RequestState status)
		{
			ArrayList commandItemList = new ArrayList();
			// Each batch gets its own buffer, so earlier queued batches keep their entries.
			dataRWCommandBuffer = new Hashtable();
			
			// NonAddress holds range strings such as 7-9 and FullAddress holds lists of single
			// IDs; ContinuityIdCheck always supplies both keys.
			ArrayList nonAddIDs = (ArrayList)idDatas["NonAddress"];
			ArrayList fullAddIDs = (ArrayList)idDatas["FullAddress"];

			//read section
			if(status == RequestState.ReadData)
			{
				// Unboxing throws if NonAddressRead was never added through AddCommandKey.
				byte nonReadCommand = (byte)dataRWCommandKeyTable["NonAddressRead"];
				// One counter spans both loops, so scattered-list packets continue numbering after
				// the range packets; it wraps to 0 after 255.
				byte localPacknoId = 0;
				for(int i = 0; i < nonAddIDs.Count; i++)
				{
					// Splitting 7-9 gives start 7 and end 9, both included in the loop below.
					string[] ad = ((string)nonAddIDs[i]).Split(new char[]{'-'});
					
					NonAddressReadPacketFormatterImpl nonReadFormatter = 
						new NonAddressReadPacketFormatterImpl(nonReadCommand);

					CommandData2 readCommandData = new CommandData2(nonReadFormatter);

					int start = Int32.Parse(ad[0]);
					int end = Int32.Parse(ad[1]);

					ArrayList mapSet = new ArrayList();

					for(int j = start; j <= end; j++)
					{
						// Address items are looked up by the name Data- followed by the ID, so
						// every ID in the range must have been added with AddAddressItem.
						string mapKey = "Data-" + j.ToString();
						readCommandData.AddAddressMapKey(mapKey);
						AddressItem adItem = GetAddressItem(mapKey);
						// One missing address item fails the whole request.
						if(adItem == null)
							return null;

						mapSet.Add(adItem);
					}
				
					// The range's first ID keys both the buffer entry and the CommandItem, so the
					// V2 data handlers find this formatter under the reply's command key.
					string cmdKey = start.ToString();
					dataRWCommandBuffer.Add(cmdKey, readCommandData);
				
					byte[] cmdSeq = nonReadFormatter.GetSendPacket(localPacknoId++, mapSet);
					int resSisze = nonReadFormatter.ResponseSize;
					CommandItem cmdItem = new CommandItem(cmdKey, cmdSeq, resSisze);
					commandItemList.Add(cmdItem);
				}

				byte fullReadCommand = (byte)dataRWCommandKeyTable["FullAddressRead"];
				for(int i = 0; i < fullAddIDs.Count; i++)
				{
					FullAddressReadPacketFormatterImpl fullReadFormatter = 
						new FullAddressReadPacketFormatterImpl(fullReadCommand);

					CommandData2 readCommandData = new CommandData2(fullReadFormatter);

					// Each scattered list holds at most discontLen IDs, and its first ID becomes
					// the key.
					ArrayList currArray = (ArrayList)fullAddIDs[i];

					ArrayList mapSet = new ArrayList();

					for(int j = 0; j < currArray.Count; j++)
					{
						string mapKey = "Data-" + ((int)currArray[j]).ToString();
						readCommandData.AddAddressMapKey(mapKey);
						AddressItem adItem = GetAddressItem(mapKey);
						if(adItem == null)
							return null;

						mapSet.Add(adItem);
					}
				
					string cmdKey = ((int)currArray[0]).ToString();
					dataRWCommandBuffer.Add(cmdKey, readCommandData);
				
					byte[] cmdSeq = fullReadFormatter.GetSendPacket(localPacknoId++, mapSet);
					int resSisze = fullReadFormatter.ResponseSize;
					CommandItem cmdItem = new CommandItem(cmdKey, cmdSeq, resSisze);
					commandItemList.Add(cmdItem);
				}
			}
			//write section
			else if(status == RequestState.WriteData)
			{
				// The write side mirrors the read side but also copies each Data's CmdData into
				// its address item before the packet is built, so the packet carries the values to
				// write.
				byte nonReadCommand = (byte)dataRWCommandKeyTable["NonAddressWrite"];
				byte localPacknoId = 0;
				for(int i = 0; i < nonAddIDs.Count; i++)
				{
					string[] ad = ((string)nonAddIDs[i]).Split(new char[]{'-'});
					
					NonAddressWritePacketFormatterImpl nonWriteFormatter = 
						new NonAddressWritePacketFormatterImpl(nonReadCommand);

					CommandData2 writeCommandData = new CommandData2(nonWriteFormatter);

					int start = Int32.Parse(ad[0]);
					int end = Int32.Parse(ad[1]);

					ArrayList mapSet = new ArrayList();

					for(int j = start; j <= end; j++)
					{
						string mapKey = "Data-" + j.ToString();
						writeCommandData.AddAddressMapKey(mapKey);
						AddressItem adItem = GetAddressItem(mapKey);
						if(adItem == null)
							return null;

						//set data
						Data tmpData = (Data)dataArray[(short)j];
						// The value is set on the registered AddressItem itself, the same object
						// that later lookups by name return.
						adItem.Data = tmpData.CmdData;

						mapSet.Add(adItem);
					}
				
					string cmdKey = start.ToString();
					dataRWCommandBuffer.Add(cmdKey, writeCommandData);
				
					byte[] cmdSeq = nonWriteFormatter.GetSendPacket(localPacknoId++, mapSet);
					int resSisze = nonWriteFormatter.ResponseSize;
					CommandItem cmdItem = new CommandItem(cmdKey, cmdSeq, resSisze);
					commandItemList.Add(cmdItem);
				}

				byte fullReadCommand = (byte)dataRWCommandKeyTable["FullAddressWrite"];
				for(int i = 0; i < fullAddIDs.Count; i++)
				{
					FullAddressWritePacketFormatterImpl fullWriteFormatter = 
						new FullAddressWritePacketFormatterImpl(fullReadCommand);

					CommandData2 writeCommandData = new CommandData2(fullWriteFormatter);

					ArrayList currArray = (ArrayList)fullAddIDs[i];

					ArrayList mapSet = new ArrayList();

					for(int j = 0; j < currArray.Count; j++)
					{
						string mapKey = "Data-" + ((int)currArray[j]).ToString();
						writeCommandData.AddAddressMapKey(mapKey);
						AddressItem adItem = GetAddressItem(mapKey);
						if(adItem == null)
							return null;

						//set data
						Data tmpData = (Data)dataArray[(short)(int)currArray[j]];
						adItem.Data = tmpData.CmdData;
						
						mapSet.Add(adItem);
					}
				
					string cmdKey = ((int)currArray[0]).ToString();
					dataRWCommandBuffer.Add(cmdKey, writeCommandData);
				
					byte[] cmdSeq = fullWriteFormatter.GetSendPacket(localPacknoId++, mapSet);
					int resSisze = fullWriteFormatter.ResponseSize;
					CommandItem cmdItem = new CommandItem(cmdKey, cmdSeq, resSisze);
					commandItemList.Add(cmdItem);
				}
			}
			return commandItemList;
		}

		/// <summary>
		/// Splits sorted IDs into ranges and scattered lists. With contLen 4 and discontLen 2, IDs
		/// 1,2,3,4,5,7,8,9,20 give ranges 1-4 and 7-9 and one scattered list [5,20]: 1 to 4 reaches
		/// contLen, 5 starts a fresh run that the gap ends at length 1, 7 to 9 is longer than
		/// discontLen when the gap before 20 closes it, and 20 is left over at the end.
		/// </summary>
		protected Hashtable ContinuityIdCheck(int[] ids, int contLen, int discontLen)
		{
			ArrayList idList = new ArrayList();

			ArrayList discontIdList = new ArrayList();
						
			int prevID = 0;
			ArrayList contIDs = new ArrayList();
			for(int i = 0; i < ids.Length; i++)
			{
				int currID = ids[i];

				// A run closed at contLen restarts here, so the ID right after a full range begins
				// a new run even when it is consecutive.
				if(contIDs.Count == 0)
				{
					contIDs.Add(currID);
					prevID = currID;
				}
				else
				{
					//Id連続
					if(prevID + 1 == currID)
					{
						contIDs.Add(currID);
						// A run is cut as soon as it reaches contLen, so no range is longer than
						// contLen.
						if(contIDs.Count == contLen)
						{
							//contLenに達したら連続IDのコマンドを作る
							string cmdKeys = contIDs[0].ToString() + "-" + 
								contIDs[contIDs.Count -1].ToString();
							idList.Add(cmdKeys);
							contIDs.Clear();
						}
					}
					else
					{
						//discontLenを越えるときは連続IDのコマンドを作る
						if(contIDs.Count > discontLen)
						{
							string cmdKeys = contIDs[0].ToString() + "-" + 
								contIDs[contIDs.Count -1].ToString();

							idList.Add(cmdKeys);
						}
						else
						{
							// 非連続IDとして溜めて置く
							discontIdList.AddRange(contIDs);
						}

						contIDs.Clear();

						contIDs.Add(currID);
					}

					prevID = currID;
				}
			}

			// The last open run follows the same rule as a run closed at a gap.
			if(contIDs.Count != 0)
			{
				if(contIDs.Count > discontLen)
				{
					string cmdKeys = contIDs[0].ToString() + "-" + 
						contIDs[contIDs.Count -1].ToString();

					idList.Add(cmdKeys);
				}
				else
				{
					// 非連続IDとして溜めて置く
					discontIdList.AddRange(contIDs);
				}

				contIDs.Clear();
			}




			// discontIdListで集めたIDを
			// discontLen件ずつのコマンドにする。

			ArrayList discontLists = new ArrayList();
			// Scattered IDs are cut into lists of discontLen, the last one shorter: 5 IDs with
			// discontLen 2 give lists of 2, 2 and 1.
			for(int i = 0; i < discontIdList.Count; i += discontLen)
			{
				int cnt = discontLen;

				if((i + cnt) > discontIdList.Count)
					cnt = discontIdList.Count - i;

				ArrayList adList = discontIdList.GetRange(i, cnt);
				discontLists.Add(adList);
			}

			// Both keys are always present, with empty lists for empty input, so
			// MakeV2CommandItemList can cast them without a null check.
			return new Hashtable
				{
				{"NonAddress", idList},
				{"FullAddress", discontLists}
				};
			
		}

		/// <summary>
		/// key指定で、CommandItemを取得する（設定、初期化用）
		/// Protocol v1.0の指令を送る
		/// </summary>
		/// <param name="cmdKey"></param>
		/// <returns></returns>
		protected virtual CommandItem GetCommandItem(string cmdKey)
		{
			// Reads the current command table; a missing key sets 5154 and returns null.
			CommandData commandData = (CommandData)GetCommandData(cmdKey);

			if(commandData == null)
			{
				SetLastError(5154);
				return null;
			}

			ICommandProtocolFormatter cmdp = commandData.Protocol;
			byte[] cmdSeq = new byte[cmdp.GetCommandSize()];
			// The command is built for the current axis.
			cmdSeq = commandData.Protocol.GetWriteCommand(axis, commandData);
			int resLength = cmdp.GetResponseSize();
			return new CommandItem(cmdKey, cmdSeq, resLength);
		}

		protected virtual CommandItem GetCommandItem2(byte packetId, string cmdKey)
		{
			// A missing key gives 5154; a present entry has to be CommandData2 for the cast.
			CommandData2 commandData = (CommandData2)cmdDataTable[cmdKey];

			if(commandData == null)
			{
				SetLastError(5154);
				return null;
			}

			PacketFormatterBaseImpl formatter = commandData.PacketFormatter;
			ArrayList mapSet = null;
			ArrayList keyNames = commandData.GetMapAddressKeyArray();

			// Map keys name address items; names not registered are skipped, so the packet is
			// built from the items that exist, and with no keys mapSet stays null.
			if(keyNames != null)
			{
				mapSet = new ArrayList();
				for(int i = 0; i < keyNames.Count; i++)
				{
					string kName = (string)keyNames[i];
					AddressItem adItem = (AddressItem)addressItemTableForNameSearch[kName];
					if(adItem != null)
						mapSet.Add(adItem);
				}
			}

			// packetId is the item's position in its batch, supplied by MakeCommandItemList.
			byte[] cmdSeq = formatter.GetSendPacket(packetId, mapSet);
			return new CommandItem(cmdKey, cmdSeq, formatter.ResponseSize);
		}

		protected virtual bool AddResponseHandler(int queueLevel, int queueId, 
			CommandRequestResponseHandler crrh, SaveRequestResponseHandler srrh)
		{
			// Hashtable.Add throws for a queue id already present at this level and indexing
			// throws for a level past ResponseArray; both end as 5136 and false.
			try
			{
				Hashtable responseTable = (Hashtable)ResponseArray[queueLevel];
				ResponseHandlerItem handlerItem = new ResponseHandlerItem(crrh, srrh);
				responseTable.Add(queueId, handlerItem);
				return true;
			}
			catch
			{
				SetLastError(5136);
				return false; 
			}
		}
		protected virtual bool RemoveResponseHandler(int queueLevel, int queueId)
		{
			// Removing an id that is not there is not an error; only a bad level reaches the catch
			// and sets 5137.
			try
			{
				Hashtable responseTable = (Hashtable)ResponseArray[queueLevel];
				responseTable.Remove(queueId);
				return true;
			}
			catch
			{
				SetLastError(5137);
				return false;
			}
		}

		/// <summary>
		/// レスポンス結果のデリゲート関数（※キャンセル時のため）を保存
		/// </summary>
		/// <param name="queueLevel"></param>
		/// <param name="queueId"></param>
		/// <param name="crrh"></param>
		public virtual void SetEscapeResposeHandler(int queueLevel, int queueId, CommandRequestResponseHandler crrh)
		{
			// The first handler registered for an id is kept and later ones are ignored; the entry
			// outlives ClearSendData and is removed only by DeleteSendData.
			Hashtable hash = (Hashtable) escapeHanlerHash[queueLevel];
			if(!hash.Contains(queueId))
			{
				hash.Add(queueId, crrh);
			}
		}

		/// <summary>
		/// axisを取得する
		/// </summary>
		/// <returns></returns>
		public virtual int GetAxis()
		{
			return axis;
		}

		/// <summary>
		/// axisを更新する
		/// </summary>
		/// <param name="axis"></param>
		public virtual void SetAxis(int axis)
		{
			this.axis = axis;
		}

		/// <summary>
		/// key指定で、commandDataを取得する
		/// </summary>
		/// <param name="cmdKey"></param>
		/// <returns></returns>
		public virtual ICommandData GetCommandData(string cmdKey)
		{
			// Looks in the current version's table only; an unknown key gives null.
			return (ICommandData)cmdDataTable[cmdKey];
		}

		public virtual CommandData2 GetCommandData2(string cmdKey)
		{
			// The try turns an entry of another type into null instead of an InvalidCastException.
			try
			{
				return (CommandData2)cmdDataTable[cmdKey];
			}
			catch
			{
				return null;
			}
		}
		
		/// <summary>
		/// ポート通信　エラー処理をする
		/// </summary>
		/// <param name="errorCode"></param>
		/// <returns></returns>
		public virtual bool CheckPortError(int errorCode)
		{
			return portMan.CheckPortError(errorCode);
		}
				
		/// <summary>
		/// 送信データをクリアする
		/// </summary>
		public virtual void ClearSendData()
		{
			ClearLastError();
			cmdQueueManager.ClearCommandList();
			dataRWCommandBufferByQueue.Clear();
			// Only levels below WriteWait are cleared, so Write and WriteSP entries keep their
			// handlers until they delete themselves; escape handlers are not cleared, so a
			// completion arriving later still reaches its caller through them.
			for(int i = 0; i < (int)QueueLevel.WriteWait; i++)
			{
				Hashtable responseTable = (Hashtable)ResponseArray[i];
				responseTable.Clear();
			}
		}
		
		/// <summary>
		/// 送信データを削除する
		/// </summary>
		/// <param name="sendDataIdItem"></param>
		public virtual void DeleteSendData(SendDataIdItem sendDataIdItem)
		{
			ClearLastError();
			int queueId = sendDataIdItem.Id;
			int queueLevel = sendDataIdItem.Level;
			// A failed queue delete sets 5156, but the handlers and the pinned batch buffer are
			// still removed below.
			if(!cmdQueueManager.DeleteCommandList(queueLevel, queueId))
				SetLastError(5156);
			
			RemoveResponseHandler(queueLevel, queueId);
			dataRWCommandBufferByQueue.Remove(RWCommandBufferKey(queueLevel, queueId));

			((Hashtable)(escapeHanlerHash[queueLevel])).Remove(queueId);
		}

		/// <summary>
		/// 送信処理をキャンセルする
		/// </summary>
		/// <param name="cancelResponseHandler"></param>
		public virtual void Cancel(CancelResponseHandler cancelResponseHandler)
		{
			ClearLastError();
			// While isCancel is set, every response analysis reports Success without checking the
			// reply, until OnCancelResponse clears it.
			isCancel = true;
			// A second Cancel before the first completes replaces the stored callback.
			this.cancelResponseHandler = cancelResponseHandler;

			// 送信スレッドの完了を受けて、ここのメソッドを呼び出す
			CancelResponseHandler cancelHandler = new CancelResponseHandler(OnCancelResponse);
			// The queue calls back OnCancelResponse, which clears the flag and forwards the
			// result.
			cmdQueueManager.Cancel(cancelHandler);
		}

		/// <summary>
		/// キャンセルの結果を受ける
		/// </summary>
		/// <param name="cancelResult"></param>
		public virtual void OnCancelResponse(CancelHandlerResult cancelResult)
		{
			isCancel = false;
			// The stored callback is called without a null check, so Cancel must have been given
			// one.
			cancelResponseHandler(cancelResult);
		}
		
		/// <summary>
		/// コマンドを送った時のレスポンス処理
		/// コマンドのレスポンスを処理するメソッド
		/// </summary>
		/// <param name="result"></param>
		public virtual HandlerResult OnReadCommandResponse(ref int result, string commandKey, byte[] response, int retryCount, 
			int queueLevel, int queueId)
		{
			CommandData commandData = (CommandData)GetCommandData(commandKey);
			
			// ResponseAnalysis can rewrite result through ref, and the save steps run only on
			// Success.
			HandlerResult hResult = ResponseAnalysis(ref result, commandData, response, retryCount);

			if(hResult == HandlerResult.Success)
			{
				// レスポンスをデータに保存して、upper側から異常値系の対応
				SaveResoponseData(result, commandKey, response);
				// The caller's save handler runs after ProcessResponse has been given the reply.
				SaveDataRequestResponseHandler(result, commandKey, response, queueLevel, queueId);
			}

			return hResult;
		}

		public virtual HandlerResult OnReadCommandResponse2(ref int result, string commandKey, byte[] response, int retryCount, 
			int queueLevel, int queueId)
		{
			// V2 command replies are checked against the formatter stored under the same key in
			// the current command table.
			HandlerResult hResult = ResponseAnalysis2(ref result, commandKey, response, retryCount);

			if(hResult == HandlerResult.Success)
			{
				SaveResoponseData2(result, commandKey, response);
				SaveDataRequestResponseHandler(result, commandKey, response, queueLevel, queueId);
			}

			return hResult;
		}

		/// <summary>
		/// コマンドを返したときのレスポンス処理
		/// コマンドのレスポンスを処理するメソッド
		/// </summary>
		/// <param name="result">通常の受信結果返す（必ず処理対象）</param>
		public virtual HandlerResult OnWriteCommandResponse(ref int result, string commandKey, byte[] response, 
			int retryCount, int queueLevel, int queueId)
		{
			CommandData commandData = (CommandData)GetCommandData(commandKey);
			HandlerResult hResult = ResponseAnalysis(ref result, commandData, response, retryCount);

			if(hResult == HandlerResult.Success)
			{
				// Write command replies go to ProcessResponse but never reach a save handler.
				SaveResoponseData(result, commandKey, response);
			}
			
			return hResult;
		}

		public virtual HandlerResult OnWriteCommandResponse2(ref int result, string commandKey, byte[] response, 
			int retryCount, int queueLevel, int queueId)
		{
			HandlerResult hResult = ResponseAnalysis2(ref result, commandKey, response, retryCount);

			if(hResult == HandlerResult.Success)
			{
				SaveResoponseData2(result, commandKey, response);
			}
			
			return hResult;
		}

		/// <summary>
		/// データを返したときのレスポンス処理
		/// コマンドのレスポンスを処理するメソッド
		/// </summary>
		/// <param name="result">通常の受信結果返す（必ず処理対象）</param>
		public virtual HandlerResult OnReadDataResponse(ref int result, string commandKey, byte[] response, 
			int retryCount, int queueLevel, int queueId)
		{
			// The data manager is fetched from the document on first use; an application-level
			// manager has none and answers through the command data under dataCmdKey.
			if(dataMan == null && doc != null)
				dataMan = (IDataManager)doc.GetProperty("DataManager");

			CommandData commandData;

			int id = 0;
			// V1 data requests are keyed by Gid text, so a numeric key with a data manager
			// rebuilds the command data from that Data; any other key falls back to dataCmdKey.
			if(dataMan != null && int.TryParse(commandKey, out id))
			{
				Data data = dataMan.GetData(id);
				commandData = new CommandData(data.Protocol, data.CmdHeader, data.Cmd, data.Opt, data.ResHeader);
			}
			else
			{
				commandData = (CommandData)GetCommandData(dataCmdKey);
			}
		
			// The reply is only checked here; it is not passed to any ProcessResponse, only handed
			// to srrh on Success.
			HandlerResult hResult = ResponseAnalysis(ref result, commandData, response, retryCount);
			
			if(hResult == HandlerResult.Success)
			{
				SaveDataRequestResponseHandler(result, commandKey, response, queueLevel, queueId);
			}

			return hResult;
		}

		/// <summary>
		/// The V2 data handlers take their formatter from the batch buffer kept for their queue
		/// entry, or else from dataRWCommandBuffer, the latest batch built by
		/// MakeV2CommandItemList, not from cmdDataTable.
		/// </summary>
		public virtual HandlerResult OnReadDataResponse2(ref int result, string commandKey, byte[] response, 
			int retryCount, int queueLevel, int queueId)
		{
			CommandData2 commandData = GetQueuedRWCommandData(queueLevel, queueId, commandKey);
			HandlerResult hResult = ResponseAnalysis2(ref result, commandData, response, retryCount);
			
			if(hResult == HandlerResult.Success)
			{
				SaveDataRequestResponseHandler(result, commandKey, response, queueLevel, queueId);
			}

			return hResult;
		}

		/// <summary>
		/// データを返したときのレスポンス処理
		/// コマンドのレスポンスを処理するメソッド
		/// </summary>
		/// <param name="result">通常の受信結果返す（必ず処理対象）</param>
		public virtual HandlerResult OnWriteDataResponse(ref int result, string commandKey, byte[] response, 
			int retryCount, int queueLevel, int queueId)
		{
			if(dataMan == null && doc != null)
				dataMan = (IDataManager)doc.GetProperty("DataManager");

			CommandData commandData;
			if(dataMan != null)
			{
				// Unlike the read handler, the key is converted without TryParse, so it has to be
				// numeric whenever a data manager exists.
				Data data = dataMan.GetData(Convert.ToInt32(commandKey));
				commandData = new CommandData(data.Protocol, data.CmdHeader, data.Cmd, data.Opt, data.ResHeader);
			}
			else
			{
				commandData = (CommandData)GetCommandData(dataCmdKey);
			}

			HandlerResult hResult = ResponseAnalysis(ref result, commandData, response, retryCount);
			
			// Write data replies are checked only; nothing is saved and no save handler runs.
			return hResult;
		}

		public virtual HandlerResult OnWriteDataResponse2(ref int result, string commandKey, byte[] response, 
			int retryCount, int queueLevel, int queueId)
		{
			CommandData2 commandData = GetQueuedRWCommandData(queueLevel, queueId, commandKey);
			HandlerResult hResult = ResponseAnalysis2(ref result, commandData, response, retryCount);
			
			return hResult;
		}

		/// <summary>
		/// エラーレスポンス処理する
		/// </summary>
		/// <param name="result">通常の受信結果返す（必ず処理対象）</param>
		/// <param name="commandData"></param>
		/// <param name="response"></param>
		protected virtual HandlerResult ResponseAnalysis(ref int result, CommandData commandData, byte[] response, 
			int retryCount)
		{
			// During a cancel every reply counts as Success, so the queue drains without retries
			// or error handling.
			if(isCancel)
				return HandlerResult.Success;

			// A non-zero result is a transport failure: port errors end at once, others retry
			// while retryCount is below retryCountMax, clearing the port buffers first. With
			// retryCountMax 2, attempts 0 and 1 retry and attempt 2 gives Error; with the default
			// 0 nothing retries.
			if(result != 0)
			{
				// リターンの結果、0ではない　エラー
				if(portMan.CheckPortError(result, false))
					return HandlerResult.Error;

				if(retryCount < retryCountMax)
				{	portMan.ClearBufferAll();
					return HandlerResult.Retry;
				}
				return HandlerResult.Error;
			}
			
			// エラーチェック
			int errorCode = commandData.Protocol.ErrorResponse(axis, commandData, response);
			if(errorCode != 0)
			{
				if(retryCount < retryCountMax)
				{	portMan.ClearBufferAll();
					return HandlerResult.Retry;
				}
				
				// 同期用 
				result = errorCode;
				// ErrorInfoSave hands the protocol error code back through result, replacing the
				// zero transport result.
				return HandlerResult.ErrorInfoSave;
			}
			return HandlerResult.Success;
		}

		protected virtual HandlerResult ResponseAnalysis2(ref int result, CommandData2 commandData, 
			byte[] response, int retryCount)
		{
			if(isCancel)
				return HandlerResult.Success;

			if(result != 0)
			{
				// リターンの結果、0ではない　エラー
				if(portMan.CheckPortError(result, false))
					return HandlerResult.Error;

				if(retryCount < retryCountMax)
				{	portMan.ClearBufferAll();
					return HandlerResult.Retry;
				}
				return HandlerResult.Error;
			}
			
			// エラーチェック
			PacketFormatterBaseImpl packet = commandData.PacketFormatter;
			// false from CheckPacketError marks a bad packet; once retries are used up its code
			// comes from the formatter's LastError.
			if(!packet.CheckPacketError(response))
			{
				if(retryCount < retryCountMax)
				{	portMan.ClearBufferAll();
					return HandlerResult.Retry;
				}
				
				// 同期用 
				result = packet.LastError;
				return HandlerResult.ErrorInfoSave;
			}
			return HandlerResult.Success;
		}

		protected virtual HandlerResult ResponseAnalysis2(ref int result, string commandKey, 
			byte[] response, int retryCount)
		{
			if(isCancel)
				return HandlerResult.Success;

			if(result != 0)
			{
				// リターンの結果、0ではない　エラー
				if(portMan.CheckPortError(result, false))
					return HandlerResult.Error;

				if(retryCount < retryCountMax)
				{	portMan.ClearBufferAll();
					return HandlerResult.Retry;
				}
				return HandlerResult.Error;
			}
			
			// エラーチェック
			CommandData2 data = (CommandData2)cmdDataTable[commandKey];
			PacketFormatterBaseImpl packet = data.PacketFormatter;
			if(!packet.CheckPacketError(response))
			{
				if(retryCount < retryCountMax)
				{	portMan.ClearBufferAll();
					return HandlerResult.Retry;
				}
				
				// 同期用 
				result = packet.LastError;
				return HandlerResult.ErrorInfoSave;
			}
			return HandlerResult.Success;
		}
		
		/// <summary>
		/// 正常レスポンスされた時は、送られて来たデータをcommandDataに保存する
		/// </summary>
		/// <param name="result"></param>
		/// <param name="cmdKey"></param>
		protected virtual void SaveResoponseData(int result, string cmdKey, byte[] response)
		{
			// The handlers call this only after Success, and it still needs a zero result and a
			// reply before doing anything.
			if(result == 0)
			{
				if(response != null)
				{
					CommandData commandData = (CommandData)GetCommandData(cmdKey);
					commandData.Protocol.ProcessResponse(commandData, response);
				}
			}
		}

		protected virtual void SaveResoponseData2(int result, string cmdKey, byte[] response)
		{
			if(result == 0)
			{
				if(response != null)
				{
					// Uses the same address item lookup as GetCommandItem2, so the reply is read
					// against the items the packet was built from, minus any names not registered.
					CommandData2 cdata = (CommandData2)cmdDataTable[cmdKey];
					PacketFormatterBaseImpl formatter = cdata.PacketFormatter;
					ArrayList mapSet = null;
					ArrayList keyNames = cdata.GetMapAddressKeyArray();

					if(keyNames != null)
					{
						mapSet = new ArrayList();
						for(int i = 0; i < keyNames.Count; i++)
						{
							string kName = (string)keyNames[i];
							AddressItem adItem = (AddressItem)addressItemTableForNameSearch[kName];
							if(adItem != null)
								mapSet.Add(adItem);
						}
					}

					formatter.ExtractData(response, mapSet);
				}
			}
		}

		/// <summary>
		/// 正常レスポンスされた時は、登録されたデータ保存要求の応答処理を呼び出す
		/// </summary>
		/// <param name="result"></param>
		/// <param name="commandKey"></param>
		protected virtual void SaveDataRequestResponseHandler(int result, string commandKey, byte[] response, int queueLevel, int queueId)
		{
			ResponseHandlerItem item;
			// The lock matches SetCommandMulti, so a reply arriving during registration waits
			// until its handler is in the table.
			lock(ResponseArray)
				item = (ResponseHandlerItem)((Hashtable)ResponseArray[queueLevel])[queueId];
			// No entry means the request was deleted or cleared, and the reply is dropped. Srrh is
			// called without a check, so only request paths that pass srrh are paired with the
			// read handlers that reach here.
			if(item != null)
				item.Srrh(result, commandKey, response);
		}
		
		/// <summary>
		/// 送信が完了したときの仕舞処理
		/// </summary>
		public virtual void OnSynchronizedResponseHandler(int result, int queueLevel, int queueId)
		{
			ResponseHandlerItem item;
			lock(ResponseArray)
				item = (ResponseHandlerItem)((Hashtable)ResponseArray[queueLevel])[queueId];

			// The registered crrh runs while the entry is still in the response table; otherwise
			// the escape handler for the same level and id, if any, gets the result.
			if(item != null)
			{
				item.Crrh(result);
			}
			else	// ｴｽｹｰﾌﾟ処理 
			{	
				CommandRequestResponseHandler eschdl = 
					(CommandRequestResponseHandler) ((Hashtable)escapeHanlerHash[queueLevel])[queueId];
				if(eschdl != null)
					eschdl(result);
			}
		}
		
		/// <summary>
		/// エラー情報
		/// </summary>
		public virtual int LastError
		{
			get{ return lastError; }
		}
		
		public virtual int RetryCountMax
		{
			// Applies to all later replies: attempts numbered below this value are retried.
			set{ retryCountMax = value; }
			get{ return retryCountMax; }
		}
        
		public virtual string LatestLoginCommandKey
		{
			set{ latestLoginCommandKey = value; }
			get{ return latestLoginCommandKey; }
		}

		public virtual int SendDataCount
		{
			get{ return sendDataCount; }
		}

		public virtual int MaxId
		{
			get{ return maxId;}
			// Read only by the V1 data path.
			set{ maxId = value;}
		}
		public virtual AddressItem GetAddressItem(string keyName)
		{
			return (AddressItem)addressItemTableForNameSearch[keyName];
		}

		public virtual AddressItem GetAddressItem(int address) 
		{
			// The boxed int key finds items only when their FullAddress was boxed as int as well.
			return (AddressItem)addressItemTableForAddresSearch[address];
		}

		public virtual CommandData2 GetRWCommandData(string key)
		{
			// Reads the latest batch only, not the per-queue copies.
			return (CommandData2)dataRWCommandBuffer[key];
		}

		// Keeps the batch buffer the latest data request was built with for the responses of its queue entry.
		protected void KeepRWCommandBuffer(SendDataIdItem sid)
		{
			// Stores a reference to the table; MakeV2CommandItemList replaces dataRWCommandBuffer
			// with a new table instead of clearing it, so later batches leave the kept one
			// unchanged.
			dataRWCommandBufferByQueue[RWCommandBufferKey(sid.Level, sid.Id)] = dataRWCommandBuffer;
		}

		private static string RWCommandBufferKey(int queueLevel, int queueId)
		{
			// Level 4 and id 12 give 4-12; the dash keeps level 41 id 2 apart from level 4 id 12.
			return queueLevel + "-" + queueId;
		}

		private CommandData2 GetQueuedRWCommandData(int queueLevel, int queueId, string key)
		{
			Hashtable buffer = (Hashtable)dataRWCommandBufferByQueue[RWCommandBufferKey(queueLevel, queueId)];
			// Replies can arrive before KeepRWCommandBuffer has run, since the queue sends at
			// once; the latest batch is then still the one this entry was built from.
			if(buffer == null)
				buffer = dataRWCommandBuffer;
			return (CommandData2)buffer[key];
		}

		public virtual void SetTheExcludeIdLists(ArrayList idLists)
		{
			// The list is held by reference, so later changes to it affect the next request built.
			excludeIdLists = idLists;
		}

		public virtual ArrayList GetTheExcludeIdLists()
		{
			return excludeIdLists;
		}
		#region IMemoryRelease メンバ

		public virtual void MemoryRelease()
		{
			new MemoryRelease().MemRelease(this);
		}

		#endregion
	}
}
