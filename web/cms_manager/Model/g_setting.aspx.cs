/*
 * Edits four values from the Web_setting section of cms_manager/setting.ini. On the first request
 * the form is filled from the file. On submit the form values are written back to the file and
 * also handed to Main.Setting.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using belnovel;

public partial class cms_manager_Model_g_setting : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Filling the form only on the first request matters because Page_Load runs before
        // Submit_Click, and reloading the values on postback would replace the user's edits with
        // the saved ones.
        if (!IsPostBack) {
            Ini ini = new Ini();
            ini.FilePath = Request.PhysicalApplicationPath + "cms_manager/setting.ini";
            string Data_value = ini.ReadValue("Web_setting", "Data_value");
            string Data_type = ini.ReadValue("Web_setting", "Data_type");
            string Data_url = ini.ReadValue("Web_setting", "Data_url");
            string Data_murl = ini.ReadValue("Web_setting", "Data_murl");


            data_value.Text = Data_value;
            data_type.SelectedValue = Data_type;
            // The ini keys and the controls do not share names: Data_url belongs to
            // manage_template and Data_murl belongs to template.
            manage_template.Text = Data_url;
            template.Text = Data_murl;
        }
    }
    protected void Submit_Click(object sender, EventArgs e)
    {
        Ini ini = new Ini();
        ini.FilePath = Request.PhysicalApplicationPath+"cms_manager/setting.ini";
        string Data_value = data_value.Text;
        string Data_type = data_type.SelectedValue;
        string Data_url = manage_template.Text;
        string Data_murl = template.Text;
        // Only Data_value is required, so the other three keys can be saved as empty strings.
        if (Data_value != "")
        {
           ini.WriteValue("Web_setting", "Data_value", Data_value);
           ini.WriteValue("Web_setting", "Data_type", Data_type);
           ini.WriteValue("Web_setting", "Data_url", Data_url);
           ini.WriteValue("Web_setting", "Data_murl", Data_murl);
           // Main.Setting gets its arguments in the order value, type, murl, url, which is not the
           // order in which they are written to the ini file.
           Main.Setting(Data_value, Data_type,Data_murl,Data_url);
            Response.Write(Main.alert_text(1, "设置成功", "g_setting.aspx"));
        }
        else {
            Response.Write(Main.alert_text(4, "请把内容填写完整", ""));
        }

    }
}
