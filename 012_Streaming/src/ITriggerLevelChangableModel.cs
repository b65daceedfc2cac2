/*
 * Model contract reporting whether the trigger level may currently be changed.
 */
namespace Streaming {
    internal interface ITriggerLevelChangableModel {
        bool IsTriggerLevelChangeEnabled { get; }
        
    }
}
