namespace Aspx
{
    public partial class bill
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Button logout;

        protected global::System.Web.UI.WebControls.TextBox phone;

        protected global::System.Web.UI.WebControls.Button getAmount;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl amount_error;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl amount_text;
    }
}
