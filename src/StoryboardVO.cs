/// <summary>
/// Text and background for one storyboard step; the background is opaque unless the caller passes
/// false. The second constructor copies all three fields from another instance.
/// </summary>
public class StoryboardVO
{
  public string Text;
  public string BackgroundImageName;
  public bool HasOpaqueBackground;

  public StoryboardVO(string text, string backgroundImageName, bool hasOpaqueBackground = true)
  {
    this.Text = text;
    this.BackgroundImageName = backgroundImageName;
    this.HasOpaqueBackground = hasOpaqueBackground;
  }

  public StoryboardVO(StoryboardVO source)
    : this(source.Text, source.BackgroundImageName, source.HasOpaqueBackground)
  {
  }
}
