/*
 * Holds one unit record with its id, its name and who last changed or created it; both times are
 * nullable.
 */
using System;

namespace TelnoVik.Model
{
	/// <summary>
	/// 实体类:basic_units
	/// </summary>
	[Serializable]
	public class basic_units
	{
		public int ID { get; set; }
		public string unit_id { get; set; }
		public string unit_name { get; set; }
		public DateTime? latest_time { get; set; }
		public string latest_user_id { get; set; }
		public string latest_dept_id { get; set; }
		public DateTime? create_time { get; set; }
		public string create_user_id { get; set; }
	}
}
