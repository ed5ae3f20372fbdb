/*
 * Lets a UnityWebRequest operation be awaited. It subscribes to the operation's completed event on
 * construction and then runs the continuation that await registered. IsCompleted lets await skip
 * suspending when the request is already done. GetResult returns nothing, so the response is read
 * from the request itself.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Networking;

namespace Garlarel
{
    public class UnityWebRequestAwaiter : INotifyCompletion
    {
        private readonly UnityWebRequestAsyncOperation _asyncOperation;
        private Action _continuation;
        
        public UnityWebRequestAwaiter(UnityWebRequestAsyncOperation asyncOperation)
        {
            _asyncOperation = asyncOperation;
            asyncOperation.completed += OnRequestCompleted;
        }

        public bool IsCompleted => _asyncOperation.isDone;

        public void GetResult()
        {
        }

        /// <summary>
        /// Only one continuation is held; a later call replaces it.
        /// </summary>
        public void OnCompleted(Action continuation)
        {
            _continuation = continuation;
        }

        private void OnRequestCompleted(AsyncOperation obj)
        {
            _continuation?.Invoke();
        }
    }
}
