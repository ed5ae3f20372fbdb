/*
 * A window type with no behaviour beyond what AbstractWindow provides.
 */
using UnityEngine;

namespace Garlarel
{
    public class Inset : AbstractWindow
    {
    }
}
