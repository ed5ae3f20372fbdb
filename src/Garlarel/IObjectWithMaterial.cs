/*
 * Exposes a read-only Unity Material.
 */
using UnityEngine;

namespace Garlarel
{
    public interface IObjectWithMaterial
    {
        Material Material { get; }
    }
}
