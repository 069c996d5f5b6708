/*
 * Lets an admin view and set the bill amount of one non-admin user whose id comes from the query
 * string. Page_Load runs on every request, postbacks included, and sets the connection and userId
 * that save_Click relies on. Saving updates the user's bills row, or inserts one when none exists,
 * and then returns to the dashboard.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;

namespace Aspx
{
    public partial class add_bill : System.Web.UI.Page
    {
        SqlConnection connection;
        SqlCommand command;
        string connectionString = ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString;
        int userId;

        protected void Page_Load(object sender, EventArgs e)
        {

            connection = new SqlConnection(connectionString);

            try
            {
                // A missing "id" or non-numeric text makes int.Parse throw, which sends the
                // visitor to the login page; "0" parses but is rejected below.
                userId = int.Parse(Request.QueryString["id"]);
                
            }
            catch(Exception ex)
            {
                Response.Redirect("login.aspx");
            }            

            if(Session["user_id"] == null || userId == 0)
            {
                Response.Redirect("login.aspx");
            }

            connection.Open();
            command = new SqlCommand("SELECT admin FROM users WHERE id = " + Session["user_id"], connection);
            bool isAdmin = (bool) command.ExecuteScalar();
            if (!isAdmin)
            {
                connection.Close();
                Response.Redirect("bill.aspx");
            }

            // Filling the fields only on first load keeps a postback from overwriting the amount
            // the admin typed before save_Click reads it.
            if (!IsPostBack)
            {
                command = new SqlCommand("SELECT concat(u.first_name, ' ', u.last_name) fullname, o.amount FROM users u left JOIN bills o ON(u.id = o.user_id) WHERE u.admin = 0 AND u.id = " + userId, connection);
                SqlDataReader dr = command.ExecuteReader();
                while (dr.Read())
                {
                    string Fullname = dr["fullname"].ToString();
                    // With no bills row the left join yields NULL, and DBNull converts to an empty
                    // string, so the box is left blank.
                    string Amount = dr["amount"].ToString();
                    fullname_heading.InnerText = Fullname;
                    amount_text.Text = Amount;
                }
            }
            connection.Close();

        }

        protected void save_Click(object sender, EventArgs e)
        {
            connection.Open();

            command = new SqlCommand("UPDATE bills SET amount = @amount WHERE user_id = " + userId, connection);
            command.Parameters.AddWithValue("@amount", amount_text.Text);
            // Zero rows updated means no bills row exists; the insert takes the id from users only
            // for a non-admin, so an admin or unknown id inserts nothing.
            if (command.ExecuteNonQuery() == 0)
            {
                command = new SqlCommand("INSERT INTO bills (user_id, amount) SELECT id, @amount FROM users WHERE admin = 0 AND id = @user_id", connection);
                command.Parameters.AddWithValue("@amount", amount_text.Text);
                command.Parameters.AddWithValue("@user_id", userId);
                command.ExecuteNonQuery();
            }

            connection.Close();
            Response.Redirect("dashboard.aspx");
        }

        protected void logout_Click(object sender, EventArgs e)
        {
            Session["user_id"] = null;
            Response.Redirect("login.aspx");
        }
    }
}
