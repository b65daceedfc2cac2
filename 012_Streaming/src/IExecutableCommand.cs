/*
 * Command contract: Execute runs the action, and CanExecute reports whether it may run.
 */
namespace Streaming {
    public interface IExecutableCommand
    {
        void Execute();
        bool CanExecute();
    }
}
