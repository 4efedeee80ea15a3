/*
 * Turns a PlayerType into the platform title the server uses for it. Every title is the member's
 * name except Youhole's, which is not a PlayerType name, so parsers of titles miss it.
 */
namespace Solvavan.Core
{
    public static class Reformation
    {
        public static string PlayerToString(PlayerType player)
        {
            return player == PlayerType.Youhole ? "YouTube Music" : player.ToString();
        }
    }
}
