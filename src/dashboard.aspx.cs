/*
 * Lists every non-admin user with their bill amount for an admin. Page_Load checks the session,
 * reads the admin flag of the session's user and sends non-admins to bill.aspx. For admins it
 * gathers the rows into user objects and binds them to the repeater.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Aspx
{
    public partial class dashboard : System.Web.UI.Page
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

            connection.Open();
            command = new SqlCommand("SELECT admin FROM users WHERE id = " + Session["user_id"], connection);
            bool isAdmin = (bool)command.ExecuteScalar();
            if (!isAdmin)
            {
                connection.Close();
                Response.Redirect("bill.aspx");
            }

            List<user> users = new List<user>();

            // The left join keeps users who have no bills row in the list.
            command = new SqlCommand("SELECT u.id, concat(u.first_name, ' ', u.last_name) fullname, b.amount FROM users u left JOIN bills b ON(u.id = b.user_id) WHERE u.admin = 0", connection);
            SqlDataReader dr = command.ExecuteReader();
            while (dr.Read())
            {
                int id = int.Parse(dr["id"].ToString());
                string fullName = dr["fullname"].ToString();
                // A NULL amount from the left join becomes 0; otherwise the column's text is
                // parsed as an int.
                int amount = dr["amount"] == DBNull.Value ? 0 : int.Parse(dr["amount"].ToString());
                users.Add(new user(id, amount, fullName));
            }
            // Closing before binding is possible because every row has already been copied into
            // the users list.
            connection.Close();

            users_repeater.DataSource = users;
            users_repeater.DataBind();

           
        }

        protected void logout_Click(object sender, EventArgs e)
        {
            Session["user_id"] = null;
            Response.Redirect("login.aspx");
        }
    }

    /// <summary>
    /// Read-only holder for one dashboard row; data binding reads its public properties, since it
    /// cannot reach the private fields.
    /// </summary>
    public class user
    {
        private int id;
        private int amount;
        private string fullname;

        public int _id
        {
            get { return id; }
        }

        public int _amount
        {
            get { return amount; }
        }

        public string _fullname
        {
            get { return fullname; }
        }
        

        public user(int id, int amount, string fullname)
        {
            this.id = id;
            this.amount = amount;
            this.fullname = fullname;
        }

    }
}
