/*
 * Turns a user's role permissions into toolbar button states and SQL row filters for web pages,
 * and writes a catch-all error page. toolbarButton reads the session's userinfo, loads the role's
 * operate-grade string and share level for one menu, enables or disables buttons, and stores the
 * share level in a private field. sShareGrade reads that field, so it must be called after
 * toolbarButton on the same page instance. OnPreInit signs out unauthenticated first requests, and
 * the constructor attaches the error handler for every derived page.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using TelnoVik.Common;
using Ext.Net;

namespace TelnoVik.Framework
{
    public class PageBase : System.Web.UI.Page
    {

        /// <summary>
        /// Digit codes of the operations allowed for the current role and menu; it stays empty
        /// until toolbarButton fills it.
        /// </summary>
        private string _strOperateGrade = string.Empty;
        /// <summary>
        /// Share level 0, 1 or 2 set by toolbarButton; if it stays at 0, sShareGrade limits rows to
        /// the user's own records.
        /// </summary>
        private int _iShareGrade = 0;
        public PageBase()
        {
            // Attaching the handler in the constructor gives every derived page the same error
            // output without registering it itself.
            this.Error += new EventHandler(PageBase_Error);
        }

        #region 系统属性
        /// <summary>
        /// 用户操作权限字符串
        /// </summary>
        private string StrOperateGrade
        {
            set
            {
                _strOperateGrade = value;
            }
            get { return _strOperateGrade; }
        }
        /// <summary>
        /// 用户共享权限等级
        /// </summary>
        private int iShareGrade
        {
            set
            {
                _iShareGrade = value;
            }
            get { return _iShareGrade; }
        }
        #endregion

        #region public void toolbarButton(Toolbar toolbar, string menuID, out bool isModify)
        /// <summary>
        /// 工具栏权限设置
        /// </summary>
        /// <param name="toolbar">工具栏</param>
        /// <param name="menuID">菜单编号</param>
        /// <param name="isModify">返回布尔值,可/不可以修改</param>
        public void toolbarButton(Ext.Net.Toolbar toolbar, string menuID, out bool isModify)
        {
            bool btnEditFlag = true;
            int shareDegree = 0;
            // Without session userinfo the grade string keeps its empty start value, so every
            // button with a non-empty CommandArgument is disabled below and the share level ends
            // at 0.
            if (!object.Equals(Session["userinfo"], null))
            {
                string roleid = ((TelnoVik.Model.userinfo)Session["userinfo"]).role_id;
                sys_role_permission bll_rp = new sys_role_permission();
                _strOperateGrade = bll_rp.operate_grade(roleid, menuID, out shareDegree);
            }
            for (int i = 0; i < toolbar.Items.Count; i++)//会话丢失时无任何操作权限
            {
                // Only items whose xtype is button are checked; other toolbar items keep their
                // state.
                if (toolbar.Items[i].XType == "button")
                {
                    Ext.Net.Button button = (Ext.Net.Button)toolbar.Items[i];
                    // A button is enabled when its CommandArgument occurs anywhere in the grade
                    // string. For example, grade "0123" with buttons "1", "2" and "5" enables 1
                    // and 2, disables 5, and isModify stays true; an empty CommandArgument is
                    // always contained, so such a button is enabled.
                    if (!(StrOperateGrade.Contains(button.CommandArgument)))
                    {
                        // Only button code 2 decides isModify: if that code is missing from the
                        // grade string, callers are told editing is not allowed.
                        if (button.CommandArgument == "2") btnEditFlag = false;
                        button.Disabled = true;
                    }
                    else
                    {
                        button.Disabled = false;
                    }
                }
            }
            isModify = btnEditFlag;
            _iShareGrade = shareDegree;
        }
        #endregion

        #region public string sShareGrade(string oprUserFld, string oprDeptFld) //返回可以访问用户工作范围的SQL条件语句
        /// <summary>
        /// 返回可以访问用户工作范围的SQL条件语句
        /// </summary>
        /// <param name="oprUserFld">用户所在表的关联字段，可以多表关联 如a.user_id</param>
        /// <param name="oprDeptFld">用户所在部门的关联字段 如a.dept_id</param>
        /// <returns>共享权限</returns>
        public string sShareGrade(string oprUserFld, string oprDeptFld)
        {
            string shareCond = string.Empty;
            int shareLevel = iShareGrade;
            // When the session is lost the condition is " and 1=0", which matches no row.
            if (!object.Equals(Session["userinfo"], null))
            {
                TelnoVik.Model.userinfo userInfo = (TelnoVik.Model.userinfo)Session["userinfo"];
                // Only the session values are quote-escaped; the field names are inserted as
                // given, and every result starts with " and ", so it must follow an existing WHERE
                // clause.
                string oprDept = sys_role_permission.SqlQuote(userInfo.dept_id);
                string oprUser = sys_role_permission.SqlQuote(userInfo.user_id);
                // Level 1 limits rows to the user's department or a department whose dept_pid is
                // that department. Level 0 then overwrites this with the own-user check, and level
                // 2 or more leaves the string empty, so nothing is filtered. For example, level 1
                // with field a.dept_id and department D01 gives " and (a.dept_id='D01' or
                // exists(... dept_pid='D01' and dept_id=a.dept_id))".
                if (shareLevel < 2)//访问本部门
                    shareCond = " and (" + oprDeptFld + "='" + oprDept + "' or exists(SELECT top 1 1 FROM sys_dept WHERE dept_pid='" + oprDept + "' and dept_id=" + oprDeptFld + "))";
                if (shareLevel < 1)//访问本人
                    shareCond = " and " + oprUserFld + "='" + oprUser + "'";
            }
            else shareCond = " and 1=0";//会话丢失，不可访问
            return shareCond;
        }

        #endregion

        #region 界面处理
        protected override void OnPreInit(EventArgs e)
        {
            // The check runs only on a page's first request, not on postbacks. An unauthenticated
            // request is signed out of forms authentication, and an authenticated one without
            // session userinfo passes through unchanged.
            if (!this.Page.IsPostBack)
            {
                if (this.Context.User.Identity.IsAuthenticated)
                {
                    if (Session["userinfo"] == null)
                    {
                    }
                }
                else
                {
                    System.Web.Security.FormsAuthentication.SignOut();
                }
            }
            base.OnPreInit(e);
        }
        protected void PageBase_Error(object sender, EventArgs e)
        {
            // Get last error from the server
            Exception exc = Server.GetLastError();
            string str;
            str = "<link rel=\"stylesheet\" href=\"../Css/style.css\">";
            str += "<h2>系统错误：</h2><hr/>系统发生错误， 该信息已被系统记录，请稍后重试或与管理员联系。<br/>错误地址： "
                + HttpUtility.HtmlEncode(Request.Url.ToString()) + "<br/>错误信息： <font class=\"ErrorMessage\">"
                + HttpUtility.HtmlEncode(exc.Message) + "</font><hr/>";
            // The stack trace is added only when custom errors are off; the URL, message and trace
            // are all HTML-encoded before they are written.
            if (!Context.IsCustomErrorEnabled) str += "<b>Stack Trace:</b><br/>" + HttpUtility.HtmlEncode(exc.ToString());
            Response.Write(str);
            // Clearing the error stops ASP.NET's own error handling, so the text written above is
            // what the client receives.
            Server.ClearError();
        }

        #endregion  

    }
}
