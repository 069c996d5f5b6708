/*
 * Drives the site end to end through Browser against one shared Site fixture, so the accounts made
 * by every test end up in the same database, and each test keeps apart by using its own phone
 * numbers. Customers register through the form on login.aspx and admins log in on
 * login_admin.aspx. Query reads or changes the SQLite file directly, either to check what the
 * pages stored or to set up a case that the pages cannot make.
 */
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Tests;

public class SiteTests : IClassFixture<Site>
{
    /// <summary>
    /// The text both login forms show when they refuse; wrong passwords, wrong-side logins and
    /// accounts that were never stored all expect it.
    /// </summary>
    const string WrongLogin = "البريد الالكتروني او كلمة السر خاطئة";

    /// <summary>
    /// Fills every field from the phone number, so it also serves as the username and the email
    /// prefix. When terms is false, the checkbox is sent empty. The returned Browser keeps whatever
    /// session the site gives after registering.
    /// </summary>
    static async Task<Browser> Register(string name, string phone, bool terms = true)
    {
        var browser = new Browser();
        await browser.Open("login.aspx");
        await browser.Post("register_firstname=" + name, "register_lastname=" + name, "register_phone=" + phone, "register_email=" + phone + "@example.com",
            "register_username=" + phone, "register_password=secret", "register_confirm_password=secret", "register_address=دمشق", "register_terms=" + (terms ? "on" : ""), "register=");
        return browser;
    }

    /// <summary>
    /// login.aspx and login_admin.aspx use different field names, so any other page is posted with
    /// the admin form's fields, and the email argument goes into login_username there.
    /// </summary>
    static async Task<Browser> Login(string page, string email, string password)
    {
        var browser = new Browser();
        await browser.Open(page);
        if (page == "login.aspx")
            await browser.Post("login_email=" + email, "login_password=" + password, "login_button=");
        else
            await browser.Post("login_username=" + email, "login_password=" + password, "login=");
        return browser;
    }

    /// <summary>
    /// Returns the first column of the first row as text, or null when no row comes back.
    /// </summary>
    static string Query(string sql)
    {
        using var database = new SqliteConnection("Data Source=" + Site.Database);
        database.Open();
        return new SqliteCommand(sql, database).ExecuteScalar()?.ToString();
    }

    static async Task LookUp(Browser browser, string phone, string expected)
    {
        // Posts to the browser's current page, so the browser must already be on the bill page.
        await browser.Post("phone=" + phone, "getAmount=");
        Assert.Contains(expected, browser.Html);
    }

    [Fact]
    public async Task Visitor_without_session_lands_on_login_with_both_forms()
    {
        var browser = new Browser();
        await browser.Open("bill.aspx");
        Assert.Equal("/login.aspx", browser.Url);
        Assert.Contains("login_button", browser.Html);
        Assert.Contains("register_firstname", browser.Html);
    }

    [Fact]
    public async Task Register_opens_the_bill_with_amount_zero()
    {
        var browser = await Register("Rami", "0911000001");
        Assert.Equal("/bill.aspx", browser.Url);
        await LookUp(browser, "0911000001", ">0 ل.س <");
    }

    [Fact]
    public async Task Register_lists_every_error_and_stores_nothing()
    {
        var browser = new Browser();
        await browser.Open("login.aspx");
        // Posting only the button sends no fields at all, so every required-field message must
        // appear at once, in this order.
        await browser.Post("register=");
        Assert.Contains("الاسم الأول اجباري<br/>الاسم العائلة اجباري<br/>البريد الألكتروني اجباري<br/>كلمة السر اجباري<br/>تأكيد كلمة السر اجباري<br/>"
            + "العنوان اجباري<br/>رقم الموبايل اجباري<br/>اسم المستخدم اجباري<br/>يجب عليك الموافقة على الشروط والأحكام<br/></p>", browser.Html);
        await browser.Post("register_password=a", "register_confirm_password=b", "register=");
        Assert.Contains("تأكيد كلمة السر لا تطابق كلمة السر", browser.Html);

        // The refused registration leaves the browser on login.aspx, and the later failed login
        // shows that no account was stored.
        browser = await Register("Sami", "0911000002", terms: false);
        Assert.Equal("/login.aspx", browser.Url);
        Assert.Contains(">يجب عليك الموافقة على الشروط والأحكام<br/></p>", browser.Html);
        Assert.Contains(WrongLogin, (await Login("login.aspx", "0911000002@example.com", "secret")).Html);
    }

    [Fact]
    public async Task Customer_logs_in_to_the_bill()
    {
        await Register("Hadi", "0911000003");
        Assert.Equal("/bill.aspx", (await Login("login.aspx", "0911000003@example.com", "secret")).Url);
        // The stored password must not contain the plain text that was typed.
        Assert.DoesNotContain("secret", Query("SELECT password FROM users WHERE phone = '0911000003'"));
    }

