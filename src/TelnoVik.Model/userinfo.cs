/*
 * Carries three string ids, each null until set.
 */
using System;

namespace TelnoVik.Model
{
	/// <summary>
	/// 登录用户信息（存放于 Session["userinfo"]）
	/// </summary>
	[Serializable]
	public class userinfo
	{
		public string user_id { get; set; }
		public string dept_id { get; set; }
		public string role_id { get; set; }
	}
}
