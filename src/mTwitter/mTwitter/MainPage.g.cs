using System.Windows.Controls;

namespace mTwitter
{
    public partial class MainPage
    {
        internal TextBlock Windows7Twitter;
        internal TextBox txttweet;
        internal Button btnTwitter;
        internal ListBox listBox1;
    }
}
