/*
 * Declares an empty view model type with no members or behaviour.
 */
namespace Streaming
{
	internal class VisibleSettingViewModel
	{
	}
}
