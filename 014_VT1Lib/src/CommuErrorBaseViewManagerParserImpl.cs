/*
 * Creates a CommuErrorBaseViewManagerImpl from an XML element and registers it in the document.
 * ParseCreateViewMan gathers the top view manager, resources, data managers, manager list and
 * location manager through ParserUtilEx. It then builds the manager, attaches an online mode
 * manager if one is found, and stores the manager under keyname, where GetParseSynsesisObject
 * returns it.
 */
namespace VT1Lib
{
	using System.Xml;
	using System.Collections;
	using System.Windows.Forms;
	using MEXE02CommonLib;

	public class CommuErrorBaseViewManagerParserImpl : ViewManagerParserImpl
	{
		protected BaseViewManagerImpl baseViewMan = null;

		public CommuErrorBaseViewManagerParserImpl()
		{
		}

		public override object GetParseSynsesisObject()
		{
			return baseViewMan;
		}

		protected override bool ParseCreateViewMan(XmlElement element)
		{
			IViewManager viewMan;
			object resMan;
			object vdataMan;
			object dataMan;
			object viewManList;
			object locMan;

			ParserUtilEx util = new ParserUtilEx(doc);
			bool loopResult = util.GetViewObj(element, out viewMan, out resMan, out vdataMan, out dataMan, out viewManList, out locMan);
			if (!(loopResult))
			{
				// If gathering the view objects fails, the helper's error is copied and no manager
				// is built.
				lastError = util.LastError;
				return loopResult;
			}

			baseViewMan =
				new CommuErrorBaseViewManagerImpl(keyname, viewMan,
				(ResourceManager)resMan, (CmdViewDataManager)vdataMan,
				(CmdDataManagerImpl)dataMan,
				(Hashtable)viewManList, (PartsViewLocationManager)locMan);

			baseViewMan.SetDocument(doc);

			// オンラインモード監視オブジェクトの取得。
			string onlineModeManName = element.GetAttribute("onlinemodemanname");
			// The online mode manager is attached only when the lookup yields one; otherwise the
			// view manager is built without it.
			IOnlineModeManager onlineMode = (IOnlineModeManager)doc.GetProperty(onlineModeManName);
			if (onlineMode != null)
			{
				// オンラインモード監視オブジェクトを、ビューマネージャーに登録
				baseViewMan.SetOnlineModeManager(onlineMode);
			}

			loopResult = doc.SetProperty(keyname, baseViewMan);
			if (!(loopResult))
			{
				lastError = ((ILastError)doc).LastError;
				return loopResult;
			}

			// A manager with no top view manager is also added to the document's view managers,
			// followed by another SetProperty under the same key.
			if (viewMan == null)
			{
				loopResult = doc.AddViewManager(keyname, baseViewMan);
				if (!(loopResult))
				{
					lastError = ((ILastError)doc).LastError;
					return loopResult;
				}

				loopResult = doc.SetProperty(keyname, baseViewMan);
				if (!(loopResult))
				{
					lastError = ((ILastError)doc).LastError;
					return loopResult;
				}
			}

			return true;
		}

		private int GetLastError(int errorCode)
		{
			return (errorCode + 402653184 + 31522816);
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

	}
}
