/*
 * Runs an upload for one system that a registered search logic finds, instead of one chosen by
 * series. The document creator, the axis dialog and the system search logic arrive through
 * AddLogic and the setter delegates in LgcTbl, and all three must be present, as CheckSetLogic
 * checks, before DoFunction runs. DoFunction calls SearchSystem to get a search entry and an axis,
 * finds the matching SystemItem across all series and picks its actuator. ChildUpload then opens a
 * new document and runs its SubUploadFunction. lastError and retDialogResult are shared state:
 * ChildUpload copies them from the child function, and DoFunction turns them into the final
 * message.
 */
using MEXE02CommonLib;
using System;
using System.Windows.Forms;

namespace MEXE02
{
	/// <summary>
	/// ParentUploadFunction3Impl は親アップロード３ファンクションクラスです。
	/// </summary>
	public class ParentUploadFunction3Impl : IParentUploadFunction, IAddLogic, ILastError
	{
        #region  オーバーライドメソッド

        /// <summary>
        /// 操作中断時にセットするフラグ
        /// </summary>
        protected bool breakOperation;

        /// <summary>
        /// 最終エラー
        /// </summary>
        protected int lastError;

        /// <summary>
        /// アプリケーション　
        /// </summary>
        protected IApplication app;

        /// <summary>
        /// 書類作成用ロジック　
        /// </summary>
        protected CreateDocumentLogic createDocLgc;

        /// <summary>
        /// システム選択用ダイアログ　
        /// </summary>
        protected SelectAxisDialog3	selectAxisDlg;

        /// <summary>
        /// ダイアログの戻り値　
        /// </summary>
        protected DialogResult retDialogResult;

        /// <summary>
        /// システム検索ロジック　
        /// </summary>
        protected SystemSearchAllLogicImpl systemSearchLgc;


		/// <summary>
		/// エラーメッセージマネージャ
		/// </summary>
		protected ErrorMessageManager errMesManager	=	ErrorMessageManager.GetErrorMessageManager();

		/// <summary>
		/// ロジック登録用テーブル　
		/// </summary>
		protected System.Collections.Hashtable LgcTbl	=	new System.Collections.Hashtable();

		/// <summary>
		/// 登録デリゲード　
		/// </summary>
		protected delegate void SetLogic(object o);

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="app">アプリケーション</param>
		public ParentUploadFunction3Impl(IApplication app)
		{
			this.app = app;
			// Each key maps to a setter delegate that AddLogic looks up and invokes, so loadlogic
			// keynames must match these strings exactly for the field to be filled.
			LgcTbl.Add("CreateDocumentLogic", new SetLogic(this.SetCreateDocLgc));
			LgcTbl.Add("SelectAxisDialog", new SetLogic(this.SetSelectAxisDlg));
            LgcTbl.Add("SystemSearchLogic", new SetLogic(this.SetSystemSearchLgc));
		}

		/// <summary>
		/// ロジック登録処理
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="o">ロジック</param>
		/// <returns>bool Add処理制御	初期は失敗、成功する場合true</returns>
		public virtual bool AddLogic(string key, object o){
            // An empty key or a null logic is refused with 800 (decimal), which SetLastError
            // stores as 0x04490320. A non-empty key that is not in LgcTbl sets nothing and still
            // returns true, so it only shows up later when CheckSetLogic finds a field still null.
            if (key.Equals("") || o == null)
            {
				// keyがない場合
				SetLastError(800);
				return false;
			}

			if(LgcTbl.ContainsKey(key)){
				((SetLogic)LgcTbl[key])(o);
			}
			return true;
		}

		/// <summary>
		/// 親（アップロードメインファンクション)の終了要請設定、取得
		/// <value>
		/// false:　通常終了処理	初期値
		/// true:　操作中断時の終了処理
		/// </value>
		/// </summary>
		public virtual bool BreakOperation{
			get {return breakOperation;}
			set	{breakOperation	=	value;}
		}

