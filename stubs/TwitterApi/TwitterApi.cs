// Stand-in for Twitter's REST API v1, shut down: answers user_timeline.xml from timeline.xml.
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Xml.Linq;

public static class TwitterApi
{
    static readonly XElement Timeline = XElement.Load(AppContext.BaseDirectory + "timeline.xml");

    public static void Main(string[] args) => Start(int.Parse(args[0])).Wait();

    public static Task Start(int port)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://+:" + port + "/");
        listener.Start();
        return Task.Run(() =>
        {
            while (true)
                Answer(listener.GetContext());
        });
    }

    static void Answer(HttpListenerContext context)
    {
        var name = context.Request.QueryString["screen_name"];
        var statuses = Timeline.Elements("status")
            .Where(s => s.Element("user").Element("screen_name").Value.ToLower() == name?.ToLower()).ToList();
        var response = context.Response;
        // Only this path is served, from a fixed file, and every query parameter but screen_name,
        // such as count, is ignored, unlike the real API.
        if (context.Request.Url.AbsolutePath == "/1/statuses/user_timeline.xml" && statuses.Count > 0)
            new XElement("statuses", statuses).Save(response.OutputStream);
        else
            response.StatusCode = 404;
        response.Close();
    }
}
