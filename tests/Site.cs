/*
 * Runs start.sh under bash with DATABASE set to a new temporary file path, then polls the login
 * page once a second for up to 120 tries before throwing; Dispose kills that process and deletes
 * the file. Browser keeps cookies between requests, so a session made on one page carries to the
 * next. Post resends the __VIEWSTATE and __EVENTVALIDATION values found in the last Html, so Open
 * must run before the first Post.
 */
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;

namespace Tests;

public sealed class Site : IDisposable
{
    /// <summary>
    /// Static, so that tests can open the same SQLite file directly while the site uses it.
    /// </summary>
    public static readonly string Database = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
    readonly Process process;

    public Site()
    {
        var start = new ProcessStartInfo("bash", [Path.Combine(AppContext.BaseDirectory, "../../../../start.sh")]);
        start.Environment["DATABASE"] = Database;
        process = Process.Start(start);
        for (var second = 0; second < 120; second++)
        {
            try
            {
                // Wait wraps a refused connection or a failed status in AggregateException, which
                // counts here as the site not being ready yet.
                new Browser().Open("login.aspx").Wait();
                return;
            }
            catch (AggregateException)
            {
                Thread.Sleep(1000);
            }
        }
        throw new TimeoutException("the site did not start");
    }

    public void Dispose()
    {
        Process.Start("kill", process.Id.ToString()).WaitForExit();
        process.WaitForExit();
        File.Delete(Database);
    }
}

public class Browser
{
    readonly HttpClient client = new(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri("http://127.0.0.1:8080/") };

    public string Url { get; private set; }

    public string Html { get; private set; }

    public async Task Open(string page) => await Take(client.GetAsync(page));

    public async Task Post(params string[] fields)
    {
        var form = new Dictionary<string, string>();
        foreach (var hidden in new[] { "__VIEWSTATE", "__EVENTVALIDATION" })
            form[hidden] = Regex.Match(Html, $"id=\"{hidden}\" value=\"([^\"]*)\"").Groups[1].Value;
        foreach (var field in fields)
            form[field.Split('=')[0]] = field.Split('=')[1];
        await Take(client.PostAsync(Url, new FormUrlEncodedContent(form)));
    }

    async Task Take(Task<HttpResponseMessage> request)
    {
        var response = (await request).EnsureSuccessStatusCode();
        Url = response.RequestMessage.RequestUri.PathAndQuery;
        Html = await response.Content.ReadAsStringAsync();
    }
}