		/// <summary>
		/// ロジック登録確認処理
		/// </summary>
		/// <returns>動作結果</returns>
		public virtual bool CheckSetLogic(){
            // DoFunction, SearchSystem and ChildUpload call createDocLgc, systemSearchLgc and
            // selectAxisDlg directly, so this check has to pass before they run.
            if (createDocLgc == null || selectAxisDlg == null || systemSearchLgc == null)
            {
				// なにかロジックがセットされていない場合
				SetLastError(800);
				return false;
			}
			return true;
		}

		/// <summary>
		/// ファンクション実行処理
		/// </summary>
		/// <returns>処理結果</returns>
		/// <comment>
		///　親が動かす子ドキュメントのアクティベート。
		///　子のアップロード機能の起動。
		/// ファンクションの戻り値の設定。
		/// </comment>
		public virtual bool DoFunction(){
			int	axisNo = 0;

			lastError	=	0;

	        MEXE02CommonLib.SearchSystemItem searchItem = null;

			// SearchSystem has already shown its own message when it returns false (search error,
			// no hit or cancelled dialog), so this returns without showing another.
			if( !SearchSystem(out axisNo, out searchItem) ) {
				return false;
			}

			ISeries series = null;
            SystemItem system = null;

            // Series are scanned in GetSeries order, and the first one that knows the searched
            // Pid/Sid pair supplies both the system and the series used for the new document.
            foreach (ISeries ser in app.GetSeries())
            {
				system = ser.GetSystem(searchItem.Pid,searchItem.Sid);
                if (system != null)
                {
                    series = ser;
                    break;
                }
			}

            // When no series holds the searched system, the message pairs the prefixed 0xA80 code
            // with the prefixed 0xA65 code, e.g. 0x04490A80 and 0x04490A65.
            if (system == null)
            {
                errMesManager.SetError(GetLastError(0xA80), GetLastError(0xA65), System.Windows.Forms.MessageBoxButtons.OK);
                return false;
            }

            //アクチュエータ決定
			if(system is SystemItem2 && searchItem is SearchSystemItem2){

				// The search item's Sid0 is swapped for MexeSid0 only when EncoderConection is 0
				// and Sid0 is not 1. For example, EncoderConection 0, Sid0 5 and MexeSid0 7 make
				// the actuator match use 7.
				if( ((SearchSystemItem2)searchItem).EncoderConection == 0 && ((SearchSystemItem2)searchItem).Sid0 != 1 ){
					((SearchSystemItem2)searchItem).Sid0	=	((SearchSystemItem2)searchItem).MexeSid0;
				}

				System.Collections.Hashtable	actuatorTable = ((SystemItem2)system).ActuatorTable;
				// The first actuator in Hashtable enumeration order whose Sid0 equals the search
				// item's sets the system's Sid0 and ActuatorName. If none matches, both keep their
				// previous values.
				foreach (string actuatorName in actuatorTable.Keys)
                {
                    if (((ActuatorItem)actuatorTable[actuatorName]).Sid0 == ((SearchSystemItem2)searchItem).Sid0)
                    {
                        ((SystemItem2)system).Sid0 = ((SearchSystemItem2)searchItem).Sid0;
						((SystemItem2)system).ActuatorName = actuatorName;
						break;
					}
				}
			}

			//子ドキュメントのアップロード
			if(!ChildUpload(series, system, axisNo, true) && retDialogResult != DialogResult.Cancel){
                // A failed upload that was not cancelled is reported here with ChildUpload's
                // lastError. A failure with Cancel falls through, so the Cancel branch below shows
                // the cancel message instead.
                errMesManager.SetError(GetLastError(0xA80), lastError, System.Windows.Forms.MessageBoxButtons.OK);
				return false;
			}

			// The child's DialogResult decides the outcome. OK with lastError 0 shows the 0x800
			// message and is the only path to true. OK with a non-zero code reports that code,
			// Cancel shows 0x801, and any other result is reported as an error.
			if( retDialogResult == System.Windows.Forms.DialogResult.OK ){
				if( lastError == 0 ){
					errMesManager.SetError(GetLastError(0x800), MessageBoxButtons.OK);
				}else{
					errMesManager.SetError(GetLastError(0xA80), lastError, System.Windows.Forms.MessageBoxButtons.OK);
					return	false;
				}
			}else if(retDialogResult	==	DialogResult.Cancel){
				errMesManager.SetError(GetLastError(0x801), MessageBoxButtons.OK);
				return	false;
			}else{
				errMesManager.SetError(GetLastError(0xA80), lastError, System.Windows.Forms.MessageBoxButtons.OK);
				return	false;
			}
			return	true;
		}

