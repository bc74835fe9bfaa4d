// Stand-in for the Game Center plug-in: no sign-in service here, the player is never signed in.
public static class GameCenter
{
    public static bool IsLeaderboardAvailable() { return false; }
}
