namespace VT1Lib
{
	/// <summary>
	/// Trigger mode numbers of the wave sampling (as WaveDataManager2Impl reads them: 0 no edge, 2 single shot).
	/// </summary>
	public enum eWaveTriggerMode
	{
		ZeroCross = 0,
		SingleMode = 2,
	}
}
