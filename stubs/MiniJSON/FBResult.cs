// Stand-in for the Facebook Unity SDK's FBResult (the answer to an SDK call), beside the SDK's
// MiniJSON: the game reads its Text (the answer's JSON); Error names what went wrong, if anything.
public class FBResult
{
    public FBResult(string text, string error = null)
    {
        Text = text;
        Error = error;
    }

    public string Text { get; private set; }

    public string Error { get; private set; }
}
