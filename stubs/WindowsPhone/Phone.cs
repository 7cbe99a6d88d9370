// Stand-in of the phone itself: runs an app on its dispatcher, shows its screen as text, taps and goes back.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone
{
    public class Phone
    {
        readonly TextWriter output;
        readonly Dispatcher dispatcher = new Dispatcher();
        bool inBrowser;
        internal PhoneApplicationFrame Frame;

        public Phone(TextWriter output) { this.output = output; }

        public static Phone Current { get; private set; }
        public Application App { get; private set; }
        public bool Running { get; private set; }

        PhoneApplicationPage Page => (PhoneApplicationPage)Frame.Content;
        static PhoneApplicationService Service => PhoneApplicationService.Current;

        // Creates the app, raises Launching, opens the manifest's DefaultTask page and raises its Loaded.
        public void Launch(Func<Application> createApp)
        {
            Current = this;
            Running = true;
            Run(() =>
            {
                App = createApp();
                Service.OnLaunching();
                var manifest = XDocument.Load(App.GetType().Assembly.GetManifestResourceStream("WMAppManifest.xml"));
                var page = manifest.Descendants().First(e => e.Name.LocalName == "DefaultTask").Attribute("NavigationPage").Value;
                Frame.Navigate(new Uri("/" + page, UriKind.Relative));
                Page.OnLoaded();
            });
        }

        public void Tap(string list, int index)
        {
            var box = (ListBox)Page.FindName(list);
            var row = box.Items[index];
            Run(() => box.Select(row));
        }

        // From the browser the app comes back and its page loads again; on the page the app closes.
        public void Back() => Run(() =>
        {
            if (inBrowser)
            {
                inBrowser = false;
                Service.OnActivated();
                Page.OnLoaded();
            }
            else
            {
                Service.OnClosing();
                Running = false;
            }
        });

        // The page's pivot title, each item's header, and a line a row of each list, built from its ItemTemplate.
        public string Screen()
        {
            var screen = new StringWriter();
            foreach (var pivot in Tree(Page).OfType<Pivot>())
            {
                screen.WriteLine(pivot.Title);
                foreach (var item in pivot.Items.OfType<PivotItem>())
                {
                    screen.WriteLine("[" + item.Header + "]");
                    foreach (var box in Tree(item).OfType<ListBox>())
                        foreach (var row in box.Items)
                            screen.WriteLine("  " + string.Join(" | ", Tree(box.ItemTemplate.Build(row))
                                .Select(e => e is TextBlock text ? text.Text : (e as Image)?.Source).Where(v => v != null)));
                }
            }
            return screen.ToString();
        }

        internal void Print(string line) => output.WriteLine(line);

        internal void OpenBrowser(string url)
        {
            Print("browser: " + url);
            inBrowser = true;
            Service.OnDeactivated();
        }

        static IEnumerable<object> Tree(object element) => new[] { element }.Concat((element switch
        {
            Panel panel => panel.Children,
            Pivot pivot => pivot.Items,
            ContentControl control when control.Content != null => new[] { control.Content },
            _ => Enumerable.Empty<object>(),
        }).SelectMany(Tree));

        // Runs the work on the dispatcher, then what it posts, until no download is outstanding.
        void Run(Action work)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(dispatcher);
            try
            {
                dispatcher.Post(_ => work(), null);
                while (Running && dispatcher.Next(out var next))
                {
                    try { next(); }
                    catch (Exception)
                    {
                        // An exception that the app leaves unhandled ends it.
                        var e = new ApplicationUnhandledExceptionEventArgs();
                        App?.OnUnhandledException(e);
                        if (!e.Handled)
                        {
                            Running = false;
                            throw;
                        }
                    }
                }
            }
            finally { SynchronizationContext.SetSynchronizationContext(previous); }
        }

        // The UI thread's queue; it counts the operations (WebClient downloads) that will post back to it.
        class Dispatcher : SynchronizationContext
        {
            readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
            int outstanding;

            public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));
            public override void OperationStarted() => Interlocked.Increment(ref outstanding);
            public override void OperationCompleted() => Interlocked.Decrement(ref outstanding);

            // An operation posts before it completes, so with none outstanding and the queue empty all is done.
            public bool Next(out Action work)
            {
                while (!queue.TryTake(out work, 20))
                    if (Volatile.Read(ref outstanding) == 0 && queue.Count == 0) return false;
                return true;
            }
        }
    }
}
