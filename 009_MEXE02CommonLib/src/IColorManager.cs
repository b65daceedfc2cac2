/*
 * Returns a Color for a given name through GetProperty.
 */
using System.Drawing;

namespace MEXE02CommonLib
{
	/// <summary>
	/// 名前で色を引く色管理インターフェース
	/// </summary>
	public interface IColorManager
	{
		Color GetProperty(string name);
	}
}
