/*
 * Parses a commandqueue XML element into a CommandQueueManager2Impl, registers it with the
 * application under its keyname, and then fills it with one queue per queue child element.
 * SetApplication has to run before Parse, because Parse reads the port manager, the manager
 * registry and named properties through the application. Parse creates and configures the manager
 * and optionally registers it with a VersionControl property. It then hands the element to
 * base.Parse. ParseQueue, registered for queue elements, picks a factory from funcTable by the
 * type attribute and adds the built queue to the manager that Parse stored in comQueManager. If a
 * manager already exists under the key, Parse returns true without creating or filling anything.
 */
using System;
using System.Collections;
using System.Xml;
using MEXE02CommonLib;

namespace VTCommonLib
{
	/////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// 命令送受信管理クラス(VersionControl対応)
	/// </summary>
	/////////////////////////////////////////////////////////////////////////
	public class CommandQueueManager2ParserImpl : ParserImpl, IApplicationSetter
	{
		/// <summary>
		/// Set by SetApplication; every path in Parse past the key check dereferences it, so a
		/// Parse before SetApplication throws NullReferenceException.
		/// </summary>
		protected IApplication app = null;
		/// <summary>
		/// Holds the manager created by the latest Parse call that found its key unregistered;
		/// ParseQueue always adds to this instance, so parsing a second new key sends later queues
		/// to the second manager.
		/// </summary>
		protected CommandQueueManager2Impl comQueManager = null;
		/// <summary>
		/// Maps the type attribute to a factory by exact, case-sensitive string match; only
		/// Polling, Polling2, Write and Write2 are registered, and any other type has no entry.
		/// </summary>
		protected Hashtable funcTable = new Hashtable();

