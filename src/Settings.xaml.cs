using System.IO.IsolatedStorage;
using System.Windows;

using Microsoft.Phone.Controls;

namespace _9_Keyboard
{
    public partial class Settings : PhoneApplicationPage
    {
        IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

        /// <summary>
        /// Shows the stored settings, or the main page's defaults while none is stored. Each change
        /// is stored at once under the main page's keys, which reads them at every key press.
        /// </summary>
        public Settings()
        {
            InitializeComponent();

            this.soundToggle.IsChecked = storedOrDefault(MainPage.soundToggleKeyName, MainPage.soundToggleDefault);
            this.vibrationToggle.IsChecked = storedOrDefault(MainPage.vibrationToggleKeyName, MainPage.vibrationToggleDefault);
        }

        private bool storedOrDefault(string key, bool defaultValue)
        {
            return settings.Contains(key) ? (bool)settings[key] : defaultValue;
        }

        private void soundToggle_Click(object sender, RoutedEventArgs e)
        {
            settings[MainPage.soundToggleKeyName] = this.soundToggle.IsChecked == true;
        }

        private void vibrationToggle_Click(object sender, RoutedEventArgs e)
        {
            settings[MainPage.vibrationToggleKeyName] = this.vibrationToggle.IsChecked == true;
        }
    }
}