        /// <summary>
        /// システム検索
        /// </summary>
        /// <param name="axisNo">返却用軸番号</param>
        /// <param name="searchItem">返却用サーチシステムアイテム</param>
        /// <returns>結果</returns>
        private bool SearchSystem(out int axisNo, out SearchSystemItem searchItem)
        {
            axisNo = 0;
            searchItem = null;

			//	システム検索を行い、結果を取得
			//	結果は0個の場合がある。
			lastError = 0;

            System.Collections.Hashtable	searchResult = null;

            // A failed search passes on the search logic's code. When the code's low 16 bits are
            // 0x0820, whatever its prefix (0x04120820 & 0xFFFF is 0x0820), the same 0x801 message
            // used for a cancelled dialog is shown instead of the generic error.
            if (!systemSearchLgc.SearchSystem())
            {
				lastError = systemSearchLgc.LastError;

				if( (lastError & 0xFFFF) == 0x0820 ){
                    errMesManager.SetError(GetLastError(0x801), MessageBoxButtons.OK);
				}else{
                    errMesManager.SetError(GetLastError(0xA80), lastError, System.Windows.Forms.MessageBoxButtons.OK);
				}
				return	false;
			}

			searchResult	=	systemSearchLgc.Result;

			//見つかった行数 0行
			bool acceptionNext = false;
			// An empty result table, or one whose values are all null, counts as no hit and shows
			// 0xA80 with 0xA83.
			foreach( SearchSystemItem	value in searchResult.Values ){
				if( value != null ){
					acceptionNext	=	true;
					break;
				}
			}
			if( !acceptionNext ){
				errMesManager.SetError(GetLastError(0xA80), GetLastError(0xA83), System.Windows.Forms.MessageBoxButtons.OK);
				return	false;
			}

			//見つかった行数 1行
			if( searchResult.Count == 1 ){
                searchItem = (SearchSystemItem)searchResult[0];
			//見つかった行数 n行(nは自然数)
			}else if(searchResult.Count > 1){
				// Counts the non-null entries. axisNo ends as the key of the last non-null entry
				// in enumeration order, so a single live entry among null ones is used without the
				// dialog.
				int	pickupData	=	0;
				foreach(int key in searchResult.Keys){
					if(searchResult[key] != null){
						pickupData++;
						axisNo = key;
					}
				}
				// With two or more live entries, the user picks from the whole table in the axis
				// dialog, owned by the application's frame window. Cancel shows 0x801 and stops;
				// otherwise the dialog's axis selects the item.
				if(pickupData > 1){
					selectAxisDlg.SetAxisTable(searchResult);

					retDialogResult = selectAxisDlg.ShowDialog(app.FrameWindow);

					if( retDialogResult == DialogResult.Cancel ){
						errMesManager.SetError(GetLastError(0x801), MessageBoxButtons.OK);
						return	false;
					}
					axisNo = selectAxisDlg.GetAxis();
				}
                searchItem = (SearchSystemItem)searchResult[axisNo];
			}else{
                errMesManager.SetError(GetLastError(0xA80), GetLastError(0xA65), System.Windows.Forms.MessageBoxButtons.OK);
                return false;
			}

            return true;
        }

