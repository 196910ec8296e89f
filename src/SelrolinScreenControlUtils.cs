/// <summary>
/// Screen-control helpers of the GUI. PostBonusMenu imports the namespace and uses none of it.
/// </summary>
namespace SelrolinScreenControlUtils
{
}
