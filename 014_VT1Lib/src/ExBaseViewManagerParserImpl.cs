/*
 * Builds view managers by wrapping the six objects found by ParserUtilEx.GetViewObj in a
 * BaseViewManagerImpl. The new object is given the document and registered under keyname.
 */
using System.Collections;
using System.Xml;
using MEXE02CommonLib;


namespace VT1Lib
{
	public class ExBaseViewManagerParserImpl : ViewManagerParserImpl
	{
		public ExBaseViewManagerParserImpl()
		{
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		protected override bool ParseCreateViewMan(XmlElement element)
		{
			IViewManager vMan = null;
			object resMan = null;
			object viewDataMan = null;
			object dMan = null;
			object viewlocations = null;
			object partsViewLocMan = null;

			ParserUtilEx util = new ParserUtilEx(doc);
			bool err = util.GetViewObj(element, out vMan, out resMan, out viewDataMan, out dMan, out viewlocations, out partsViewLocMan);
			// When GetViewObj fails, util's own code is returned and nothing is registered.
			if (!err)
			{
				lastError = util.LastError;
				return err;
			}

			// BaseViewManagerImpl生成
			synthesisObject = new BaseViewManagerImpl(keyname, vMan, (ResourceManager)resMan,
				(CmdViewDataManager)viewDataMan, (CmdDataManagerImpl)dMan, (Hashtable)viewlocations,
				(PartsViewLocationManager)partsViewLocMan);

			// doc設定
			((IDocumentSetter)synthesisObject).SetDocument(doc);

			// Document登録
			err = doc.SetProperty(keyname, synthesisObject);
			// This registration happens whether or not an inner view manager was found.
			if (!err)
			{
				lastError = ((ILastError)doc).LastError;
				return err;
			}

			// With no inner view manager, the new object is also added to the document as a view
			// manager in its own right, under the same keyname.
			if (vMan == null)
			{
				// IDocumentにAdd
				err = doc.AddViewManager(keyname, (IViewManager)synthesisObject);
				if (!err)
				{
					lastError = ((ILastError)doc).LastError;
					return err;
				}

				// Document登録
				err = doc.SetProperty(keyname, synthesisObject);
				if (!err)
				{
					lastError = ((ILastError)doc).LastError;
					return err;
				}
			}

			return true;
		}



		private int GetLastError(int errorCode)
		{
			return errorCode + (int)0x18000000 + 0x1560000;
		}


		#region エラー管理
		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}

		#endregion
	}
}