        /// <summary>
        /// 最終エラーの取得
        /// </summary>
        /// <value>
        /// 最終エラー
        /// </value>
        public int LastError{
			get { return lastError; }
		}
        #endregion

        #region 　親子型関数取得処理

        
        /// <summary>
        /// ファンクション定義処理
        /// </summary>
        /// <param name="series">ファンクションを実行後、ドキュメントを表示させたいシリーズ</param>
        /// <param name="system">ファンクションを実行後、ドキュメントを表示させたいシステム</param>
        /// <param name="axis">ファンクションを実行後、ドキュメントを表示させたい軸</param>
        /// <param name="useID">システムID(SID or ID)の使用、using SID </param>
        /// <returns>結果</returns>
        public virtual bool DoFunction(ISeries series, SystemItem system, int axis, bool useID)
        {
            // Used when the caller already has a series and a system. For a SystemItem2 the search
            // still runs, and its axis replaces the caller's axis argument; other systems go
            // straight to ChildUpload with the given axis.
            lastError = 0;

            if (system is SystemItem2)
            {
                // システム検索
                MEXE02CommonLib.SearchSystemItem searchItem = null;

                // The system here stays the caller's: the search item only supplies the axis and
                // the Sid0 used to pick the actuator.
                if (!SearchSystem(out axis, out searchItem))
                {
                    return false;
                }

                // This is the same Sid0 substitution and actuator match as in the parameterless
                // DoFunction, which needs a SearchSystemItem2 too. Keep the two in step.
                if (!(searchItem is SearchSystemItem2))
                    return ChildUpload(series, system, axis, useID);
                if (((SearchSystemItem2)searchItem).EncoderConection == 0 && ((SearchSystemItem2)searchItem).Sid0 != 1 )
                {
                    ((SearchSystemItem2)searchItem).Sid0 = ((SearchSystemItem2)searchItem).MexeSid0;
                }

                System.Collections.Hashtable actuatorTable = ((SystemItem2)system).ActuatorTable;

                foreach (string actuatorName in actuatorTable.Keys)
                {
                    if (((ActuatorItem)actuatorTable[actuatorName]).Sid0 == ((SearchSystemItem2)searchItem).Sid0)
                    {
                        ((SystemItem2)system).Sid0 = ((SearchSystemItem2)searchItem).Sid0;
                        ((SystemItem2)system).ActuatorName = actuatorName;
                        break;
                    }
                }
            }

            // No success or failure message is shown on this path; callers read LastError and
            // Result afterwards.
            return ChildUpload(series, system, axis, useID);
        }

        /// <summary>
        /// ファンクション実行結果
        /// </summary>
        /// <value>
        /// ダイアログの返却値
        /// </value>
        public virtual DialogResult Result{
			// Holds the axis dialog's result from SearchSystem, or the child upload function's
			// once ChildUpload reaches it.
			get	{ return retDialogResult; }
		}


        #endregion
        #region 子ファンクション呼び出し処理

