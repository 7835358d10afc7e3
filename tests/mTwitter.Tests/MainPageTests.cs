/*
 * xUnit tests drive MainPage through the Phone simulator: each test builds a Phone, feeds it
 * touches (a control name taps a button, name=text fills a text box) and compares the printed
 * screen text. The static constructor starts the fake Twitter API on port 8012 once and routes
 * every web request through it as a proxy.
 */
using System;
using System.IO;
using System.Net;
using Microsoft.Phone.Controls;
using Xunit;

public class MainPageTests
{
    const string Start = "mTwitter\nTwitter\n\nBuscar\n";

    static MainPageTests()
    {
        TwitterApi.Start(8012);
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:8012");
    }

    [Fact]
    public void StartShowsThePage() => Assert.Equal(Start, new Phone().Screen());

    [Fact]
    public void SearchListsTheStatusesOfTheNameTyped()
    {
        var phone = new Phone();
        phone.Touch("btnTwitter");
        Assert.Equal(Start, phone.Screen());
        phone.Touch("txttweet=JoaoSilva");
        phone.Touch("btnTwitter");
        Assert.Equal("mTwitter\nJoaoSilva\nJoaoSilva\nBuscar\nhttp://a1.twimg.com/joao.png\njoaosilva\nTestando o mTwitter\nTue Nov 23 14:02:11 +0000 2010\n"
            + "http://a1.twimg.com/joao.png\njoaosilva\nPrimeiro tweet\nSun Nov 21 18:45:00 +0000 2010\n", phone.Screen());
    }

    [Fact]
    public void UnhandledExceptionIsShownInAMessageBox()
    {
        var phone = new Phone();
        var console = new StringWriter();
        Console.SetOut(console);
        // The posted action throws inside the next Touch; the application's handler must show it
        // through MessageBox, which the stub writes to the console.
        phone.Post(_ => throw new InvalidOperationException("falhou"), null);
        phone.Touch("txttweet=abc");
        Assert.StartsWith("[Error] falhou", console.ToString());
        Assert.Contains("abc", phone.Screen());
    }
}
