using System.Windows;

using Microsoft.Phone.Controls;

namespace _9_Keyboard
{
    public partial class App : Application
    {
        /// <summary>
        /// Started by the phone, which then navigates the frame to the manifest's start page.
        /// </summary>
        public App()
        {
            InitializeComponent();

            this.RootVisual = new PhoneApplicationFrame();
        }
    }
}
