/*
 * Regenerates output pages for the g_makehtml records whose ids arrive in a comma-separated form
 * field. Make expands each record with the ids in its m_classid column. A record with no m_table
 * goes to Makehtml_one for a single page; otherwise MakeHtml renders its template once per row of
 * m_table filtered by m_where. Both render through Main.Make_page and reset g_config.c_task to 0
 * after each page. Make writes "ok" when all of this finishes, or "生成失败" once anything throws.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using belnovel;
using System.Data.SqlClient;

public partial class cms_manager_make_html_M_manual : System.Web.UI.Page
{

    protected void Page_Load(object sender, EventArgs e)
    {
        string idstr;
        // Expected as a comma-separated list of g_makehtml ids, e.g. "3,7".
        idstr = Request.Form["id"];
        
        if (idstr != "" && idstr  !=null )
        {
            Make(idstr);
        }
        else
        {
            HttpContext.Current.Response.Write("没有选择任何项！");
        }

    }
    /// <summary>
    /// 生成函数
    /// </summary>
    /// <param name="idstr">id字符串</param>
    public static void Make(string idstr){
        // Make is public and static, so this check also covers callers other than Page_Load.
        if (idstr == "" || idstr == null)
        {
            HttpContext.Current.Response.Write("没有选择任何项！");
            return;
        }
        try
        {
            string[] strIds = idstr.Split(',');
            for (int i = 0; i < strIds.Length; i++)
            {
                int checkId;
                // Entries that are not integers, such as the blank in "3,,7", are skipped instead
                // of failing the batch.
                if (!int.TryParse(strIds[i], out checkId))
                {
                    continue;
                }
                DataTable myTable = MakehtmlSQL.GetList("select m_classid from g_makehtml where m_id=" + checkId).Tables[0];
                if (myTable.Rows.Count > 0)
                {
                    string ids = "";
                    if (myTable.Rows[0][0] != null)
                    {
                        // A DBNull m_classid converts to an empty string and lands here like "0",
                        // so only the record itself is built. Otherwise record 3 with m_classid
                        // "8,9" yields "3,8,9".
                        if (string.IsNullOrEmpty(myTable.Rows[0][0].ToString()) ||  myTable.Rows[0][0].ToString() == "0")
                        {
                            ids = strIds[i];
                        }
                        else
                        {
                            ids =strIds[i]+","+ myTable.Rows[0][0];
                        }

                    }
                    else
                    {
                        ids = strIds[i];
                    }

                    string[] strId = ids.Split(',');
                    for (int n = 0; n < strId.Length; n++)
                    {
                        int makeId;
                        if (!int.TryParse(strId[n], out makeId))
                        {
                            continue;
                        }

                        DataTable mDataTable = MakehtmlSQL.GetList("select * from g_makehtml where m_id=" + makeId).Tables[0];
                        if (mDataTable.Rows.Count > 0)
                        {
                            // An empty m_table means a single page; a table name means one page
                            // per selected row.
                            if (string.IsNullOrEmpty(mDataTable.Rows[0]["m_table"].ToString()))
                            {
                                Makehtml_one(mDataTable.Rows[0]["m_template"].ToString(), mDataTable.Rows[0]["m_makeUrl"].ToString());


                            }
                            else
                            {
                                MakeHtml(mDataTable.Rows[0]["m_table"].ToString(),
                                    mDataTable.Rows[0]["m_where"].ToString(),
                                    mDataTable.Rows[0]["m_template"].ToString(),
                                    mDataTable.Rows[0]["m_makeUrl"].ToString());

                            }
                        }
                    }
                }
            }
        }
        catch
        {
            // The first exception abandons the remaining ids, and Make_page calls already made are
            // not undone.
            HttpContext.Current.Response.Write("生成失败");
            return;
        }
        HttpContext.Current.Response.Write("ok");
    }
    #region 单条生成
    public static void Makehtml_one(string m_template, string m_makeUrl)
    {
        belnovel.Main mymake = new belnovel.Main();
        string m_temPathStr = System.Web.HttpContext.Current.Server.MapPath("~/" + m_template);

        string m_makePathStr = System.Web.HttpContext.Current.Server.MapPath("~/" + m_makeUrl);
        mymake.Make_page(m_temPathStr, m_makePathStr);
        MakehtmlSQL.ExecuteSql("update g_config set c_task=0");
    }
    #endregion
    #region 生成列表
    public static void MakeHtml(string table, string where, string m_template, string m_makeUrl)
    {
        belnovel.Main mymake = new belnovel.Main();
        DataTable mDataTable = MakehtmlSQL.GetList("select * from " + table + " " + where).Tables[0];
        for (int i = 0; i < mDataTable.Rows.Count; i++)
        {
            string m_temPathStr = System.Web.HttpContext.Current.Server.MapPath("~/" + m_template);

            // m_makeUrl must hold '@' with a '.' after it, or IndexOf/Substring throw and Make
            // reports failure. For "news/@n_id.html": at=5, dian=10, str="@n_id".
            int at = m_makeUrl.IndexOf('@');
            int dian = m_makeUrl.IndexOf('.', at);
            string str = m_makeUrl.Substring(at, dian - at);
            string str2 = str;
            string reStr = "";
            // A bare "@" as in "news/@.html" takes the row's first column; otherwise the name
            // between '@' and '.' picks the column, e.g. n_id=12 gives "news/12.html".
            if (str == "@")
            {
                reStr = mDataTable.Rows[i][0].ToString();
            }
            else
            {
                str = m_makeUrl.Substring(at + 1, dian - at - 1);//找到表的字段名称
                reStr = mDataTable.Rows[i][str].ToString();
            }

            string m_makeStr = m_makeUrl.Replace(str2, reStr);
            string m_makePathStr = System.Web.HttpContext.Current.Server.MapPath("~/" + m_makeStr);
            // The row's first column goes with the [id] token, whichever column named the output
            // file.
            mymake.Make_page(m_temPathStr, m_makePathStr, "[id]", mDataTable.Rows[i][0].ToString());
            MakehtmlSQL.ExecuteSql("update g_config set c_task=0");
        }
    }
    #endregion


}
