/*
 * Holds the site settings from cms_manager/setting.ini plus helpers that pages share: digit
 * checks, alert scripts, SQL condition fragments and a permission check. The static constructor
 * fills the Data_ fields before any static member of Main is first used, so MakehtmlSQL reading
 * Main.Data_type also triggers it. Setting replaces the values later.
 */
using System;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Web;

namespace belnovel
{
    /// <summary>
    /// 网站公用方法：设置（cms_manager/setting.ini）、数字判断、提示脚本、分类和地址条件、管理权限
    /// </summary>
    public class Main : MakeHtml
    {
        public static string Data_value;
        public static string Data_type;
        public static string Data_url;
        public static string Data_murl;

        static Main()
        {
            Ini ini = new Ini();
            ini.FilePath = HttpRuntime.AppDomainAppPath + "cms_manager/setting.ini";
            // A missing file, section or key gives "" for that setting. In Setting's argument
            // order, murl comes before url.
            Setting(ini.ReadValue("Web_setting", "Data_value"), ini.ReadValue("Web_setting", "Data_type"), ini.ReadValue("Web_setting", "Data_murl"), ini.ReadValue("Web_setting", "Data_url"));
        }

        /// <summary>
        /// 立即启用新的设置，不需重启
        /// </summary>
        public static void Setting(string value, string type, string murl, string url)
        {
            Data_value = value;
            Data_type = type;
            Data_murl = murl;
            Data_url = url;
        }

        /// <summary>
        /// 1：管理模板的文件夹
        /// </summary>
        public static string Read_setting(int i)
        {
            // Any value other than 1 gives Data_murl.
            return i == 1 ? Data_url : Data_murl;
        }

        public static bool isNumber(params string[] values)
        {
            foreach (string value in values)
            {
                // Only ASCII digits count, so "-1", "1.5" and "" fail. With no arguments the loop
                // never runs and the result is true.
                if (string.IsNullOrEmpty(value) || !Regex.IsMatch(value, "^[0-9]+$"))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 提示后 1：转到 url；4：返回上一页
        /// </summary>
        public static string alert_text(int type, string text, string url)
        {
            // Any type other than 1, not only 4, goes back one page.
            string go = type == 1 ? "window.location.href='" + url + "';" : "window.history.go(-1);";
            return "<script>alert('" + text + "');" + go + "</script>";
        }

        /// <summary>
        /// 分类及其子分类的公司条件
        /// </summary>
        public static string get_class(string id)
        {
            if (!isNumber(id))
            {
                return "1=2";
            }
            // Only direct subclasses are included. For id "7" the result is (c_classid=7 or
            // c_classid in (select p_id from g_p_class where p_classid=7)). A non-numeric id gives
            // 1=2, which matches no row.
            return "(c_classid=" + id + " or c_classid in (select p_id from g_p_class where p_classid=" + id + "))";
        }

        public static string get_add(string text)
        {
            // Each single quote is doubled, so O'Neil gives c_add like '%O''Neil%'. A % or _ in
            // text still acts as a wildcard.
            return "c_add like '%" + text.Replace("'", "''") + "%'";
        }

        /// <summary>
        /// 管理员没有该表的此项权限时提示并结束输出
        /// </summary>
        public static void limit_manager(string right, string admin, string table)
        {
            SqlParameter[] parameters = { new SqlParameter("@admin", admin), new SqlParameter("@right", right), new SqlParameter("@table", table) };
            if (MakehtmlSQL.GetList("select l_admin from g_limit where l_admin=@admin and l_right=@right and l_table=@table", parameters).Tables[0].Rows.Count == 0)
            {
                HttpContext.Current.Response.Write(alert_text(4, "没有权限！", ""));
                // Response.End stops the request, so the caller's code after limit_manager does
                // not run when the right is missing.
                HttpContext.Current.Response.End();
            }
        }
    }
}
