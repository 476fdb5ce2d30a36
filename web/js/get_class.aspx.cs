/*
 * Answers an AJAX-style request with HTML option elements for the g_p_class rows whose p_classid
 * equals the "id" request value. Each row's p_id becomes the option value and its p_name the
 * visible text, both HTML-encoded, and the markup is written straight to the response.
 */
using belnovel;
using System;
using System.Data;
using System.Data.SqlClient;

    public class js_get_class : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
        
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
            SqlParameter[] parameters;
            string idstr = Request.Params["id"];
           
            // When "id" is missing or empty, the page writes nothing, so the caller gets an empty
            // body rather than an error.
            if (!string.IsNullOrEmpty(idstr))
            {
                string output = "";
                parameters = new SqlParameter[] { new SqlParameter("@p_id", idstr) };
                DataTable dt = MakehtmlSQL.GetList("select * from g_p_class where p_classid =@p_id", parameters).Tables[0];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // With two matching rows the result is two options joined with no separator,
                    // e.g. an option for row one followed by an option for row two.
                    output = output + "<option value=\"" + Server.HtmlEncode(Convert.ToString(dt.Rows[i]["p_id"])) + "\">" + Server.HtmlEncode(Convert.ToString(dt.Rows[i]["p_name"])) + "</option>";
                }
                Response.Write(output);
            }
        }
    }
