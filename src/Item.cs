/// <summary>
/// An item (song) as analytics reports it.
/// </summary>
public class Item
{
    public string path;
    public string name;
    public string type;
}
