/*
 * Parses a doccommandqueue element into a CommandQueueManager1Impl, stores it as a named property
 * of the document, and adds one queue per queue child element. SetDocument must come first,
 * because Parse reads document properties and reaches the port manager through the document's
 * series and application. ParseQueue, registered for queue elements, builds each queue from its
 * type attribute through funcTable and adds it to the manager Parse created. A key already present
 * in the document makes Parse return true without touching the existing entry.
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
	public class DocCommandQueueManager1ParserImpl : ParserImpl,IDocumentSetter
	{
		protected IDocument doc = null;
		/// <summary>
		/// Set by Parse before base.Parse runs; ParseQueue adds to whichever manager the latest new
		/// key created.
		/// </summary>
		protected CommandQueueManager1Impl comQueManager = null;
		
		/// <summary>
		/// Only Polling and Write are registered here; the lookup is an exact, case-sensitive
		/// string match.
		/// </summary>
		protected Hashtable funcTable = new Hashtable();
		
		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public DocCommandQueueManager1ParserImpl()
		{
			// コマンドキュータイプと生成ＦＵＮＣの登録
			funcTable.Add("Polling",new MakeQueue(MakePollingQueue));
			funcTable.Add("Write",new MakeQueue(MakeWriteQueue));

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
			// The base parser's XML root path comes from the document.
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

			// Any other element name is rejected with 0x121, stored as 0x140B0121.
			if (element.Name != "doccommandqueue")
			{
				SetLastError(0x00000121);
				return false;
			}

			bool ret = false;

			string keyName = element.GetAttribute("keyname");
			if (keyName.Equals(""))
			{
				SetLastError(0x00000122);
				return false;
			}
			// Parsed before the key check, so even an existing key needs numeric values; an absent
			// attribute is an empty string, which Convert.ToInt32 rejects with FormatException.
			int intervalTime = System.Convert.ToInt32(element.GetAttribute("intervaltime"));
			int cancelTimeOut = System.Convert.ToInt32(element.GetAttribute("canceltimeout"));

			// Existence is checked among the document's properties rather than the application's
			// manager registry, so each document keeps its own managers.
			if(doc.GetProperty(keyName) == null)
			{
				// Reaching the port manager requires doc.Series and its Application to be set.
				IPortManager portManager = doc.Series.Application.PortManager;
				
				comQueManager = new CommandQueueManager1Impl(portManager,intervalTime,cancelTimeOut);
				
				// MinPollingTimerのセット
				string minPolling = element.GetAttribute("minpollingtimer");
				// MinPollingTimer is set only when the attribute is present; this parser reads no
				// retry count or VersionControl name.
				if(minPolling != "")
				{
					int timer = Convert.ToInt32(minPolling);
					comQueManager.MinPollingTimer = timer;
				}

				ret = doc.SetProperty(keyName,comQueManager);
				if(ret == false)
				{
					// The document's own error code is passed through without this class's offset,
					// and no queues are parsed.
					lastError = ((ILastError)doc).LastError;
					return ret;
				}
			}
			else
			{
				return true;
			}

			// The ParserUtil is bound to the document here rather than to the application.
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
			int pollingTime	= System.Convert.ToInt32(element.GetAttribute("pollingtime"));
			int sendTimeout	= System.Convert.ToInt32(element.GetAttribute("receivetimeout"));
			int level		= System.Convert.ToInt32(element.GetAttribute("level"));
			// Unlike the Manager2 parsers, the factory gets only the three numbers; an
			// unregistered type gives a null delegate, and calling it throws
			// NullReferenceException.
			ICommandQueueType cqt = ((MakeQueue)funcTable[element.GetAttribute("type")])(pollingTime,sendTimeout,level);
			
			// When nothing throws, the queue is added to the manager Parse created and the method
			// returns true.
			comQueManager.AddQueue(cqt);

			return true;
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// コマンドキューインスタンス生成用デリゲート
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		private delegate ICommandQueueType MakeQueue(int pollingTime,int sendTimeout,int level);

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// コマンドキューインスタンス生成(ポーリングシングル)
		/// </summary>
		/// <param name="pollingTime">ポーリング送受信時間</param>
		/// <param name="sendTimeout">コマンド送受信時間</param>
		/// <param name="level">優先度</param>

		/// <returns>命令送受信キュー</returns>
		/////////////////////////////////////////////////////////////////////////
		private ICommandQueueType MakePollingQueue(int pollingTime,int sendTimeout,int level)
		{
			return new PollingMultiType(pollingTime,sendTimeout,level);
		}
		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// コマンドキューインスタンス生成(ライトシングル)
		/// </summary>
		/// <param name="pollingTime">ポーリング送受信時間</param>
		/// <param name="sendTimeout">コマンド送受信時間</param>
		/// <param name="level">優先度</param>
		/// <returns>命令送受信キュー</returns>
		/////////////////////////////////////////////////////////////////////////
		private ICommandQueueType MakeWriteQueue(int pollingTime,int sendTimeout,int level)
		{
			return new WriteMultiType(pollingTime,sendTimeout,level);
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
			// Adds this class's fixed offset; for example, 0x122 + 0x14000000 + 0x000B0000 =
			// 0x140B0122.
			return (errorCode + 0x14000000 + 0x000B0000);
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