        /// <summary>
        /// 子アップロード処理
        /// </summary>
        /// <param name="series">シリーズ</param>
        /// <param name="system">システム</param>
        /// <param name="axis">軸</param>
        /// <param name="useID">システムID(SID0 or ID)の使用、using SID </param>
        /// <returns>結果</returns>
        /// <comment>	 子のGetアップロード処理 
        /// 引数から 子への設定 ->　子へのウィンドウ設定 ->　子アップロード 
        /// </comment>
        protected virtual bool ChildUpload(ISeries series, SystemItem system, int axis, bool useID)
        {
            // Each call creates a new document. Every failure once its window manager is found
            // closes its window through ErrorProcess so no half-set-up document stays open.
            IDocument doc = createDocLgc.CreateDocument(series, system, null);
            if (doc == null)
            {
                // 無理だった場合
                lastError = createDocLgc.LastError;
                return false;
            }

            // ClientWindowManagerのとってくる
            ClientWindowManager clientWinMan = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
            if (clientWinMan == null)
            {
                // No window manager means no window to close, so only the code is set (0x189
                // becomes 0x04490189).
                SetLastError(0x189);
                return false;
            }

            // modelistを設定する
            System.Collections.ArrayList modeList = app.GetModeList(system.Pid);
            doc.ModeList = modeList;

            // 初期ViewのManagerを取得

            if (!clientWinMan.ChangeView(system.FirstViewManagerName))
            {
                ErrorProcess(0x1A1, clientWinMan);
                return false;
            }

            //表示を有効化する
            clientWinMan.Show();

            //GetAxisManager->ChangeAxis(axis)
            AxisManager axisMan = (AxisManager)doc.GetProperty("AxisManager");
            if (axisMan == null)
            {
                ErrorProcess(0x189, clientWinMan);
                return false;
            }

            // The axis and useID are set on the document's AxisManager before SubUploadFunction
            // runs, so the child function works on them.
            axisMan.ChangeAxis(axis);
            axisMan.UseID = useID;

            //	SubUploadFunctionのファンクションを格納後
            //	サブロジックをdo child function
            IUploadFunction	upldFunc = (IUploadFunction)doc.GetFunction("SubUploadFunction");
            if (upldFunc == null) {
                ErrorProcess(0x18A, clientWinMan);
                return false;
            }

            // The child's result, code and dialog result are copied here so DoFunction and Result
            // report them; a false result also closes the window.
            bool ret = upldFunc.DoFunction();

            //	結果を取得
            lastError = upldFunc.LastError;
            retDialogResult = upldFunc.Result;
            if (!ret)
                ErrorProcess(clientWinMan);

            return ret;
        }

        /// <summary>エラー処理 親ドキュメントのウィンドウクローズ処理</summary>
        protected virtual void ErrorProcess(ClientWindowManager clientWinMan)
        {
            clientWinMan.IsPreClose = false;
            clientWinMan.Close();
        }
        #endregion
        #region エラー処理
        /// <summary>エラー処理　とクローズ処理をセットにしたもの</summary>
        protected virtual void ErrorProcess(int setLastError, ClientWindowManager clientWinMan)
        {
            // The code is the low 16 bits and receives this class's prefix, e.g. 0x1A1 becomes
            // 0x044901A1.
            SetLastError(setLastError);
            ErrorProcess(clientWinMan);
        }

        #region デリゲード登録処理
        /// <summary>
        /// Each cast throws InvalidCastException if the object registered under that key has
        /// another type, which happens inside the parser's AddLogic call.
        /// </summary>
        protected virtual void SetCreateDocLgc(object o)	{    createDocLgc = (CreateDocumentLogic)o;    }
		protected virtual void SetSelectAxisDlg(object o)	{	selectAxisDlg = (SelectAxisDialog3)o;	}
        protected virtual void SetSystemSearchLgc(object o) { systemSearchLgc = (SystemSearchAllLogicImpl)o; }
		#endregion
        #region スタック型エラーコード計算処理
        /// <summary>
        /// エラーコード計算
        /// </summary>
        /// <param name="errorCode">下位16bitのエラーコード</param>
        /// <returns>４バイトエラーコード</returns>
        /// <comment>
        /// 引数の下位16bitエラーコードに、派生元のエラーコードを連結した４バイトコードを返す
        /// </comment>
        private int GetLastError(int errorCode)
        {
            // Adds the 0x04000000 and 0x00490000 prefixes to a low 16-bit code, e.g. 0xA80 becomes
            // 0x04490A80. A code of 0x10000 or more would carry into the prefix bits.
            return errorCode
                + 0x04000000
                + 0x00490000;
        }

        /// <summary>
        /// エラーコード設定
        /// </summary>
        /// <param name="errorCode"></param>
        /// <comment>引数の下位16bitエラーコードに、派生元のエラーコードを 
        /// 連結した４バイトコードをメンバ変数に格納する 
        /// </comment>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion

		#endregion
	}
}
