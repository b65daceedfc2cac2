using System.Collections;
using System.Text;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// Manages an ExWaveView (waveform with its twelve-channel panel) and gives the sampled data as
	/// CSV lines for the waveform file export.
	/// </summary>
	public class ExWaveViewManagerImpl : WaveViewManagerImpl, IExWaveViewManager
	{
		public ExWaveViewManagerImpl(string viewManagerName, IViewManager topViewMan, ResourceManager resMan, ExWaveViewDataManager vdataMan, BasicDataManager dataMan)
			: base(viewManagerName, topViewMan, resMan, vdataMan, dataMan)
		{
		}

		protected override WaveView CreateWaveView()
		{
			return new ExWaveView(this.viewManagerName, this, this.resMan, (ExWaveViewDataManager)this.vdataMan, this.dataMan);
		}

		/// <summary>
		/// The sampled data of the visible channels as CSV lines: a header
		/// "Time[unit],CH1:signal[unit],..." and one line per sample, its time (in the time scale's
		/// unit, as the T cursors read it) being the sample number times the sampling period and N.
		/// Null (error 4771) when nothing was sampled.
		/// </summary>
		public virtual ArrayList GetChItem()
		{
			this.lastError = 0;
			Hashtable waveDatas = ((IWaveDataManager)this.dataMan).GetWaveDatas();
			ArrayList chNames = new ArrayList();
			StringBuilder header = new StringBuilder("Time[" + this.vdataMan.GetTimeUnit() + "]");
			int count = int.MaxValue;
			for (int i = 1; this.vdataMan.GetChItem("CH" + i) != null; i++)
			{
				string chName = "CH" + i;
				decimal[] datas = waveDatas[chName] as decimal[];
				if (!this.vdataMan.GetChVisible(chName) || datas == null)
				{
					continue;
				}
				chNames.Add(chName);
				count = System.Math.Min(count, datas.Length);
				header.Append("," + chName + ":" + this.vdataMan.GetChSignalName(chName)
					+ "[" + this.vdataMan.GetChSignalUnit(chName) + "]");
			}
			if (chNames.Count == 0)
			{
				this.SetLastError(4771);
				return null;
			}
			ArrayList lines = new ArrayList();
			lines.Add(header.ToString());
			// SamplingTime * N base units a sample, PixelScale base units a pixel, DivWidth pixels a TimeScale.
			decimal step = (decimal)this.vdataMan.GetSamplingTime() * this.vdataMan.GetN() * this.vdataMan.GetTimeScale()
				/ (this.vdataMan.GetPixelScale() * this.vdataMan.DivWidth);
			for (int n = 0; n < count; n++)
			{
				StringBuilder line = new StringBuilder((n * step).ToString("0.####"));
				foreach (string chName in chNames)
				{
					line.Append("," + ((decimal[])waveDatas[chName])[n].ToString());
				}
				lines.Add(line.ToString());
			}
			return lines;
		}

		protected override int GetLastError(int errorCode)
		{
			return errorCode + 268435456 + 7798784;
		}
	}

	/// <summary>
	/// Manages an ExWaveView2.
	/// </summary>
	public class ExWaveViewManager2Impl : ExWaveViewManagerImpl
	{
		public ExWaveViewManager2Impl(string viewManagerName, IViewManager topViewMan, ResourceManager resMan, ExWaveViewDataManager vdataMan, BasicDataManager dataMan)
			: base(viewManagerName, topViewMan, resMan, vdataMan, dataMan)
		{
		}

		protected override WaveView CreateWaveView()
		{
			return new ExWaveView2(this.viewManagerName, this, this.resMan, (ExWaveViewDataManager)this.vdataMan, this.dataMan);
		}

		protected override int GetLastError(int errorCode)
		{
			return errorCode + 268435456 + 9371648;
		}
	}

	/// <summary>
	/// Manages an ExGainTuningView; an update also rewrites the parameter grid.
	/// </summary>
	public class ExGainTuningViewManagerImpl : ExWaveViewManager2Impl
	{
		public ExGainTuningViewManagerImpl(string viewManagerName, IViewManager topViewMan, ResourceManager resMan, ExGainTuningViewDataManager vdataMan, BasicDataManager dataMan)
			: base(viewManagerName, topViewMan, resMan, vdataMan, dataMan)
		{
		}

		protected override WaveView CreateWaveView()
		{
			return new ExGainTuningView(this.viewManagerName, this, this.resMan, (ExGainTuningViewDataManager)this.vdataMan, this.dataMan);
		}

		protected override bool UpdateViewCore()
		{
			if (!base.UpdateViewCore())
			{
				return false;
			}
			if (!((ExGainTuningView)this.view).UpdateView())
			{
				this.lastError = ((ExGainTuningView)this.view).LastError;
				return false;
			}
			return true;
		}

		protected override int GetLastError(int errorCode)
		{
			return errorCode + 268435456 + 14614528;
		}
	}
}
