namespace TelnoVik.IFramework
{
	/// <summary>
	/// 接口层:sys_log
	/// </summary>
	public interface Isys_log
	{
	}
}
