/*
 * Signs in admins. It mirrors the user login but accepts only rows with admin = 1, and sends both
 * already-signed-in sessions and successful logins to the dashboard, which checks the admin flag
 * again. The username box supplies the email value.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;

namespace Aspx
{
    public partial class login_admin : System.Web.UI.Page
    {

        SqlConnection connection;
        SqlCommand command;

        string connectionString = ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString;

        protected void Page_Load(object sender, EventArgs e)
        {
            connection = new SqlConnection(connectionString);

            if (Session["user_id"] != null)
            {
                Response.Redirect("dashboard.aspx");
            }

        }

        protected void login_Click(object sender, EventArgs e)
        {            
            string Email = login_username.Text;
            string Password = login_password.Text;

            connection.Open();
            command = new SqlCommand("SELECT id, password FROM users WHERE email = @email AND admin = 1", connection);
            command.Parameters.AddWithValue("@email", Email);

            // The password.FindId helper from the user login does the matching, so admin hashes
            // use the same stored format.
            object returnedUserID = password.FindId(command, Password);
            if (returnedUserID != null)
            {
                int UserID = (int)returnedUserID;
                Session["user_id"] = UserID;
                connection.Close();
                Response.Redirect("dashboard.aspx");
            }
            else
            {
                login_error.InnerText = "البريد الالكتروني او كلمة السر خاطئة";
                login_error.Visible = true;
            }
            // Reached only when no password matched, since the redirect on success ends the
            // request.
            connection.Close();
        }
    }
}
