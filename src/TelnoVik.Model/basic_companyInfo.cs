/*
 * Holds one company record as plain properties with no logic; every reference property starts as
 * null and ID as 0.
 */
using System;

namespace TelnoVik.Model
{
	/// <summary>
	/// 实体类:basic_companyInfo
	/// </summary>
	[Serializable]
	public class basic_companyInfo
	{
		public int ID { get; set; }
		public string company_id { get; set; }
		public string company_name { get; set; }
		public string short_name { get; set; }
		public string waiwen_name { get; set; }
		public string company_nature { get; set; }
		/// <summary>
		/// Four separate telephone fields rather than a list, so a fifth number has no slot.
		/// </summary>
		public string tel1 { get; set; }
		public string tel2 { get; set; }
		public string tel3 { get; set; }
		public string tel4 { get; set; }
		public string fax { get; set; }
		public string email { get; set; }
		public string currency { get; set; }
		/// <summary>
		/// A byte array, so the value is kept as raw binary rather than text.
		/// </summary>
		public byte[] logo { get; set; }
		public string website { get; set; }
		public string post { get; set; }
		public string address { get; set; }
		public string location { get; set; }
		public string business_scope { get; set; }
		public string legal_daibiao { get; set; }
		public string legal_tel { get; set; }
		public string charger { get; set; }
		public string charger_tel { get; set; }
		public string bank { get; set; }
		public string bank_account { get; set; }
		public string tax { get; set; }
		public string remark { get; set; }
		/// <summary>
		/// Nullable, so a missing time stays null instead of becoming DateTime.MinValue.
		/// </summary>
		public DateTime? modify_time { get; set; }
		public DateTime? create_time { get; set; }
	}
}
