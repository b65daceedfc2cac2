using System.Collections.Generic;

namespace Streaming
{
    /// <summary>
    /// The scale lists by key ("scale key" elements); signals refer to them through scaleref.
    /// </summary>
    public class ScaleManager
    {
        private readonly Dictionary<string, SignalScale> scales = new Dictionary<string, SignalScale>();

        public void AddScale(SignalScale scale)
        {
            scales.Add(scale.Keyname, scale);
        }

        /// <summary>
        /// Null for an unknown key.
        /// </summary>
        public SignalScale GetScale(string key)
        {
            SignalScale scale;
            scales.TryGetValue(key, out scale);
            return scale;
        }
    }

    /// <summary>
    /// The signal's number within its type, as the device selects it.
    /// </summary>
    public class SignalId
    {
        private readonly int id;

        public SignalId(int id)
        {
            this.id = id;
        }

        public int Id { get { return id; } }
    }
}
