// Stand-in of the phone's Silverlight runtime: the System.Windows types that src/ uses, with only the members it calls.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Input;
using System.Xml.Linq;
using Microsoft.Phone;

namespace System.Windows
{
    public class Application
    {
        public Application() { Current = this; }

        public static Application Current { get; private set; }
        public SilverlightHost Host { get; } = new SilverlightHost();
        public UIElement RootVisual { get; set; }
        public IList ApplicationLifetimeObjects { get; } = new List<object>();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        internal void OnUnhandledException(ApplicationUnhandledExceptionEventArgs e) => UnhandledException?.Invoke(this, e);

        // resourceLocator is "/<assembly>;component/<file>.xaml", the file embedded in that assembly.
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            Xaml.Apply(Xaml.Read(Assembly.Load(parts[0]), parts[1]), component, component, null);
        }
    }

    public class SilverlightHost { public Settings Settings { get; } = new Settings(); }

    /// <summary>
    /// Only stored; no frame-rate counter is shown, as Silverlight would.
    /// </summary>
    public class Settings { public bool EnableFrameRateCounter { get; set; } }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs { public bool Handled { get; set; } }

    public class UIElement
    {
        // The stand-in phone has no pointer, so nothing raises this.
        public event MouseEventHandler MouseEnter { add { } remove { } }
    }

    public class FrameworkElement : UIElement
    {
        internal readonly Dictionary<string, object> Names = new Dictionary<string, object>();

        public object DataContext { get; set; }
        public event RoutedEventHandler Loaded;

        public object FindName(string name) => Names.TryGetValue(name, out var element) ? element : null;

        internal void OnLoaded() => Loaded?.Invoke(this, new RoutedEventArgs());
    }

    public class RoutedEventArgs : EventArgs { }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public static class MessageBox
    {
        /// <summary>
        /// This returns nothing and only prints the text through Phone, whereas Silverlight shows a
        /// dialog and returns a MessageBoxResult.
        /// </summary>
        public static void Show(string messageBoxText) => Phone.Current.Print("message: " + messageBoxText);
    }

    // Kept unbuilt; Build makes one row of it for a data item.
    public class DataTemplate
    {
        internal XElement Content;
        internal object Component;

        internal FrameworkElement Build(object dataContext)
        {
            var root = (FrameworkElement)Xaml.Create(Content, Component, dataContext);
            root.DataContext = dataContext;
            return root;
        }
    }
}
