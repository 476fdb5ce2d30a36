/*
 * Adds one to the c_visited counter of the g_company row whose c_code equals the "id" request
 * value.
 */
using belnovel;
using System.Data.SqlClient;

    public class js_visited : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
        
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
            // A missing or empty "id" skips the update entirely.
            if (!string.IsNullOrEmpty(idstr))
            {
                parameters = new SqlParameter[] { new SqlParameter("@code", idstr) };
                // If no company has that code, the update changes no rows and the page still
                // writes nothing back.
                MakehtmlSQL.ExecuteSql("update g_company set c_visited = c_visited + 1 where c_code=@code", parameters);
            }
        }
    }
