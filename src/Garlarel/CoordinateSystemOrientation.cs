/*
 * Four axis conventions: Y or Z up, each left- or right-handed.
 */
using Garlarel.Utils;
using Newtonsoft.Json;
#pragma warning disable 660, 661, 659

namespace Garlarel
{
    public enum CoordinateSystemOrientation { YUpLeftHanded, YUpRightHanded, ZUpLeftHanded, ZUpRightHanded }
}
