/*
 * Plain settings object that describes one form field: its label, control type, keyboard, choice
 * list, password masking and a flag defaulting to true.
 */
namespace Welvitia.Models
{
    using System;
    using System.Windows.Input;
    using Newtonsoft.Json;
    using Xamarin.Forms;

    public class AttributeControl
    {
        public string Title { get; set; }
        public AttributeControlType Type { get; set; }
        public Keyboard Keyboard { get; set; }
        public string[] Values { get; set; }
        public bool Main { get; set; } = true;
        public bool IsPassword { get;  set; }
    }
}
