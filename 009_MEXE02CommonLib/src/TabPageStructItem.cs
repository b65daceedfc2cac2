using System.Drawing;

namespace MEXE02CommonLib
{
    /// <summary>
    /// A part placed on a tab page; AddCtlName is the prefix put before its base name.
    /// </summary>
    public class TabPageStructItem : ControlStructItem
    {
        protected string addCtlName;

        public TabPageStructItem(string assembly, string className, Point setPoint, Size size,
            int tabNo, string baseName, string addCtlName, bool tabStop)
            : base(assembly, className, setPoint, size, tabNo, baseName, tabStop)
        {
            this.addCtlName = addCtlName;
        }

        public string AddCtlName    { get { return addCtlName; } }
    }
}
