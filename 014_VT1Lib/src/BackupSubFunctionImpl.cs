/*
 * Runs one backup of the selected axes and records the outcome for the caller to read afterwards.
 * The parser constructs it with the online-mode and axis-bank managers. AddLogic then attaches the
 * two logic objects under the keys NvLogic and DriveManageLogic, and CheckSetLogic confirms that
 * both are present. DoSubFunction requires an offline starting state and goes online. It then
 * checks the target axis, prohibits driving, runs the backup, permits driving again and returns
 * offline. Afterwards the caller reads MessageSubject, IsAllowedToDoNextStep and LastError. Most
 * error codes pass through GetSwapLastError, whose table is filled by AddSwapMessageCode. Message
 * codes come from AddConfirmingMessageCode.
 */
using System;
using System.Collections.Generic;
using MEXE02CommonLib;
using System.Linq;

namespace VT1Lib
{
	public class BackupSubFunctionImpl : ISubFunction, IFunction, IAddLogic, ILastError, IMemoryRelease,
        IConfirmingMessageCode2, ISwapMessageCode
	{
        /// <summary>
        /// Last error code. AddLogic, CheckSetLogic, DoSubFunction and both Add...Code methods
        /// reset it to 0 on entry.
        /// </summary>
        protected int lastError = 0;

        /// <summary>
        /// Drive処理メッセージを示すキー
        /// </summary>
        protected readonly string SUBFUNC_FAIL = "SubFunctionFail";
        /// <summary>
        /// Drive処理メッセージを示すキー
        /// </summary>
        protected readonly string SUBFUNC_COMPLETED = "SubFunctionCompleted";

        /// <summary>
        /// Message code chosen by the last DoSubFunction call from confirmingMessageCodeTable. It
        /// is 0 until a call is made, and also 0 when the table entries were never set.
        /// </summary>
        protected int messageSubject = 0;

        protected NvMultiAxisLogicV2Impl backupLogic = null;
        protected DriveManageMultiAxisLogicImpl driveManagerLogic = null;
        protected IOnlineModeManager onlineModeManager = null;
        protected AxisBankInfoManagerImpl axisBnakMan = null;

        /// <summary>
        /// Set to false only by a failure that reaches the offline step. The early returns for
        /// already online, failed online request and missing target axis leave it true.
        /// </summary>
        protected bool isAllowedToDoNextStep = true;

        /// <summary>
        /// Starts with both message keys mapped to 0. AddConfirmingMessageCode overwrites these
        /// entries or adds new ones.
        /// </summary>
        protected Dictionary<string, int> confirmingMessageCodeTable = new Dictionary<string, int>();
        /// <summary>
        /// Maps AddLogic keys to the setter that type-checks and stores each logic object.
        /// </summary>
        protected Dictionary<string, Func<object, bool>> setLogicTable = new Dictionary<string,Func<object,bool>>();
        /// <summary>
        /// One presence check per logic object. CheckSetLogic requires all of them to pass.
        /// </summary>
        protected List<Func<bool>> checkSetLogicList = new List<Func<bool>>();
        /// <summary>
        /// Maps the low 16 bits of an error code to a replacement value; see GetSwapLastError.
        /// </summary>
        protected Dictionary<int, int> swapKeyCodeTable = new Dictionary<int, int>();

        public BackupSubFunctionImpl(IOnlineModeManager onlineModeMan, AxisBankInfoManagerImpl axisBankMan)
        {
            onlineModeManager = onlineModeMan;
            axisBnakMan = axisBankMan;

            confirmingMessageCodeTable.Add(SUBFUNC_FAIL, 0);
            confirmingMessageCodeTable.Add(SUBFUNC_COMPLETED, 0);

            // A new logic field needs both a check here and a setter entry below. Otherwise it
            // cannot be added, or CheckSetLogic cannot report it as missing.
            checkSetLogicList.Add(delegate { return driveManagerLogic != null; });
            checkSetLogicList.Add(delegate { return backupLogic != null; });

            setLogicTable.Add("NvLogic", SetNvLogic);
            setLogicTable.Add("DriveManageLogic", SetDriveManageLogic);
        }

        public virtual bool DoSubFunction(string writeKey, string accessKey, List<bool> selectedInfo)
        {
            lastError = 0;
            messageSubject = 0;
            isAllowedToDoNextStep = true;

            // バックアップはオフラインで行うので、オンラインならエラー
            if (onlineModeManager.IsOnline)
            {
                // This code goes through SetLastError only, so it gets the offset but no swap:
                // 0xB00 becomes 0x1BA90B00.
                SetLastError(0xB00);
                messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
                return false;
            }
            // オンラインに遷移
            if (!onlineModeManager.RequestOnline())
            {
                messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
                lastError = GetSwapLastError(((ILastError)onlineModeManager).LastError);
                return false;
            }

            // パラメータ劣化回避制御
            if (axisBnakMan.GetTargetAxis() == null)
            {
                messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
                lastError = GetSwapLastError(axisBnakMan.LastError);
                onlineModeManager.RequestOffline(false);
                return false;
            }


            // From here on, failures only set failedFlg, so the offline transition below always
            // runs.
            bool failedFlg = false;

            // All() over an empty list is true, so an empty selectedInfo counts as nothing
            // selected and gives 0x1401.
            if (selectedInfo.All(isTarget => !isTarget))
            {
                lastError = GetSwapLastError(0x1401);
                failedFlg = true;
            }
            else if (!driveManagerLogic.ProhibitionDrive(selectedInfo))
            {
                lastError = GetSwapLastError(driveManagerLogic.LastError);
                failedFlg = true;
            }
            else if (!backupLogic.Backup(accessKey, writeKey, selectedInfo))
            {
                lastError = GetSwapLastError(backupLogic.LastError);
                // Driving is permitted again after a failed backup. The result of that call is
                // ignored, so the backup's error code is kept.
                driveManagerLogic.PermissionDrive(selectedInfo);
                failedFlg = true;
            }
            else if (!driveManagerLogic.PermissionDrive(selectedInfo))
            {
                    lastError = GetSwapLastError(driveManagerLogic.LastError);
                    failedFlg = true;
            }

            // オフラインに遷移
            if (!onlineModeManager.RequestOffline(false))
            {
                lastError = GetSwapLastError(((ILastError)onlineModeManager).LastError);
                failedFlg = true;
            }

            bool retBool;
            if (failedFlg)
            {
                isAllowedToDoNextStep = false;
                messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
                retBool = false;
            }
            else
            {
                isAllowedToDoNextStep = true;
                messageSubject = confirmingMessageCodeTable[SUBFUNC_COMPLETED];
                // lastError is normally 0 here. Because 0 & ~0xFFFF is 0, the result is the swap
                // table's entry for key 0 if one exists, otherwise 0.
                lastError = GetSwapLastError(lastError);
                retBool = true;
            }

            return retBool;
        }

        /// <summary>
        /// The parameterless overload is refused with 0x489, stored as 0x1BA90489. Only the
        /// three-argument overload runs the backup.
        /// </summary>
        public virtual bool DoSubFunction()
        {
            SetLastError(0x489);
            return false;
        }
        public virtual int MessageSubject
        {
            get
            {
                return messageSubject;
            }
        }
        public virtual bool IsAllowedToDoNextStep
        {
            get
            {
                return isAllowedToDoNextStep;
            }
        }
        public virtual bool BreakOperation { get; set; }

        /// <summary>
        /// Also refused with 0x489. This object only runs through DoSubFunction with arguments.
        /// </summary>
        public virtual bool DoFunction()
        {
            SetLastError(0x489);
            return false;
        }

        /// <summary>
        /// An unknown key throws inside the try and is reported as 1152, the same code a setter
        /// uses for an object of the wrong type.
        /// </summary>
        public virtual bool AddLogic(string key, object o)
		{
            lastError = 0;
            try
            {
                return this.setLogicTable[key](o);
            }
            catch
            {
                SetLastError(1152);
                return false;
            }
		}

        protected virtual bool SetDriveManageLogic(object o)
        {
            // "as" gives null for both a null argument and the wrong type. Either way the field is
            // left null and the call fails.
            driveManagerLogic = o as DriveManageMultiAxisLogicImpl;
            if (driveManagerLogic == null)
            {
                SetLastError(1152);
                return false;
            }

            return true;
        }

        protected virtual bool SetNvLogic(object o)
        {
            backupLogic = o as NvMultiAxisLogicV2Impl;
            if (backupLogic == null)
            {
                SetLastError(1152);
                return false;
            }

            return true;
        }

		public virtual bool CheckSetLogic()
		{
            lastError = 0;
            // All() stops at the first check that returns false.
            bool isOk = this.checkSetLogicList.All(method => method());

            if (!isOk)
            {
                SetLastError(0x485);
            }
            return isOk;
		}

		public virtual int LastError
		{
			get { return lastError; }
        }
        public virtual void MemoryRelease()
        {
            new MEXE02CommonLib.MemoryRelease().MemRelease(this);
        }

        #region Private Method
        /// <summary>
        /// パーサー内包機能のエラー情報を取得
        /// </summary>
        /// <param name="errorCode">	エラーコード</param>
        /// <returns></returns>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        /// <summary>
        /// パーサー内包機能のエラー情報を取得
        /// </summary>
        /// <param name="errorCode">	エラーコード</param>
        /// <returns></returns>
        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x3A90000;
        }
        #endregion

