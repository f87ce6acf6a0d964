// Stands in for the Windows Phone SDK: the Silverlight runtime that hosts the app, with its XAML
// loader, elements, theme, message box, timer and touch screen. Nothing is rendered: the host
// (the emulator, or a test) touches elements, moves the clock and gives the sizes.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Resources;
using System.Xml.Linq;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }
    public enum MessageBoxButton { OKCancel }
    public enum MessageBoxResult { OK, Cancel }
    public class RoutedEventArgs : EventArgs { }
    public class SizeChangedEventArgs : RoutedEventArgs { }

    public class Application
    {
        public static Application Current { get; private set; }
        public Dictionary<object, object> Resources { get; } = new();
        public FrameworkElement RootVisual { get; set; }

        /// <summary>
        /// The dark theme, until the host makes PhoneLightThemeVisibility Visible.
        /// </summary>
        public Application()
        {
            Current = this;
            this.Resources["PhoneLightThemeVisibility"] = Visibility.Collapsed;
            this.Resources["PhoneAccentBrush"] = new SolidColorBrush(Color.FromArgb(255, 27, 161, 226));
        }

        public static StreamResourceInfo GetResourceStream(Uri uriResource) =>
            new StreamResourceInfo(File.OpenRead(Path.Combine(AppContext.BaseDirectory, uriResource.OriginalString)));

        internal static XElement Xaml(Uri uri) =>
            XDocument.Load(Current.GetType().Assembly.GetManifestResourceStream(Path.GetFileName(uri.OriginalString))).Root;

        /// <summary>
        /// Builds the embedded XAML onto the component: an attribute that names an event hooks the
        /// component's method, one that names a property sets it, others (layout) are ignored;
        /// each x:Name fills the component's field.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator) => Load(component, Xaml(resourceLocator), component);

        static object Load(object target, XElement xaml, object component)
        {
            Type type = target.GetType();
            foreach (XAttribute attribute in xaml.Attributes())
            {
                string name = attribute.Name.LocalName;
                if (name == "Name")
                {
                    component.GetType().GetField(attribute.Value, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, target);
                }
                else if (type.GetEvent(name) is EventInfo e)
                {
                    e.AddEventHandler(target, Delegate.CreateDelegate(e.EventHandlerType, component, attribute.Value));
                }
                else if (type.GetProperty(name) is PropertyInfo p)
                {
                    p.SetValue(target, p.PropertyType == typeof(object) ? attribute.Value : TypeDescriptor.GetConverter(p.PropertyType).ConvertFromInvariantString(attribute.Value));
                }
            }
            foreach (XElement child in xaml.Elements())
            {
                string[] property = child.Name.LocalName.Split('.');
                foreach (XElement item in property.Length == 2 ? child.Elements() : new[] { child })
                {
                    object value = Load(Activator.CreateInstance(typeof(Application).Assembly.GetTypes().First(t => t.Name == item.Name.LocalName)), item, component);
                    PropertyInfo p = type.GetProperty(property.Length == 2 ? property[1] : type.GetProperty("Children") == null ? "Content" : "Children");
                    if (p.GetValue(target) is IList list)
                    {
                        list.Add(value);
                    }
                    else
                    {
                        p.SetValue(target, value);
                    }
                }
            }
            return target;
        }
    }

    public class FrameworkElement
    {
        double actualHeight;

        /// <summary>
        /// The page's elements hold no resources of their own: all are the application's.
        /// </summary>
        public Dictionary<object, object> Resources => Application.Current.Resources;
        public double Height { get; set; } = double.NaN;
        public event EventHandler<SizeChangedEventArgs> SizeChanged;
        public event EventHandler<GestureEventArgs> Tap;
        public event EventHandler<GestureEventArgs> Hold;

        /// <summary>
        /// Given by the host, as the renderer would.
        /// </summary>
        public double ActualHeight
        {
            get => this.actualHeight;
            set
            {
                this.actualHeight = value;
                this.SizeChanged?.Invoke(this, new SizeChangedEventArgs());
            }
        }

        public object FindName(string name) => this.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(this);

        /// <summary>
        /// The touch screen: a finger goes down on the element, is held, and is lifted.
        /// </summary>
        public virtual void TouchDown() { }
        public void TouchHold() => this.Hold?.Invoke(this, new GestureEventArgs());
        public virtual void TouchUp() => this.Tap?.Invoke(this, new GestureEventArgs());
    }

    public static class MessageBox
    {
        /// <summary>
        /// Prints the box and reads the answer: "ok" is OK, anything else Cancel.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine($"[{caption}] {messageBoxText} ({button})");
            return Console.ReadLine() == "ok" ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        static Control focused;

        public event EventHandler<RoutedEventArgs> GotFocus;

        /// <summary>
        /// GotFocus fires only when focus moves to this control.
        /// </summary>
        public bool Focus()
        {
            if (focused != this)
            {
                focused = this;
                this.GotFocus?.Invoke(this, new RoutedEventArgs());
            }
            return true;
        }

        public override void TouchDown() => this.Focus();
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class ButtonBase : ContentControl
    {
        public event EventHandler<RoutedEventArgs> Click;
        public override void TouchUp() => this.Click?.Invoke(this, new RoutedEventArgs());
    }

    public class Button : ButtonBase { }

    public class CheckBox : ButtonBase
    {
        public bool? IsChecked { get; set; } = false;

        /// <summary>
        /// A touch toggles the box, then raises Click.
        /// </summary>
        public override void TouchUp()
        {
            this.IsChecked = !this.IsChecked;
            base.TouchUp();
        }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class Grid : FrameworkElement
    {
        public List<FrameworkElement> Children { get; } = new();
    }

    public class ScrollViewer : ContentControl
    {
        public double VerticalOffset { get; private set; }
        public void ScrollToVerticalOffset(double offset) => this.VerticalOffset = offset;
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement
    {
        public SolidColorBrush Fill { get; set; }
    }
}

namespace System.Windows.Media
{
    public record SolidColorBrush(Color Color);

    public record struct Color(byte A, byte R, byte G, byte B)
    {
        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color(a, r, g, b);
        public override string ToString() => $"#{this.A:X2}{this.R:X2}{this.G:X2}{this.B:X2}";
    }
}

namespace System.Windows.Input
{
    public class GestureEventArgs : RoutedEventArgs { }
}

namespace System.Windows.Resources
{
    public record StreamResourceInfo(Stream Stream);
}

namespace System.Windows.Threading
{
    public class DispatcherTimer
    {
        static readonly List<DispatcherTimer> running = new();
        static TimeSpan now;
        TimeSpan due;

        public TimeSpan Interval { get; set; }
        public event EventHandler Tick;

        public void Start()
        {
            this.due = now + this.Interval;
            running.Add(this);
        }

        /// <summary>
        /// The clock moves only when the host moves it; each tick that falls due fires, in order.
        /// </summary>
        public static void Advance(TimeSpan time)
        {
            TimeSpan end = now + time;
            for (DispatcherTimer next; (next = running.MinBy(t => t.due)) != null && next.due <= end;)
            {
                now = next.due;
                next.due += next.Interval;
                next.Tick?.Invoke(next, EventArgs.Empty);
            }
            now = end;
        }
    }
}
