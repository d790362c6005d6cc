// Stand-in for the Silverlight runtime: the application, its deployment and the markup step's
// run-time half, with only what Flip-N-Find and its example host call.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Linq;

namespace System.Windows
{
    public class StartupEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex)
        {
            ExceptionObject = ex;
        }

        public Exception ExceptionObject { get; private set; }

        public bool Handled { get; set; }
    }

    public class Deployment
    {
        public static Deployment Current { get; internal set; }

        Dispatcher dispatcher = new Dispatcher();

        public Dispatcher Dispatcher
        {
            get { return dispatcher; }
        }
    }

    public class Application
    {
        FrameworkElement rootVisual;
        internal List<ChildWindow> OpenWindows = new List<ChildWindow>();

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public event EventHandler<StartupEventArgs> Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        // what is set here comes on screen
        public FrameworkElement RootVisual
        {
            get { return rootVisual; }
            set
            {
                rootVisual = value;
                value.RaiseLoaded();
            }
        }

        internal void OnStartup()
        {
            if (Startup != null)
                Startup(this, new StartupEventArgs());
        }

        internal void OnExit()
        {
            if (Exit != null)
                Exit(this, EventArgs.Empty);
        }

        internal void OnUnhandledException(ApplicationUnhandledExceptionEventArgs e)
        {
            if (UnhandledException != null)
                UnhandledException(this, e);
        }

        static XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";

        // builds the component's view from its .xaml, which the build embedded under its path in
        // the project: "/FlipFind;component/Level0.xaml" is Level0.xaml of the assembly FlipFind
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string uri = resourceLocator.OriginalString;
            string path = uri.Substring(uri.IndexOf(";component/") + ";component/".Length);
            using (Stream xaml = component.GetType().Assembly.GetManifestResourceStream(path))
            {
                Fill(component, XElement.Load(xaml), component);
            }
        }

        // sets the element's attributes, hooks its events to the component's methods of those
        // names, and puts its child elements into it
        static void Fill(object element, XElement xaml, object component)
        {
            foreach (XAttribute attribute in xaml.Attributes())
            {
                if (attribute.Name == x + "Name")
                {
                    ((FrameworkElement)element).Name = attribute.Value;
                    ((FrameworkElement)component).NameScope[attribute.Value] = element;
                }
                if (attribute.IsNamespaceDeclaration || attribute.Name.Namespace != XNamespace.None)
                    continue;
                EventInfo ev = element.GetType().GetEvent(attribute.Name.LocalName);
                if (ev != null)
                {
                    ev.AddEventHandler(element, Delegate.CreateDelegate(ev.EventHandlerType, component, attribute.Value));
                    continue;
                }
                PropertyInfo property = element.GetType().GetProperty(attribute.Name.LocalName);
                Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                // Values go through Convert.ChangeType, so only types it converts from a string
                // can be set; Silverlight's own XAML reader also converts enums, brushes and the
                // like through type converters.
                property.SetValue(element, type == typeof(object) ? attribute.Value : Convert.ChangeType(attribute.Value, type, CultureInfo.InvariantCulture));
            }
            foreach (XElement child in xaml.Elements())
            {
                // property elements: App.xaml's Resources, which is empty
                if (child.Name.LocalName.Contains("."))
                    continue;
                FrameworkElement childElement = (FrameworkElement)Activator.CreateInstance(TypeOf(child.Name));
                Fill(childElement, child, component);
                if (element is Panel)
                    ((Panel)element).Children.Add(childElement);
                else
                    ((ContentControl)element).Content = childElement;
            }
        }

        // the views' own namespace holds the controls; a clr-namespace prefix names its namespace
        static Type TypeOf(XName name)
        {
            string ns = "System.Windows.Controls";
            if (name.NamespaceName.StartsWith("clr-namespace:"))
                ns = name.NamespaceName.Substring("clr-namespace:".Length).Split(';')[0];
            return typeof(Application).Assembly.GetType(ns + "." + name.LocalName, true);
        }
    }
}
