
/// <summary>
/// Pairs a color string with an array of user ids.
/// </summary>
public class WhiteChatListVO
{
    public string color;
    public int[] userid_list;

   
}
