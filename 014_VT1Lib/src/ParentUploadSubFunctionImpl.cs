/*
 * Runs the application's ParentUploadFunction as a sub-function and turns its outcome into one of
 * three message codes, plus a flag saying whether a following step may run. The three-argument
 * DoSubFunction looks the function up by name and runs it, then copies its LastError and dialog
 * result. From these it classifies the run as completed, cancelled or failed. The codes come from
 * confirmingMessageCodeTable: the constructor seeds it with 0 for each key,
 * AddConfirmingMessageCode overwrites entries, and MessageSubject exposes the chosen code after a
 * run. The parameterless DoSubFunction and DoFunction report NOT_IMPLEMENTED, as AddLogic does.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
    /// 親機アップロード用サブファンクションを実現したクラス．<br/>
	/// </summary>
    public class ParentUploadSubFunctionImpl :
        ISubFunction, IFunction, IAddLogic, ILastError, IMemoryRelease, IConfirmingMessageCode2
    {
		/// <summary>
		/// ドキュメント
		/// </summary>
		protected IDocument doc;

        /// <summary>
        /// 最も新しく発生したエラーのコード．<br/>
        /// </summary>
        protected int lastError;

        /// <summary>
        /// 最终履行实施结果所对应的Subject CODE
        /// </summary>
        protected int messageSubject;
        
        /// <summary>
        /// 成功结果所对应的Subject KEY
        /// </summary>
        protected readonly string SUBFUNC_COMPLETED = "ParentUploadCompleted";

        /// <summary>
        /// 失败结果所对应的Subject KEY
        /// </summary>
        protected readonly string SUBFUNC_FAILED = "ParentUploadFail";

        /// <summary>
        /// 取消结果所对应的Subject KEY
        /// </summary>
        protected readonly string SUBFUNC_CANCELLED = "ParentUploadCancelled";

        /// <summary>
        /// サブファンクションの履行できるTRUE/FALSE
        /// </summary>
        protected bool isAllowedToDoNextStep = true;

        /// <summary>
        /// メッセージコードテーブル(KEY= MessageKey)．<br/>
        /// </summary>
        protected Dictionary<string, int> confirmingMessageCodeTable = new Dictionary<string, int>();
		
		/// <summary>
		/// コンストラクタ．<br/>
		/// </summary>
		/// <param name="doc">Documentオブジェクト</param>
        public ParentUploadSubFunctionImpl(IDocument doc)
        {
            this.doc = doc;

            // Seeding all three keys means the lookups in DoSubFunction never hit a missing key.
            // An outcome whose code was never configured reports 0.
            this.confirmingMessageCodeTable.Add(SUBFUNC_CANCELLED, 0);
            this.confirmingMessageCodeTable.Add(SUBFUNC_COMPLETED, 0);
            this.confirmingMessageCodeTable.Add(SUBFUNC_FAILED, 0);
        }

		/// <summary>
		/// サブファンクションの実行を行う．<br/>
		/// </summary>
		/// <returns>実行結果(正常：true)</returns>
		public virtual bool DoSubFunction()
		{
			this.SetLastError((int)Parser2Impl.ErrorKind.NOT_IMPLEMENTED);
			return false; 
		}

		/// <summary>
		/// サブファンクションの実行を行う．<br/>
		/// 軸番号情報つき．<br/>
		/// </summary>
		/// <param name="series">選択シリーズ</param>
		/// <param name="systemItem">システム情報</param>
		/// <param name="axisNo">軸番号番号</param>
		/// <returns>実行結果(正常：true)</returns>
		public virtual bool DoSubFunction(ISeries series, SystemItem systemItem, Int32 axisNo)
		{
			// State from the previous run is reset so that MessageSubject and
			// IsAllowedToDoNextStep describe only this call.
			this.lastError = 0;
            this.messageSubject = 0;
            this.isAllowedToDoNextStep = true;

            // result stays None when the function is not found, so in that case a cancellation can
            // only be detected from the error code.
            DialogResult result = DialogResult.None;

			// 親機アップロードファンクションの実行．
            bool ret = true;            

            // The function is looked up again on every call through the document's series and
            // application. The cast throws InvalidCastException if the name maps to an object of
            // another type.
            IParentUploadFunction uploadFunction =
                (IParentUploadFunction)this.doc.Series.Application.GetFunction("ParentUploadFunction");
            
            // When the function is not found, the run is reported as failed and lastError holds
            // FUNCTION_NOT_FOUND.
            if (uploadFunction == null)
            {
                this.SetLastError((int)Parser2Impl.ErrorKind.FUNCTION_NOT_FOUND);
                ret = false;
            }
            else
            {
				ret = uploadFunction.DoFunction(series, systemItem, axisNo, true);

                // The function's LastError and Result are copied whatever DoFunction returned.
                this.lastError = uploadFunction.LastError;
                result = uploadFunction.Result;
                
            }

            // Success is checked first, then cancellation, then failure. For example, DoFunction
            // returning false with Result Cancel gives the cancelled code and blocks the next
            // step. False with any other result and a non-cancel error gives the failed code and
            // also blocks it.
            if (ret)
            {
                this.messageSubject = this.confirmingMessageCodeTable[SUBFUNC_COMPLETED];
            }
            else if (CheckIsCancelled(result, this.lastError))
            {
                this.messageSubject = this.confirmingMessageCodeTable[SUBFUNC_CANCELLED];
                this.isAllowedToDoNextStep = false;
            }
            else
            {
                this.messageSubject = this.confirmingMessageCodeTable[SUBFUNC_FAILED];
                this.isAllowedToDoNextStep = false;
            }

            return ret;
		}     

        /// <summary>
        /// キャンセルされたかどうかを判定する．<br/>
        /// </summary>
        /// <param name="result">ウィンドウダイアログ処理結果</param>
        /// <param name="lastError">最も新しく発生したエラーのコード</param>
        /// <returns>キャンセルされた: true</returns>
        protected virtual bool CheckIsCancelled(DialogResult result, int lastError)
        {
            Boolean ret = false;

            // Only the bits in ALL_ERROR are kept before the comparison. A USERCANCEL kind is
            // therefore recognised even when lastError also carries other bits.
            int variableErrorCode = (int)ErrorKind.ALL_ERROR & lastError;
            
            // ユーザによる中断
            if (result == DialogResult.Cancel
                || variableErrorCode == (int)MEXE02CommonLib.Define.DefineLib.ErrorKind.USERCANCEL)
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// ラストエラーをセットする．<br/>
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }

        /// <summary>
        /// ラストエラーを取得する．<br/>
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>ラストエラー</returns>
        private int GetLastError(int errorCode)
        {
            // The code is a sum of the given error kind and the VT1_FUNCTION and
            // PARENT_UPLOAD_SUBFUNCTION values.
            return errorCode + (int)ErrorKind.VT1_FUNCTION
                      + (int)ErrorKind.PARENT_UPLOAD_SUBFUNCTION;
        }

        #region ISubFunction2
        /// <summary>
        /// 実行結果に対応するメッセージコードを取得する．<br/>
        /// </summary>
        public virtual int MessageSubject
        {
            get { return this.messageSubject; }
        }
        #endregion

        #region ISubFunction3

        /// <summary>
        /// サブファンクションの履行できるならTrueを返す．<br/> 
        /// </summary>
        public virtual bool IsAllowedToDoNextStep
        {
            get { return this.isAllowedToDoNextStep; }
        }
        #region ISubFunction
        /// <summary>
        /// 中止フラグを取得する．<br/>
        /// 中止フラグがセットされている場合、サブファンクションは失敗する．<br/>
        /// </summary>        
        public virtual Boolean BreakOperation
        {
            // ParseLoadSubFunc sets this from the breakoperation attribute; an empty attribute
            // gives false.
            get;
            set;
        }
        #endregion
        #endregion                     

		#region IFunction メンバ

		/// <summary>
		/// ファンクションの実行を行う．<br/>
		/// </summary>
		/// <returns>実行結果(正常：true)</returns>
		public virtual Boolean DoFunction()
		{
			this.SetLastError((int)Parser2Impl.ErrorKind.NOT_IMPLEMENTED);
			return false; 
		}

		#endregion

		#region IAddLogic メンバ

		/// <summary>
		/// キーに対するロジックの添加を行う．
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="o">ロジック</param>
		/// <returns>添加結果(正常：true)</returns>
		public virtual Boolean AddLogic(String key, Object o)
		{
			this.SetLastError((int)Parser2Impl.ErrorKind.NOT_IMPLEMENTED);
			return false;
		}

		/// <summary>
		/// 必ず添加すべきロジックの添加チェックを行う．
		/// </summary>
		/// <returns>添加チェックの結果(正常：true)</returns>
		public virtual Boolean CheckSetLogic()
		{
			// Returns true because this sub-function needs no logic to be added.
			return true;
		}

		#endregion

		#region ILastError メンバ

        /// <summary>
        /// 最も新しく発生したエラーのコードを取得する．<br/>
        /// </summary>
        public virtual int LastError
        {
            get { return this.lastError; }
        }

		#endregion

		#region IMemoryRelease メンバ

		/// <summary>
		/// メモリの開放を行う．
		/// </summary>
		public virtual void MemoryRelease()
		{
            // Releasing is delegated to a MemoryRelease helper, which is given this instance.
            MemoryRelease memRelease = new MemoryRelease();

            memRelease.MemRelease(this);
		}

		#endregion

        #region IConfirmingMessageCode2 メンバ

        /// <summary>
        /// メッセージコードを添え字で追加する．<br/>
        /// </summary>
        public virtual bool AddConfirmingMessageCode(string messageKey, int messageCode)
        {
            this.lastError = 0;

            try
            {
                // Assigning through the indexer adds a new key or replaces an existing one, so
                // both the seeded keys and any other key are accepted. A null messageKey throws
                // ArgumentNullException, which is reported as INVALID_PARAMETER.
                this.confirmingMessageCodeTable[messageKey] = messageCode;
            }
            catch
            {
                SetLastError((int)ErrorKind.INVALID_PARAMETER);
                return false;
            }

            return true;
        }

        #endregion

    }
}
