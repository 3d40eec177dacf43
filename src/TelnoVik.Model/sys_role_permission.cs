/*
 * Links one role to one menu, with its grades and audit fields; operate_grade is text, while
 * share_grade is an int that defaults to 0.
 */
using System;

namespace TelnoVik.Model
{
	/// <summary>
	/// 实体类:sys_role_permission
	/// </summary>
	[Serializable]
	public class sys_role_permission
	{
		public int ID { get; set; }
		public string role_id { get; set; }
		public string menu_id { get; set; }
		public string operate_grade { get; set; }
		public int share_grade { get; set; }
		public DateTime? latest_time { get; set; }
		public string latest_user_id { get; set; }
		public string latest_dept_id { get; set; }
		public DateTime? create_time { get; set; }
		public string create_user_id { get; set; }
	}
}
