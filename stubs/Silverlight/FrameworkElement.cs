// Stand-in for the Silverlight runtime: the elements' common base, with only what Flip-N-Find
// and its example host call.
using System.Collections.Generic;

namespace System.Windows
{
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
    }

    public class FrameworkElement
    {
        // the named elements of the view that Application.LoadComponent built for this element
        internal Dictionary<string, object> NameScope = new Dictionary<string, object>();

        public string Name { get; set; }

        public event RoutedEventHandler Loaded;

        public object FindName(string name)
        {
            object element;
            NameScope.TryGetValue(name, out element);
            return element;
        }

        internal bool IsOnScreen;

        internal virtual IEnumerable<FrameworkElement> VisualChildren()
        {
            return new FrameworkElement[0];
        }

        // the element comes on screen: Loaded is raised on it and on all that it holds
        internal void RaiseLoaded()
        {
            IsOnScreen = true;
            foreach (FrameworkElement child in VisualChildren())
                child.RaiseLoaded();
            // Raised at once here; Silverlight raises Loaded later, after layout.
            if (Loaded != null)
                Loaded(this, new RoutedEventArgs());
        }
    }
}
