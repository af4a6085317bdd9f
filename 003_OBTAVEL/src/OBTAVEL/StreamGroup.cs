/*
 * Audio groups for effects, voice and music; FX is the zero default.
 */
namespace OBTAVEL
{
    public enum StreamGroup
    {
        FX,
        VOICE,
        MUSIC,
    }
}
