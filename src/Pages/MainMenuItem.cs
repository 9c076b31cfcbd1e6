/*
 * Menu entry data pairing a view type with its title and icon.
 */
using Welvitia.Pages;
using Xamarin.Forms;

namespace Welvitia.Pages
{
    public class MainMenuItem
    {
        public Views.ViewType ViewType { get; set; }
        public string Title { get; set; }
        public string Icon { get; set; }
    }
}
