using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// A logic that a function runs as one step (DoLogic). Its own logics arrive through loadlogic
    /// (AddLogic) and are checked after parsing (CheckSetLogic).
    /// </summary>
    public abstract class DoLogicBase : ILogic, IAddLogic, ILastError
    {
        protected int lastError = 0;

        public abstract bool AddLogic(string key, object o);

        public abstract bool CheckSetLogic();

        /// <summary>
        /// Runs the logic; on failure returns false with LastError set.
        /// </summary>
        public abstract bool DoLogic();

        public int LastError
        {
            get { return lastError; }
        }
    }
}