        #region IConfirmingMessageCode2 メンバ

        public virtual bool AddConfirmingMessageCode(string messageKey, int messageCode)
        {
            lastError = 0;

            try
            {
                // The indexer replaces an existing key instead of throwing. The catch is only
                // reached in cases such as a null key.
                confirmingMessageCodeTable[messageKey] = messageCode;
            }
            catch
            {
                SetLastError(0x129);
                return false;
            }

            return true;
        }

        #endregion

        #region ISwapMessageCode メンバ

        public virtual bool AddSwapMessageCode(int orgCode, int newCode)
        {
            lastError = 0;

            try
            {
                // Add throws on a repeated orgCode. A second mapping for the same code fails with
                // 0x127 and the first mapping stays.
                swapKeyCodeTable.Add(orgCode, newCode);
            }
            catch
            {
                SetLastError(0x127);
                return false;
            }

            return true;
        }

        #endregion

        protected virtual int GetSwapLastError(int orgLastError)
        {
            // Only the low 16 bits are swapped. For example, 0x1BA91401 with a mapping from 0x1401
            // to 0x1500 gives 0x1BA90000 + 0x1500 = 0x1BA91500.
            int basCode = orgLastError & ~(int)0xFFFF;
            int errCode = orgLastError - basCode;

            if (swapKeyCodeTable.ContainsKey(errCode))
            {
                errCode = swapKeyCodeTable[errCode];
            }

            return basCode + errCode;
        }
	}
}
