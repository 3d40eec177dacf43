namespace TelnoVik.IFramework
{
	/// <summary>
	/// 接口层:sys_menu
	/// </summary>
	public interface Isys_menu
	{
	}
}
