namespace Aspx
{
    public partial class add_bill
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl fullname_heading;

        protected global::System.Web.UI.WebControls.TextBox amount_text;

        protected global::System.Web.UI.WebControls.Button save;
    }
}
