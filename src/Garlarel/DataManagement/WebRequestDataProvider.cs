/*
 * Fetches resources over HTTP through UnityWebRequest: HEAD requests answer size and existence
 * queries, and GET downloads a whole resource into memory. Each request is awaited and disposed
 * inside its method, and errors become NetworkException, except in ExistsAsync, which reports them
 * as false.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Garlarel.Utils.Extensions;
using UnityEngine;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;

namespace Garlarel.DataManagement
{
    public class WebRequestDataProvider : IDataProvider
    {
        /// <summary>
        /// Needs a numeric Content-Length header; a response without one throws even if the request
        /// itself succeeded.
        /// </summary>
        public async Task<long> GetSizeAsync(string uri)
        {
            using (UnityWebRequest webRequest = UnityWebRequest.Head(uri))
            {
                await webRequest.SendWebRequest();
                
                var contentLength = webRequest.GetResponseHeader("Content-Length");
                
                if (contentLength != null && long.TryParse(contentLength, out var length))
                    return length;

                throw new NetworkException(
                    $"Request error \"{webRequest.error}\" on url: \"{uri}\".");
            }
        }

        /// <summary>
        /// Treats any response code below 400 as present, so redirects count as found, and a request
        /// that got no response as missing; the size is only logged.
        /// </summary>
        public async Task<bool> ExistsAsync(string uri)
        {
            using (UnityWebRequest webRequest = UnityWebRequest.Head(uri))
            {
                Debug.Log($"Checking {uri}.");
                
                await webRequest.SendWebRequest();

                bool found = !webRequest.isNetworkError && webRequest.responseCode < 400;

                if (found)
                {
                    var contentLength = webRequest.GetResponseHeader("Content-Length");
                
                    if (contentLength != null && long.TryParse(contentLength, out var length))
                        Debug.Log($"{uri} found. Size: {length}.");
                    else Debug.Log($"{uri} found.");
                }
                else Debug.Log($"{uri} not found.");
                
                return found;
            }
        }

        public async Task<Stream> GetStreamAsync(string uri)
        {
            using (UnityWebRequest request = UnityWebRequest.Get(uri))
            {
                // startTime serves only the duration log below.
                var startTime = DateTime.Now;

                Debug.Log($"Requesting {uri}.");

                await request.SendWebRequest();

                // HTTP error statuses and connection failures both throw, with Unity's error text
                // and the URL in the message.
                if (request.isHttpError || request.isNetworkError)
                    throw new NetworkException(
                        $"Request error \"{request.error}\" on url: \"{uri}\".");

                Debug.Log($"Got {uri} in {DateTime.Now - startTime}. Size: {request.downloadHandler.data.Length}.");

                // The whole body is buffered before returning; e.g. a 50 MB file is held in memory
                // in full before the caller reads a byte.
                return new MemoryStream(request.downloadHandler.data);
            }
        }
    }
}
