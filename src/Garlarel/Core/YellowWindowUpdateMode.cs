/*
 * Flag set of update modes; values are powers of two, so they combine.
 */
using System;

namespace Garlarel.Core
{
    [Flags]
    public enum YellowWindowUpdateMode
    {
        None = 0,
        OnChange = 1,
        Manual = 2,
        EveryFrame = 4
    }
}
