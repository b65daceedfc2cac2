/*
 * Parses the same resman element as its base, but has it create a resettable ResourceManager2
 * instead.
 */
namespace MEXE02CommonLib
{
    /// <summary>
    /// &lt;resman keyname="..."&gt; を ResourceManager2（初期状態に戻せるリソース管理）として解析します。
    /// </summary>
    public class ResourceManager2ParserImpl : ResourceManagerParserImpl
    {
        protected override ResourceManager CreateResourceManager()
        {
            return new ResourceManager2();
        }
    }
}
