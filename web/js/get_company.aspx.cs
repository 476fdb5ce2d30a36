/*
 * Returns HTML checkbox markup listing g_company rows that have a non-null c_openid, optionally
 * narrowed by class and by part of the name. The "m_classid" and "m_title" request values each add
 * one filter only when present, and both are passed as SQL parameters. Each checkbox carries the
 * encoded c_openid as its value, labelled with the encoded c_name.
 */
using belnovel;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

    public class js_get_company : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
        
        protected System.Web.Profile.DefaultProfile Profile {
            get {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        
        protected ASP.global_asax ApplicationInstance {
            get {
                return ((ASP.global_asax)(this.Context.ApplicationInstance));
            }
        }
      
        protected void Page_Load(object sender, System.EventArgs e)
        {
            string classid = Request.Params["m_classid"];
            string title = Request.Params["m_title"];
            // Starting from "1=1" lets each optional filter be appended with a leading " and "
            // whether or not an earlier filter was added.
            string strWhere = "1=1";
            string output = "";
            List<SqlParameter> parameters = new List<SqlParameter>();

            if (!string.IsNullOrEmpty(classid))
            {
                strWhere += " and c_classid=@classid";
                parameters.Add(new SqlParameter("@classid", classid));
            }
            if (!string.IsNullOrEmpty(title))
            {
                // The wildcards are joined inside SQL, so a title of "abc" matches any name
                // containing "abc" while the user text stays a parameter.
                strWhere += " and c_name like '%' + @title + '%'";
                parameters.Add(new SqlParameter("@title", title));
            }

            DataTable dt = MakehtmlSQL.GetList("select c_openid,c_name from g_company where c_openid is not null and " + strWhere, parameters.ToArray()).Tables[0];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                output = output + "<input type=\"checkbox\" name=\"s_openid\" value=\"" + Server.HtmlEncode(Convert.ToString(dt.Rows[i]["c_openid"])) + "\">" + Server.HtmlEncode(Convert.ToString(dt.Rows[i]["c_name"])) + "</option>";
            }
            // When no rows match, a fixed message is written instead of an empty body.
            if (output == "")
            {
                output = "未查询到匹配微信号";
            }
            Response.Write(output);
        }
    }
