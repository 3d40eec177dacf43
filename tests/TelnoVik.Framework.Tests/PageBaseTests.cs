/*
 * Tests of PageBase through SitePage, a subclass whose OnLoad can be made to throw. Open builds an
 * HttpContext with a request, a response writing to a StringWriter, a principal and an in-process
 * session holding the user under "userinfo", and makes it HttpContext.Current. A page call made
 * after Open reads that context. The constructor seeds role permissions, and the tests cover
 * toolbar disabling, share-grade SQL conditions, sign-out and the error page.
 */
using System;
using System.IO;
using System.Security.Principal;
using System.Web;
using System.Web.SessionState;
using TelnoVik.DBUtility;
using Xunit;

namespace TelnoVik.Framework.Tests
{
    /// <summary>A site's page on PageBase, with the protected steps reachable.</summary>
    public class SitePage : PageBase
    {
        /// <summary>
        /// When set, OnLoad throws it, so ProcessRequest goes through the page's error handling.
        /// </summary>
        public Exception LoadError;

        protected override void OnLoad(EventArgs e)
        {
            if (LoadError != null) throw LoadError;
            base.OnLoad(e);
        }

        /// <summary>What a site gives a page: a request, a response and a session holding the user.</summary>
        public static StringWriter Open(string userName, TelnoVik.Model.userinfo user, string query = "")
        {
            // System.Web reads the application's virtual and physical paths from these AppDomain
            // entries, and nothing else sets them without a hosting runtime.
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            StringWriter output = new StringWriter();
            HttpContext context = new HttpContext(new HttpRequest("", "http://localhost/basic/units.aspx", query), new HttpResponse(output));
            // A principal with an empty user name is unauthenticated, which the sign-out test
            // relies on.
            context.User = new GenericPrincipal(new GenericIdentity(userName), new string[0]);
            // A new cookie-based in-process session with a 20-minute timeout, attached to the
            // context.
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("s1",
                new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true,
                HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.Session["userinfo"] = user;
            HttpContext.Current = context;
            return output;
        }
    }

    /// <summary>A request from another machine.</summary>
    public class RemoteRequest : System.Web.Hosting.SimpleWorkerRequest
    {
        public RemoteRequest(TextWriter output) : base("basic/units.aspx", "", output) { }
        /// <summary>
        /// Reports a non-loopback remote address, so the request does not count as local.
        /// </summary>
        public override string GetRemoteAddress() { return "192.0.2.7"; }
    }

    [Collection("Database")]
    public class PageBaseTests
    {
        internal static readonly TelnoVik.Model.userinfo User = new TelnoVik.Model.userinfo { user_id = "U01", dept_id = "D01", role_id = "R1" };

        public PageBaseTests()
        {
            SqlServerFixture.Clear("sys_role_permission");
            // For R1: m0 has grade "13" and share 0, m1 has "123" and share 1, m2 has "0" and
            // share 2. The R2 row on m0 checks that lookups filter by role.
            DbHelperSQL.ExecuteSql("insert into sys_role_permission(role_id,menu_id,operate_grade,share_grade) values('R1','m0','13',0),('R1','m1','123',1),('R1','m2','0',2),('R2','m0','123',2)");
        }

        [Fact]
        public void ToolbarButton_DisablesButtonsTheRoleLacks()
        {
            SitePage page = new SitePage();
            SitePage.Open("admin", User);
            Ext.Net.Toolbar toolbar = new Ext.Net.Toolbar();
            foreach (string grade in new[] { "1", "2", "3" })
            {
                toolbar.Items.Add(new Ext.Net.Button { CommandArgument = grade });
            }
            // The panel is not a button, and the calls below must pass over it.
            toolbar.Items.Add(new Ext.Net.Panel());

            bool isModify;
            // Grade "13" lacks "2", so button 2 is disabled and isModify comes back false. For m1,
            // grade "123" enables all three buttons and sets isModify true.
            page.toolbarButton(toolbar, "m0", out isModify);

            Assert.False(isModify);
            Assert.Equal(new[] { false, true, false }, toolbar.Items.GetRange(0, 3).ConvertAll(b => ((Ext.Net.Button)b).Disabled));

            page.toolbarButton(toolbar, "m1", out isModify);
            Assert.True(isModify);
            Assert.False(((Ext.Net.Button)toolbar.Items[1]).Disabled);

            // With no user in the session, all three buttons are disabled and isModify is false.
            SitePage.Open("admin", null);
            new SitePage().toolbarButton(toolbar, "m1", out isModify);
            Assert.False(isModify);
            Assert.True(toolbar.Items.GetRange(0, 3).TrueForAll(b => ((Ext.Net.Button)b).Disabled));
        }

