// Stands in for the phone: starts the app, navigates its frame to the manifest's start page, then
// turns each input line into a touch, the clock, the application bar, the back key or the
// renderer, until the input ends or the back key leaves the first page.
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml.Linq;

using _9_Keyboard;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

Emulator.Run(args.Contains("light"));

public static class Emulator
{
    public static void Run(bool light)
    {
        App app = new App();
        if (light)
        {
            app.Resources["PhoneLightThemeVisibility"] = Visibility.Visible;
        }
        PhoneApplicationFrame frame = (PhoneApplicationFrame)app.RootVisual;
        XDocument manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "WMAppManifest.xml"));
        frame.Navigate(new Uri("/" + manifest.Descendants("DefaultTask").First().Attribute("NavigationPage").Value, UriKind.Relative));
        for (string line; (line = Console.ReadLine()) != null;)
        {
            string[] words = line.Split(' ', 3);
            PhoneApplicationPage page = (PhoneApplicationPage)frame.Content;
            FrameworkElement element = words.Length > 1 ? page.FindName(words[1]) as FrameworkElement : null;
            if (element == null && "tap hold release size show".Split().Contains(words[0]))
            {
                Console.WriteLine("unknown name " + words.ElementAtOrDefault(1));
                continue;
            }
            switch (words[0])
            {
                case "tap":
                    element.TouchDown();
                    element.TouchUp();
                    break;
                case "hold":
                    element.TouchDown();
                    element.TouchHold();
                    break;
                case "release":
                    element.TouchUp();
                    break;
                case "size":
                    // Silverlight's ActualHeight is read-only and set by layout, and SizeChanged
                    // fires only when the size changes; this stub lets the host set it, and every
                    // set raises SizeChanged, even with an unchanged height.
                    element.ActualHeight = double.Parse(words[2]);
                    break;
                case "show":
                    Console.WriteLine(words[1] + ": " + element switch
                    {
                        TextBlock text => text.Text,
                        CheckBox box => box.IsChecked.ToString(),
                        Rectangle shape => shape.Fill.Color.ToString(),
                        _ => element.Height.ToString()
                    });
                    break;
                case "wait":
                    DispatcherTimer.Advance(TimeSpan.FromMilliseconds(double.Parse(words[1])));
                    break;
                case "appbar":
                    ApplicationBarMenuItem item = page.ApplicationBar?.Buttons.Concat(page.ApplicationBar.MenuItems).FirstOrDefault(i => i.Text == words.ElementAtOrDefault(1));
                    if (item == null)
                    {
                        Console.WriteLine("unknown app-bar item " + words.ElementAtOrDefault(1));
                    }
                    item?.TouchUp();
                    break;
                case "back":
                    if (!frame.CanGoBack)
                    {
                        return;
                    }
                    frame.GoBack();
                    break;
                default:
                    Console.WriteLine("unknown command " + words[0]);
                    break;
            }
        }
    }
}
