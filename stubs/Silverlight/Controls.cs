// Stand-in for the Silverlight runtime and its toolkit: the controls that Flip-N-Find's views
// hold, with only what the game and its example host call.
using System.Collections.Generic;

namespace System.Windows.Controls
{
    public class ContentControl : FrameworkElement
    {
        object content;

        // new content comes on screen where this control is, in place of the old
        public object Content
        {
            get { return content; }
            set
            {
                content = value;
                FrameworkElement element = value as FrameworkElement;
                if (IsOnScreen && element != null)
                    element.RaiseLoaded();
            }
        }

        internal override IEnumerable<FrameworkElement> VisualChildren()
        {
            FrameworkElement element = content as FrameworkElement;
            return element == null ? base.VisualChildren() : new[] { element };
        }
    }

    public class UserControl : ContentControl
    {
    }

    public class Page : UserControl
    {
        protected virtual void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
        }
    }

    // the toolkit's Expander
    public class Expander : ContentControl
    {
    }

    public class ChildWindow : ContentControl
    {
        bool? dialogResult;

        public event EventHandler Closed;

        // setting it closes the open dialog
        public bool? DialogResult
        {
            get { return dialogResult; }
            set
            {
                dialogResult = value;
                if (Application.Current.OpenWindows.Remove(this) && Closed != null)
                    Closed(this, EventArgs.Empty);
            }
        }

        // shows the dialog over the page, where it takes the user's clicks until it closes
        public void Show()
        {
            if (Application.Current.OpenWindows.Contains(this))
                return;
            Application.Current.OpenWindows.Add(this);
            RaiseLoaded();
        }
    }

    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        internal virtual void OnClick()
        {
            if (Click != null)
                Click(this, new RoutedEventArgs());
        }
    }

    public class Button : ButtonBase
    {
    }

    public class HyperlinkButton : ButtonBase
    {
    }

    public class CheckBox : ButtonBase
    {
        public CheckBox()
        {
            IsChecked = false;
        }

        public bool? IsChecked { get; set; }

        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Unchecked;

        // a click toggles it
        internal override void OnClick()
        {
            IsChecked = !IsChecked.Value;
            RoutedEventHandler handler = IsChecked.Value ? Checked : Unchecked;
            if (handler != null)
                handler(this, new RoutedEventArgs());
            base.OnClick();
        }
    }

    public class TextBlock : FrameworkElement
    {
        public TextBlock()
        {
            Text = "";
        }

        public string Text { get; set; }
    }

    // there is no sound device here, and the views give it no Source: it stays silent
    public class MediaElement : FrameworkElement
    {
        public bool AutoPlay { get; set; }

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public class Panel : FrameworkElement
    {
        List<FrameworkElement> children = new List<FrameworkElement>();

        /// <summary>
        /// A plain list: an element may sit in two panels or twice in one, which Silverlight
        /// refuses with an exception.
        /// </summary>
        public List<FrameworkElement> Children
        {
            get { return children; }
        }

        internal override IEnumerable<FrameworkElement> VisualChildren()
        {
            return children;
        }
    }

    public class Canvas : Panel
    {
    }

    public class StackPanel : Panel
    {
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
    }
}
