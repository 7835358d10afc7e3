// Stand-in for the Windows Phone 7 Silverlight runtime and the phone itself.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace System.Windows.Ink { }
namespace System.Windows.Media.Animation { }

namespace System.Windows
{
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs { }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public enum MessageBoxButton { OK }

    public static class MessageBox
    {
        /// <summary>
        /// Writes the caption and text to the console and returns nothing, unlike Silverlight,
        /// which shows a modal dialog and returns a MessageBoxResult.
        /// </summary>
        public static void Show(string text, string caption, MessageBoxButton button) => Console.WriteLine("[" + caption + "] " + text);
    }

    public class FrameworkElement
    {
        internal XElement Xaml;

        /// <summary>
        /// A name that matches no element throws InvalidOperationException here, unlike
        /// Silverlight, which returns null.
        /// </summary>
        public object FindName(string name) => Xaml.Descendants().First(e => (string)e.Attribute(Application.X + "Name") == name).Annotation<FrameworkElement>();

        protected void InitializeComponent() => Application.LoadComponent(this);
    }

    public class Application
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public FrameworkElement RootVisual { get; set; }

        internal static XElement Open(string name) => XElement.Load(AppContext.BaseDirectory + name.TrimStart('/'));

        internal static void LoadComponent(object component)
        {
            var root = Open(component.GetType().Name + ".xaml");
            (component as FrameworkElement)?.Xaml = root;
            foreach (var element in root.Descendants())
            {
                var space = element.Name.NamespaceName.Split(':', ';');
                var type = Type.GetType((space[0] == "clr-namespace" ? space[1] : "System.Windows.Controls") + "." + element.Name.LocalName);
                if (type == null)
                    continue;
                var control = (FrameworkElement)Activator.CreateInstance(type);
                element.AddAnnotation(control);
                foreach (var attribute in element.Attributes())
                    if (type.GetProperty(attribute.Name.LocalName) is { } property)
                        property.SetValue(control, property.PropertyType == typeof(Uri) ? new Uri(attribute.Value, UriKind.Relative) : attribute.Value);
                component.GetType().GetField((string)element.Attribute(X + "Name") ?? "", BindingFlags.Instance | BindingFlags.NonPublic)?.SetValue(component, control);
                if (element.Parent.Name.LocalName == "Application.RootVisual")
                    ((Application)component).RootVisual = control;
            }
        }

        protected void InitializeComponent() => LoadComponent(this);

        internal bool Raise(Exception exception)
        {
            var args = new ApplicationUnhandledExceptionEventArgs { ExceptionObject = exception };
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }
    }
}

namespace System.Windows.Controls
{
    public class TextBlock : FrameworkElement { public string Text { get; set; } }

    public class TextBox : FrameworkElement { public string Text { get; set; } = ""; }

    public class Button : FrameworkElement
    {
        public object Content { get; set; }
        public event RoutedEventHandler Click;

        internal void Tap() => Click?.Invoke(this, new RoutedEventArgs());
    }

    public class ListBox : FrameworkElement { public IEnumerable ItemsSource { get; set; } }
}

namespace Microsoft.Phone.Controls
{
    public enum SupportedPageOrientation { Portrait = 1, Landscape = 2 }

    public class PhoneApplicationPage : FrameworkElement { public SupportedPageOrientation SupportedOrientations { get; set; } }

    public class PhoneApplicationFrame : FrameworkElement
    {
        public FrameworkElement Content { get; private set; }

        public Uri Source
        {
            // Source has only a setter, and setting it builds the page at once from the XAML
            // file's x:Class with no navigation events, unlike the real frame, whose Source can
            // also be read.
            set => Content = (FrameworkElement)Activator.CreateInstance(Type.GetType(Application.Open(value.OriginalString).Attribute(Application.X + "Class").Value));
        }
    }

    public class Phone : SynchronizationContext
    {
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        readonly Application app;
        int operations;

        public Phone()
        {
            app = (Application)Activator.CreateInstance(GetType().Assembly.GetTypes().Single(t => t.BaseType == typeof(Application)));
        }

        FrameworkElement Page => ((PhoneApplicationFrame)app.RootVisual).Content;

        public static void Main()
        {
            var phone = new Phone();
            Console.WriteLine(phone.Screen());
            for (string line; (line = Console.ReadLine()) != null; Console.WriteLine(phone.Screen()))
                phone.Touch(line);
        }

        public void Touch(string line)
        {
            var parts = line.Split('=', 2);
            var previous = Current;
            SetSynchronizationContext(this);
            work.Add(() =>
            {
                if (parts.Length > 1)
                    ((TextBox)Page.FindName(parts[0])).Text = parts[1];
                else
                    ((Button)Page.FindName(parts[0])).Tap();
            });
            while (work.Count > 0 || operations > 0)
            {
                try
                {
                    work.Take()();
                }
                catch (Exception exception) when (app.Raise(exception))
                {
                }
            }
            SetSynchronizationContext(previous);
        }

        public string Screen() => Print(Page.Xaml, null);

        static string Print(XElement element, object item)
        {
            var control = element.Annotation<FrameworkElement>();
            var screen = "";
            foreach (var name in new[] { "Text", "Content", "Source" })
            {
                var value = control == null ? element.Attribute(name)?.Value : control.GetType().GetProperty(name)?.GetValue(control);
                if (value is string text && text.StartsWith("{Binding "))
                    value = item.GetType().GetProperty(text[9..^1]).GetValue(item);
                if (value != null)
                    screen += value + "\n";
            }
            if (control is ListBox list)
                foreach (var each in list.ItemsSource ?? new object[0])
                    foreach (var child in element.Descendants().First(e => e.Name.LocalName == "DataTemplate").Elements())
                        screen += Print(child, each);
            else
                foreach (var child in element.Elements())
                    screen += Print(child, item);
            return screen;
        }

        public override void Post(SendOrPostCallback d, object state) => work.Add(() => d(state));

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref operations);
            work.Add(() => { });
        }
    }
}
