/// <summary>
/// Tab button data: id, label and two skin names, which default to the blue normal and pressed
/// skins.
/// </summary>
public class TabButtonVO
{
  public string label;
  public string id;
  public string normalSkin;
  public string pressSkin;

  public TabButtonVO(string id, string label, string normalSkin = "button_blue_normal", string pressSkin = "button_blue_down")
  {
    this.id = id;
    this.label = label;
    this.normalSkin = normalSkin;
    this.pressSkin = pressSkin;
  }
}
