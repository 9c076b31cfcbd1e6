namespace Welvitia.Views
{
    /// <summary>
    /// The sections MainPage shows; Landing is the root page itself.
    /// </summary>
    public enum ViewType
    {
        Landing,
        Individuals,
        Corporates,
        Orders,
        About,
    }
}
