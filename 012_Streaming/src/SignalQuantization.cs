/*
 * Converts decimal signal values to integer steps with the ratio unit/range, and converts back,
 * for single values and lazily for sequences.
 */
using System.Linq;
using System.Collections.Generic;

namespace Streaming
{
	public class SignalQuantization
	{
		private readonly int range;	//0～65535のように変換範囲を指定します。
		private readonly int unit;	//分割単位

		public SignalQuantization(int range, int unit)
		{
			this.range = range;
			this.unit = unit;
		}

		public int Encode(decimal val)
		{
			// The int cast drops the fraction: with range 100 and unit 10, 55 gives 5, which
			// decodes to 50.
			return (int)(unit * (val / range));
		}

		public decimal Decode(int val)
		{
			return (decimal)val * range / unit;
		}

		public IEnumerable<int> Encode(IEnumerable<decimal> val)
		{
			return val.Select(i => Encode(i));
		}

		public IEnumerable<decimal> Decode(IEnumerable<int> val)
		{
			return val.Select(i => Decode(i));
		}
	}
}
