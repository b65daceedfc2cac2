namespace MEXE02CommonLib.Data
{
    // Named in using directives of other libraries; a namespace is visible to them only
    // when it holds a type.
    internal static class NamespaceMarker
    {
    }
}
