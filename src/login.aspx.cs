/*
 * Handles sign-in and registration for non-admin users and stores the signed-in id in
 * Session["user_id"], which the other pages check. Login fetches the non-admin rows with the given
 * email and lets password.FindId pick the one whose stored hash matches. Registration validates
 * the form, inserts the user with a salted hash, adds a bills row at 0 and signs the user in.
 * Stored hashes have the form "base64 salt:base64 PBKDF2 output".
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Security.Cryptography;

namespace Aspx
{
    public partial class login : System.Web.UI.Page
    {

        SqlConnection connection;
        SqlCommand command;

        string connectionString = ConfigurationManager.ConnectionStrings["connectionString"].ConnectionString;

        /// <summary>
        /// A new page object is built for each request, so the connection is created here before
        /// any click handler uses it.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            connection = new SqlConnection(connectionString);

            if (Session["user_id"] != null)
            {
                Response.Redirect("bill.aspx");
            }

        }

        protected void login_button_Click(object sender, EventArgs e)
        {
            string Email = login_email.Text;
            string Password = login_password.Text;

            connection.Open();
            command = new SqlCommand("SELECT id, password FROM users WHERE email = @email AND admin = 0", connection);
            command.Parameters.AddWithValue("@email", Email);
            
            // FindId reads rows on this open connection and returns null when no hash matches,
            // including when the email is unknown.
            object returnedUserID = password.FindId(command, Password);
            if(returnedUserID != null)
            {
                int UserID = (int) returnedUserID;
                Session["user_id"] = UserID;
                connection.Close();
                Response.Redirect("bill.aspx");
            }
            else
            {
                login_error.InnerText = "البريد الالكتروني او كلمة السر خاطئة";
                login_error.Visible = true;
            }

            // Reached only on failure, because the redirect above ends the request.
            connection.Close();
        }

        protected void register_Click(object sender, EventArgs e)
        {

            string FirstName = register_firstname.Text;
            string LastName = register_lastname.Text;
            string Email = register_email.Text;
            string Username = register_username.Text;
            string Phone = register_phone.Text;
            string City = register_city.SelectedValue;
            string NickName = register_nickname.Text;
            string Password = register_password.Text;
            string ConfirmPassword = register_confirm_password.Text;
            string Address = register_address.Text;
            string Gender = register_gender.Text;
            string BirthDate = register_birth_date.Text;
            string Job = register_job.Text;
            bool Terms = register_terms.Checked;
            // Each failed check appends its message so the user sees every problem at once; the
            // <br/> separators are why InnerHtml is used below.
            string Errors = "";


            if (string.IsNullOrEmpty(FirstName.Trim()))
                Errors += "الاسم الأول اجباري<br/>";

            if (string.IsNullOrEmpty(LastName.Trim()))
                Errors += "الاسم العائلة اجباري<br/>";

            if (string.IsNullOrEmpty(Email.Trim()))
                Errors += "البريد الألكتروني اجباري<br/>";

            // Emptiness is tested on trimmed text, so an all-spaces password fails, while the
            // match check below compares the untrimmed values.
            if (string.IsNullOrEmpty(Password.Trim()))
                Errors += "كلمة السر اجباري<br/>";

            if (string.IsNullOrEmpty(ConfirmPassword.Trim()))
                Errors += "تأكيد كلمة السر اجباري<br/>";
            else
            {
                if (ConfirmPassword != Password)
                    Errors += "تأكيد كلمة السر لا تطابق كلمة السر<br/>";
            }

            if (string.IsNullOrEmpty(Address.Trim()))
                Errors += "العنوان اجباري<br/>";

            if (string.IsNullOrEmpty(Phone.Trim()))
                Errors += "رقم الموبايل اجباري<br/>";

            if (string.IsNullOrEmpty(Username.Trim()))
                Errors += "اسم المستخدم اجباري<br/>";

            if (!Terms)
                Errors += "يجب عليك الموافقة على الشروط والأحكام<br/>";

            if (!string.IsNullOrEmpty(Errors))
            {
                register_error.InnerHtml = Errors;
                register_error.Visible = true;
                return;
            }
            
            // OUTPUT Inserted.ID returns the new row's id as a one-row result, which ExecuteScalar
            // reads.
            string query = "INSERT INTO users (first_name, last_name, phone, email, username, password, city, address, gender, birth_date, job, nick_name) OUTPUT Inserted.ID VALUES(@first_name, @last_name, @phone, @email, @username, @password, @city, @address, @gender, @birth_date, @job, @nick_name)";
            
            int newUserId;
            connection.Open();
            try
            {
                command = new SqlCommand(query, connection);
                command.Parameters.AddWithValue("@first_name", FirstName);
                command.Parameters.AddWithValue("@last_name", LastName);
                command.Parameters.AddWithValue("@phone", Phone);
                command.Parameters.AddWithValue("@email", Email);
                command.Parameters.AddWithValue("@username", Username);
                command.Parameters.AddWithValue("@password", password.Hash(Password));
                command.Parameters.AddWithValue("@city", City ?? "");
                command.Parameters.AddWithValue("@address", Address);
                command.Parameters.AddWithValue("@gender", Gender);
                command.Parameters.AddWithValue("@birth_date", BirthDate);
                command.Parameters.AddWithValue("@job", Job);
                command.Parameters.AddWithValue("@nick_name", NickName);
            
                newUserId = (int) command.ExecuteScalar();

                // Each new user gets a bills row at 0, so bill.aspx's inner join finds them and
                // add_bill's update path applies.
                query = "INSERT INTO bills (user_id, amount) VALUES (" + newUserId + ", 0)";
                command = new SqlCommand(query, connection);
                command.ExecuteNonQuery();
            }
            finally
            {
                // If either insert throws, the connection is still closed and the exception
                // propagates, so no session is set.
                connection.Close();
            }

            Session["user_id"] = newUserId;
            Response.Redirect("bill.aspx");

        }
    }

    public class password
    {
        /// <summary>
        /// A fresh 16-byte salt from a cryptographic generator makes equal passwords produce
        /// different strings: 24 characters of salt, a colon, then 44 characters of hash.
        /// </summary>
        public static string Hash(string text)
        {
            byte[] salt = new byte[16];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
                random.GetBytes(salt);
            return Convert.ToBase64String(salt) + ":" + Derive(text, salt);
        }

        /// <summary>
        /// Every row with the email is tested; if several verify, the id of the last one is
        /// returned.
        /// </summary>
        public static object FindId(SqlCommand command, string text)
        {
            object id = null;
            SqlDataReader dr = command.ExecuteReader();
            while (dr.Read())
            {
                if (Verify(text, dr["password"].ToString()))
                    id = dr["id"];
            }
            return id;
        }

        static bool Verify(string text, string stored)
        {
            string[] parts = stored.Split(':');
            // Base64 has no colon, so a well-formed value splits into exactly two parts; anything
            // else is rejected here.
            if (parts.Length != 2)
                return false;

            return Derive(text, Convert.FromBase64String(parts[0])) == parts[1];
        }

        static string Derive(string text, byte[] salt)
        {
            // PBKDF2 with HMAC-SHA256 and 100000 iterations yields 32 bytes, which encode to 44
            // Base64 characters; Hash and Verify share these settings, which lets stored values
            // match.
            using (Rfc2898DeriveBytes hash = new Rfc2898DeriveBytes(text, salt, 100000, HashAlgorithmName.SHA256))
                return Convert.ToBase64String(hash.GetBytes(32));
        }
    }
}
