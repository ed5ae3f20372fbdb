/*
 * Two camera modes: Observer and Edit.
 */
namespace Garlarel.UI
{
    public enum CameraMode
    {
        Observer,
        Edit
    }
}
