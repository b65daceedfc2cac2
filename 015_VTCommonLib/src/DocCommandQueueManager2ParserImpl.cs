/*
 * Parses a doccommandqueue element into a CommandQueueManager2Impl stored as a named document
 * property, and fills it with one queue per queue child element. SetDocument must be called before
 * Parse, because Parse reads properties from the document and the port manager through its series
 * and application. Parse creates the manager, applies the optional retry and polling settings,
 * stores it, and optionally registers it with a VersionControl document property before calling
 * base.Parse. ParseQueue, registered for queue elements, picks a factory from funcTable by the
 * type attribute and adds the queue to comQueManager. An existing key makes Parse return true
 * without building anything.
 */
using System;
using System.Collections;
using System.Xml;
using MEXE02CommonLib;

namespace VTCommonLib
{
	/////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// ドキュメント設定可能な命令送受信管理クラスパーサ
	/// </summary>
	/////////////////////////////////////////////////////////////////////////
	public class DocCommandQueueManager2ParserImpl : ParserImpl,IDocumentSetter
	{
		/// <summary>
		/// Set by SetDocument; Parse dereferences it for every element that passes the name and key
		/// checks.
		/// </summary>
		protected IDocument doc = null;
		/// <summary>
		/// Replaced on each Parse with a new key; ParseQueue always adds to the most recently
		/// created manager.
		/// </summary>
		protected CommandQueueManager2Impl comQueManager = null;

		/// <summary>
		/// Four queue types are registered, matched exactly and case-sensitively; any other type
		/// attribute has no factory.
		/// </summary>
		protected Hashtable funcTable = new Hashtable();

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public DocCommandQueueManager2ParserImpl()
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
		/// ドキュメント設定
		/// </summary>
		/// <param name="doc">ドキュメント</param>
		/////////////////////////////////////////////////////////////////////////
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			// The base parser's XML root path is copied from the document.
			this.xmlRootPath = doc.XmlRootPath;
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

			// Only doccommandqueue is accepted; error 0x121 is stored as 0x121 + 0x14000000 +
			// 0x00350000 = 0x14350121.
			if (element.Name != "doccommandqueue")
			{
				SetLastError(0x00000121);
				return false;
			}

			bool ret = false;

			// An absent keyname comes back as an empty string, so this one check also covers a
			// missing attribute (0x14350122).
			string keyName = element.GetAttribute("keyname");
			if (keyName.Equals(""))
			{
				SetLastError(0x00000122);
				return false;
			}
			// Both values are parsed before the existence check, so a repeated key still needs
			// numeric attributes, or Convert.ToInt32 throws FormatException on the empty string.
			int intervalTime = System.Convert.ToInt32(element.GetAttribute("intervaltime"));
			int cancelTimeOut = System.Convert.ToInt32(element.GetAttribute("canceltimeout"));

			// Managers are looked up and stored as document properties, so the same key can exist
			// separately in different documents.
			if(doc.GetProperty(keyName) == null)
			{
				// Requires the document's series and that series' application to be set.
				IPortManager portManager = doc.Series.Application.PortManager;

				comQueManager = new CommandQueueManager2Impl(portManager,intervalTime,cancelTimeOut);

				// RetryCountMaxのセット
				string retryCount = element.GetAttribute("retrycount");
				// RetryCountMax and MinPollingTimer change only when their attributes are present;
				// otherwise the constructor's values stay.
				if(retryCount != "")
				{
					int retry = Convert.ToInt32(retryCount);
					comQueManager.RetryCountMax = retry;
				}

				// MinPollingTimerのセット
				string minPolling = element.GetAttribute("minpollingtimer");
				if(minPolling != "")
				{
					int timer = Convert.ToInt32(minPolling);
					comQueManager.MinPollingTimer = timer;
				}

				ret = doc.SetProperty(keyName,comQueManager);
				if(ret == false)
				{
					// The document's own last error is passed on unchanged, without this class's
					// offset.
					lastError = ((ILastError)doc).LastError;
					return ret;
				}

				// VersionControlクラスへ登録するためコントロールクラス名の取得
				string verCtlName = element.GetAttribute("verman");
				// VersionControlクラスがあれば登録する
				if(verCtlName != "")
				{
					// The named property is looked up in the same document; a value of another
					// type throws InvalidCastException, while null skips the registration, and
					// Parse goes on to base.Parse either way.
					VersionControl _verman = (VersionControl)doc.GetProperty(verCtlName);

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

			// A ParserUtil bound to the document is created before the element goes to base.Parse.
			util = new ParserUtil(doc);
			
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
			// The receivetimeout attribute supplies sendTimeout; all three attributes must parse
			// as integers.
			int pollingTime = System.Convert.ToInt32(element.GetAttribute("pollingtime"));
			int sendTimeout = System.Convert.ToInt32(element.GetAttribute("receivetimeout"));
			int level = System.Convert.ToInt32(element.GetAttribute("level"));
			// An unknown type gives a null entry, and invoking it throws NullReferenceException;
			// the element is passed so that Write2 can read takecount from it.
			ICommandQueueType cqt = ((MakeQueue)funcTable[element.GetAttribute("type")])(pollingTime,sendTimeout,level,element);
			
			// Depends on Parse having created comQueManager; when nothing throws, the method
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
			// Only the Write2 factory reads takecount, and it must be numeric; it goes to the
			// constructor ahead of level.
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
			// Adds this class's fixed offset; for example, 0x122 + 0x14000000 + 0x00350000 =
			// 0x14350122.
			return (errorCode + 0x14000000 + 0x00350000);
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// 最終エラーコードセット
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/////////////////////////////////////////////////////////////////////////
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
