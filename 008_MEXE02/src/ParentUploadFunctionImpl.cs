/*
 * Runs a parent upload where the user chooses a series and an axis, the application's search logic
 * finds the matching system, and the data is uploaded into a new document. DoFunction resets
 * retDialogResult and lastError, then SelectAndUpload walks through series choice, axis choice,
 * search and ChildUpload. Most failures there only set lastError and return true, leaving
 * DoFunction to pick the message from retDialogResult. The document creator and both dialogs
 * arrive through AddLogic and must all be present, as CheckSetLogic checks, before DoFunction
 * runs.
 */
using MEXE02CommonLib;
using System;
using System.Windows.Forms;

namespace MEXE02
{
	/// <summary>
	/// ParentUploadFunctionImplは親アップロードファンクションクラスです。
	/// </summary>
	public class ParentUploadFunctionImpl	:	IParentUploadFunction, IAddLogic, ILastError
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
        /// シリーズ選択用ダイアログ　
        /// </summary>
        protected SelectSeriesDialog selectSeriesDlg;

        /// <summary>
        /// システム選択用ダイアログ　
        /// </summary>
        protected SelectAxisDialog selectAxisDlg;

        /// <summary>
        /// ダイアログの戻り値　
        /// </summary>
        protected DialogResult retDialogResult;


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
		public ParentUploadFunctionImpl(IApplication app)
		{
			this.app = app;
			LgcTbl.Add("CreateDocumentLogic", new SetLogic(this.SetCreateDocLgc));
			LgcTbl.Add("SelectSeriesDialog", new SetLogic(this.SetSelSeriesDlg));
			LgcTbl.Add("SelectAxisDialog", new SetLogic(this.SetSelAxisDlg));
		}

