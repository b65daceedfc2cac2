/*
 * Polls a set of command keys as one advanced multi-command poll and refreshes a view manager once
 * a response for every key has arrived. Keys are collected with SetCmdKey before Start. Start
 * snapshots them into cmdKeys and passes OnPollingMultiResponse as the response callback. That
 * callback relies on the viewMan and cmdKeys set by Start.
 */
using System;
using System.Collections.Generic;

using System.Collections;

using MEXE02CommonLib;

namespace VT1Lib
{
    public class MonitorLogic
    {
        public enum PollingType {Normal, Advanced};

        protected int lastError;

        protected IProtocolManager protMan;
        protected IViewManager viewMan;

        /// <summary>
        /// Distinct keys in first-added order; Start copies them, so keys added later only take
        /// effect on the next Start.
        /// </summary>
        protected ArrayList cmdKeyList = new ArrayList();
        protected SendDataIdItem sendDataIdItem;
        protected string[] cmdKeys;
        /// <summary>
        /// Responses counted since the last view update.
        /// </summary>
        protected int polingCount;

        public MonitorLogic(IProtocolManager protMan)
        {
            this.protMan = protMan;
        }

        public virtual void OnCancelResponse(CancelHandlerResult cancelResult)
        {
        }

        public virtual void OnPollingMultiResponse(int result)
        {
            if (result != 0)
            {
                lastError = result;
                // Each failed response is reported at once but still counts toward the batch.
                viewMan.ErrorNotify(lastError);
            }

            if (polingCount < cmdKeys.Length)
            {
                polingCount ++;
            }
            
            // With three keys, the third response brings the count to 3, updates the view and
            // restarts at 0; with no keys, every response updates the view.
            if (polingCount == cmdKeys.Length)
            {
                viewMan.UpdateView();
                polingCount = 0;
            }
        }

        public virtual bool Start(IViewManager viewMan, PollingType type)
        {
            lastError = 0;

            IEnumerator et = cmdKeyList.GetEnumerator();
            cmdKeys = new string[cmdKeyList.Count];
            int i = 0;
            while(et.MoveNext())
            {
                cmdKeys[i] = (string)et.Current;
                i ++;
            }

            this.viewMan = viewMan;

            polingCount = 0;
            // コマンドは複数
            CommandRequestResponseHandler crrHandler =
                new CommandRequestResponseHandler(OnPollingMultiResponse);

            sendDataIdItem = protMan.AdvancedPollingMulti(cmdKeys, crrHandler);
            if (sendDataIdItem == null)
            {
                lastError = protMan.LastError;
                return false;
            }
            return true;
        }

        public virtual int Stop()
        {
            // Does nothing and always reports 0.
            return 0;
        }

        public virtual bool SetCmdKey(string key)
        {
            if (key.Equals(""))
            {
                SetLastError(834);
                return false;
            }
            // A repeated key is ignored and still returns true.
            if (!cmdKeyList.Contains(key))
            {
                cmdKeyList.Add(key);
            }
            return true;

        }

        public virtual SendDataIdItem SendDataIdItem
        {
            get { return sendDataIdItem; }
        }

        public virtual int LastError
        {
            get { return lastError; }
        }
        private int GetLastError(int errorCode)
        {
            int LastError = errorCode;

            LastError += (((6) << 26) | ((6) << 20) | (1 << 16));
            return LastError;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
            return;
        }


    }
}