    [Fact]
    public async Task Login_refuses_a_wrong_password_and_the_other_side()
    {
        await Register("Lina", "0911000004");
        Assert.Contains(WrongLogin, (await Login("login.aspx", "0911000004@example.com", "wrong")).Html);
        // The admin account cannot sign in through the customer form.
        Assert.Contains(WrongLogin, (await Login("login.aspx", "admin@example.com", "admin")).Html);
        // A customer cannot sign in through the admin form.
        Assert.Contains(WrongLogin, (await Login("login_admin.aspx", "0911000004@example.com", "secret")).Html);
    }

    [Fact]
    public async Task Lookup_refuses_another_customers_phone()
    {
        await Register("Nour", "0911000005");
        var browser = await Register("Omar", "0911000006");
        await LookUp(browser, "0911000005", "رقم الهاتف خاطئ");
        // No amount at all is shown for another customer's phone.
        Assert.DoesNotContain("ل.س", browser.Html);
    }

    [Fact]
    public async Task Admin_login_opens_the_dashboard_of_every_customer()
    {
        await Register("Fadi", "0911000007");
        await Register("Reem", "0911000008");
        var admin = await Login("login_admin.aspx", "admin@example.com", "admin");
        Assert.Equal("/dashboard.aspx", admin.Url);
        Assert.Matches("<td>Fadi Fadi</td><td>0</td><td><a href=\"add_bill.aspx\\?id=\\d+\">", admin.Html);
        Assert.Matches("<td>Reem Reem</td><td>0</td><td><a href=\"add_bill.aspx\\?id=\\d+\">", admin.Html);
        Assert.DoesNotContain("<td>admin admin</td>", admin.Html);
    }

    [Fact]
    public async Task Admin_sets_a_bill_that_the_dashboard_and_the_customer_then_show()
    {
        var customer = await Register("Maya", "0911000009");
        var admin = await Login("login_admin.aspx", "admin@example.com", "admin");
        // Follows the add_bill link in Maya's dashboard row.
        await admin.Open(Regex.Match(admin.Html, "<td>Maya Maya</td><td>0</td><td><a href=\"(.*?)\"").Groups[1].Value);
        Assert.Contains("<h1 id=\"fullname_heading\">Maya Maya</h1>", admin.Html);
        Assert.Contains("value=\"0\" name=\"amount_text\"", admin.Html);
        await admin.Post("amount_text=1500", "save=");
        Assert.Equal("/dashboard.aspx", admin.Url);
        Assert.Contains("<td>Maya Maya</td><td>1500</td>", admin.Html);
        await LookUp(customer, "0911000009", ">1500 ل.س <");

        customer = await Register("Yara", "0911000012");
        // With her bills row deleted, the dashboard still shows 0 for this customer, but add_bill
        // must show the amount box with no value. Saving must then show 700 on both the admin and
        // customer sides.
        Query("DELETE FROM bills WHERE user_id = (SELECT id FROM users WHERE phone = '0911000012')");
        await admin.Open("dashboard.aspx");
        await admin.Open(Regex.Match(admin.Html, "<td>Yara Yara</td><td>0</td><td><a href=\"(.*?)\"").Groups[1].Value);
        Assert.Contains("<h1 id=\"fullname_heading\">Yara Yara</h1>", admin.Html);
        Assert.DoesNotContain("value=", Regex.Match(admin.Html, "<input[^>]*amount_text[^>]*>").Value);
        await admin.Post("amount_text=700", "save=");
        Assert.Contains("<td>Yara Yara</td><td>700</td>", admin.Html);
        await LookUp(customer, "0911000012", ">700 ل.س <");
    }

    [Fact]
    public async Task Admin_pages_refuse_customers_and_bad_ids()
    {
        var customer = await Register("Ziad", "0911000010");
        await customer.Open("dashboard.aspx");
        Assert.Equal("/bill.aspx", customer.Url);
        var admin = await Login("login_admin.aspx", "admin@example.com", "admin");
        await admin.Open("add_bill.aspx?id=abc");
        // A non-numeric id sends even the admin away to bill.aspx.
        Assert.Equal("/bill.aspx", admin.Url);
    }

    [Fact]
    public async Task Logout_on_every_page_ends_the_session()
    {
        var customer = await Register("Dana", "0911000011");
        var admin = await Login("login_admin.aspx", "admin@example.com", "admin");
        // Takes the first add_bill link on the dashboard, whichever customer it belongs to.
        var bill = Regex.Match(admin.Html, "add_bill.aspx\\?id=\\d+").Value;
        foreach (var (browser, page) in new[] { (customer, "bill.aspx"), (admin, bill), (admin, "dashboard.aspx") })
        {
            await browser.Open(page);
            await browser.Post("logout=");
            Assert.Equal("/login.aspx", browser.Url);
            // Reopening a protected page after logout must redirect to login, which shows that the
            // session really ended.
            await browser.Open("bill.aspx");
            Assert.Equal("/login.aspx", browser.Url);
        }
    }
}
