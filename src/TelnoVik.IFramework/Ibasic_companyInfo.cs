namespace TelnoVik.IFramework
{
	/// <summary>
	/// 接口层:basic_companyInfo
	/// </summary>
	public interface Ibasic_companyInfo
	{
	}
}
