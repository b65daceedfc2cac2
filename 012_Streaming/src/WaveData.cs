/*
 * Immutable sample that pairs a value with its time and a transition flag; Same compares all three
 * fields by value rather than by reference.
 */
namespace Streaming
{
	public class WaveData
	{
		private readonly decimal val;
		private readonly decimal time;
		private readonly bool anyTransition;

		public WaveData(decimal val, decimal time, bool anyTransition)
		{
			this.val = val;
			this.time = time;
			this.anyTransition = anyTransition;
		}
		public decimal Time { get { return time; } }
		public decimal Value { get { return val; } }
		public bool AnyTransition { get { return anyTransition; } }

		/// <summary>
		/// Reads value.Time with no null check, so a null argument throws NullReferenceException.
		/// </summary>
		public bool Same(WaveData value)
		{
			return (Time == value.Time) &&
					Value == value.Value &&
					AnyTransition == value.AnyTransition;

		}
	}
}
