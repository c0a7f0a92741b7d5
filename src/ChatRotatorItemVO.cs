using System;


/// <summary>
/// One banner entry in the chat rotator list.
/// </summary>
public class ChatRotatorItemVO : BaseVO
{

    public ChatRotatorItemVO ()
	{
	}


    /// <summary>
    /// Gets or sets image file, for now it will be absolute file path.
    /// </summary>
    public string img_file;

    /// <summary>
    /// String title
    /// </summary>
    public string title;

    /// <summary>
    /// string detail
    /// </summary>
    public string detail;

    /// <summary>
    /// Jump to the string destination
    /// </summary>
    public string destination;

    /// <summary>
    /// This string points to the jump destination (web url).
    /// </summary>
    public string link_url;

    /// <summary>
    /// Seconds this banner stays on screen before the next one.
    /// </summary>
    public int roll_seconds;

    /// <summary>
    /// Ordering key among banners; nothing in this class sorts by it.
    /// </summary>
    public int sort;

    /// <summary>
    /// Should this ChatRotator be displayed. 
    /// </summary>
    public int active;

    /// <summary>
    /// if emergency, then popup directly
    /// </summary>
    public int urgent;

    /// <summary>
    /// Declared without override, so it hides object.ToString and is only called through a
    /// ChatRotatorItemVO reference.
    /// </summary>
    public String ToString()
    {
        return String.Format("img_file:{0} title:{1} urgent:{2}", this.img_file, this.title, this.urgent);
    }
}
