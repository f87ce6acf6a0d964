/*
 * Drives a multi-tap text keypad page: each key press cycles through that key's characters in the
 * message box. A 50 ms timer decides when a pending letter is committed and repeats deletes while
 * the delete key is held. Key handlers share ticker, tickerMode and pendingCharacter with the
 * timer's tick method, and handleKey replaces the pending character when the same key is pressed
 * again before 10 ticks pass. Chosen contacts accumulate as semicolon-separated name and number
 * strings, which sendSMS hands to the SMS compose task. Feedback settings are read from isolated
 * storage on every press through GetValueOrDefault.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Media;

using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Devices;
using System.Windows.Input;


using System.IO.IsolatedStorage;
using System.IO;

using System.Windows.Threading;


using Microsoft.Phone.Tasks;



namespace _9_Keyboard
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Setting keys and the values used when a key has not been stored yet: vibration on, sound
        /// off.
        /// </summary>
        internal const string soundToggleKeyName = "soundToggle";
        internal const string vibrationToggleKeyName = "vibrationToggle";
        internal const bool soundToggleDefault = false;
        internal const bool vibrationToggleDefault = true;

        PhoneNumberChooserTask phoneNumberChooserTask;
        System.Windows.Threading.DispatcherTimer tickerTimer = new DispatcherTimer();
        /// <summary>
        /// Counts 50 ms ticks since the last key event; tick compares it against thresholds that
        /// depend on tickerMode.
        /// </summary>
        int ticker = 0;
        /// <summary>
        /// 0 means idle, 1 means a multi-tap character is waiting to time out, 2 means the delete
        /// key is held and deletes repeat.
        /// </summary>
        int tickerMode = 0;
        /// <summary>
        /// The entry most recently appended by handleKey, which a repeat press of the same key
        /// still replaces; empty or null matches no entry, so the next press appends afresh.
        /// </summary>
        string pendingCharacter;

       /// <summary>
       /// Loaded once from the click.wav resource; onButtonPress creates a fresh instance per press
       /// so clicks can overlap.
       /// </summary>
       SoundEffect clickSound = SoundEffect.FromStream(Application.GetResourceStream(new Uri("click.wav", UriKind.Relative)).Stream);

        /// <summary>
        /// Each chosen number is followed by "; "; an empty string means no recipient, which
        /// sendSMS and contactNameTitle_Tap test.
        /// </summary>
        string phoneNumber = "";

        IsolatedStorageSettings settings;

        public MainPage()
        {
            InitializeComponent();

            adjustStyle();

            settings = IsolatedStorageSettings.ApplicationSettings;

            phoneNumberChooserTask = new PhoneNumberChooserTask();
            phoneNumberChooserTask.Completed += new EventHandler<PhoneNumberResult>(phoneNumberChooserTask_Completed);


            // Starts the timer that drives the multi-tap timeout and held delete for the life of
            // the page.
            startTickerTimer();

        }

        private void adjustStyle() {
            // Uses the light-theme visibility resource to pick light grey for the light theme and
            // dark grey otherwise, then paints the keys with the matching idle colour.
            if ((System.Windows.Visibility)this.Resources["PhoneLightThemeVisibility"] == System.Windows.Visibility.Visible)
            {
                this.backgroundRectangle.Fill = new SolidColorBrush(Color.FromArgb(255, 220, 220, 220));
            }
            else {
                this.backgroundRectangle.Fill = new SolidColorBrush(Color.FromArgb(255, 30, 30, 30));
            }
            resetKeyColors();
        }
        private void initiateScrolling(object sender, SizeChangedEventArgs e)
        {
            // The gap fills the space above the bubble and contact grid. Example: bubble 100 and
            // contact grid 40 give offset 130, so the gap is 271 - 100 - 40 = 131; a bubble of 225
            // gives offset 5, so the gap drops to 10.
            int offset = 230 - (int)(this.messageInputBubbleGrid.ActualHeight);
            if (offset < 10)
            {
                this.scrollViewerGap.Height = 10;
            }
            else {
                this.scrollViewerGap.Height = 271 - (int)(this.messageInputBubbleGrid.ActualHeight) - (int)(this.contactChooserGrid.ActualHeight);
            }
            // After the layout changes, the viewer is scrolled down by a fixed offset of 1000.
            this.mainScrollViewer.ScrollToVerticalOffset(1000);
            
        }

        private void contactNameTitle_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // A tap clears every chosen recipient at once, names and numbers together, and only
            // after the user confirms; with no recipient it does nothing.
            if (phoneNumber != ""){
            MessageBoxResult messageBoxResult =
                System.Windows.MessageBox.Show(
                    "Are you sure you want to remove the selected contact(s)?",
                    "Remove contact(s)",
                    System.Windows.MessageBoxButton.OKCancel);

                if (messageBoxResult == System.Windows.MessageBoxResult.OK)
                {
                    phoneNumber = "";
                    this.contactNameTitle.Text = "";
                }
            }
        }
        private void resetKeyColors()
        {
            SolidColorBrush idleBrush;
            // Same theme test as adjustStyle, so key colours follow the background.
            if ((System.Windows.Visibility)this.Resources["PhoneLightThemeVisibility"] == System.Windows.Visibility.Visible) {
                idleBrush = new SolidColorBrush(Color.FromArgb(255, 253, 253, 253));
            }
            else
            {
                idleBrush = new SolidColorBrush(Color.FromArgb(255, 70, 70, 70));
            }

            this.button1Rectangle.Fill = idleBrush;
            this.button2Rectangle.Fill = idleBrush;
            this.button3Rectangle.Fill = idleBrush;
            this.button4Rectangle.Fill = idleBrush;
            this.button5Rectangle.Fill = idleBrush;
            this.button6Rectangle.Fill = idleBrush;
            this.button7Rectangle.Fill = idleBrush;
            this.button8Rectangle.Fill = idleBrush;
            this.button9Rectangle.Fill = idleBrush;
            this.button0Rectangle.Fill = idleBrush;
            this.buttonStarRectangle.Fill = idleBrush;
            this.buttonSpaceRectangle.Fill = idleBrush;
            this.buttonDotRectangle.Fill = idleBrush;
            this.buttonSmileysRectangle.Fill = idleBrush;
            this.buttonDeleteRectangle.Fill = idleBrush;
        }

        private void highlightKey(string key)
        {
            // All keys return to idle first so only one key is ever accented; an unrecognised key
            // name leaves every key idle.
            resetKeyColors();
            SolidColorBrush accentBrush = Application.Current.Resources["PhoneAccentBrush"] as SolidColorBrush;

            switch (key)
            {
                case "1":
                    this.button1Rectangle.Fill = accentBrush;
                    break;
                case "2":
                    this.button2Rectangle.Fill = accentBrush;
                    break;
                case "3":
                    this.button3Rectangle.Fill = accentBrush;
                    break;
                case "4":
                    this.button4Rectangle.Fill = accentBrush;
                    break;
                case "5":
                    this.button5Rectangle.Fill = accentBrush;
                    break;
                case "6":
                    this.button6Rectangle.Fill = accentBrush;
                    break;
                case "7":
                    this.button7Rectangle.Fill = accentBrush;
                    break;
                case "8":
                    this.button8Rectangle.Fill = accentBrush;
                    break;
                case "9":
                    this.button9Rectangle.Fill = accentBrush;
                    break;
                case "0":
                    this.button0Rectangle.Fill = accentBrush;
                    break;
                case "star":
                    this.buttonStarRectangle.Fill = accentBrush;
                    break;
                case "space":
                    this.buttonSpaceRectangle.Fill = accentBrush;
                    break;
                case "smileys":
                    this.buttonSmileysRectangle.Fill = accentBrush;
                    break;
                case "delete":
                    this.buttonDeleteRectangle.Fill = accentBrush;
                    break;
                case "dot":
                    this.buttonDotRectangle.Fill = accentBrush;
                    break;
            }
        }

        private void tick(object sender, EventArgs e)
        {
            ticker++;
            // Ten ticks (about 500 ms) without another press commit the pending character.
            // Clearing it makes the next press of the same key append a new character instead of
            // cycling, and the equality test fires once per press.
            if (tickerMode == 1 && ticker == 10)
            {
                pendingCharacter = "";
                resetKeyColors();
            }
            else if (tickerMode == 2 && ticker == 1)
            {
                // While delete is held, each tick raises ticker to 1, deletes one character and
                // zeroes it, so deletion repeats every 50 ms.
                delete(1);
                ticker = 0;
            }
            // Keeps the counter from overflowing while idle; 900000 is far above every threshold
            // tested here, so the wrap triggers no mode.
            if (ticker > 1000000)
            {
                ticker = 900000;
            }

        }

        private void startTickerTimer()
        {



            tickerTimer = new DispatcherTimer();
            tickerTimer.Interval = TimeSpan.FromMilliseconds(50);
            tickerTimer.Tick += new EventHandler(tick);
            tickerTimer.Start();
        }

        void phoneNumberChooserTask_Completed(object sender, PhoneNumberResult e)
        {
            // Only a completed choice is kept. The name and number are appended with "; " so
            // several recipients accumulate, and choosing the same contact twice adds it twice.
            if (e.TaskResult == TaskResult.OK)
            {
                this.contactNameTitle.Text = this.contactNameTitle.Text + e.DisplayName + "; ";
                this.phoneNumber = this.phoneNumber + e.PhoneNumber + "; ";
            }
        }

        private void sendSMS(object sender, EventArgs e)
        {
            // With no recipient, sending opens the contact chooser instead, so another press is
            // needed to send.
            if (phoneNumber == "")
            {
                phoneNumberChooserTask.Show();
            }
            else
            {
                SmsComposeTask task = new SmsComposeTask();

                // To receives the whole semicolon-separated number list.
                task.To = phoneNumber;
                task.Body = messageInput.Text;

                task.Show();
            }
        }
        private void viewAboutPage(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/About.xaml", UriKind.Relative));
        }
        private void viewSettingsPage(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/Settings.xaml", UriKind.Relative));
        }

        private void buttonAddContact_Click(object sender, RoutedEventArgs e)
        {
            phoneNumberChooserTask.Show();
        }

       
        private void delete(int count)
        {
            // Removes up to count characters from the end; once the text is empty, further
            // iterations change nothing.
            for (int i = 0; i < count; i++)
            {
                if (messageInput.Text.Length > 0)
                {
                    messageInput.Text = messageInput.Text.Remove(messageInput.Text.Length - 1, 1);
                }
            }
        }

        private void handleKey(string[] characters)
        {
            // Restarts the 10-tick timeout so a pending character survives while the same key is
            // pressed repeatedly.
            this.tickerMode = 1;
            this.ticker = 0;
            // n stays -1 when pendingCharacter is not among this key's entries (empty, null or
            // another key's), so nothing is deleted and the else branch appends characters[0].
            int n = -1;
            for (int i = 0; i < characters.Length; i++)
            {
                if (characters[i] == pendingCharacter)
                {
                    n = i;
                    // Deletes by the entry's length, not 1, so multi-character entries such as ".
                    // " or ":)" are removed whole. Example: pendingCharacter ":D" removes two
                    // characters before ":(" is appended.
                    delete(characters[n].Length);
                }
            }
            // The last entry wraps to the first. Example with key 2 { a, b, c, @ }: pending "@"
            // gives n = 3, so one character is deleted and "a" appended; pending "b" gives n = 1
            // and "c".
            if (n == characters.Length - 1)
            {
                messageInput.Text += characters[0];
                pendingCharacter = characters[0];
            }
            else
            {
                messageInput.Text += characters[n + 1];
                pendingCharacter = characters[n + 1];
            }
        }

        private void onButtonPress()
        {
            // Settings are read on every press, so a changed setting applies to the next key
            // without reloading the page.
            if (GetValueOrDefault<bool>(vibrationToggleKeyName, vibrationToggleDefault)){
                VibrateController vibration = VibrateController.Default;
                vibration.Start(TimeSpan.FromMilliseconds(45));
            }

            if (GetValueOrDefault<bool>(soundToggleKeyName, soundToggleDefault))
            {
                SoundEffectInstance instance = clickSound.CreateInstance();
                instance.Play();
            }
        }
        private void button1_Focus(object sender, RoutedEventArgs e)
        {
            highlightKey("1");
            // Moves focus off the key so it can gain focus again on the next tap. Feedback
            // follows, then the key's cycle, whose last entry is the digit itself.
            this.Focus();
            onButtonPress();
            string[] characters = { "?", "!", ",", ":", ";", "1" };
            handleKey(characters);
        }

        private void button2_Focus(object sender, RoutedEventArgs e)
        {
            highlightKey("2");
            this.Focus();
            onButtonPress();
            string[] characters = { "a", "b", "c", "@" };
            handleKey(characters);
        }

        private void button3_Focus(object sender, RoutedEventArgs e)
        {
            highlightKey("3");
            this.Focus();
            onButtonPress();
            string[] characters = { "d", "e", "f", "€", "3"};
            handleKey(characters);

        }

        private void button4_Focus(object sender, RoutedEventArgs e)
        {
            highlightKey("4");
            this.Focus();
            onButtonPress();
            string[] characters = { "g", "h", "i", "4" };
            handleKey(characters);
        }

        private void button5_Focus(object sender, RoutedEventArgs e)
        {
            highlightKey("5");
            this.Focus();
            onButtonPress();
            string[] characters = { "j", "k", "l", "5" };
            handleKey(characters);
        }

        private void button6_Focus(object sender, RoutedEventArgs e)
        {
            highlightKey("6");
            this.Focus();
            onButtonPress();
            string[] characters = { "m", "n", "o", "ö", "6" };
            handleKey(characters);
        }

        private void button7_Focus(object sender, RoutedEventArgs e)
        {
            highlightKey("7");
            this.Focus();
            onButtonPress();
            string[] characters = { "p", "q", "r", "s", "ß", "7" };
            handleKey(characters);

        }

        private void button8_Focus(object sender, RoutedEventArgs e)
        {
            highlightKey("8");
            this.Focus();
            onButtonPress();
            string[] characters = { "t", "u", "v", "ü", "8" };
            handleKey(characters);
        }

        private void button9_Focus(object sender, RoutedEventArgs e)
        {
            highlightKey("9");
            this.Focus();
            onButtonPress();
            string[] characters = { "w", "x", "y", "z", "9" };
            handleKey(characters);
        }

        private void button0_Focus(object sender, RoutedEventArgs e)
        {
            highlightKey("0");
            this.Focus();
            onButtonPress();
            string[] characters = { "+", "-", "(", ")", "=", "<", ">" };
            handleKey(characters);
        }

        private void buttonStar_Focus(object sender, RoutedEventArgs e)
        {
            highlightKey("star");
            this.Focus();
            onButtonPress();
            string[] characters = { "'", "\"", "*", "&", "$", "%", "^" };
            handleKey(characters);
        }

        private void buttonSpace_Focus(object sender, RoutedEventArgs e)
        {
            highlightKey("space");
            this.Focus();
            onButtonPress();
            // Two quick presses replace the space with a period and space; a third deletes both
            // characters of ". " and puts back a single space.
            string[] characters = { " ", ". " };
            handleKey(characters);
        }

        /// <summary>
        /// The dot key appends directly and ends the pending letter, so it never cycles. Its page
        /// focus and colour reset happen in Click instead.
        /// </summary>
        private void buttonDot_Focus(object sender, RoutedEventArgs e)
        {
            highlightKey("dot");
            onButtonPress();
            pendingCharacter = "";
            messageInput.Text += ".";
        }

        private void buttonDot_Click(object sender, RoutedEventArgs e)
        {
            this.Focus();
            resetKeyColors();
        }

        private void buttonSmileys_Focus(object sender, RoutedEventArgs e)
        {
            highlightKey("smileys");
            this.Focus();
            onButtonPress();
            string[] characters = {":)", ";)", ":D", ":(", ":P"};
            handleKey(characters);
        }

        private void buttonDelete_Focus(object sender, RoutedEventArgs e)
        {
            // Mode 0 stops the pending-character timeout. Clearing pendingCharacter keeps the next
            // letter press from replacing whatever character the deletion exposes.
            this.tickerMode = 0;
            highlightKey("delete");
            onButtonPress();
            pendingCharacter = "";

                delete(1);
        }

        private void buttonDelete_Hold(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // A hold switches tick to repeated deletion; ticker is zeroed so the first repeat
            // comes on the next tick.
            this.ticker = 0;
            this.tickerMode = 2;

        }

        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            resetKeyColors();
            this.Focus();
            // Releasing delete ends repeated deletion; mode 1 with an empty pendingCharacter only
            // resets the colours again after 10 ticks.
            this.tickerMode = 1;
        }



        public T GetValueOrDefault<T>(string Key, T defaultValue)
        {
            T value;

            // Keys not in storage return defaultValue; a stored value is cast to T, which throws
            // InvalidCastException if it was stored as another type.
            if (settings.Contains(Key))
            {
                value = (T)settings[Key];
            }
            else
            {
                value = defaultValue;
            }
            return value;
        }
    }
}
