/*
 * Code-behind for the About page; it only builds its XAML.
 */
using Microsoft.Phone.Controls;

namespace _9_Keyboard
{
    public partial class About : PhoneApplicationPage
    {
        public About()
        {
            InitializeComponent();
        }
    }
}
