/*
 * Looks up a user's timeline as XML over HTTP and shows each status in a list. A button click
 * starts an asynchronous download of the typed screen name. The completion handler parses the
 * reply, turns each status element into a Twitter object and binds them to the list box. It then
 * copies the typed name into another text element.
 */
using System;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Microsoft.Phone.Controls;

namespace mTwitter
{
    public partial class MainPage : PhoneApplicationPage
    {
        // Constructor
        public MainPage()
        {            
            InitializeComponent();
            SupportedOrientations = SupportedPageOrientation.Portrait | SupportedPageOrientation.Landscape;
            btnTwitter.Click += new RoutedEventHandler(btnTwitter_Click);
        }

        void btnTwitter_Click(object sender, RoutedEventArgs e)
        {
            WebClient client = new WebClient();
            client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(client_DownloadStringCompleted);
            // EscapeDataString keeps spaces or '&' in the typed name from breaking the query
            // string.
            client.DownloadStringAsync(new Uri("http://api.twitter.com/1/statuses/user_timeline.xml?screen_name=" + Uri.EscapeDataString(txttweet.Text)));
        }

        void client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            // On a failed download, the list and the text element keep their previous contents.
            if (e.Error != null)
                return;
            XElement result = XElement.Parse(e.Result);

            // The query runs lazily as the list enumerates it. A status missing user, text or
            // created_at makes Element return null, so reading .Value throws then.
            listBox1.ItemsSource =
           from tweet in result.Descendants("status")
           select new Twitter()
           {
               Imagem = tweet.Element("user").Element("profile_image_url").Value,
               Mensagem = tweet.Element("text").Value,
               Usuario = tweet.Element("user").Element("screen_name").Value,
               CriadoEm = tweet.Element("created_at").Value
           };
            Windows7Twitter.Text = txttweet.Text;
        }
    }

    /// <summary>
    /// Holds plain strings with no change notification, so edits after binding don't refresh the
    /// list.
    /// </summary>
    public class Twitter 
    {

        private String _Usuario;
        private String _Mensagem;
        private String _Imagem;
        private String _CriadoEm;

        public String Usuario
        {
            get { return _Usuario; }
            set { _Usuario = value; }
        }

        public String Mensagem
        {
            get { return _Mensagem; }
            set { _Mensagem = value; }
        }
        public String Imagem
        {
            get { return _Imagem; }
            set { _Imagem = value; }
        }

        public String CriadoEm
        {
            get { return _CriadoEm; }
            set { _CriadoEm = value; }
        }
    }
}