		public CommandQueueManager2ParserImpl()
		{
			// コマンドキュータイプと生成ＦＵＮＣの登録
			funcTable.Add("Polling",new MakeQueue(MakePollingQueue));
			funcTable.Add("Polling2",new MakeQueue(MakePollingQueue2));
			funcTable.Add("Write",new MakeQueue(MakeWriteQueue));
			funcTable.Add("Write2",new MakeQueue(MakeWriteQueue2));
			
			// 規定要素とパース関数の登録
			parseElementTable.Add("queue",new ParseElement(ParseQueue));
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// コンテキストセット(IApplicationSetterインターフェイスの実体)
		/// </summary>
		/// <param name="app">Application</param>
		/////////////////////////////////////////////////////////////////////////
		public void SetApplication(IApplication app)
		{
			this.app = app;
			// The base parser's XML root path is taken from the application at this point.
			this.xmlRootPath = app.XmlRootPath;
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// パース
		/// </summary>
		/// <param name="element">XML要素</param>
		/// <returns>成功Or失敗</returns>
		/////////////////////////////////////////////////////////////////////////
		public override bool Parse(XmlElement element)
		{
			lastError = 0;

			// Only an element named commandqueue is accepted; error 0x121 is stored as 0x121 +
			// 0x14000000 + 0x00340000 = 0x14340121.
			if (element.Name != "commandqueue")
			{
				SetLastError(0x00000121);
				return false;
			}

			bool ret = false;

			// GetAttribute returns an empty string for an absent attribute, so this check rejects
			// both a missing and a blank keyname, with 0x14340122.
			string keyName = element.GetAttribute("keyname");
			if (keyName.Equals(""))
			{
				SetLastError(0x00000122);
				return false;
			}
			// Both numbers are parsed before the existence check, so even a key that is already
			// registered needs numeric values; an absent attribute gives an empty string, which
			// Convert.ToInt32 rejects with FormatException.
			int intervalTime = System.Convert.ToInt32(element.GetAttribute("intervaltime"));
			int cancelTimeOut = System.Convert.ToInt32(element.GetAttribute("canceltimeout"));
						
			// A manager already registered under this key is left untouched, and the else branch
			// returns true without reading any queue children.
			if (app.GetCommandQueueManager(keyName) == null)
			{
				IPortManager portManager = app.PortManager;
				comQueManager = new CommandQueueManager2Impl(portManager,intervalTime,cancelTimeOut);

				// RetryCountMaxのセット
				string retryCount = element.GetAttribute("retrycount");
				// RetryCountMax and MinPollingTimer are overwritten only when their attributes are
				// present; otherwise the manager keeps whatever its constructor set.
				if(retryCount != "")
				{
					int retry = System.Convert.ToInt32(retryCount);
					comQueManager.RetryCountMax = retry;
				}
				// MinPollingTimerのセット
				string minPolling = element.GetAttribute("minpollingtimer");
				if(minPolling != "")
				{
					int timer = System.Convert.ToInt32(minPolling);
					comQueManager.MinPollingTimer = timer;
				}

				// Applicationへ登録する。
				ret = app.AddCommandQueueManager(keyName,comQueManager);
				// On a failed registration, the application's own last error is copied as is,
				// without this class's offset, and no queues are parsed.
				if(ret == false)
				{
					lastError = ((ILastError)app).LastError;
					return ret;
				}

				// VersionControlクラスへ登録するためコントロールクラス名の取得
				string verCtlName = element.GetAttribute("verman");
				// VersionControlクラスがあれば登録する
				if(verCtlName != "")
				{
					// The property is cast directly, so a property of another type throws
					// InvalidCastException, while an unknown name yields null and skips the
					// registration; Parse continues to base.Parse whatever
					// AddProtocolVersionControl returns.
					VersionControl _verman = (VersionControl)app.GetProperty(verCtlName);

					if(null != _verman)
					{
						// VersionControlへ追加
						ret = _verman.AddProtocolVersionControl(comQueManager);
					}
				}
			}
			else
			{
				return true;
			}

			// A fresh ParserUtil bound to the application is created for each newly registered
			// manager before the element goes to base.Parse.
			util = new ParserUtil(app);

			return base.Parse(element);
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// queDif要素パース処理
		/// </summary>
		/// <param name="element">XML要素</param>
		/// <returns>成功Or失敗</returns>
		/////////////////////////////////////////////////////////////////////////
		protected virtual bool ParseQueue(XmlElement element)
		{
			// The receivetimeout attribute feeds the sendTimeout argument; all three attributes
			// must be numeric, for the same Convert.ToInt32 reason as in Parse.
			int pollingTime = System.Convert.ToInt32(element.GetAttribute("pollingtime"));
			int sendTimeout = System.Convert.ToInt32(element.GetAttribute("receivetimeout"));
			int level = System.Convert.ToInt32(element.GetAttribute("level"));
			// An unregistered type yields null here, and invoking it throws
			// NullReferenceException; for example, type Write2 selects MakeWriteQueue2, which is
			// why the element itself is passed along.
			ICommandQueueType cqt = ((MakeQueue)funcTable[element.GetAttribute("type")])(pollingTime,sendTimeout,level,element);
			
			// Relies on Parse having set comQueManager first; when nothing throws, the method
			// returns true.
			comQueManager.AddQueue(cqt);

			return true;
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// コマンドキューインスタンス生成用デリゲート
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		private delegate ICommandQueueType MakeQueue(int pollingTime,int sendTimeout,int level,XmlElement element);

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// コマンドキューインスタンス生成(ポーリングシングル)
		/// </summary>
		/// <param name="pollingTime">ポーリング送受信時間</param>
		/// <param name="sendTimeout">コマンド送受信時間</param>
		/// <param name="level">優先度</param>
		/// <param name="element">XML要素</param>
		/// <returns>命令送受信キュー</returns>
		/////////////////////////////////////////////////////////////////////////
		private ICommandQueueType MakePollingQueue(int pollingTime,int sendTimeout,int level,XmlElement element)
		{
			return new PollingMultiType(pollingTime,sendTimeout,level);
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// コマンドキューインスタンス生成(ポーリングシングル)[NV異常とOFF1検出と続行]
		/// </summary>
		/// <param name="pollingTime">ポーリング送受信時間</param>
		/// <param name="sendTimeout">コマンド送受信時間</param>
		/// <param name="level">優先度</param>
		/// <param name="element">XML要素</param>
		/// <returns>命令送受信キュー</returns>
		/////////////////////////////////////////////////////////////////////////
		private ICommandQueueType MakePollingQueue2(int pollingTime,int sendTimeout,int level,XmlElement element)
		{
			return new PollingMultiType2(pollingTime,sendTimeout,level);
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// コマンドキューインスタンス生成(ライトシングル)
		/// </summary>
		/// <param name="pollingTime">ポーリング送受信時間</param>
		/// <param name="sendTimeout">コマンド送受信時間</param>
		/// <param name="level">優先度</param>
		/// <param name="element">XML要素</param>
		/// <returns>命令送受信キュー</returns>
		/////////////////////////////////////////////////////////////////////////
		private ICommandQueueType MakeWriteQueue(int pollingTime,int sendTimeout,int level,XmlElement element)
		{
			return new WriteMultiType(pollingTime,sendTimeout,level);
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// コマンドキューインスタンス生成(ライトシングル)
		/// </summary>
		/// <param name="pollingTime">ポーリング送受信時間</param>
		/// <param name="sendTimeout">コマンド送受信時間</param>
		/// <param name="level">優先度</param>
		/// <param name="element">XML要素</param>
		/// <returns>命令送受信キュー</returns>
		/////////////////////////////////////////////////////////////////////////
		private ICommandQueueType MakeWriteQueue2(int pollingTime,int sendTimeout,int level,XmlElement element)
		{
			// takecount is read only for Write2 and must be numeric; note that the constructor
			// takes takeCount before level.
			int takeCount = System.Convert.ToInt32(element.GetAttribute("takecount"));

			return new WriteMultiType2(pollingTime,sendTimeout,takeCount,level);
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// 最終エラーコード取得
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/// <returns>エラーコード</returns>
		/////////////////////////////////////////////////////////////////////////
		private int GetLastError(int errorCode)
		{
			// Adds this class's fixed offset; for example, 0x122 becomes 0x122 + 0x14000000 +
			// 0x00340000 = 0x14340122.
			return (errorCode + 0x14000000 + 0x00340000);
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// 最終エラーセット
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/////////////////////////////////////////////////////////////////////////
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
