/*
 * Keeps the registered signals, refuses duplicates by GlobalId and looks signals up by type and
 * local id. Digital signals are listed in natural name order, so CH2 sorts before CH10. Analog
 * signals keep insertion order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Streaming
{
    /// <summary>
    /// 信号情報管理クラス
    /// </summary>
    public class SignalManager
    {
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        private static extern int StrCmpLogicalW(string x, string y);

        /// <summary>
        /// 自然順ソートクラス
        /// </summary>
        private class NatureSortCompairer : IComparer<string>
        {
            public int Compare(string x, string y)
            {
                // shlwapi is missing under Mono: digit runs (odd parts of the split) compare by value.
                string[] a = System.Text.RegularExpressions.Regex.Split(x, "([0-9]+)"), b = System.Text.RegularExpressions.Regex.Split(y, "([0-9]+)");
                for (int i = 0; i < a.Length && i < b.Length; i++)
                {
                    // Regex.Split with a capturing group puts each digit run at an odd index: CH2
                    // gives CH, 2, empty and CH10 gives CH, 10, empty. Index 1 then compares 2
                    // with 10 by value, while text parts compare ignoring case. A digit run too
                    // long for decimal makes decimal.Parse throw OverflowException.
                    int c = i % 2 == 1 ? decimal.Parse(a[i]).CompareTo(decimal.Parse(b[i])) : string.Compare(a[i], b[i], StringComparison.CurrentCultureIgnoreCase);
                    if (c != 0) return c;
                }
                // When every shared part ties, the string with fewer parts sorts first.
                return a.Length.CompareTo(b.Length);
            }
        }

        private IEnumerable<Signal> digitalSignal = null;
        private IEnumerable<Signal> analogSignal = null;

        private List<Signal> signalList = new List<Signal>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SignalManager()
        {

        }

        public void AddSignal(Signal signal)
        {
            if(signalList.Exists(s=>s.Same(signal))){
                // Duplicates are found with Signal.Same, meaning an equal GlobalId.
                throw new ArgumentException();
            }
            signalList.Add(signal);
        }

        public Signal GetSignal(SignalType type, int id)
        {
            // First throws InvalidOperationException when no signal of that type has the id.
            return signalList.Where(signal => signal.SignalType == type).First(signal => signal.LocalId == id);

        }

        public IEnumerable<Signal> EnumerateSignal()
        {
            return signalList;
        }

        public IEnumerable<Signal> EnumerateDigitalSignal()
        {
            // The cache holds the deferred query, not its results. Signals added later still
            // appear, and the sort runs again on each enumeration.
            return digitalSignal ?? ( digitalSignal=signalList.Where(signal => signal.SignalType == SignalType.Digital).OrderBy(sig => sig.Name,new NatureSortCompairer()));
        }

        public IEnumerable<Signal> EnumerateAnalogSignal()
        {
            return analogSignal ?? (analogSignal=signalList.Where(signal => signal.SignalType == SignalType.Analog));
        }
    }
}
