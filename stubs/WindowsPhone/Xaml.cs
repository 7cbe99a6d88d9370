// Stand-in of Silverlight's XAML reader: builds the XAML that src/ embeds onto its component.
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Xml.Linq;
using Microsoft.Phone.Controls;

namespace System.Windows
{
    static class Xaml
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        internal static XElement Read(Assembly assembly, string file)
        {
            using (var stream = assembly.GetManifestResourceStream(file))
                return XElement.Load(stream);
        }

        internal static object Create(XElement x, object component, object dataContext)
        {
            var ns = x.Name.NamespaceName;
            var namespaces = ns.StartsWith("clr-namespace:") ? new[] { ns.Substring(14).Split(';')[0] } : new[] { "System.Windows.Controls", "System.Windows" };
            var element = Activator.CreateInstance(namespaces.Select(n => typeof(Xaml).Assembly.GetType(n + "." + x.Name.LocalName)).First(t => t != null));
            if (element is DataTemplate template)
            {
                template.Content = x.Elements().Single();
                template.Component = component;
            }
            else Apply(x, element, component, dataContext);
            return element;
        }

        internal static void Apply(XElement x, object target, object component, object dataContext)
        {
            foreach (var attribute in x.Attributes())
            {
                string name = attribute.Name.LocalName, value = attribute.Value;
                if (attribute.Name == X + "Name" && component is FrameworkElement scope) scope.Names[value] = target;
                // Attributes in other namespaces and dotted ones such as Grid.Row are skipped
                // here, which Silverlight would apply.
                if (attribute.IsNamespaceDeclaration || attribute.Name.Namespace != XNamespace.None || name.Contains('.')) continue;
                var e = target.GetType().GetEvent(name);
                if (e != null)
                    e.AddEventHandler(target, Delegate.CreateDelegate(e.EventHandlerType, component,
                        component.GetType().GetMethod(value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)));
                else if (value.StartsWith("{Binding ") && dataContext != null)
                    Set(target, name, dataContext.GetType().GetProperty(value.Substring(9).TrimEnd('}').Trim()).GetValue(dataContext));
                else if (!value.StartsWith("{"))
                    Set(target, name, value);
            }
            foreach (var child in x.Elements())
            {
                var parts = child.Name.LocalName.Split('.');
                if (parts.Length == 1)
                {
                    var content = Create(child, component, dataContext);
                    if (target is Panel panel) panel.Children.Add((UIElement)content);
                    else if (target is Pivot pivot) pivot.Items.Add(content);
                    else ((ContentControl)target).Content = content;
                    continue;
                }
                var property = target.GetType().GetProperty(parts[1]);
                if (property == null) continue;
                foreach (var value in child.Elements().Select(e => Create(e, component, dataContext)))
                    if (property.GetValue(target) is IList list) list.Add(value);
                    else property.SetValue(target, value);
            }
        }

        static void Set(object target, string name, object value)
        {
            var property = target.GetType().GetProperty(name);
            // Values are not converted, so a string whose property has another type is dropped,
            // whereas Silverlight converts it, e.g. "24" to a double.
            if (property != null && property.PropertyType.IsInstanceOfType(value)) property.SetValue(target, value);
        }
    }
}
