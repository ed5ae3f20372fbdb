/*
 * Four choices: change both sides, left only, right only, or nothing.
 */
namespace Garlarel.RoomBuilderModule
{
    public enum WallChangeMethod
    {
        ChangeBoth,
        ChangeLeft,
        ChangeRight,
        Nothing
    }
}
