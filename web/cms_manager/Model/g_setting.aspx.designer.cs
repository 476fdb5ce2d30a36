using System.Web.UI.WebControls;

public partial class cms_manager_Model_g_setting
{
    protected TextBox data_value;
    protected DropDownList data_type;
    protected TextBox manage_template;
    protected TextBox template;
    protected Button Submit;
}
