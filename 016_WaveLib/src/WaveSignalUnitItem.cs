/*
 * Holds the unit text and level unit text for one signal, identified by signal type and id. It is
 * immutable after construction, and WaveSignalUnitManagerImpl looks items up by type and id.
 */
namespace WaveLib
{
	public class WaveSignalUnitItem
	{
		protected string signalType;
		protected int id;
		protected string unit;
		protected string levelUnit;

		public WaveSignalUnitItem(string signalType, int id, string unit, string levelUnit)
		{
			this.signalType = signalType;
			this.id = id;
			this.unit = unit;
			this.levelUnit = levelUnit;
		}
		public string SignalType
		{
			get { return signalType; }
		}
		public int Id
		{
			get { return id; }
		}
		public string Unit
		{
			get { return unit; }
		}

		public string LevelUnit
		{
			get {return levelUnit;}
		}
	}
}
