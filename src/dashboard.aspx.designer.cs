namespace Aspx
{
    public partial class dashboard
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Button logout;

        protected global::System.Web.UI.WebControls.Repeater users_repeater;
    }
}
