/*
 * Opens a file stored under the XML root path without editing it. SetFileName builds the path from
 * the root given to the constructor. DoFunction checks that the file exists, hands the path to
 * Process.Start and reports success. On any failure it shows a message whose title is
 * errorTitleCode and whose body code may be substituted through the swap table.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;

using MEXE02CommonLib;

namespace MEXE02
{
    /// <summary>
    /// アプリケーションで使用する編集を含まないファイルを開く機能
    /// </summary>
    public class ExternalFileOpenFunctionImpl :
        IFunction, IAddLogic, ILastError, IErrorMessageCode, ISwapMessageCode
    {
        /// <summary>
        /// IFunction
        /// </summary>
        private bool breakOperation;

        public bool AddLogic(String key, Object o)
        {
            // Only a null object is refused; any other logic is accepted and not stored.
            if (o == null)
            {
                SetLastError((int)TMachineFunctionErrorCode.MEXE02FUNC_PARARMETER_ERR);
                return false;
            }
            return true;
        }

        public bool BreakOperation
        {
            get { return breakOperation; }
            set { breakOperation = value; }
        }

        public bool CheckSetLogic()
        {
            return false;
        }

        //実行
        public bool DoFunction()
        {
            lastError = 0;

            // With no SetFileName call the path is empty, and File.Exists returns false for it, so
            // the result is the not-found error.
            if (File.Exists(fileFullPath))
            {
                try
                {
                    System.Diagnostics.Process.Start(fileFullPath);
                }
                catch (System.Exception){
                    // Any exception from starting the file is reduced to this one failure code.
                    SetLastError((int)TMEXE02ClientGUIErrorCode.EXTERNALFILEOPENFUNC_FAILED);
                }
            }
            else
            {
               SetLastError((int)TMEXE02ClientGUIErrorCode.EXTERNALFILEOPENFUNC_FILENOTFOUND);
            }
            
            // エラー処理
            if (lastError != 0)
            {
                int dispCode = lastError;
                // Example: if the low 16 bits of lastError are 2 and the table maps 2 to 9, the
                // body shown is GetLastError(9). lastError itself is unchanged and the call
                // returns false.
                if (swapMessageCodeTbl.ContainsKey(dispCode & 0x0000FFFF))
                {
                    dispCode = GetLastError(swapMessageCodeTbl[dispCode & 0x0000FFFF]);
                }

                ErrorMessageManager errMG = ErrorMessageManager.GetErrorMessageManager();
                errMG.SetError(GetLastError(errorTitleCode), dispCode, MessageBoxButtons.OK);
                return false;
            }

            return true;        
        }

        // 最終のエラーコード
        private Int32 lastError;
        public Int32 LastError
        {
            get { return lastError; }
        }


        protected string xmlRootPath = "";
        protected string fileFullPath = "";

        /// <summary>
        /// メッセージ差し替え用
        /// </summary>
        protected Dictionary<int, int> swapMessageCodeTbl = new Dictionary<int, int>();

        public ExternalFileOpenFunctionImpl(string xmlRootPath)
        {
            this.xmlRootPath = xmlRootPath;
        }

        /// <summary>
        /// FILEOPENERROR is the title unless the write-only ErrorMessageCode property replaces it.
        /// </summary>
        protected int errorTitleCode = (int)TMEXE02ClientGUIErrorCode.FILEOPENERROR;
        public virtual int ErrorMessageCode
        {
            set { errorTitleCode = value; }
        }

        /// <summary>
        /// Messageコードの差し替え
        /// </summary>
        /// <param name="orgCode">元のメッセージコード</param>
        /// <param name="newCode">差し替え後のメッセージコード</param>
        /// <returns></returns>
        public virtual bool AddSwapMessageCode(int orgCode, int newCode)
        {
            // Each original code can be mapped once; a repeat is refused and leaves the first
            // mapping in place.
            if (swapMessageCodeTbl.ContainsKey(orgCode))
            {
                SetLastError((int)TMEXE02ClientGUIErrorCode.MESSAGECODE_CHANGE_TABLE_ADD_ERROR);
                return false;
            }
            swapMessageCodeTbl.Add(orgCode, newCode);
            return true;
        }

        public virtual bool SetFileName(string fileName)
        {
            // Joins the root and name with a backslash: root C:\r and name a\b.pdf give
            // C:\r\a\b.pdf.
            fileFullPath = xmlRootPath+"\\"+fileName;
            return true;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + (int)TMachineFunctionErrorCode.MEXE02ClientGUI
                + 0x00530000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
