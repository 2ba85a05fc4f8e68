/*
 * Switches for development builds: lettershown makes the board show every cell's letter from the
 * start. Off in the game.
 */
public static class DevelopmentOnly
{
    public static bool lettershown = false;
}
