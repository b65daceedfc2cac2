using System;
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;


namespace VT1Lib
{
	/// <summary>
	/// ビューマネージャのうちデータの表示及び更新を担うもののインターフェースです。
	/// </summary>
	/// <remarks>
	/// <para>ビューマネージャクラスの役割</para>
	/// ビューの初期化・更新・コントロールの値のセットなどを行います。
	/// 　ビューオブジェクトからの要求でビュー初期化を行うビューマネージャ(IViewDataManagerを実装)：BasicViewDataManager
	/// 　イベントの発生でビュー初期化を行うビューマネージャ(IViewManagerを実装)：ViewManagerをつかう。
	/// </remarks>
	public class CmdViewDataManager : IViewDataManager, ILastError, IViewDataManager2, IMemoryRelease
	{
		//
		//プロパティ
		//
			
		/// <summary>
		/// データ処理を行うクラスのオブジェクトです。このオブジェクトは保障されないので取扱いに注意してください。
		/// </summary>
		protected CmdDataManagerImpl dataMan;

		/// <summary>
		/// 管理するビューのトップレベルのコントロールのオブジェクトです。
		/// このオブジェクトは保障されないので取扱いに注意してください。
		/// </summary>
		protected ContainerControl view;

		/// <summary>
		/// 最終エラー番号を格納します。
		/// </summary>
		protected int lastError;

		/// <summary>
		/// コントロールの初期化ロジック管理テーブルです。
		/// </summary>
		protected Hashtable initializeLgcTable = new Hashtable();

		/// <summary>
		/// コントロールのセットロジック管理の中でのファンクダン名テーブルです。
		/// </summary>
		protected Hashtable setLgcTable = new Hashtable();

		/// <summary>
		/// コントロールのアップデートロジック管理の中でのファンクダン名テーブルです。
		/// </summary>
		protected Hashtable updateLgcTable = new Hashtable();

		/// <summary>
		/// Maps event names to function key names; GetFunctionName falls back to the event name
		/// itself when no entry exists.
		/// </summary>
		protected Hashtable eventNameToFuncNameTable = new Hashtable();

		//
		//メソッド
		//
		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="dataMan">データ処理を行うクラスのオブジェクトの参照</param>
		public CmdViewDataManager(CmdDataManagerImpl dataMan)
		{
			this.dataMan = dataMan;
		}

		/// <summary>
		/// イベント名とファンクション名を結びつけるための名称対応テーブルに情報を追加します。
		/// </summary>
		/// <param name="eventName">FunctionEventSinkクラスから呼ばれる関数名</param>
		/// <param name="funcKeyName">FunctionEventSinkクラスから呼ばれる関数名とダブルクリックで呼ばれるファンクションのキー名が異なる場合には、ダブルクリックで呼ばれるファンクションのキー名</param>
		/// <returns>操作の成否</returns>
		public virtual bool AddEventNameToFunctionKeyNameTable(string eventName, string funcKeyName)
		{
			// The first mapping for an event name wins; later duplicates are ignored and the call
			// still returns true.
			if(!eventNameToFuncNameTable.ContainsKey(eventName))
			{
				eventNameToFuncNameTable.Add(eventName,funcKeyName);
			}
			return true;
		}

		/// <summary>
		/// FunctionEventSinkから呼ばれる関数名でファンクションを参照する際に、実際には別の名称を使うための名称解決を行います。
		/// 名称が不明な場合は、第1引数の文字列を返します。
		/// </summary>
		/// <param name="eventName">FunctionEventSinkクラスから呼ばれる関数名</param>
		/// <returns>ファンクションのキー名</returns>
		public virtual string GetFunctionName(string eventName)
		{
			if(eventNameToFuncNameTable.ContainsKey(eventName))
			{
				eventName = (string)eventNameToFuncNameTable[eventName];
			}
			return eventName;
		}

		/// <summary>
		/// 操作時に発生した異常の情報をvtlib1特有のエラーコードで返すプロパティです。
		/// </summary>
		public virtual int LastError
		{
			get
			{
				return lastError;
			}
		}

