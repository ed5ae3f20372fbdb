/*
 * Gives UnityWebRequestAsyncOperation a GetAwaiter method, which is what lets C# code await it.
 * UnityWebRequestAwaiter does the awaiting.
 */
using System.Runtime.CompilerServices;
using UnityEngine.Networking;

namespace Garlarel.Utils.Extensions
{
    public static class UnityWebRequestAsyncOperationExtension
    {
        public static UnityWebRequestAwaiter GetAwaiter(this UnityWebRequestAsyncOperation asyncOperation)
        {
            return new UnityWebRequestAwaiter(asyncOperation);
        }
    }
}
