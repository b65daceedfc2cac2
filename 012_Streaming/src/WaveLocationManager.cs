/*
 * Builds grid positions from division values, using one shared MaxStep and MaxDiv, and keeps named
 * locations in a dictionary.
 */
using System.Collections.Generic;

namespace Streaming
{
	class WaveLocationManager
	{
		private readonly int maxDiv;
		private readonly int maxStep;
		private Dictionary<string, WaveLocation> table = new Dictionary<string, WaveLocation>();

		public WaveLocationManager(int maxDiv, int maxStep)
		{
			this.maxDiv = maxDiv;
			this.maxStep = maxStep;
		}

		public int MaxDiv { get { return maxDiv; } }
		public int MaxStep { get { return maxStep; } }


		/// <summary>
		/// Note the swapped argument order: the WaveLocation constructor takes the division first,
		/// then the step.
		/// </summary>
		public WaveLocation MakeLocation(int defaultStep, int defaultDiv)
		{
			return new WaveLocation(defaultDiv, defaultStep,MaxStep, MaxDiv);
		}

		public void AddLocation(string key, WaveLocation location)
		{
			// Dictionary.Add throws ArgumentException on a duplicate key, and GetLocation throws
			// KeyNotFoundException for an unknown key.
			table.Add(key, location);
		}

		public WaveLocation GetLocation(string key)
		{
			return table[key];
		}

		internal WaveLocation ConvertToLocation(decimal div)
		{
			int div_int = (int)div;

			decimal div_dec = div % 1;

			// Splits a fractional division into whole divisions and truncated steps. With MaxStep
			// 10, 2.37 gives division 2 and step 3. Negative input truncates toward zero, so -1.5
			// gives division -1 and step -5.
			int step = (int)(MaxStep * div_dec);

			return new WaveLocation(div_int,step, MaxStep,MaxDiv);
		}


		public WaveDistance GenerateDistance(decimal div)
		{
			int div_int = (int)div;

			decimal div_dec = div % 1;

			int step = (int)(MaxStep * div_dec);

			return new WaveDistance(div_int, step, MaxStep);
		}
	}
}
