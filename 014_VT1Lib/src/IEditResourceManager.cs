namespace VT1Lib
{
    /// <summary>
    /// The resource manager a verify result item refers to (EditResourceManagerImpl); callers use it
    /// only as a reference.
    /// </summary>
    public interface IEditResourceManager
    {
    }
}
