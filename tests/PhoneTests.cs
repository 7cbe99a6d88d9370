/*
 * Checks the lookbookdotnu app end to end. Each test gets a freshly launched Phone writing into
 * its own StringWriter, while one FeedServer per test class serves feeds.xml. Expected rows are
 * rebuilt from the same feeds.xml and compared, section by section, with the text that
 * Phone.Screen renders. Taps and Back are checked through the lines the stubs print: "browser: "
 * for opened links and "message: " for MessageBox text. WebRequest.DefaultWebProxy is static, so
 * each test's constructor points it back at the fixture after a test has pointed it at a dead port
 * or another server.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Controls;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.Phone;
using Microsoft.Phone.Controls;
using Xunit;

public class FeedServerFixture : IDisposable
{
    /// <summary>
    /// Port 0 lets the system pick a free port, and the tests read the bound address from
    /// Server.Urls once StartAsync has completed.
    /// </summary>
    public readonly WebApplication Server = FeedServer.Build(new[] { "--urls", "http://127.0.0.1:0" });
    /// <summary>
    /// The same feeds.xml the server loads, so expected rows follow the served data.
    /// </summary>
    public readonly XElement Data = XElement.Load(Path.Combine(AppContext.BaseDirectory, "feeds.xml"));

    public FeedServerFixture() { Server.StartAsync().Wait(); }

    public void Dispose() => Server.StopAsync().Wait();
}

// The app runs on a Phone whose downloads go through the FeedServer as their proxy.
public class PhoneTests : IClassFixture<FeedServerFixture>
{
    readonly XElement data;
    readonly StringWriter output = new StringWriter();
    readonly Phone phone;

    public PhoneTests(FeedServerFixture fixture)
    {
        data = fixture.Data;
        // This is set before Launch because Launch already runs the app's first downloads until
        // none is outstanding.
        WebRequest.DefaultWebProxy = new WebProxy(fixture.Server.Urls.Single());
        phone = new Phone(output);
        phone.Launch(() => new lookbookdotnu.App());
    }

    /// <summary>
    /// Every printed line with the given prefix, e.g. Printed("browser") holds one line for each
    /// link opened so far.
    /// </summary>
    string[] Printed(string kind) => output.ToString().Split('\n').Where(l => l.StartsWith(kind + ": ")).ToArray();

    // The screen's lines from "[header]" to the next header.
    string[] Section(string header) =>
        phone.Screen().Split('\n').SkipWhile(l => l != "[" + header + "]").Skip(1).TakeWhile(l => !l.StartsWith("[")).Where(l => l != "").ToArray();

    /// <summary>
    /// The rows a look list should show: image source, title and pubDate joined by " | " with the
    /// two-space indent Screen writes; null selects every look, as the /rss feed does without a
    /// gender.
    /// </summary>
    string[] Looks(string gender) => data.Elements("look").Where(l => gender == null || l.Attribute("gender").Value == gender)
        .Select(l => $"  {l.Attribute("imageSrc").Value} | {l.Attribute("title").Value} | {l.Attribute("pubDate").Value}").ToArray();

    [Fact]
    public void LaunchShowsThePivotPage()
    {
        var app = (lookbookdotnu.App)phone.App;
        Assert.Same(app.RootFrame, app.RootVisual);
        Assert.IsType<lookbookdotnu.PivotPage1>(app.RootFrame.Content);
        var lines = phone.Screen().Split('\n');
        // lines[0] is the first Pivot's Title, and the headers follow in XAML order.
        Assert.Equal("lookbook.nu", lines[0]);
        Assert.Equal(new[] { "[main]", "[girls]", "[guys]", "[twitter]", "[about]" }, lines.Where(l => l.StartsWith("[")));
    }

    [Fact]
    public void EachListShowsItsFeed()
    {
        Assert.Equal(Looks(null), Section("main"));
        Assert.Equal(Looks("girls"), Section("girls"));
        Assert.Equal(Looks("guys"), Section("guys"));
        // Makes sure feeds.xml gives the two genders distinct rows, so a list showing the other
        // gender's feed would fail the two checks above.
        Assert.Empty(Looks("girls").Intersect(Looks("guys")));
        // Timeline rows have no image, so only title and pubDate appear, taken from the first
        // timeline in feeds.xml.
        Assert.Equal(data.Element("timeline").Elements().Select(t => $"  {t.Attribute("title").Value} | {t.Attribute("pubDate").Value}"), Section("twitter"));
        Assert.Empty(Printed("message"));
    }

    [Fact]
    public void FailedDownloadShowsTheErrorAndKeepsTheLists()
    {
        var before = phone.Screen();
        // The tap leaves the app in the browser, so the next Back reactivates it and reloads the
        // page, whose downloads then go to the dead proxy.
        phone.Tap("Mainfeedlst", 0);
        // Binding port 0 and stopping at once gives a loopback port with nothing listening, so
        // connections to it are refused.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var deadPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + deadPort);
        phone.Back();
        Assert.Equal(4, Printed("message").Length);
        Assert.All(Printed("message"), m => Assert.Contains("Connection refused", m));
        Assert.Equal(before, phone.Screen());
        // The lists kept their rows, and the tapped one opens again.
        phone.Tap("Mainfeedlst", 0);
        // A second browser line from the same row shows the selection was cleared even though the
        // lists kept their rows, because Select raises nothing for the item already selected.
        Assert.Equal(2, Printed("browser").Length);
        // A body that is not XML, such as a sign-in page, shows its parse error too.
        var signIn = WebApplication.Create(new[] { "--urls", "http://127.0.0.1:0" });
        // Every path answers with this HTML, which the app cannot parse as RSS.
        signIn.MapFallback(() => "<html><body>Sign in<br></body></html>");
        signIn.StartAsync().Wait();
        WebRequest.DefaultWebProxy = new WebProxy(signIn.Urls.Single());
        phone.Back();
        // Stopping after Back is enough, since Back returns only when no download is outstanding.
        signIn.StopAsync().Wait();
        // The earlier four messages plus four parse errors; Running still true shows the app
        // handled them, as an unhandled exception would end it.
        Assert.Equal(8, Printed("message").Length);
        Assert.True(phone.Running);
        Assert.Equal(before, phone.Screen());
    }

    [Fact]
    public void TapOpensTheRowsLink()
    {
        string Link(XElement entry) => entry.Attribute("link").Value;
        var looks = data.Elements("look").ToList();
        // Each tuple holds a list name, a row index and the link that row should open, chosen from
        // feeds.xml with the same order and filter as that list.
        var taps = new[]
        {
            ("Mainfeedlst", 1, Link(looks[1])),
            ("Girlslst", 1, Link(looks.Where(l => l.Attribute("gender").Value == "girls").ElementAt(1))),
            ("Guyslst", 0, Link(looks.First(l => l.Attribute("gender").Value == "guys"))),
            ("twtlst", 1, Link(data.Element("timeline").Elements().ElementAt(1))),
        };
        foreach (var (list, index, link) in taps)
        {
            phone.Tap(list, index);
            Assert.Equal("browser: " + link, Printed("browser").Last());
            // Returns from the browser so the next tap starts on the page.
            phone.Back();
        }
        Assert.Equal(4, Printed("browser").Length);
    }

    [Fact]
    public void BackFromTheBrowserReloadsAndBackOnThePageCloses()
    {
        var page = (PhoneApplicationPage)((lookbookdotnu.App)phone.App).RootFrame.Content;
        var list = (ListBox)page.FindName("Girlslst");
        phone.Tap("Girlslst", 1);
        // Kept to show that the reload binds a new source rather than reusing this one.
        var rows = list.ItemsSource;
        phone.Back();
        Assert.NotSame(rows, list.ItemsSource);
        Assert.Null(list.SelectedValue);
        Assert.Single(Printed("browser"));
        // The selection is clear, so the same row opens again.
        phone.Tap("Girlslst", 1);
        Assert.Equal(2, Printed("browser").Length);
        phone.Back();
        Assert.True(phone.Running);
        // This Back starts on the page rather than in the browser, so it raises Closing and ends
        // the app.
        phone.Back();
        Assert.False(phone.Running);
    }
}
