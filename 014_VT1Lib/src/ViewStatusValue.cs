namespace VT1Lib
{
    /// <summary>
    /// Sequence states the wave sampling functions show in the view
    /// (the values of WaveSamplingStartFunctionImpl.WaveStatus).
    /// </summary>
    public static class ViewStatusValue
    {
        public const int NoState = (int)WaveSamplingStartFunctionImpl.WaveStatus.SamplingEnd;
        public const int TripStop = (int)WaveSamplingStartFunctionImpl.WaveStatus.SamplingStop;
    }
}