        /// <summary>The departments that a page's share condition lets through, the creator standing for the user.</summary>
        private static string Visible(SitePage page)
        {
            // The "where 1=1" lets the condition that sShareGrade returns begin with " and".
            string sql = "select a.dept_id from sys_dept a where 1=1" + page.sShareGrade("a.create_user_id", "a.dept_id") + " order by a.dept_id";
            return string.Join(",", Array.ConvertAll(DbHelperSQL.Query(sql).Tables[0].Select(), r => r[0].ToString()));
        }

        [Fact]
        public void ShareGrade_GivesTheConditionOfTheMenusShareGrade()
        {
            SqlServerFixture.Clear("sys_dept");
            // U02 created D01 and its child D0101; the user U01 created D02.
            DbHelperSQL.ExecuteSql("insert into sys_dept(dept_pid,dept_id,create_user_id) values('00','D01','U02'),('D01','D0101','U02'),('00','D02','U01')");
            SitePage page = new SitePage();
            SitePage.Open("admin", User);
            Ext.Net.Toolbar toolbar = new Ext.Net.Toolbar();
            bool isModify;

            // Share 0 limits rows to the user's own id, so only D02 (created by U01) shows.
            page.toolbarButton(toolbar, "m0", out isModify);
            Assert.Equal(" and a.user_id='U01'", page.sShareGrade("a.user_id", "a.dept_id"));
            Assert.Equal("D02", Visible(page));

            // Share 1 goes by department instead: the user's department D01 and its descendant
            // D0101 show, even though U02 created them.
            page.toolbarButton(toolbar, "m1", out isModify);
            Assert.Equal("D01,D0101", Visible(page));

            // Share 2 adds no condition at all.
            page.toolbarButton(toolbar, "m2", out isModify);
            Assert.Equal("", page.sShareGrade("a.user_id", "a.dept_id"));

            SitePage.Open("admin", null);
            page = new SitePage();
            // With no session user, the condition lets no department through.
            page.toolbarButton(toolbar, "m2", out isModify);
            Assert.Equal("", Visible(page));
        }

        [Fact]
        public void OnPreInit_SignsOutAnUnauthenticatedUserOnly()
        {
            SitePage.Open("admin", User);
            // An authenticated user leaves the response without cookies.
            new SitePage().ProcessRequest(HttpContext.Current);
            Assert.Empty(HttpContext.Current.Response.Cookies.AllKeys);

            SitePage.Open("", null);
            // An unauthenticated request gets the forms-authentication cookie with an expiry in
            // the past, which signs it out.
            new SitePage().ProcessRequest(HttpContext.Current);
            HttpCookie cookie = HttpContext.Current.Response.Cookies[System.Web.Security.FormsAuthentication.FormsCookieName];
            Assert.True(cookie.Expires < DateTime.Now);
        }

        [Fact]
        public void PageError_WritesTheErrorToTheResponse_AndClearsIt()
        {
            StringWriter output = SitePage.Open("admin", User);

            new SitePage { LoadError = new InvalidOperationException("库存不足") }.ProcessRequest(HttpContext.Current);
            // The flush moves the buffered response into the StringWriter before the checks.
            HttpContext.Current.Response.Flush();

            Assert.Contains("<h2>系统错误：</h2>", output.ToString());
            Assert.Contains("http://localhost/basic/units.aspx", output.ToString());
            Assert.Contains("<font class=\"ErrorMessage\">库存不足</font>", output.ToString());
            // After writing the page, the handler clears the server's last error.
            Assert.Null(HttpContext.Current.Server.GetLastError());

            // Reading a query value that holds markup makes ASP.NET throw. The page quotes the
            // value only HTML-encoded and, since the request is local, adds the stack trace.
            output = SitePage.Open("admin", User, "x=<i>");
            new SitePage().ProcessRequest(HttpContext.Current);
            HttpContext.Current.Response.Flush();
            Assert.Contains("(x=&quot;&lt;i&gt;&quot;)", output.ToString());
            Assert.DoesNotContain("<i>", output.ToString());
            Assert.Contains("Stack Trace:", output.ToString());

            output = new StringWriter();
            // A remote request, a user with an empty name and no session.
            HttpContext.Current = new HttpContext(new RemoteRequest(output)) { User = new GenericPrincipal(new GenericIdentity(""), new string[0]) };
            new SitePage { LoadError = new InvalidOperationException("库存不足") }.ProcessRequest(HttpContext.Current);
            HttpContext.Current.Response.Flush();
            Assert.Contains("库存不足", output.ToString());
            // A remote client sees the message but not the stack trace.
            Assert.DoesNotContain("Stack Trace:", output.ToString());
        }
    }
}
