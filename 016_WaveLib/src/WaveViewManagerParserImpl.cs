using System.Xml;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// &lt;view keyname&gt;&lt;createviewman …/&gt;&lt;/view&gt;: builds the waveform view manager from the
	/// objects createviewman names (parent view manager, resource manager, view data manager, data
	/// manager) and registers it under keyname; a manager without parent is also added to the
	/// document's view managers.
	/// </summary>
	public class WaveViewManagerParserImpl : ViewManagerParserImpl
	{
		protected virtual WaveViewManagerImpl CreateViewManager(IViewManager topViewMan, ResourceManager resMan, object vdataMan, BasicDataManager dataMan)
		{
			return new WaveViewManagerImpl(keyname, topViewMan, resMan, (WaveViewDataManager)vdataMan, dataMan);
		}

		protected override bool ParseCreateViewMan(XmlElement element)
		{
			IViewManager topViewMan = null;
			object resMan = null;
			object vdataMan = null;
			object dataMan = null;

			ParserUtilEx utilEx = new ParserUtilEx(doc);
			if (!utilEx.GetViewObj(element, out topViewMan, out resMan, out vdataMan, out dataMan))
			{
				lastError = utilEx.LastError;
				return false;
			}
			WaveViewManagerImpl viewMan = CreateViewManager(topViewMan, (ResourceManager)resMan, vdataMan, (BasicDataManager)dataMan);
			viewMan.SetDocument(doc);
			// The sampling function reaches the view through its data manager's ViewManager.
			((BasicDataManager)dataMan).SetViewManagerName(keyname);
			synthesisObject = viewMan;
			if (!doc.SetProperty(keyname, viewMan))
			{
				lastError = doc.LastError;
				return false;
			}
			if (topViewMan == null && !doc.AddViewManager(keyname, viewMan))
			{
				lastError = doc.LastError;
				return false;
			}
			return true;
		}
	}

	public class ExWaveViewManagerParserImpl : WaveViewManagerParserImpl
	{
		protected override WaveViewManagerImpl CreateViewManager(IViewManager topViewMan, ResourceManager resMan, object vdataMan, BasicDataManager dataMan)
		{
			return new ExWaveViewManagerImpl(keyname, topViewMan, resMan, (ExWaveViewDataManager)vdataMan, dataMan);
		}
	}

	public class ExWaveViewManager2ParserImpl : WaveViewManagerParserImpl
	{
		protected override WaveViewManagerImpl CreateViewManager(IViewManager topViewMan, ResourceManager resMan, object vdataMan, BasicDataManager dataMan)
		{
			return new ExWaveViewManager2Impl(keyname, topViewMan, resMan, (ExWaveViewDataManager)vdataMan, dataMan);
		}
	}

	public class ExGainTuningViewManagerParserImpl : WaveViewManagerParserImpl
	{
		protected override WaveViewManagerImpl CreateViewManager(IViewManager topViewMan, ResourceManager resMan, object vdataMan, BasicDataManager dataMan)
		{
			return new ExGainTuningViewManagerImpl(keyname, topViewMan, resMan, (ExGainTuningViewDataManager)vdataMan, dataMan);
		}
	}
}
