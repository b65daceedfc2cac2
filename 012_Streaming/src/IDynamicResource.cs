/*
 * Contract for resources identified by a string key and a resource type.
 */
namespace Streaming {
    public interface IDynamicResource
    {
        string Key { get; }
        DynamicResourceTable.ResourceType ResourceType {get;}
    }
}
