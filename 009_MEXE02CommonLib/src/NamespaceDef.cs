namespace MEXE02CommonLib.Def
{
    // Named in using directives of other libraries; a namespace is visible to them only
    // when it holds a type.
    internal static class NamespaceMarker
    {
    }
}
