/*
 * Three surface kinds: Face, Hole and Canvas.
 */
namespace Garlarel.SceneManagement
{
    public enum CeramicSurfaceType
    {
        Face, Hole, Canvas
    }
}
