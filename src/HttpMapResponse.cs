/// <summary>
/// Wraps a nested result whose only field is the map_simple string.
/// </summary>
public class HttpMapResponse
{
    public HttpMapResponseResult result;
    
    public class HttpMapResponseResult
    {
        public string map_simple;
    }
}
