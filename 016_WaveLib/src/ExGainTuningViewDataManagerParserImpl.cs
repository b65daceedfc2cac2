using System;
using System.Xml;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// &lt;viewdata keyname dataname viewmanname&gt; of the gain tuning view: the waveform's logics as for
	/// ExWaveViewDataManagerParserImpl, and the parameter grid's cells: a loadlogic with col (and no keyname)
	/// makes a cell on the data manager's values, keyed "ROW{row}COL{col}".
	/// </summary>
	public class ExGainTuningViewDataManagerParserImpl : ExWaveViewDataManagerParserImpl
	{
		protected string viewManagerName = "";
		protected IEditDataManager editDataMan = null;
		protected int colMax = 0;

		public override bool Parse(XmlElement element)
		{
			this.viewManagerName = element.GetAttribute("viewmanname");
			this.editDataMan = this.doc.GetProperty(element.GetAttribute("dataname")) as IEditDataManager;
			return base.Parse(element);
		}

		protected override ExWaveViewDataManager CreateViewDataManager(IWaveDataManager waveDataMan)
		{
			return new ExGainTuningViewDataManager(waveDataMan);
		}

		protected override bool ParseLoadLogic(XmlElement element)
		{
			if (element.GetAttribute("col").Equals(""))
			{
				return base.ParseLoadLogic(element);
			}
			ExGainTuningViewDataManager vdataMan = (ExGainTuningViewDataManager)this.waveViewDataMan;
			CellInfoParserBaseImpl parser = (CellInfoParserBaseImpl)AssemblyManager.GetInstance().CreateInstance(
				element.GetAttribute("logicassembly"), element.GetAttribute("logicclass"));
			parser.SetEditDataManager(this.editDataMan);
			parser.SetViewManagerName(this.viewManagerName);
			parser.SetRowController(vdataMan.RowController);
			parser.SetDocument(this.doc);
			if (!parser.Parse(element))
			{
				this.lastError = parser.LastError;
				return false;
			}
			CellInfo cell = (CellInfo)parser.GetParseSynsesisObject();
			this.colMax = Math.Max(this.colMax, cell.Col);
			vdataMan.RowController.ColMax = this.colMax;
			if (!vdataMan.AddCellLogic("ROW" + cell.Row + "COL" + cell.Col, cell))
			{
				this.lastError = vdataMan.LastError;
				return false;
			}
			return true;
		}
	}
}
