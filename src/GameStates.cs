/// <summary>
/// The states GameController.Update runs through.
/// </summary>
public enum GameStates
{
    Home,
    WaitingStart,
    GameStart,
    GamePause,
    WaitingForRevive,
    GameWin,
    WatchingAds
}
