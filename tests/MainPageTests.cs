/*
 * Each test feeds the emulator a script of input lines, captures everything printed, and asserts
 * on that text. The settings store is one static dictionary that lives for the whole process, so
 * each test clears it first, and a test can also change it between two runs. Each Run builds a new
 * App, which becomes Application.Current, so after a run a test can still reach the last page
 * shown. The contacts picker and the message box read from the same input as the commands. A
 * script therefore mixes commands with their answers.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Xunit;

namespace _9_Keyboard.Tests
{
    public class MainPageTests
    {
        /// <summary>
        /// This is the same static instance the pages read, so values written here reach the next
        /// Run.
        /// </summary>
        IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

        public MainPageTests()
        {
            // xUnit builds a new instance for each test, so every test starts with an empty store,
            // and the pages fall back to their defaults.
            this.settings.Clear();
        }

        /// <summary>
        /// Runs the emulator on the script as its input and returns what it printed.
        /// </summary>
        static string Run(string script, bool light = false)
        {
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            // Lines that follow a command which opens the picker or a message box are consumed as
            // its answer, not as commands. For example, "Ann; 123" picks a contact, "ok" confirms,
            // and an empty line cancels.
            Console.SetIn(new StringReader(script));
            Emulator.Run(light);
            return output.ToString();
        }

        [Theory]
        [InlineData(false, "#FF1E1E1E", "#FF464646")]
        [InlineData(true, "#FFDCDCDC", "#FFFDFDFD")]
        public void StartTakesTheThemeColours(bool light, string background, string key)
        {
            // The colours come only from the page reacting to PhoneLightThemeVisibility, which Run
            // sets before navigating.
            Assert.Equal($"backgroundRectangle: {background}\nbuttonStarRectangle: {key}\n", Run("show backgroundRectangle\nshow buttonStarRectangle", light));
        }

        [Fact]
        public void TapsOfOneKeyCycleItsCharactersUntilTheLetterEnds()
        {
            // Trace: two taps give b, and after 450 ms a third tap still cycles to c, with the key
            // lit in the accent colour. After 500 ms more, the letter has ended and the key is
            // unlit. The next tap starts a new a, and a different key starts d at once, giving
            // "cad".
            string shown = Run("tap button2\ntap button2\nwait 450\ntap button2\nshow button2Rectangle\nwait 500\nshow button2Rectangle\ntap button2\ntap button3\nshow messageInput");
            Assert.Contains("button2Rectangle: #FF1BA1E2\nbutton2Rectangle: #FF464646\n", shown);
            Assert.EndsWith("messageInput: cad\n", shown);
        }

        [Fact]
        public void TheLastCharacterWrapsToTheFirst()
        {
            // The sixth tap lands on the first entry again, which holds only while the key's count
            // of entries divides six minus one, that is five.
            Assert.EndsWith("messageInput: :)\n", Run("tap buttonSmileys\ntap buttonSmileys\ntap buttonSmileys\ntap buttonSmileys\ntap buttonSmileys\ntap buttonSmileys\nshow messageInput"));
        }

        [Fact]
        public void DotAddsADotAtOnce()
        {
            Assert.EndsWith("messageInput: ..\n", Run("tap buttonDot\ntap buttonDot\nshow messageInput"));
        }

        [Fact]
        public void DeleteRemovesOneCharacterATapAndEveryTickWhileHeld()
        {
            // Trace: "adgj", then one tap of delete gives "adg". A hold has removed two more
            // characters within 50 ms. After release, 100 ms of clock removes none. Vibration
            // lines are stripped because each press prints one.
            string shown = Run("tap button2\ntap button3\ntap button4\ntap button5\ntap buttonDelete\nshow messageInput\nhold buttonDelete\nwait 50\nshow messageInput\nrelease buttonDelete\nwait 100\nshow messageInput");
            Assert.Contains("messageInput: adg\nmessageInput: a\nmessageInput: a\n", shown.Replace("[vibrate] 45 ms\n", ""));
        }

        [Fact]
        public void EachPressVibratesAndClicksAsTheSettingsSay()
        {
            // With an empty store, each key press, including delete, vibrates 45 ms and plays no
            // click. The second run starts a new App but keeps these stored values, so its key
            // press prints nothing.
            Assert.Equal("[vibrate] 45 ms\n[vibrate] 45 ms\n", Run("tap button2\ntap buttonDelete"));
            this.settings["vibrationToggle"] = false;
            this.settings["soundToggle"] = true;
            Assert.Equal("", Run("tap button2"));
        }

        [Fact]
        public void ChosenContactsAddUpAndCancelChangesNothing()
        {
            // Two picks add up, and the empty line cancels the third without a change. Names and
            // numbers each carry a "; " after them.
            string shown = Run("tap buttonAddContact\nAnn; 123\ntap buttonAddContact\nBob; 456\ntap buttonAddContact\n\nshow contactNameTitle\nappbar send");
            Assert.Contains("contactNameTitle: Ann; Bob; \n[messaging] to: 123; 456;  body: \n", shown);
        }

        [Fact]
        public void RemovingContactsAsksFirstAndOnlyWhenThereAreSome()
        {
            // The first tap, with no contacts, asks nothing, so "Remove contact" appears twice,
            // once for the cancel and once for the ok. After the ok removes Ann, send opens the
            // picker. The input then ends, which cancels, so the output ends on the picker's
            // prompt.
            string shown = Run("tap contactNameTitle\ntap buttonAddContact\nAnn; 123\ntap contactNameTitle\ncancel\nshow contactNameTitle\ntap contactNameTitle\nok\nshow contactNameTitle\nappbar send\n");
            Assert.Equal(2, Regex.Matches(shown, "Remove contact").Count);
            Assert.Contains("contactNameTitle: Ann; \n", shown);
            Assert.EndsWith("contactNameTitle: \n[contacts] Display Name; number:\n", shown);
        }

        [Fact]
        public void SendOpensTheComposerWithRecipientsElseThePicker()
        {
            // With no recipients, send opens the picker both times until Ann is chosen. The third
            // send carries the pending letter "a" as the body.
            string shown = Run("tap button2\nappbar send\n\nappbar send\nAnn; 123\nappbar send");
            Assert.Equal(2, Regex.Matches(shown, "contacts").Count);
            Assert.EndsWith("[messaging] to: 123;  body: a\n", shown);
        }

        [Fact]
        public void TheGapKeepsTheInputNearTheBottom()
        {
            string shown = Run("size contactChooserGrid 50\nsize messageInputBubbleGrid 100\nshow scrollViewerGap\nsize messageInputBubbleGrid 221\nshow scrollViewerGap");
            // The bubble grows by 121, but the gap falls only to 10, not to 0.
            Assert.Equal("scrollViewerGap: 121\nscrollViewerGap: 10\n", shown);
            // The page is read after Run returns, through the App that the last run left as
            // Application.Current.
            PhoneApplicationPage page = (PhoneApplicationPage)((PhoneApplicationFrame)Application.Current.RootVisual).Content;
            Assert.Equal(1000, ((ScrollViewer)page.FindName("mainScrollViewer")).VerticalOffset);
        }

        [Fact]
        public void ASettingChangedOnTheSettingsPageReachesTheNextKeyPress()
        {
            string shown = Run("tap button2\nappbar settings\nshow soundToggle\nshow vibrationToggle\ntap vibrationToggle\ntap soundToggle\nback\nshow messageInput\ntap button2");
            // The settings page shows sound False and vibration True from the defaults. Each tap
            // flips and stores a value at once, so after Back the same main page, still holding
            // "a", neither vibrates nor prints.
            Assert.Equal("[vibrate] 45 ms\nsoundToggle: False\nvibrationToggle: True\nmessageInput: a\n", shown);
            Assert.Equal(true, this.settings["soundToggle"]);
        }

        [Fact]
        public void TheAboutPageOpensAndBackReturns()
        {
            // The back stack keeps the main page instance, so its text survives the visit to
            // About.
            Assert.Equal("[vibrate] 45 ms\nappTitle: 9 Keyboard\nmessageInput: a\n", Run("tap button2\nappbar about\nshow appTitle\nback\nshow messageInput"));
        }

        [Fact]
        public void DotEndsThePendingLetter()
        {
            // A new "a" after the dot, instead of "b", shows that the dot closed the pending
            // letter.
            Assert.EndsWith("messageInput: a.a\n", Run("tap button2\ntap buttonDot\ntap button2\nshow messageInput"));
        }

        [Fact]
        public void DeleteEndsThePendingLetter()
        {
            // Trace: 9 twice gives "x", and 2 adds a pending "a". Delete removes it, and the next
            // tap of 2 gives "a" again, not "b".
            Assert.EndsWith("messageInput: xa\n", Run("tap button9\ntap button9\ntap button2\ntap buttonDelete\ntap button2\nshow messageInput"));
        }
    }
}
