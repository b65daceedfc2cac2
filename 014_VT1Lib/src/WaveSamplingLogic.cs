/*
 * Runs one blocking waveform capture over the protocol manager. Sampling writes the source and
 * trigger commands, starts multi-polling of "WaveContContinue", and blocks until the polling
 * callback or Cancel releases it. processState records the phase (idle, writing commands, polling)
 * and decides what Cancel must undo. manualEvent releases Sampling, and cancelEvent lets Cancel
 * wait until polling has started.
 */
using System;
using System.Collections;
using System.Threading;
using MEXE02CommonLib;

namespace VT1Lib {

    public class WaveSamplingLogic : IWaveLogic, ILastError {

        protected const string WAVESOURCE = "WaveSource";
        protected const string WAVETRIGGER = "WaveTrigger";
        protected const string WAVECONTCONTINUE = "WaveContContinue";
        protected const string WAVECONTSTOP = "WaveContStop";
        protected int lastError;
        protected IProtocolManager protMan;
        protected SendDataIdItem sendDataIdItem;
        protected int processState;
        /// <summary>
        /// Milliseconds that Cancel waits for polling to start.
        /// </summary>
        protected int cancelTimeout;
        protected ManualResetEvent manualEvent = new ManualResetEvent(false);
        protected ManualResetEvent cancelEvent = new ManualResetEvent(false);
        protected string[] cmdKeys = { WAVECONTCONTINUE };

        public WaveSamplingLogic(IProtocolManager protMan, int timer) {
            this.protMan = protMan;
            this.cancelTimeout = timer;
        }

        public virtual void Cancel() {
            // While commands are still being written, Cancel waits up to cancelTimeout for
            // Sampling to reach SetWait. The manualEvent.Set below then follows Sampling's Reset,
            // unless the wait times out.
            if (processState == (int)State.NoProcess) {
                return;
            }
            else if (processState == (int)State.Wait) {
                cancelEvent.Reset();
                cancelEvent.WaitOne(cancelTimeout, false);
            }

            protMan.DeleteSendData(sendDataIdItem);

            // Stop is sent only once polling is running. Its result replaces lastError, and
            // Sampling returns false when that result is non-zero.
            if (processState == (int)State.SetWait) {
                lastError = protMan.Write(WAVECONTSTOP);
            }

            manualEvent.Set();
        }

        public virtual ArrayList GetSendDataList() {
            ArrayList list = new ArrayList();
            if (sendDataIdItem != null) {
                list.Add(sendDataIdItem);
            }
            return list;
        }

        public virtual int LastError {
            get {
                return lastError;
            }
        }

        public virtual bool Sampling() {
            // Source is written before trigger; either failure returns to idle with that write's
            // error code.
            processState = (int)State.Wait;
            lastError = 0;

            lastError = protMan.Write(WAVESOURCE);
            if (lastError != 0) {
                processState = (int)State.NoProcess;
                return false;
            }
            lastError = protMan.Write(WAVETRIGGER);
            if (lastError != 0) {
                processState = (int)State.NoProcess;
                return false;
            }
            // Reset before polling starts, so only a callback or Cancel from this run releases the
            // wait.
            manualEvent.Reset();

            CommandRequestResponseHandler crrh = new CommandRequestResponseHandler(OnPollingMultiResponse);
            sendDataIdItem = protMan.AdvancedPollingMulti(cmdKeys, crrh);

            if (sendDataIdItem == null) {
                lastError = ((ILastError)protMan).LastError;
                processState = (int)State.NoProcess;
                return false;
            }

            processState = (int)State.SetWait;
            // Releases a Cancel that is waiting in the Wait phase.
            cancelEvent.Set();

            // Blocks with no timeout until a response ends sampling or Cancel is called; the
            // result is whatever lastError holds then.
            manualEvent.WaitOne();
            processState = (int)State.NoProcess;
            if (sendDataIdItem != null) {
                protMan.DeleteSendData(sendDataIdItem);
            }
            if (lastError != 0) {
                return false;
            }
            return true;
        }

        protected virtual void CancelTimeup(Object obj) {
            processState = (int)State.SetWait;
        }

        protected virtual void OnPollingMultiResponse(int result) {
            // Callbacks that arrive after Sampling has returned are ignored.
            if (processState == (int)State.NoProcess) {
                return;
            }
            if (result != 0) {
                lastError = result;
                manualEvent.Set();
            }
            // A ResData of 0 on the continue command ends the capture. A non-zero result also ends
            // the wait, and that result is kept as the error.
            if (protMan.GetCommandData(WAVECONTCONTINUE).ResData == 0) {
                manualEvent.Set();
            }
        }

        private int GetLastError(int errorCode) {
            return errorCode + 402653184 + 10682368;
        }

        private void SetLastError(int errorCode) {
            lastError = GetLastError(errorCode);
        }

        // Names the derived sampling logics use for the same states
        protected const int PROCESS_INIT = (int)State.NoProcess;
        protected const int PROCESS_PRE = (int)State.Wait;
        protected const int PROCESS_IN = (int)State.SetWait;

        protected enum State : int {
            NoProcess = 0,
            Wait = 1,
            SetWait = 2
        };
    }
}
