/*
 * Counting mode contract: reset, add wait counts, decrement, and poll the update and stop flags.
 */
namespace Streaming {
    interface IMode {
        void Reset();
        void AddNewWaitCount(int waitCount);
        bool PullUpdateRequired();
        bool PullStopRequired();
        void DecrementCount();
    }
}
