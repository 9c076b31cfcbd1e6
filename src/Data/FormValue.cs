namespace Welvitia.Data
{
    /// <summary>
    /// One form answer sent to the store, such as a product attribute or a customer attribute.
    /// </summary>
    public class FormValue
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
