// Stand-in for the iTween argument-name helper (global class iT): the Hashtable key names for
// iTween.MoveTo and iTween.ScaleTo, as the game uses them (the same strings iTween reads).
public static class iT
{
    public static class MoveTo
    {
        public const string position = "position";
        public const string islocal = "islocal";
        public const string time = "time";
        public const string onstart = "onstart";
        public const string onstarttarget = "onstarttarget";
        public const string oncomplete = "oncomplete";
        public const string oncompletetarget = "oncompletetarget";
    }

    public static class ScaleTo
    {
        public const string scale = "scale";
        public const string islocal = "islocal";
        public const string time = "time";
    }
}
