// Stand-in of the feed site (/rss, /rss?gender=girls|guys) and of the timeline server
// (/statuses/user_timeline/<user>.rss): RSS 2.0 built from feeds.xml beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

public static class FeedServer
{
    public static void Main(string[] args) => Build(args).Run();

    // Listens on 127.0.0.1:5080 unless --urls says otherwise.
    public static WebApplication Build(string[] args)
    {
        var app = WebApplication.Create(new[] { "--urls", "http://127.0.0.1:5080", "--Logging:LogLevel:Default", "Warning" }.Concat(args).ToArray());
        var data = XElement.Load(Path.Combine(AppContext.BaseDirectory, "feeds.xml"));
        app.MapGet("/rss", (string gender) =>
            Rss("lookbook.nu", "http://lookbook.nu", data.Elements("look").Where(look => gender == null || look.Attribute("gender").Value == gender)));
        app.MapGet("/statuses/user_timeline/{user}.rss", (string user) =>
            data.Elements("timeline").FirstOrDefault(t => t.Attribute("user").Value == user) is XElement timeline
                ? Rss(user, "http://twitter.com/" + user, timeline.Elements()) : Results.NotFound());
        return app;
    }

    // Each entry's attributes but gender become its item's elements.
    static IResult Rss(string title, string link, IEnumerable<XElement> entries) => Results.Text(
        new XElement("rss", new XAttribute("version", "2.0"), new XElement("channel",
            new XElement("title", title), new XElement("link", link), new XElement("description", title),
            entries.Select(e => new XElement("item", e.Attributes().Where(a => a.Name != "gender").Select(a => new XElement(a.Name, a.Value))))))
        .ToString(), "application/rss+xml");
}
