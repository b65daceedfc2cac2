/*
 * Holds the state of one open document for the client GUI. Named functions, view managers and
 * free-form properties live in three Hashtables, alongside header, series, serial, path and save
 * flags. Parsers register functions and view managers into it, and functions look them up by key
 * when they run. Functions and properties refuse a duplicate key, while a repeated view manager
 * name is accepted and the first manager kept. ReleaseObject clears and drops the tables and
 * references, after which the keyed getters return null instead of failing.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.IO;

using MEXE02CommonLib;


namespace MEXE02
{
	/// <summary>
	/// Document関連クラスのSkelton実装クラス
	/// </summary>
	public class DocumentImpl : IDocument, ILastError, IReleaseObject, IMemoryRelease
	{

		//Header情報
		private MEXE02CommonLib.HeaderItem hi;

		// Series情報。MainWindowのシリーズ情報
		private ISeries series;

		// コントロールに同期させる場合はtrue / ドキュメント通信をする場合はfalse
		// falseの場合、curActuatorの干渉をチェックしていない。 同時に複数の干渉をしないような制限が必要
		private bool isSynchro;
		
		// 最終のエラーコード
		private Int32 lastError;

		// 上書き可能フラグ
		private bool isOverride;

		//コレクション
		private ArrayList modeList;

		//現在の軸
		private int currentAxis = -1;

		//function
		private Hashtable functionTable = new Hashtable();

		//viewMan
		private Hashtable viewManTable = new Hashtable();

		//その他文字列
		private Hashtable propertyTable = new Hashtable();

		//Serial番号。コントロールブロックを制御する番号。
		private int serial = -1;

		// 正確にはドキュメントの雛形が存在するフォルダパス
		private string xmlRootPath = "";

		//このDocumentのファイルパス
		private string filePath = "";
		
		// ドキュメントが変更状態かどうかのフラグ
		private bool isSave = true;


		///Document新規作成
		public DocumentImpl(ISeries seriesMan)
		{
			series = seriesMan;// Serisimanを引き継ぐ

			// アプリケーション情報の取得
			IApplication app = series.Application;

			// A new document starts with the application's default file name until FilePath is
			// assigned.
			filePath = app.GetDefaultFileName();
		}

		
		// -----------------------     Function  設定取得     -----------------------
		///ファンクション登録
		public bool AddFunction(String funcKeyName, IFunction function)
		{
			// Cleared on entry so LastError reflects only this call.
			lastError = 0;
			if( function == null || funcKeyName == null){
				// 機能登録エラー
				ErrorMessageManager errMG = ErrorMessageManager.GetErrorMessageManager();
				SetLastError((int)TMachineFunctionErrorCode.MEXE02FUNCTION_BOOLEAN_OBJECTERROR);
				return false;
			}
			// An existing key is refused, not replaced, so the first function registered under a
			// name stays in effect. The Edit parsers pass this document's LastError up when this
			// returns false.
			if(functionTable.ContainsKey(funcKeyName)){
				//機能登録エラー
				SetLastError((int)TMachineFunctionErrorCode.MEXE02FUNCTION_DUPLICATE);
				return false;
			}
			functionTable.Add(funcKeyName,function);//Hashにて管理
			return true;
		}

		///ファンクションの読み込み
		public IFunction GetFunction(String funcKeyName)
		{
			IFunction function = null;
			if( functionTable != null){
				// The Hashtable indexer returns null for an absent key, so an unknown function
				// name yields null.
				function = (IFunction)functionTable[funcKeyName];//Hashから引く
			}
			return function;
		}

		// -----------------------     共通要素操作     -----------------------
		/// プロパティをドキュメントに追加 
		public bool SetProperty(string key ,Object o)
		{
			lastError = 0;
			// A property can be set only once; a later value for the same key is refused. Setting the
			// same object again (a root view manager's parser does, after AddViewManager) is accepted.
			if(propertyTable.ContainsKey(key) && propertyTable[key] == o){
				return true;
			}
			if(propertyTable.ContainsKey(key)){
				SetLastError((int)TDocumentViewErrorCode.DUPLICATE_ERROR);//登録できません
				return false;
			}
			propertyTable.Add(key,o);
			return true;
		}
		///プロパティの取得
		public Object GetProperty(string key)
		{
			Object o = null;
			if(propertyTable != null){
				o = propertyTable[key];
			}
			return o;
		}

		// -----------------------     ViewManager       -----------------------

		///ビューマネージャ登録
		public bool AddViewManager(String viewManName , IViewManager viewMan)
		{
			lastError = 0;
			
			// Unlike AddFunction, a null argument here also shows the error message box at once.
			if( viewMan == null || viewManName == null){
				ErrorMessageManager errMG = ErrorMessageManager.GetErrorMessageManager();
				SetLastError((int)TMachineFunctionErrorCode.MEXE02PARSERIMPL_VIEWMAN_OBJECTERROR);
				errMG.SetError(lastError , MessageBoxButtons.OK);
				return false;
			}

			//登録済みなら何もしない
			if(!viewManTable.ContainsKey(viewManName)){
				// A name already present still makes the call report success.
				viewManTable.Add(viewManName,viewMan);
			}
			return true;
		}

		/// ビューマネージャ取得
		public IViewManager GetViewManager(String viewManName)
		{
			IViewManager viewMan = null;
			if( viewManTable != null){
				viewMan =(IViewManager)viewManTable[viewManName];
			}
			return viewMan;
		}

		/// ビューマネージャ全部
		public ICollection GetViewManager()
		{
			// Returns the live Hashtable, not a copy. Enumerating it yields DictionaryEntry items,
			// and changes made through it reach the document.
			return viewManTable;
		}

		// -----------------------     Serial ＋ ヘッダーインターフェース      -----------------------

		/// Serial番号のクリア
		public void ClearSerial()
		{
			// Resets to 0, whereas a new document starts with serial at -1.
			serial = 0;
		}

		/// Headerの取得
		public HeaderItem Header
		{ 
			get{return hi;} 
			set{hi = value;} 
		}

		/// コントロールとの同期
		public bool IsSynchro
		{ 
			get{return isSynchro;} 
			set{isSynchro = value;} 
		}

		
		/// デバイスコントロールのSerial番号の取得
		public Int32 Serial
		{
			get{return serial;}
			set{serial = value;}
		}

		/// シリーズ情報のGet
		public ISeries Series
		{
			get{return series;}
		}

		///最終のエラーコード
		public int LastError
		{
			get{return lastError;}
		}

		// -----------------------     持ってるパスとかゲット      -----------------------

		/// FilePaht取得
		public string FilePath
		{ 
			get{return filePath;} 
			set{filePath = value;} 
		}
		/// ファイル名取得
		public string FileName
		{  
			// Path.GetFileName keeps only the part after the last directory separator, e.g.
			// C:\work\a.xml gives a.xml.
			get{return Path.GetFileName(filePath);} 
		}

		/// 上書複可能ファイルか否か
		public bool IsCanFileSave
		{ 
			get{return isOverride;} 
			set{isOverride = value;} 
		}
		
		/// ドキュメントが変更されているかどうか
		public bool IsSave
		{ 
			get{return isSave;} 
			set
			{
				if(isSave != value){
					isSave = value;
				}
			}
		}


		// SystemItem取得 → ActuatorItem取得 → SystemItem2へ設定
		public SystemItem GetSystem()
		{
			// Looks the system up by the header's Pid and Sid, so Header must be set before this
			// is called.
			SystemItem system = series.GetSystem(hi.Pid,hi.Sid);
			// Actuatorの情報を持つヤツだったら
			if(system is SystemItem2){
				// システムが持っているActuator全体
				Hashtable actTbl = ((SystemItem2)system).ActuatorTable;

				// For a SystemItem2, takes the first actuator whose Sid0 equals the header's Sid0,
				// with the header cast to HeaderItem2. It copies that Sid0, Sid1 and the
				// actuator's table key onto the returned item. Hashtable order is unspecified, so
				// if several actuators match, which one wins is not fixed. With no match these
				// fields stay as the series returned them.
				foreach(string key in actTbl.Keys)
				{
					// Actuator内の機体番号をHeader内の機体番号と比較
					if (((ActuatorItem)actTbl[key]).Sid0 == ((HeaderItem2)hi).Sid0)
					{
						((SystemItem2)system).Sid0 = ((HeaderItem2)hi).Sid0;
						((SystemItem2)system).Sid1 = ((HeaderItem2)hi).Sid1;
						((SystemItem2)system).ActuatorName = key;
						break;
					}
				}
			}
			return system;
		}

		// モードリスト
		public ArrayList ModeList
		{
			get{return modeList;}
			set{modeList = value;}
		}
		
		// XMLPATH　取得
		public string XmlRootPath
		{
			get{return xmlRootPath;}
			set{xmlRootPath = value;}
		}

		//	MemoryRelease
		public void ReleaseObject()
		{
			//Functionの消し込み
			if(functionTable != null){
				// Each table is cleared before being dropped, so anyone holding a table from
				// GetFunction(), GetViewManager() or GetProperty() sees it empty afterwards.
				functionTable.Clear();
				functionTable = null;
			}
			hi = null;
			if(viewManTable != null){
				viewManTable.Clear();
				viewManTable = null;
			}
			if(propertyTable != null){
				propertyTable.Clear();
				propertyTable = null;
			}
			series = null;
			if(modeList != null){
				modeList.Clear();
				modeList = null;
			}

			
			//ClientWindowからも参照が消えて、Windowsのガベージコレクションで
			//このオブジェクトは廃棄される。
		}

		private int GetLastError(int errorCode)
		{
			// Example: a code c becomes c + MEXE02ClientGUI + the DOCUMENT code, so every error
			// from this class carries that one offset.
			return	errorCode + (int)TMachineFunctionErrorCode.MEXE02ClientGUI 
				+ (int)TMEXE02ClientGUIErrorCode.DOCUMENT;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
        /// <summary>
        /// Functionコレクション引渡し
        /// </summary>
        /// <returns></returns>
        public ICollection GetFunction()
        {
            // Returns the live table, as GetViewManager() does.
            return functionTable;
        }
        /// <summary>
        /// プロパティコレクション引渡し
        /// </summary>
        /// <returns></returns>
        public ICollection GetProperty()
        {
            return propertyTable;
        }
        /// <summary>
        /// メモリー開放命令受付け・処理
        /// </summary>
        public virtual void MemoryRelease()
		{
            //解放機能を作成して委託する
			new MemoryRelease().MemRelease(this);
		}
    }
}
