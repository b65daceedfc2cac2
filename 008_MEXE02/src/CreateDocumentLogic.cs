/*
 * Creates and opens a document for a series and a system item. It builds a header, then loads the
 * system XML file for the series' first revision and parses it into a new DocumentImpl with
 * SystemParserImpl. Finally it adds the document to the series and attaches its client window to
 * the application's frame window. Failures return null, and most record a code in lastError.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using MEXE02CommonLib;
namespace MEXE02
{
	/// <summary>
	///  ドキュメントを生成するロジッククラス
	/// </summary>
	public class CreateDocumentLogic : ICreateDocumentLogic,ILastError
	{
		/// <summary>
		///  最終的に発生したエラーコードを格納する変数
		/// </summary>
		protected int lastError=0;

		/// <summary>
		///  コンストラクタ
		/// </summary>
		public CreateDocumentLogic()
		{
		}
		/// <summary>
		///  ICreateDocumentLogicインターフェイスを実装するメソッド
		/// </summary>
		/// <param name="series">ドキュメントを生成するシリーズインターフェイス</param>
		/// <param name="systemItem">詳細要素</param>
		/// <param name="openedHeaderItem">開いたファイルのヘッダー要素</param>
		/// <returns>ドキュメントインターフェイス</returns>
		public virtual IDocument CreateDocument(ISeries series,SystemItem systemItem,HeaderItem openedHeaderItem=null)
		{
			lastError=0;
			Cursor.Current=Cursors.WaitCursor;
			HeaderItem header=null;
			string systemfile =systemItem.SystemXmlFile;
			string[] revisions=series.Revisions;
			// The first revision is inserted before the first dot: "system.xml" with revision
			// "A01" gives "systemA01.xml". A name without a dot makes IndexOf return -1, and
			// Insert then throws.
			systemfile=systemfile.Insert(systemfile.IndexOf("."),revisions[0]);
			IApplication app=series.Application;
			DocumentImpl doc=new DocumentImpl(series);

			// The header class follows the item's runtime type, testing SystemItem3 first. Only
			// this branch reuses a header passed in for an already opened file.
			if(systemItem is SystemItem3)
			{
				header=openedHeaderItem ?? new HeaderItem3(app.GetProductName(),systemItem.Pid, systemItem.Sid,
					revisions[0], ((SystemItem2)systemItem).Sid0,((SystemItem2)systemItem).Sid1,
					((SystemItem3)systemItem).DefaultColumnsAppearance);
			}
			else if(systemItem is SystemItem2)
			{
				header=new HeaderItem2(app.GetProductName(),systemItem.Pid, systemItem.Sid,
					revisions[0], ((SystemItem2)systemItem).Sid0,((SystemItem2)systemItem).Sid1);
			}
			else if(systemItem!=null)
			{
				header=new HeaderItem(app.GetProductName(), systemItem.Pid, systemItem.Sid, revisions[0]);
			}
			else
			{
				return null;
			}
			doc.Header=header;
			doc.Serial=0;
			// The system file path below is built from the system item's XML root, not from the
			// application's.
			doc.XmlRootPath=systemItem.XmlRootPath;
			SystemParserImpl parser=new SystemParserImpl();
			parser.SetDocument(doc);
			string path=doc.XmlRootPath+"\\"+systemfile;
			XmlDocument xdoc=new XmlDocument();
			try
			{
				xdoc.Load(path);
			}
			catch
			{
				// Any load exception, such as a missing file or malformed XML, ends here with the
				// SYSTEM code.
				SetLastError((int)CreateDocumentLogicERROR.SYSTEM);
				Cursor.Current=Cursors.Default;
				return null;
			}
			if(!parser.Parse(xdoc.DocumentElement))
			{
				// A parse failure passes on the parser's own error code unchanged.
				lastError = parser.LastError;
				Cursor.Current=Cursors.Default;
				return null;
			}
			if(!series.AddDocument(doc))
			{
				SetLastError((int)CreateDocumentLogicERROR.ADD_DOCUMENT);
				Cursor.Current=Cursors.Default;
				return null;
			}
			ClientWindowManager cli =
				(ClientWindowManager)doc.GetProperty("ClientWindowManager");
			// This check comes after AddDocument succeeded, so the series already holds the
			// document when null is returned with CLIENT_WINDOW_MANAGER.
			if(cli == null)
			{
				SetLastError((int)CreateDocumentLogicERROR.CLIENT_WINDOW_MANAGER);
				doc=null;
			}
			else
			{
 				cli.SetMdiParent(series.Application.FrameWindow);
			}
			Cursor.Current=Cursors.Default;
			return doc;
		}
		/// <summary>
		///  ILastErrorインターフェイスを実装するメソッド
		/// </summary>
		/// <returns>エラーコード</returns>
		public virtual int LastError
		{
			get{return lastError;}
		}
		private int GetLastError(int errorCode)
		{
			return (errorCode + (int)DOCUMENT_LEVEL.FORM + (int)MODULE_ID.CREATE_DOCUMENT_LOGIC);
		}
		private void SetLastError(int errorCode)
		{
			lastError=GetLastError(errorCode);
		}
	}
}
