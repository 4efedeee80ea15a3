/*
 * Music platforms a song can belong to; Song starts every instance as Global.
 */
namespace Solvavan.Core
{
    public enum PlayerType
    {
        Global,
        Google,
        Spotify,
        Amazon,
        Napster,
        Apple,
        Youhole,
        Deezer,
        Pandora,
        NEWPLAYER
    }
}
