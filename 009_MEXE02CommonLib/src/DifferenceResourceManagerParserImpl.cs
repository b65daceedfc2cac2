namespace MEXE02CommonLib
{
    /// <summary>
    /// &lt;resman keyname="..."&gt; を DifferenceResourceManager（機種ごとのリソース表）として解析します。
    /// 機種のリソース表は子要素付きの resdef（名前 = 機種キー）、"Undefined" は未対応機種用です。
    /// </summary>
    public class DifferenceResourceManagerParserImpl : ExResourceManager2ParserImpl
    {
        protected override ResourceManager CreateResourceManager()
        {
            return new DifferenceResourceManager();
        }
    }
}
