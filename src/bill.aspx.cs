/*
 * Shows a signed-in user their bill amount after they enter the phone number stored on their
 * account. The query is limited to the session's user, so a wrong number returns no row and the
 * error message is shown instead of an amount.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;

namespace Aspx
{
    public partial class bill : System.Web.UI.Page
    {

        SqlConnection connection;
        SqlCommand command;

        string connectionString = ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString;

        protected void Page_Load(object sender, EventArgs e)
        {
            connection = new SqlConnection(connectionString);

            if (Session["user_id"] == null)
            {
                Response.Redirect("login.aspx");
            }

        }

        protected void logout_Click(object sender, EventArgs e)
        {
            Session["user_id"] = null;
            Response.Redirect("login.aspx");
        }

        protected void getAmount_Click(object sender, EventArgs e)
        {
            connection.Open();
            command = new SqlCommand("SELECT b.amount FROM users u JOIN bills b ON(u.id = b.user_id) WHERE u.admin = 0 AND u.id = " + Session["user_id"] + " AND u.phone = @phone", connection);
            command.Parameters.AddWithValue("@phone", phone.Text);

            // ExecuteScalar gives null when no row matches, either because the phone differs or
            // because, under the inner join, the user has no bills row.
            object returnedAmount = command.ExecuteScalar();
            
            if (returnedAmount != null)
            {
                amount_error.Visible = false;
                string amount = returnedAmount.ToString();
                amount_text.InnerText = amount + " ل.س ";
            }
            else
            {
                amount_error.InnerText = "رقم الهاتف خاطئ";
                amount_error.Visible = true;
            }

            connection.Close();

        }
    }
}
