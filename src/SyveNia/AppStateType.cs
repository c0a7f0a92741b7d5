namespace SyveNia
{
    /// <summary>
    /// The states of the game root's state machine (GIGRoot) by name: GIGLoading is the loading
    /// state, which takes the id of the state to go to and that scene's data.
    /// </summary>
    public static class AppStateType
    {
        public const int GIGLoading = GIGRoot.LoadingState;
    }
}
