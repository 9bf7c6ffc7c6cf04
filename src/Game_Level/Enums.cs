/*
 * Categories for level objects, plus Base as the only mirror kind.
 */
namespace Scrpts.Game_Level
{
    public enum ObjectType
    {
        Laser,
        Mirror,
        None
    }

    public enum MirrorType
    {
        Base
    }
}
