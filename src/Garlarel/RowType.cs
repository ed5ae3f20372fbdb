/*
 * Enumerates five row kinds, serialized to JSON through RowTypeConverter.
 */
using Garlarel.Utils;
using Newtonsoft.Json;
#pragma warning disable 659

namespace Garlarel
{
    [JsonConverter(typeof(RowTypeConverter))]
    public enum RowType
    {
        X,
        Y,
        XY,
        XMY,
        Proc,
    }
}
