/*
 * Pairs a short language id with a display name; ToString returns the name so list controls show
 * it.
 */
namespace BrowserClient
{
  public class Language
  {
    public Language(short _id, string _name)
    {
      id = _id;
      name = _name;
    }
    public short id { get; private set; }
    public string name { get; private set; }
    public override string ToString()
    {
      return name;
    }
  }
}
