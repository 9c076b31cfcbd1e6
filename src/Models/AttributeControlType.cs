namespace Welvitia.Models
{
    /// <summary>
    /// How an attribute is entered; the numbers are the store's.
    /// </summary>
    public enum AttributeControlType
    {
        DropdownList = 1,
        RadioList = 2,
        Checkboxes = 3,
        TextBox = 4,
        Datepicker = 20,
    }
}
