// Stand-in for SteamManager (the Steamworks.NET helper, global namespace): the Steam client is
// always taken as running, served by the in-memory stand-ins in Steamworks.
public static class SteamManager
{
    public static bool Initialized => true;
}
