// Stand-in of the phone's Silverlight runtime: the controls, input and navigation types that src/ uses.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace System.Windows.Controls
{
    public class Panel : FrameworkElement { public List<UIElement> Children { get; } = new List<UIElement>(); }

    public class Grid : Panel { public List<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>(); }

    public class RowDefinition { }

    public class StackPanel : Panel { }

    public class TextBlock : FrameworkElement { public string Text { get; set; } }

    public class Image : FrameworkElement { public object Source { get; set; } }

    public class ContentControl : FrameworkElement { public object Content { get; set; } }

    public class ListBox : FrameworkElement
    {
        IEnumerable itemsSource;
        internal List<object> Items = new List<object>();

        public DataTemplate ItemTemplate { get; set; }
        public object SelectedValue { get; private set; }
        /// <summary>
        /// -1 clears the selection; here the index can only be set, while Silverlight's ListBox can
        /// also read it.
        /// </summary>
        public int SelectedIndex { set => Select(value < 0 ? null : Items[value]); }
        public event SelectionChangedEventHandler SelectionChanged;

        // Enumerated once, when set, as Silverlight's ListBox does; a new source clears the selection.
        public IEnumerable ItemsSource
        {
            get => itemsSource;
            set
            {
                itemsSource = value;
                Items = value == null ? new List<object>() : value.Cast<object>().ToList();
                Select(null);
            }
        }

        internal void Select(object item)
        {
            if (item == SelectedValue) return;
            SelectedValue = item;
            // These event args list no added or removed items, unlike Silverlight's, which do.
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
        }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs { }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}

namespace System.Windows.Input
{
    public class MouseEventArgs : RoutedEventArgs { }

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs { }

    public class NavigationFailedEventArgs : EventArgs { }
}
