namespace TelnoVik.IFramework
{
	/// <summary>
	/// 接口层:basic_units
	/// </summary>
	public interface Ibasic_units
	{
	}
}
