// Stands in for the Windows Phone SDK: the page frame, application bar, contacts picker, SMS
// composer, vibration motor and settings store. The picker reads standard input; the composer and
// the motor print what the phone would do.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : ContentControl
    {
        public NavigationService NavigationService { get; internal set; }
        public ApplicationBar ApplicationBar { get; set; }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        readonly Stack<object> backStack = new();

        public bool CanGoBack => this.backStack.Count > 0;

        /// <summary>
        /// Shows a new page of the XAML's x:Class; the page shown until now goes on the back stack.
        /// </summary>
        public bool Navigate(Uri source)
        {
            string page = Application.Xaml(source).Attribute(XName.Get("Class", "http://schemas.microsoft.com/winfx/2006/xaml")).Value;
            PhoneApplicationPage content = (PhoneApplicationPage)Activator.CreateInstance(Application.Current.GetType().Assembly.GetType(page));
            content.NavigationService = new NavigationService(this);
            if (this.Content != null)
            {
                this.backStack.Push(this.Content);
            }
            this.Content = content;
            return true;
        }

        public void GoBack() => this.Content = this.backStack.Pop();
    }
}

namespace System.Windows.Navigation
{
    public class NavigationService(PhoneApplicationFrame frame)
    {
        public bool Navigate(Uri source) => frame.Navigate(source);
    }
}

namespace Microsoft.Phone.Shell
{
    public class ApplicationBar
    {
        public List<ApplicationBarMenuItem> Buttons { get; } = new();
        public List<ApplicationBarMenuItem> MenuItems { get; } = new();
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }
        public event EventHandler Click;
        public void TouchUp() => this.Click?.Invoke(this, EventArgs.Empty);
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public Uri IconUri { get; set; }
    }
}

namespace Microsoft.Phone.Tasks
{
    public enum TaskResult { OK, Cancel }

    public class PhoneNumberResult : EventArgs
    {
        public TaskResult TaskResult { get; init; }
        public string DisplayName { get; init; }
        public string PhoneNumber { get; init; }
    }

    public class PhoneNumberChooserTask
    {
        public event EventHandler<PhoneNumberResult> Completed;

        /// <summary>
        /// Reads "Display Name; number"; an empty line or the end of the input cancels.
        /// </summary>
        public void Show()
        {
            Console.WriteLine("[contacts] Display Name; number:");
            string[] contact = (Console.ReadLine() ?? "").Split(';', 2, StringSplitOptions.TrimEntries);
            this.Completed?.Invoke(this, new PhoneNumberResult
            {
                TaskResult = contact[0] == "" ? TaskResult.Cancel : TaskResult.OK,
                DisplayName = contact[0],
                PhoneNumber = contact.ElementAtOrDefault(1)
            });
        }
    }

    public class SmsComposeTask
    {
        public string To { get; set; }
        public string Body { get; set; }
        public void Show() => Console.WriteLine($"[messaging] to: {this.To} body: {this.Body}");
    }
}

namespace Microsoft.Devices
{
    public class VibrateController
    {
        public static VibrateController Default { get; } = new();
        public void Start(TimeSpan duration) => Console.WriteLine($"[vibrate] {duration.TotalMilliseconds} ms");
    }
}

namespace System.IO.IsolatedStorage
{
    /// <summary>
    /// Kept for the life of the process.
    /// </summary>
    public class IsolatedStorageSettings : Dictionary<string, object>
    {
        public static IsolatedStorageSettings ApplicationSettings { get; } = new();
        public bool Contains(string key) => this.ContainsKey(key);
    }
}
