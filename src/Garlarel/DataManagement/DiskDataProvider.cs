using System;
using System.IO;
using System.Threading.Tasks;

namespace Garlarel.DataManagement
{
    /// <summary>
    /// Reads from the local file system. Each method wraps a synchronous call in a completed task;
    /// the size and the stream come back as a faulted task carrying the exception when one is thrown.
    /// </summary>
    public class DiskDataProvider : IDataProvider
    {
        public Task<bool> ExistsAsync(string path)
        {
            try
            {
                return Task.FromResult(File.Exists(path));
            }
            catch
            {
                return null;
            }
        }

        public Task<long> GetSizeAsync(string path)
        {
            try
            {
                return Task.FromResult(new FileInfo(path).Length);
            }
            catch (Exception e)
            {
                return Task.FromException<long>(e);
            }
        }

        public Task<Stream> GetStreamAsync(string path)
        {
            try
            {
                // The caller owns the returned stream and must dispose it.
                return Task.FromResult((Stream)File.OpenRead(path));
            }
            catch (Exception e)
            {
                return Task.FromException<Stream>(e);
            }
        }
    }
}
