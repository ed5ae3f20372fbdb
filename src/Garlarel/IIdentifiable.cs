/*
 * Exposes a read-only identifier typed as System.Guid.
 */
using System;
using Newtonsoft.Json;
#pragma warning disable 659

namespace Garlarel
{
    public interface IIdentifiable
    {
        Guid Guid { get; }
    }
}
