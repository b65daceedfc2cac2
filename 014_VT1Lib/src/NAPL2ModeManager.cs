using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// The NAPL2 mode manager: a ModeManager kept as a document property (attribute napl2modemanname)
	/// and handed to HistoryViewManager2Impl.
	/// </summary>
	public class NAPL2ModeManager : ModeManager
	{
	}
}
