/*
 * Holds one department record as plain properties; each department links to its parent through
 * dept_pid.
 */
using System;

namespace TelnoVik.Model
{
	/// <summary>
	/// 实体类:sys_dept
	/// </summary>
	[Serializable]
	public class sys_dept
	{
		public int ID { get; set; }
		/// <summary>
		/// The OrgTree example fills this from the parent id given on the command line, e.g. "00".
		/// </summary>
		public string dept_pid { get; set; }
		public string dept_id { get; set; }
		public string dept_name { get; set; }
		public string short_name { get; set; }
		public string tel { get; set; }
		public string fax { get; set; }
		public string email { get; set; }
		public string address { get; set; }
		/// <summary>
		/// An int, so a department created without setting it has type 0.
		/// </summary>
		public int dept_type { get; set; }
		public string manager { get; set; }
		public string remark { get; set; }
		public DateTime? latest_date { get; set; }
		public DateTime? latest_time { get; set; }
		public string latest_user_id { get; set; }
		public string latest_dept_id { get; set; }
		public DateTime? create_time { get; set; }
		public string create_user_id { get; set; }
		public int sort_id { get; set; }
	}
}