		/// <summary>
		/// ロジック登録処理
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="o">ロジック</param>
		/// <returns>bool Add処理制御	初期は失敗、成功する場合true</returns>
		public virtual bool AddLogic(string key, object o){
			// Unlike ParentUploadFunction3Impl, an unknown key is rejected: a null delegate from
			// LgcTbl gives 800, stored as 0x042B0320.
			if(key.Equals("") || o == null){
				SetLastError(800);
				return false;
			}

			SetLogic setLogic = (SetLogic)LgcTbl[key];
			if(setLogic == null){
				SetLastError(800);
				return false;
			}
			setLogic(o);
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
			if(createDocLgc == null || selectSeriesDlg == null || selectAxisDlg == null){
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
		/// 親が動かす子ドキュメントのアクティベート。<BR/>
		/// 子のアップロード機能の起動。<BR/>
		/// ファンクションの戻り値の設定。
		/// </comment>
		public virtual bool DoFunction()	{
			// Both are reset first because several error paths in SelectAndUpload leave them
			// untouched, and the branches below read both.
			retDialogResult = DialogResult.None;
			lastError	=	0;

			// A false return means the error was already shown. With no series, lastError becomes
			// 0x042B016C and retDialogResult stays None, so the last branch shows it. With one
			// series and no axes, OK stays set and the OK branch sees the non-zero code.
			if(!SelectAndUpload()){
				return false;
			}
			
			// OK with lastError 0 is the only path that returns true, after showing the 0x800
			// message.
			if(retDialogResult == DialogResult.OK){
				if( lastError == 0 ){
					errMesManager.SetError(GetLastError(0x800), MessageBoxButtons.OK);
				}else{
					errMesManager.SetError(GetLastError(0xA80), lastError, System.Windows.Forms.MessageBoxButtons.OK);
					return false;
				}
			}else if(retDialogResult == DialogResult.Cancel){
				errMesManager.SetError(GetLastError(0x801), MessageBoxButtons.OK);
				return false;
			}else{
				errMesManager.SetError(GetLastError(0xA80), lastError, System.Windows.Forms.MessageBoxButtons.OK);
				return false;
			}

			return true;
		}

		/// <summary>
		/// シリーズと軸の選択、システム検索、子アップロード処理
		/// </summary>
		/// <returns>false: 子アップロードに失敗しエラーを表示済み</returns>
		private bool SelectAndUpload()	{
			System.Collections.ArrayList seriesList = app.GetSeries();

			//エラー	N:0
			if(seriesList.Count == 0){
				// Only sets the code and returns true; DoFunction reports it because
				// retDialogResult is still None.
				SetLastError(0x16C);
				return true;
			}

			//	シリーズ名のデフォルト値
			string strSeries = ((ISeries)seriesList[0]).SeriesName;

			// With one series no dialog runs, so OK is set by hand to keep DoFunction's OK branch
			// reachable. Two or more series open the series dialog over the frame window.
			switch(seriesList.Count){
				//	N:1
				case 1:
					retDialogResult = DialogResult.OK;
					break;
				//	N:2〜N
				default:
					//	シリーズ選択ダイアログの実行
					selectSeriesDlg.SetSeriesList(seriesList);
					retDialogResult = selectSeriesDlg.ShowDialog(app.FrameWindow);

					//	ユーザが操作を中断した場合
					if(retDialogResult	==	DialogResult.Cancel){
						// Returns true so DoFunction sees Cancel and shows the cancel message.
						SetLastError(0x801);
						return true;
					}
					strSeries = selectSeriesDlg.SeriesName;
				break;
			}

			//	選択されたシリーズ名を逆検索して、シリーズオブジェクトを獲得する
			MEXE02CommonLib.ISeries series = ((IApplication)app).GetSeries(strSeries);

			//	検索対象となる軸テーブルをシリーズオブジェクトを使用して取得
			System.Collections.ArrayList axisList = series.GetAxisItemList();

			//	エラー
			//	２．選択されたシリーズから AxisItem配列を解析
			if(axisList.Count == 0){
				// A series without axis items stores 0x042B03A0.
				SetLastError(0x3A0);
				return true;
			}

			//	選択軸番号のデフォルト値
			int selectAxis	=	((AxisItem)axisList[0]).Axis;
			// The first axis is the default, and also the preselected entry in the axis dialog
			// when there are several.
			switch(axisList.Count){
				//	AxisItemの配列の数が１つの場合、
				//	先頭の軸番号を使用する。
				case 1:
					break;
				//	AxisItemの配列の数が１つより大きく
				//	軸選択ダイアログの実行
				default:
					//	AxisListに複数のAxisItemが定義されていた場合、軸選択ダイアログに
					//	リストを送る。
					selectAxisDlg.SetAxisList(axisList);
					selectAxisDlg.SetAxis(selectAxis);

					//	ダイアログの実行
					retDialogResult = selectAxisDlg.ShowDialog(app.FrameWindow);

					//	ユーザが操作を中断した場合
					if(retDialogResult	==	DialogResult.Cancel){
						SetLastError(0x801);
						return true;
					}

					selectAxis = selectAxisDlg.SelectAxis;
				break;
			}

			//	ProtocolManagerNameからシステム検索ロジックを照らし合わせる
			System.Collections.Hashtable searchResult = null;
			string protocolManagerName = series.ProtocolManagerName;
			// Only the first search logic whose ProtocolManagerName equals the series' is used; if
			// none matches, searchResult stays null and 0xA82 is set below. A failed search copies
			// both its code and its DialogResult.
			for(int cntSearchLgc = 0; cntSearchLgc < app.SystemSearchLogicCount; cntSearchLgc++){
				//	システム検索ロジックオブジェクトをいったん取得
				ISystemSearchLogic systemSearchLogic = app.GetSystemSearchLogic(cntSearchLgc);
				//	プロトコルマネージャ名を比較する
				if(protocolManagerName == systemSearchLogic.ProtocolManagerName){
					//	Sid検索リスト獲得
					if( !systemSearchLogic.SearchSystem(selectAxis) ){
						lastError = systemSearchLogic.LastError;
						retDialogResult = systemSearchLogic.Result;
						break;
					}
					searchResult = systemSearchLogic.GetSearchResult();
					break;
				}
			}

			//	システム検索リストまだ獲得できていない場合
			if(lastError == 0){
				// Each lookup step (no result table, no entry for the chosen axis, no system for
				// its Pid/Sid) sets its own code and falls through to return true.
				if(searchResult	==	null){
					SetLastError(0xA82);
				}else{
					//	前に実施した軸選択ダイアログやシリーズ選択ダイアログで抽出された
					//	軸番号に対する SystemItemの情報を照合する。
					MEXE02CommonLib.SearchSystemItem searchItem = (MEXE02CommonLib.SearchSystemItem)searchResult[selectAxis];
					if(searchItem == null){
						SetLastError(0xA83);
					}else{
						//	Sidで現在選択されているシリーズのSystemListにアクセスして、
						//	対象のシステムリストを抽出
						MEXE02CommonLib.SystemItem system = series.GetSystem(searchItem.Pid, searchItem.Sid);
						if(system == null){
							SetLastError(0xA81);
						}else{
							// ドキュメント印刷のとき使用する
							if(searchItem is SearchSystemItem2){
								((SystemItem2)system).Sid0	=	((SearchSystemItem2)searchItem).Sid0;

								// A SearchSystemItem2 requires the system to be a SystemItem2 for
								// these casts. Its Sid0 is copied unchanged, with no MexeSid0 swap
								// as in ParentUploadFunction3Impl, and the first actuator with
								// that Sid0 in enumeration order supplies ActuatorName.
								System.Collections.Hashtable	actuatorTable = ((SystemItem2)system).ActuatorTable;
								foreach(string actuator in actuatorTable.Keys){
									if(((ActuatorItem)actuatorTable[actuator]).Sid0 == ((SearchSystemItem2)searchItem).Sid0){
										((SystemItem2)system).ActuatorName = actuator;
										break;
									}

								}
							}

							// A failed upload that was not cancelled is reported here and ends
							// with false. A cancelled one returns true so DoFunction shows the
							// cancel message.
							if(!ChildUpload(series, system, selectAxis, true)	&&	retDialogResult != DialogResult.Cancel){
                                errMesManager.SetError(GetLastError(0xA80), lastError, System.Windows.Forms.MessageBoxButtons.OK);
								return false;
							}
						}
					}
				}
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
			get	{	return lastError; }
		}

        #region 　親子型関数取得処理

        /// <summary>
		/// ファンクション定義処理
		/// </summary>
		/// <param name="series">ファンクションを実行後、ドキュメントを表示させたいシリーズ</param>
		/// <param name="system">ファンクションを実行後、ドキュメントを表示させたいシステム</param>
		/// <param name="axis">ファンクションを実行後、ドキュメントを表示させたい軸</param>
		/// <param name="useID">システムID(SID or ID)の使用 using SID</param>
		/// <returns>結果</returns>
		public virtual bool DoFunction(ISeries series, SystemItem system, int axis, bool useID){
			lastError	=	0;
			// Skips selection and search entirely and shows no message; callers read LastError and
			// Result.
			return	ChildUpload(series, system, axis, useID);
		}

		/// <summary>
		/// ファンクション実行結果
		/// </summary>
		/// <value>
		/// ダイアログの返却値
		/// </value>
		public virtual DialogResult Result{
			get {return retDialogResult;}
		}


		/// <summary>
		/// 子アップロード処理
		/// </summary>
		/// <param name="series">シリーズ</param>
		/// <param name="system">システム</param>
		/// <param name="axis">軸</param>
		/// <param name="useID">システムID(SID or ID)の使用 using SID</param>
		/// <returns>結果</returns>
		/// <comment>
		///　子のGetアップロード処理
	    ///　引数から 子への設定 ->　子へのウィンドウ設定 ->
		/// 子アップロード
		/// </comment>
		protected virtual bool ChildUpload(ISeries series, SystemItem system, int axis, bool useID){
			// Builds and shows a new document, switches its AxisManager to the axis and useID,
			// then runs its SubUploadFunction. A failure before the window manager is found only
			// sets a code; later failures also close the window through ErrorProcess.
			IDocument doc = createDocLgc.CreateDocument(series, system, null);
			if(doc == null){
				lastError = createDocLgc.LastError;
				return false;
			}

			//	ClientWindowManagerのとってくる
			ClientWindowManager clientWinMan = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
			if(clientWinMan == null){
				// These decimal codes equal the hex ones in ParentUploadFunction3Impl: 393 is
				// 0x189, 417 is 0x1A1 and 394 is 0x18A. For example, 393 is stored as 0x042B0189.
				SetLastError(393);

				return false;
			}
			
			//	modelistを設定する
			System.Collections.ArrayList modeList = app.GetModeList(system.Pid);
			doc.ModeList = modeList;
			
			//	初期Viewのマネージャを取得
			if(!clientWinMan.ChangeView(system.FirstViewManagerName)){
				ErrorProcess(417, clientWinMan);

				return false;
			}
			//表示を有効化する
			clientWinMan.Show();
			
			//	GetAxisManager->ChangeAxis(axis)
			AxisManager axisMan = (AxisManager)doc.GetProperty("AxisManager");
			if(axisMan == null){
				ErrorProcess(393, clientWinMan);

				return false;
			}
			axisMan.ChangeAxis(axis);
			axisMan.UseID	=	useID;
			//	SubUploadFunctionのファンクションを格納後
			//	サブロジックをdo child function
			IUploadFunction	upldFunc = (IUploadFunction)doc.GetFunction("SubUploadFunction");
			if(upldFunc == null){
				ErrorProcess(394, clientWinMan);
				return false;
			}

			// The child's code and dialog result replace this object's, so SelectAndUpload and
			// DoFunction judge by them.
			bool	ret = upldFunc.DoFunction();
			
			lastError     = upldFunc.LastError;
			retDialogResult = upldFunc.Result;
			if(!ret){
				ErrorProcess(clientWinMan);
			}
			return	ret;
		}

		/// <summary>エラー処理 親ドキュメントのウィンドウクローズ処理</summary>
		protected virtual void ErrorProcess(ClientWindowManager clientWinMan)
		{
			//親ドキュメントのウィンドウクローズ処理
			clientWinMan.IsPreClose = false;
			clientWinMan.Close();
		}
		#endregion

		#region エラー処理
		/// <summary>エラー処理　とクローズ処理をセットにしたもの</summary>
		protected virtual void ErrorProcess(int setLastError, ClientWindowManager clientWinMan)
		{
			// The code given is the low 16 bits and receives this class's prefix before the window
			// is closed.
			SetLastError(setLastError);
			this.ErrorProcess(clientWinMan);
		}
		#endregion
		#region ロジック登録コールバック関数
		protected virtual void SetCreateDocLgc(object o)	{
			// The cast throws InvalidCastException if the object loaded for this key has another
			// type.
			createDocLgc = (CreateDocumentLogic)o;
		}
		protected virtual void SetSelSeriesDlg(object o)	{
			selectSeriesDlg = (SelectSeriesDialog)o;
		}
		protected virtual void SetSelAxisDlg(object o)	{
			selectAxisDlg	=	(SelectAxisDialog)o;
		}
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
            // Prefix 0x042B0000, e.g. 0x801 becomes 0x042B0801. Codes must stay below 0x10000 to
            // leave the prefix intact.
            return errorCode
                + 0x04000000
                + 0x002B0000;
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
