/*
 * Contract for models with an Initialize call and an initializing-in-progress flag.
 */
namespace Streaming {
    public interface IInitializableModel
    {
        void Initialize();
        bool IsInitializing { get; }
    }
}
