// Stand-in of the phone's own libraries (Microsoft.Phone, Microsoft.Phone.Controls): the types that src/ uses.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : ContentControl { }

    public class PhoneApplicationFrame : ContentControl
    {
        // The app's frame is the one the phone navigates.
        public PhoneApplicationFrame() { Phone.Current.Frame = this; }

        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        // Shows the page whose x:Class the XAML file at source (relative to the app) names.
        public bool Navigate(Uri source)
        {
            var app = Application.Current.GetType().Assembly;
            try
            {
                var page = Xaml.Read(app, source.OriginalString.TrimStart('/')).Attribute(Xaml.X + "Class").Value;
                Content = Activator.CreateInstance(app.GetType(page));
            }
            catch (Exception)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs());
                throw;
            }
            // Here navigation finishes inside the call, so Navigated is raised before Navigate
            // returns; on the phone, navigation is asynchronous and Navigated comes later.
            Navigated?.Invoke(this, new NavigationEventArgs());
            return true;
        }
    }

    public class Pivot : FrameworkElement
    {
        public object Title { get; set; }
        public List<object> Items { get; } = new List<object>();
    }

    public class PivotItem : ContentControl { public object Header { get; set; } }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Enabled, Disabled }

    public class PhoneApplicationService
    {
        public PhoneApplicationService() { Current = this; }

        public static PhoneApplicationService Current { get; private set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        internal void OnLaunching() => Launching?.Invoke(this, new LaunchingEventArgs());
        internal void OnActivated() => Activated?.Invoke(this, new ActivatedEventArgs());
        internal void OnDeactivated() => Deactivated?.Invoke(this, new DeactivatedEventArgs());
        internal void OnClosing() => Closing?.Invoke(this, new ClosingEventArgs());
    }

    public class LaunchingEventArgs : EventArgs { }

    public class ActivatedEventArgs : EventArgs { }

    public class DeactivatedEventArgs : EventArgs { }

    public class ClosingEventArgs : EventArgs { }
}

namespace Microsoft.Phone.Tasks
{
    public class WebBrowserTask
    {
        public string URL { get; set; }

        /// <summary>
        /// This only prints the URL and deactivates the app through Phone, whereas the phone's task
        /// opens the browser.
        /// </summary>
        public void Show() => Phone.Current.OpenBrowser(URL);
    }
}
