namespace TelnoVik.IFramework
{
	/// <summary>
	/// 接口层:sys_dept
	/// </summary>
	public interface Isys_dept
	{
	}
}
