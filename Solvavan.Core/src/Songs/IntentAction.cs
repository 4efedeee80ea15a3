/*
 * Values a Song's Action can hold; unknown is the zero default.
 */
namespace Solvavan.Core.Songs
{
    public enum IntentAction
    {
        unknown,
        metachanged,
        playstatechanged,
        playbackstatechanged
    }

}
