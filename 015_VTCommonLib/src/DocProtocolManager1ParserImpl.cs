/*
 * Parses a protocol element into a ProtocolManager1Impl that sends through a command queue manager
 * already stored in the same document, and stores the new manager as a document property.
 * SetDocument must run first, since it derives the series and application that Parse uses. Parse
 * wires the new manager into the base parser's protocolManager field before handing the element to
 * the base Parse. An existing key makes Parse return true with nothing else done.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VTCommonLib
{
	/////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// ドキュメント設定可能な一軸用プロトコル管理クラスパーサ
	/// </summary>
	/////////////////////////////////////////////////////////////////////////
	public class DocProtocolManager1ParserImpl : ProtocolManager1ParserImpl,IDocumentSetter
	{
		protected IApplication app = null;
		protected IDocument doc = null;
		protected ISeries series = null;

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public DocProtocolManager1ParserImpl()
		{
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
			// Series and application are resolved once here; Parse uses the document for
			// properties and the application for the port manager and ParserUtil.
			this.series = this.doc.Series;
			this.app = series.Application;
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
			bool ret = true;

			lastError = 0;

			if (element.Name != "protocol")
			{
				SetLastError(0x00000121);
				return false;
			}

			string keyName = element.GetAttribute("keyname");
			if (keyName.Equals(""))
			{
				SetLastError(0x00000122);
				return false;
			}

			// Existence is tested among the document's properties, so each document gets its own
			// protocol manager.
			if(doc.GetProperty(keyName) == null)
			{
				// A missing cmdqueuename reuses error 0x122, the same code as a missing keyname,
				// stored as 0x140C0122.
				string portName = element.GetAttribute("cmdqueuename");
				if (portName.Equals(""))
				{
					SetLastError(0x00000122);
					return false;
				}

				IPortManager portManager = app.PortManager;
			
				// Cast directly: a name with no property passes null on to the protocol manager,
				// and a property of another type throws InvalidCastException.
				CommandQueueManager1Impl comQueManager = (CommandQueueManager1Impl)doc.GetProperty(portName);

				IProtocolManager prtMan = new ProtocolManager1Impl(portManager,comQueManager);
				
				((IDocumentSetter)prtMan).SetDocument(doc);

				// The new manager receives the document before it is stored; a storage failure
				// copies the document's error code without this class's offset.
				ret = doc.SetProperty(keyName,prtMan);
				if(ret == false)
				{
					lastError = ((ILastError)doc).LastError;
					return ret;
				}
				
				// Sets the base parser's field before base.Parse, so the inherited parsing works
				// on this new manager.
				this.protocolManager = prtMan;

				util = new ParserUtil(app);
			
				return base.Parse(element);
			}

			// Reached only when the key already exists, and returns true without parsing the
			// element.
			return ret;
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

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// 最終エラーコード取得
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/// <returns>エラーコード</returns>
		/////////////////////////////////////////////////////////////////////////
		private int GetLastError(int errorCode)
		{
			// Adds this class's fixed offset; for example, 0x121 becomes 0x140C0121.
			return (errorCode + 0x14000000 + 0x000C0000);
		}
	}
}
