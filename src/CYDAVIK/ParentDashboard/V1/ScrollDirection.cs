/*
 * Scroll direction choices: horizontal, vertical, any direction, or none.
 */
namespace CYDAVIK.ParentDashboard.V1
{
	internal enum ScrollDirection
	{
		Horizontal,
		Vertical,
		Omni,
		None,
	}
}
