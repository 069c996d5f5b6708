namespace Aspx
{
    public partial class login
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl login_error;

        protected global::System.Web.UI.WebControls.TextBox login_email;

        protected global::System.Web.UI.WebControls.TextBox login_password;

        protected global::System.Web.UI.WebControls.Button login_button;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl register_error;

        protected global::System.Web.UI.WebControls.DropDownList register_nickname;

        protected global::System.Web.UI.WebControls.TextBox register_firstname;

        protected global::System.Web.UI.WebControls.TextBox register_lastname;

        protected global::System.Web.UI.WebControls.TextBox register_phone;

        protected global::System.Web.UI.WebControls.TextBox register_email;

        protected global::System.Web.UI.WebControls.TextBox register_username;

        protected global::System.Web.UI.WebControls.TextBox register_password;

        protected global::System.Web.UI.WebControls.TextBox register_confirm_password;

        protected global::System.Web.UI.WebControls.DropDownList register_city;

        protected global::System.Web.UI.WebControls.TextBox register_address;

        protected global::System.Web.UI.WebControls.DropDownList register_gender;

        protected global::System.Web.UI.WebControls.TextBox register_birth_date;

        protected global::System.Web.UI.WebControls.DropDownList register_job;

        protected global::System.Web.UI.WebControls.CheckBox register_terms;

        protected global::System.Web.UI.WebControls.Button register;
    }
}
