/*
 * Reuses the mode parsing of its base class but builds an ExResourceManager, whose ChangeMode
 * stacks overlays. AddModeResource is overridden because that manager is not an
 * ExResourceManager2.
 */
namespace MEXE02CommonLib
{
    /// <summary>
    /// ExResourceManager2ParserImpl と同じ書式（&lt;mode code="1"&gt;&lt;resdef …/&gt;&lt;/mode&gt;）で
    /// ExResourceManager を作ります。
    /// </summary>
    public class ExResourceManagerParserImpl : ExResourceManager2ParserImpl
    {
        protected override ResourceManager CreateResourceManager()
        {
            return new ExResourceManager();
        }

        protected override bool AddModeResource(int mode, string name, object resource)
        {
            ExResourceManager resMan = (ExResourceManager)synthesisObject;
            if (!resMan.AddModeResource(mode, name, resource))
            {
                // A duplicate key arrives here as the manager's 0x93012E. The parser's own checks
                // still report 0x920122.
                lastError = resMan.LastError;
                return false;
            }
            return true;
        }
    }
}