		/// <summary>
		/// コントロールタグ内の要素を名称で検索し、検索にヒットしたコントロールの初期化処理をおこないます。
		/// </summary>
		/// <param name="ctrl">XmlElementオブジェクト</param>
		/// <returns>操作の成否</returns>
		public virtual bool InitializeView(Control ctrl)
		{
			lastError = 0;

			// Only an exact control-name match is looked up here; there is no recursion into child
			// controls. The IPartsView2 managers store a Hashtable of location logics per control,
			// and each of them runs.
			if(this.initializeLgcTable[ctrl.Name] is Hashtable)
			{
				foreach(IInitializeLogic locationLgc in ((Hashtable)this.initializeLgcTable[ctrl.Name]).Values)
				{
					if(!locationLgc.Initialize(ctrl))
					{
						lastError = locationLgc.LastError;
						return false;
					}
				}
				return true;
			}
			IInitializeLogic lgc = (IInitializeLogic)this.initializeLgcTable[ctrl.Name];
			if(lgc == null)
			{
				this.SetLastError(486);
				//InitializeView関数−初期化ロジックオブジェクトの参照のキャストに失敗しました
				return false;
			}
			if(!lgc.Initialize(ctrl))
			{
				lastError = lgc.LastError;
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// コントロールの初期化ロジックを登録します。
		/// </summary>
		/// <param name="ctrlName">コントロール名</param>
		/// <param name="initializeLgc">初期化ロジックオブジェクトの参照</param>
		/// <returns>操作の成否</returns>
		public virtual bool AddInitializeLogic(string ctrlName,IInitializeLogic initializeLgc)
		{
			// An empty name, a null logic or an already registered name all give error 480, so a
			// control can carry at most one initialize logic.
			if((ctrlName.Equals(""))||(initializeLgc == null))
			{
				SetLastError(480);
				//AddInitializeLogic関数−必要なパラメータの値が不正です
				return false;
			}
			if(this.initializeLgcTable.ContainsKey(ctrlName))
			{
				SetLastError(480);
				//AddInitializeLogic関数−必要なパラメータの値が不正です
				return false;
			}
			this.initializeLgcTable.Add(ctrlName,initializeLgc);
			return true;
		}

		/// <summary>
		/// コントロールのセットロジックを登録します。
		/// </summary>
		/// <param name="ctrlName">コントロール名</param>
		/// <param name="setLgc">セットなロジックオブジェクトの参照</param>
		/// <returns>操作の成否</returns>
		public virtual bool AddSetLogic(string ctrlName,ISetLogic setLgc)
		{
			if((ctrlName.Equals(""))||(setLgc == null))
			{
				SetLastError(480);
				//AddSetLogic関数−必要なパラメータの値が不正です
				return false;
			}
			if(this.setLgcTable.ContainsKey(ctrlName))
			{
				SetLastError(480);
				//AddSetLogic関数−必要なパラメータの値が不正です
				return false;
			}
			this.setLgcTable.Add(ctrlName,setLgc);
			return true;
		}

		/// <summary>
		/// コントロールのアップデートロジックを登録します。
		/// </summary>
		/// <param name="ctrlName">コントロール名</param>
		/// <param name="updateLgc">アップデートロジックオブジェクトの参照</param>
		/// <returns>操作の成否</returns>
		public virtual bool AddUpdateLogic(string ctrlName,IUpdateLogic updateLgc)
		{
			if((ctrlName.Equals(""))||(updateLgc == null))
			{
				SetLastError(480);
				//AddUpdateLogic関数−必要なパラメータの値が不正です
				return false;
			}
			if(this.updateLgcTable.ContainsKey(ctrlName))
			{
				SetLastError(480);
				//AddUpdateLogic関数−必要なパラメータの値が不正です
				return false;
			}
			this.updateLgcTable.Add(ctrlName,updateLgc);
			return true;
		}

		/// <summary>
		/// ビューの初期化を行います。
		/// </summary>
		/// <returns>操作の成否</returns>
		public virtual bool InitializeView()
		{
			lastError = 0;
			// view must have been set through SetView beforehand, because the recursion starts at
			// its Controls collection.
			return InitializeViewCore(view, this.initializeLgcTable);
		}

		/// <summary>
		/// コントロールの再帰処理を行います。
		/// </summary>
		/// <param name="paretCtrl">処理対象のトップコントロールの参照</param>
		/// <param name="lgcTbl">コントロールのロジック管理テーブル</param>
		/// <returns>操作の成否</returns>
		protected virtual bool InitializeViewCore(Control paretCtrl, Hashtable lgcTbl)
		{
			bool breturn = true;
			// A control that has its own logic is handled, and its children are not visited. Only
			// controls without logic are descended into. The first failure stops the whole walk
			// and keeps that logic's error.
			foreach(Control ctrl in paretCtrl.Controls)
			{
				//自コントロールか？
				IInitializeLogic lgc = (IInitializeLogic)lgcTbl[ctrl.Name];
				if(lgc!=null)
				{
					breturn = lgc.Initialize(ctrl);
					if(breturn)
					{
						continue;
					}
					lastError = lgc.LastError;
					break;
				}
					//子コントロールがあるか？
				else if(ctrl.Controls.Count>0)
				{
					breturn = InitializeViewCore(ctrl,lgcTbl);
					if(!breturn)
					{
						break;
					}
				}
			}
			return breturn;
		}

		/// <summary>
		/// コントロールにデータをセットします。
		/// </summary>
		/// <param name="ctrlName">エディットコントロール名</param>
		/// <param name="val">コントロールにセットする値</param>
		/// <returns>操作の成否</returns>
		public virtual bool SetValue(string ctrlName,string val)
		{
			//セットロジックを参照
			ISetLogic setLgc = (ISetLogic)setLgcTable[ctrlName];
			// A control with no registered set logic gives error 5393 instead of throwing.
			if(setLgc == null)
			{
				SetLastError(5393);
				return false;
			}

			//データをセットする
			bool breturn = setLgc.SetValue(val);
			if(!breturn)
			{
				lastError = setLgc.LastError;
			}
			return breturn;
		}

		/// <summary>
		/// ビューオブジェクトの参照をセットします。
		/// </summary>
		/// <param name="view">トップレベルコントロールのオブジェクトの参照</param>
		public virtual void SetView(ContainerControl view)
		{
			this.view = view;
		}
		
		/// <summary>
		/// ビューを更新します。
		/// </summary>
		/// <returns>操作の成否</returns>
		public virtual bool UpdateView()
		{
			lastError = 0;
			// Walks the tree the same way as InitializeViewCore: a control with logic is updated
			// without visiting its children, and the first failure stops the walk.
			return UpdateViewCore(view, this.updateLgcTable);
		}

		/// <summary>
		/// コントロールの再帰処理を行います。
		/// </summary>
		/// <param name="paretCtrl">処理対象のトップコントロールの参照</param>
		/// <param name="lgcTbl">コントロールのロジック管理テーブル</param>
		/// <returns>操作の成否</returns>
		protected virtual bool UpdateViewCore(Control paretCtrl, Hashtable lgcTbl)
		{
			bool breturn = true;
			foreach(Control ctrl in paretCtrl.Controls)
			{
				//自コントロールか？
				IUpdateLogic lgc = (IUpdateLogic)lgcTbl[ctrl.Name];
				if(lgc!=null)
				{
					breturn = lgc.Update(ctrl);
					if(breturn)
					{
						continue;
					}
					lastError = lgc.LastError;
					break;
				}
					//子コントロールがあるか？
				else if(ctrl.Controls.Count>0)
				{
					breturn = UpdateViewCore(ctrl,lgcTbl);
					if(!breturn)
					{
						break;
					}
				}
			}
			return breturn;
		}
		
		//指定したエトラエラーコードより、ライブラリ専用のエラーコードを生成する。
		private int GetLastError(int errorCode)
		{
			int myLibId = 0x11;
			return errorCode + (0x18<<24) + (myLibId << 16);
		}

		//指定したエトラエラーコードを、各ライブラリ専用のエラーNOの範囲に変換し、最終エラーNOとしてセットする
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		public virtual void MemoryRelease()
		{
			//メモリの開放を行います。
			MemoryRelease releaseLogic = new MemoryRelease();
			releaseLogic.MemRelease(this);
		}

	}
}
