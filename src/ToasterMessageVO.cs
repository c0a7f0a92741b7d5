/// <summary>
/// Toaster message fixed at construction and read through getter-only properties. The icon defaults
/// to null and Duplicated defaults to false.
/// </summary>
public class ToasterMessageVO
{
  private string text;
  private string iconName;
  private bool duplicated;

  public ToasterMessageVO(string text, string iconName = null, bool duplicated = false)
  {
    this.text = text;
    this.iconName = iconName;
    this.duplicated = duplicated;
  }

  public string Text
  {
    get
    {
      return this.text;
    }
  }

  public string IconName
  {
    get
    {
      return this.iconName;
    }
  }

  public bool Duplicated
  {
    get
    {
      return this.duplicated;
    }
  }
}
