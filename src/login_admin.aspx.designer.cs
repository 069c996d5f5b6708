namespace Aspx
{
    public partial class login_admin
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl login_error;

        protected global::System.Web.UI.WebControls.TextBox login_username;

        protected global::System.Web.UI.WebControls.TextBox login_password;

        protected global::System.Web.UI.WebControls.Button login;
    }
}
