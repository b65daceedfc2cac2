/*
 * Keeps the online copy of device parameters, one Data object per GID, and writes changed values
 * to the device through the protocol manager taken from the document. Values arrive through
 * SetValue, which stores each value and, unless writes are disabled, builds one write command per
 * item. DataClear does the same with each item's initial value. The collected commands go out
 * together through Write. Write either hands them to the protocol manager or, on a V2 link, sends
 * the data in packets and blocks until every answer arrives or one fails. Download marks on each
 * Data can be set, cleared and queried by GID, and errors are kept as composed codes in LastError.
 */
using System;
using System.Collections;
using System.Threading;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    public class OnlineDataManager : IDataManager , ILastError, IMemoryRelease
    {
        //*****************************
        protected IDocument doc;
        /// <summary>
        /// Keys are int GIDs and values are Data objects. AddData keeps each GID unique.
        /// </summary>
        protected Hashtable onlineDataTable;

        //VT1通信用データ
        protected int lastError;
        /// <summary>
        /// Fetched from the document in the constructor, so the protocol manager must be stored in
        /// the document before this object is created.
        /// </summary>
        protected IProtocolManager protMan;
        /// <summary>
        /// While true, both SetValue overloads only update the stored values and send nothing.
        /// DataClear does not read this flag.
        /// </summary>
        protected bool isWriteDisable;
        protected ICommandData dataWriteCommand;
        /// <summary>
        /// Passed into every CommandItem, and stays empty until CommandDataKey is set.
        /// </summary>
        protected string commandDataKey = "";
        //*****************************
        public OnlineDataManager(IDocument doc)
        {
            this.doc = doc;
            protMan = (IProtocolManager)doc.GetProperty("ProtocolManager");
            this.onlineDataTable = new Hashtable();
        }
        //*****************************
        public virtual bool AddData(Data data)
        {
            if (data == null)
            {
                SetLastError(ErrorMessageManager.ERR_NODATA);
                return false;
            }
            // The GID is read through the CommandDataBase view of the data, so only data of that
            // kind can be added.
            int gid = ((CommandDataBase)data).Gid;    //2012-06-21 CommandDataBase.GidをCommandDataBase.GidInt→Gidに変更
            if (onlineDataTable.ContainsKey(gid))
            {
                SetLastError(ErrorMessageManager.ERR_NOTUNIQUE);
                return false;
            }
            onlineDataTable.Add(gid, data);
            return true;
        }
        //*****************************
        public virtual Data GetData(int gid)
        {
            // The Hashtable indexer returns null for a GID that is not stored.
            return (Data)onlineDataTable[gid];
        }
        //*****************************
        //***************************
        // ダウンロード修飾除去
        public virtual void ClearDownloadModify(ArrayList gidList)
        {

            IEnumerator e = gidList.GetEnumerator();
            while (e.MoveNext())
            {
                // Each list item must be a boxed int to match the table's keys.
                int gid = (int)e.Current;
                ((Data)onlineDataTable[gid]).ClearDownloadModify();
            }
        }
                

        //***************************
        public void SetDownloadModify()
        {
            //*******************************************
            //全データにダウンロード修飾を施す
            foreach (object cmd in onlineDataTable.Values)
            {
                ((Data)cmd).SetDownloadModify();
            }
            //***************************
        }
        //***************************
        public virtual void SetUndoBufferDownloadModify()
        {
        }
        //*****************************
        public virtual int GetValue(int gid)
        {
            // Returns the current raw value held in the Data for this GID.
            return ((Data)onlineDataTable[gid]).CmdData;
        }
        //*****************************
        public virtual bool IsDownloadModify(int gid)
        {
            // Reports the download mark of the Data stored for this GID.
            return ((Data)onlineDataTable[gid]).DownloadModifyFlag;
        }
        //*****************************
        //IDataManagerで未作成項目
        public virtual bool SetValue(ArrayList dataItemList, String viewManagerName)
        {
            // viewManagerName is not used. The loop stops at the first item whose Data rejects the
            // value, but commands gathered for earlier items are still sent below. In that case
            // LastError ends up holding Write's result while the method still returns false.
            bool valid = true;
            lastError = 0;

            IEnumerator e = dataItemList.GetEnumerator();
            ArrayList pubProt = new ArrayList();
            ArrayList pubData = new ArrayList();
            while (e.MoveNext())
            {
                DataItem item = (DataItem)e.Current;
                int gid = item.Gid;
                Data onlineDataCommand = (Data)onlineDataTable[gid];
                // Data.SetValue returns an error code, and NOERR means the value was accepted and
                // stored.
                lastError = onlineDataCommand.SetValue(item.Val);
                if (lastError != ErrorMessageManager.NOERR)
                {
                    valid = false;
                    break;
                }
                if (!isWriteDisable)
                {
                    ICommandProtocolFormatter protocol = onlineDataCommand.Protocol;
                    // send message
                    byte[] cmd;
                    cmd = new byte[protocol.GetCommandSize()];
                    int axis = protMan.GetAxis();     // 用途不明。受け渡し引数のダミー
                    // プロトコルフォーマッタに共通したコマンド生成メソッドが出来たので、こちらを使う
                    cmd = onlineDataCommand.Protocol.GetWriteCommand(axis, (ICommandData)onlineDataCommand);
                    // receive size
                    int receiveSize = protocol.GetResponseSize();
                    // command message
                    CommandItem cmdMsg = new CommandItem(commandDataKey, cmd, receiveSize);
                    // pubProt feeds the plain write path of Write and pubData feeds the V2 path,
                    // so both lists get one entry per item.
                    pubProt.Add(cmdMsg);
                    pubData.Add(onlineDataCommand);
                }
            }
            // Nothing is sent when no item produced a command, for example when the list is empty
            // or writes are disabled.
            if (pubProt.Count != 0)
            {
                this.lastError = Write(pubProt, pubData);
            }
            if (lastError !=  ErrorMessageManager.NOERR)
            {
                 valid = false;
            }
            return valid;
        }
        //*****************************
        //IDataManagerで未作成項目
        public virtual bool SetValue(
            ArrayList dataItemList,
            ArrayList viewManagerName)
        {
            // Follows the same steps as the overload above, and the list of view manager names is
            // not used either.
            bool valid = true;
            lastError = 0;

            IEnumerator e = dataItemList.GetEnumerator();
            ArrayList pubProt = new ArrayList();
            ArrayList pubData = new ArrayList();
            while (e.MoveNext())
            {
                DataItem item = (DataItem)e.Current;
                int gid = item.Gid;
                Data onlineDataCommand = (Data)onlineDataTable[gid];
                lastError = onlineDataCommand.SetValue(item.Val);
                if (lastError != ErrorMessageManager.NOERR)
                {
                    valid = false;
                    break;
                }
                if (!isWriteDisable)
                {
                    ICommandProtocolFormatter protocol = onlineDataCommand.Protocol;
                    // send message
                    byte[] cmd;
                    cmd = new byte[protocol.GetCommandSize()];
                    int axis = protMan.GetAxis();     // 用途不明。受け渡し引数のダミー
                    // プロトコルフォーマッタに共通したコマンド生成メソッドが出来たので、こちらを使う
                    cmd = onlineDataCommand.Protocol.GetWriteCommand(axis, (ICommandData)onlineDataCommand); 
                    // receive size
                    int receiveSize = protocol.GetResponseSize();
                    // command message
                    CommandItem cmdMsg = new CommandItem(commandDataKey, cmd, receiveSize);
                    pubProt.Add(cmdMsg);
                    pubData.Add(onlineDataCommand);
                }
            }
            if (pubProt.Count != 0)
            {
                this.lastError = Write(pubProt, pubData);
            }
            if (lastError != ErrorMessageManager.NOERR)
            {
                valid = false;
            }
            return valid;
        }
        /// <summary>
        /// Every listed GID is reset to its initial value and written to the device, whatever
        /// IsWriteDisable holds. The view manager names are not used.
        /// </summary>
        public virtual bool DataClear(ArrayList gidList, ArrayList viewManagerNameList)
        {
            bool valid = true;
            lastError = 0;

            ArrayList pubProt = new ArrayList();
            ArrayList pubData = new ArrayList();
            foreach (int gid in gidList)
            {
                Data onlineDataCommand = (Data)onlineDataTable[gid];
                onlineDataCommand.InitValue();   //初期値代入
                ICommandProtocolFormatter protocol = onlineDataCommand.Protocol;
                // send message
                byte[] cmd;
                cmd = new byte[protocol.GetCommandSize()];
                int axis = protMan.GetAxis();     // 用途不明。受け渡し引数のダミー
                // プロトコルフォーマッタに共通したコマンド生成メソッドが出来たので、こちらを使う
                cmd = onlineDataCommand.Protocol.GetWriteCommand(axis, (ICommandData)onlineDataCommand); 
                // receive size
                int receiveSize = protocol.GetResponseSize();
                // command message
                CommandItem cmdMsg = new CommandItem(commandDataKey, cmd, receiveSize);
                pubProt.Add(cmdMsg);
                pubData.Add(onlineDataCommand);
            }
            if (pubProt.Count != 0)
            {
                this.lastError = Write(pubProt, pubData);
            }
            if (lastError != ErrorMessageManager.NOERR)
            {
                valid = false;
            }
            return valid;
        }
        /// <summary>
        /// Sends the write commands of the data. A V2 link takes the data themselves: the protocol
        /// manager packs them into its address write packets (as a V2 download does), and this waits
        /// for every packet's answer.
        /// </summary>
        protected virtual int Write(ArrayList cmdItems, ArrayList datas)
        {
            // Any protocol manager other than a ProtocolManager2Impl whose version is "V2"
            // receives the prepared command items and returns its own error code.
            ProtocolManager2Impl protMan2 = protMan as ProtocolManager2Impl;
            if (protMan2 == null || protMan2.ProtocolVersion != "V2")
            {
                return protMan.Write(cmdItems);
            }
            object sync = new object();
            int answers = 0, result = 0;
            // The callback runs once per answered packet, possibly on another thread, so the
            // counter and the first nonzero result are guarded by sync. For example, answers of 0,
            // 5 and 0 leave result at 5.
            SendDataIdItem sid = protMan2.WriteMulti((Data[])datas.ToArray(typeof(Data)), delegate(int res)
            {
                lock (sync)
                {
                    answers++;
                    result = (result != 0) ? result : res;
                    Monitor.Pulse(sync);
                }
            });
            // A null send id means sending did not start. The manager's error is returned, and
            // nothing waits.
            if (sid == null)
            {
                return protMan2.LastError;
            }
            // Read after WriteMulti returns. Answers already counted by then still count toward
            // the wait, because the callback updates answers under the same lock.
            int count = protMan2.SendDataCount;
            lock (sync)
            {
                // Waits until every packet has answered or any answer is nonzero, checking again
                // after each Pulse. For example, with 3 successful packets it returns after the
                // third answer.
                while (answers < count && result == 0)
                {
                    Monitor.Wait(sync);
                }
            }
            // Releases the send record. The result is 0 only when every answer was 0.
            protMan2.DeleteSendData(sid);
            return result;
        }
        //*****************************
        //***************************
        // 外部アクセスメソッド
        public virtual int LastError
        {
            get { return lastError; }
        }
        //*****************************
        public virtual void ClearUndoRedoBuffer()
        {
        }
        //*****************************
        // ダウンロード修飾除去
        public virtual void ClearDownloadModify()
        {
            // Unlike the overload that takes a GID list, this one clears the mark on every stored
            // Data.
            IDictionaryEnumerator e = onlineDataTable.GetEnumerator();
            while (e.MoveNext())
            {                
                ((Data)e.Value).ClearDownloadModify();
            }
        }
        //*****************************
        // 書込/読込プロトコルセット
        public virtual String CommandDataKey
        {
            set
            {
                this.commandDataKey = value;
                // Setting the key also fetches the matching command data from the protocol manager
                // into dataWriteCommand.
                this.dataWriteCommand = this.protMan.GetCommandData(this.commandDataKey);
            }
        }
        //*****************************
        // 書込プロトコルセット
        public virtual bool IsWriteDisable
        {
            set
            {
                this.isWriteDisable = value;
            }
        }
        //*****************************
        private int GetLastError(int errorCode)
        {
            // The DATA_MAN offset keeps this manager's codes apart from those of the parsers.
            return errorCode + (int)ModuleNumber.BROWSER
                    + (int)LogicType.DATA_MAN;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
        //************************************
        // メモリー解放処理
        public virtual void MemoryRelease()
        {
            MemoryRelease memRelease = new MemoryRelease();
            memRelease.MemRelease(this);
        }
        //************************************
    }
}
