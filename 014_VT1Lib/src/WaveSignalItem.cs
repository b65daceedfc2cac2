namespace VT1Lib
{
	/// <summary>
	/// Information about a waveform signal
	/// </summary>
	public class WaveSignalItem
	{
		/// <summary>
		/// Not readonly, so subclasses can still change it.
		/// </summary>
		protected int					id;

		/// <summary>
		/// Initializes a new instance of the <see cref="VT1Lib.WaveSignalItem"/> class.
		/// </summary>
		/// <param name="id">A unique id for this item.</param>
		public WaveSignalItem( int id )
		{
			// Uniqueness is not checked here; callers must pass distinct ids.
			this.id					= id;
		}

		public virtual int Id
		{
			get { return this.id; }
		}
	}
}
