/*
 * Holds the application-wide registries for functions, command queue managers, protocol managers,
 * series, properties and system search logic, each kept by name in a Hashtable. It also holds
 * settings such as product name, title, mutex name, XML root path and file extension. Parsers and
 * documents fill these registries during start-up and look entries up by name later. Most Add
 * methods refuse null arguments and keys already present, returning false and keeping the stored
 * entry. Lookups return null for unknown names, and parameter failures record a code that
 * ILastError exposes.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;
namespace MEXE02
{
	/// <summary>
	///  IApplicationインターフェイスを実装するクラス
	/// </summary>
	public class ApplicationImpl: IApplication,ILastError
	{
		private FrameWindow frameWindow;
		private IPortManager portManager;

		/// <summary>
		/// Counter behind GetDefaultFileName; it starts at 0 and is only incremented, so generated
		/// names are numbered from 1.
		/// </summary>
		private int createFileCount=0;
		private int lastError;
		private string productName="";
		private string applicationName="";
		private Hashtable functionTable=new Hashtable();
		private Hashtable commandQueueManagerTable=new Hashtable();
		private Hashtable protocolManagerTable=new Hashtable();
		private Hashtable seriesTable=new Hashtable();
		private Hashtable propertyTable=new Hashtable();
		/// <summary>
		/// Groups series by their ProtocolManagerName; each value is an ArrayList that AddSeries
		/// fills.
		/// </summary>
		private Hashtable protTypeSeriesTable=new Hashtable();
		private Hashtable systemSearchLogicTable=new Hashtable();
		/// <summary>
		/// Keeps system search logic in registration order for index access, since the Hashtable
		/// above gives no defined order.
		/// </summary>
		private ArrayList systemSearchLogicList=new ArrayList();

		private string mutexName="";
		private ArrayList modeList=new ArrayList();
		/// <summary>
		/// Defaults to the executable path from AssemblyManager until XmlRootPath is assigned.
		/// </summary>
		private string xmlRootPath=AssemblyManager.GetInstance().GetExePath();
		private string defaultFileName="";
		private string fileExtension=".mx2";
		
		/// <summary>
		///  コンストラクタ
		/// </summary>
		public ApplicationImpl()
		{
			// Application.ProductName comes from the assembly's product attribute; configuration
			// parsing may later replace it through SetProductName.
			productName=Application.ProductName;
			// The frame window receives this instance and is created once per application object;
			// nothing here replaces it.
			frameWindow=new FrameWindow(this);
		}
		/// <summary>
		///  フレームウインドウを取得するメソッド
		/// </summary>
		public FrameWindow FrameWindow
		{
			get{return frameWindow;}
		}
		/// <summary>
		///  プロトコルマネージャを追加するメソッド
		/// </summary>
		/// <param name="name">アプリケーションマネージャにセットするプロトコルマネージャの名前</param>
		/// <param name="protcolManager">セットするプロトコルマネージャ</param>
		public bool AddProtocolManager(string name,IProtocolManager protcolManager)
		{
			if(protcolManager==null ||name==null)
			{
				SetLastError((int)ApplicationERROR.PARAMETER);
				return false;
			}
			// An existing name leaves the registered manager unchanged and returns false without
			// setting lastError.
			if(protocolManagerTable.ContainsKey(name))return false;
			protocolManagerTable.Add(name,protcolManager);
			return true;
		}
		/// <summary>
		///  プロトコルマネージャを取得するメソッド
		/// </summary>
		/// <param name="name">取得するプロトコルマネージャ名</param>
		public IProtocolManager GetProtocolManager(string name)
		{
			IProtocolManager prot=null;
			if(protocolManagerTable!=null)
			{
				prot=(IProtocolManager)protocolManagerTable[name];
			}
			return prot;
		}
		/// <summary>
		///  コマンドキューマネージャを追加するメソッド
		/// </summary>
		/// <param name="name">アプリケーションマネージャにセットするコマンドキューマネージャの名前</param>
		/// <param name="cmdQueueManager">セットするコマンドキューマネージャ</param>
		public bool AddCommandQueueManager(string name,object cmdQueueManager)
		{
			if(cmdQueueManager==null ||name==null)
			{
				SetLastError((int)ApplicationERROR.PARAMETER);
				return false;
			}
			// A name already present returns true but keeps the first manager, so the new object
			// is not stored although the caller sees success.
			if(commandQueueManagerTable.ContainsKey(name))return true;
			commandQueueManagerTable.Add(name,cmdQueueManager);
			return true;
		}
		/// <summary>
		///  コマンドキューマネージャを取得するメソッド
		/// </summary>
		/// <param name="name">取得するコマンドキューマネージャ名</param>
		public object GetCommandQueueManager(string name)
		{
			object cmdqm=null;
			if(commandQueueManagerTable!=null)
			{
				cmdqm=commandQueueManagerTable[name];
			}
			return cmdqm;
		}
		/// <summary>
		///  デフォールトのファイル名を追加する
		/// </summary>
		/// <param name="filename">セットするファイル名</param>
		public void AddDefaultFileName(string filename)
		{
			defaultFileName=filename;
		}
		/// <summary>
		///  デフォールトのファイル名を取得する
		/// </summary>
		public string GetDefaultFileName()
		{
			// Each call consumes a number: with defaultFileName "Untitled" the first call yields
			// "Untitled1" and the next "Untitled2". An empty default gives just "1", "2" and so
			// on.
			createFileCount++;
			string fn=defaultFileName+createFileCount.ToString();
			return fn;
		}
		/// <summary>
		///  ポートマネージャを取得するプロパティ
		/// </summary>
		public IPortManager PortManager
		{
			set{portManager=value;}
			get{return portManager;}
		}
		/// <summary>
		///  シリーズを追加するメソッド
		/// </summary>
		/// <param name="name">アプリケーションに登録するシリーズ名</param>
		/// <param name="series">登録するシリーズ</param>
		public bool AddSeries(string name,ISeries series)
		{
			// A rejected series touches neither table. An accepted one is also filed under its
			// ProtocolManagerName, and that group's list is created on first use.
			if(series==null|| name==null)return false;
			if(seriesTable.ContainsKey(name))return false;
			seriesTable.Add(name,series);
			if(!protTypeSeriesTable.ContainsKey(series.ProtocolManagerName))
			{
				protTypeSeriesTable.Add(series.ProtocolManagerName,new ArrayList());
			}
			((ArrayList)protTypeSeriesTable[series.ProtocolManagerName]).Add(series);
			return true;
		}
		/// <summary>
		///  アプリケーションに登録されているシリーズを、名前から取得するメソッド
		/// </summary>
		/// <param name="name">取得するシリーズの名前</param>
		public ISeries GetSeries(string name)
		{
			ISeries series=null;
			if(seriesTable!=null)
			{
				series=(ISeries)seriesTable[name];
			}
			return series;
		}
		/// <summary>
		///  アプリケーションに登録されているシリーズを取得するメソッド
		/// </summary>
		public ArrayList GetSeries()
		{
			// Builds a new list on each call; its order follows Hashtable enumeration, not the
			// order of registration.
			System.Collections.IDictionaryEnumerator ide=seriesTable.GetEnumerator();
			ArrayList seriesList=new ArrayList();
			while(ide.MoveNext())
			{
				seriesList.Add(ide.Value);
			}
			return seriesList;
		}
		/// <summary>
		///  アプリケーションに登録されているプロトコルマネージャの名前から、シリーズのリストを取得する
		/// </summary>
		/// <param name="protManName">プロトコルマネージャ名</param>
		public ArrayList GetProtocolTypeSeries(string protManName)
		{
			ArrayList list=null;
			if(protTypeSeriesTable!=null)
			{
				// Returns the stored list itself, not a copy, or null when no series uses that
				// protocol manager name.
				list=(ArrayList)protTypeSeriesTable[protManName];
			}
			return list;
		}
		/// <summary>
		///  アプリケーションに関数を追加するメソッド
		/// </summary>
		/// <param name="funcKeyName">追加する関数のキー名</param>
		/// <param name="func">追加する関数</param>
		public bool AddFunction(string funcKeyName,IFunction func)
		{
			if(func==null || funcKeyName==null)
			{
				SetLastError((int)ApplicationERROR.PARAMETER);
				return false;
			}
			// A duplicate key returns false with no error code, so the first function registered
			// under a key stays.
			if(functionTable.ContainsKey(funcKeyName))return false;
			functionTable.Add(funcKeyName,func);
			return true;
		}
		/// <summary>
		///  アプリケーションに登録されている関数を、名前から取得するメソッド
		/// </summary>
		/// <param name="funcKeyName">取得する関数の名前</param>
		public IFunction GetFunction(string funcKeyName)
		{
			IFunction func=null;
			if(functionTable!=null)
			{
				func=(IFunction)functionTable[funcKeyName];
			}
			return func;
		}

		/// <summary>
		///  プロパティテーブルにプロパティを追加する
		/// </summary>
		/// <param name="key">プロパティにアクセスするキー</param>
		/// <param name="o">プロパティ</param>
		public bool SetProperty(string key,object o)
		{
			// An empty key or a null object is refused. An existing key is never overwritten, so
			// the first value set wins.
			if(key=="" || o==null)return false;
			if(propertyTable.ContainsKey(key))return false;
			propertyTable.Add(key,o);
			return true;
		}
		/// <summary>
		///  プロパティを取得する
		/// </summary>
		/// <param name="key">プロパティにアクセスするキー</param>
		public object GetProperty(string key)
		{
			object obj=null;
			if(propertyTable!=null)
			{
				obj=propertyTable[key];
			}
			return obj;
		}
		/// <summary>
		///  システムサーチロジックを登録するメソッド
		/// </summary>
		/// <param name="keyName">登録するシステムサーチロジックにアクセスする名前</param>
		/// <param name="systemSearchLogic">登録するシステムサーチロジック</param>
		public bool AddSystemSearchLogic(string keyName,ISystemSearchLogic systemSearchLogic)
		{
			// Duplicates are rejected before either collection is touched, which keeps the keyed
			// table and the ordered list in step.
			if(keyName==""||systemSearchLogic==null)return false;
			if(systemSearchLogicTable.ContainsKey(keyName))return false;
			systemSearchLogicTable.Add(keyName,systemSearchLogic);
			systemSearchLogicList.Add(systemSearchLogic);
			return true;
		}

		/// <summary>
		///  システムサーチロジックを取得するメソッド
		/// </summary>
		/// <param name="name">取得するシステムサーチロジックにアクセスするキー名</param>
		public ISystemSearchLogic GetSystemSearchLogic(string name)
		{
			ISystemSearchLogic systemSearchLogic=null;
			if(systemSearchLogicTable!=null)
			{
				systemSearchLogic=(ISystemSearchLogic)systemSearchLogicTable[name];
			}
			return systemSearchLogic;
		}
		/// <summary>
		///  Hashを取得するメソッド
		/// </summary>
		public Hashtable GetSystemSearchLogic()
		{
			// Returns the live table, so changes the caller makes affect this registry.
			return systemSearchLogicTable;
		}
		/// <summary>
		///  システムサーチロジックをインデックスから取得するメソッド
		/// </summary>
		/// <param name="index">システムサーチロジックにアクセスするインデックス番号</param>
		public ISystemSearchLogic GetSystemSearchLogic(int index)
		{
			// An index past the end returns null, but a negative index reaches the ArrayList
			// indexer, which throws.
			if(index<systemSearchLogicList.Count)return (ISystemSearchLogic)systemSearchLogicList[index];
			return null;
		}
		/// <summary>
		///  システムサーチロジックの数を取得するメソッド
		/// </summary>
		public int SystemSearchLogicCount
		{
			get{return this.systemSearchLogicList.Count;}
		}
		/// <summary>
		///  プロダクト名(プロット名)を取得するメソッド
		/// </summary>
		public string GetProductName()
		{
			return productName;
		}
		/// <summary>
		///  モードリストをセットするメソッド
		/// </summary>
		/// <param name="list">セットするモードリスト</param>
		public bool AddModeList(ArrayList list)
		{
			// Contains compares ArrayList instances by reference, so the same list object is added
			// only once while an equal but separate list is added again. The method always returns
			// true.
			if(!modeList.Contains(list))
			{
				modeList.Add(list);
			}
			return true;
		}
		/// <summary>
		///  モードリストを取得するメソッド
		/// </summary>
		/// <param name="pid">システムクラスを指定するPID</param>
		public ArrayList GetModeList(uint pid)
		{
			// Each registered list holds Hashtables. The first list in which any table has a value
			// equal to pid is returned as a copy, or null if none matches.
			bool find=false;
			ArrayList modelist=null;
			System.Collections.IEnumerator ienum=modeList.GetEnumerator();
			while(ienum.MoveNext())
			{
				ArrayList list=(ArrayList)ienum.Current;
				System.Collections.IEnumerator ienum2=list.GetEnumerator();
				while(ienum2.MoveNext())
				{
					Hashtable hash=(Hashtable)ienum2.Current;
					// ContainsValue compares boxed values with Equals, so the stored value must be
					// a uint equal to pid; a boxed int with the same number does not match.
					if(hash.ContainsValue(pid))
					{
						find=true;
						// Clone copies only the list, so the returned list shares its Hashtables
						// with the stored one.
						modelist=(ArrayList)list.Clone();
						break;
					}
				}
				if(find)break;
			}
			return modelist;
		}
		/// <summary>
		///  プロダクト名(プロット名)を設定するメソッド
		/// </summary>
		/// <param name="name">セットするプロダクト名</param>
		public void SetProductName(string name)
		{
			productName=name;
		}
		/// <summary>
		///  装置二重起動防止のために、排他制御を行うオブジェクト名を設定するプロパティ
		/// </summary>
		public string MutexName
		{
			get{return mutexName;}
			set{mutexName=value;}
		}
		/// <summary>
		///  アプリケーションのタイトルを取得するメソッド
		/// </summary>
		public string GetApplicationTitle()
		{
			return applicationName;
		}
		/// <summary>
		///  アプリケーションのタイトルを設定するメソッド
		/// </summary>
		/// <param name="name">セットするタイトル名</param>
		public void SetApplicationTitle(string name)
		{
			// Both the frame window caption and the stored title are updated, so the two always
			// match.
			frameWindow.Text = name;
			applicationName=name;
		}
		/// <summary>
		///  XMLフォルダパスを取得するメソッド
		/// </summary>
		public string XmlRootPath
		{
			set{xmlRootPath = value;}
			get{return xmlRootPath;}
		}
		
		/// <summary>
		///  ファイル拡張子を取得するメソッド
		/// </summary>
		public string FileExtension
		{
			set{fileExtension=value;}
			get{return fileExtension;}
		}
		/// <summary>
		///  ILastErrorメソッド
		/// </summary>
		public int LastError
		{
			get{return lastError;}
		}
		private int GetLastError(int errorCode)
		{
			// The error code is the raw code plus the application module offset and the form
			// parser level offset.
			return (errorCode + (int)MODULE_ID.APPLICATION + (int)PARSER_LEVEL.FORM);
		}
		private void SetLastError(int errorCode)
		{
			lastError=GetLastError(errorCode);
		}
	}
}
