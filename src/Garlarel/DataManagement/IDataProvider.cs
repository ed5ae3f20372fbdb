/*
 * Abstracts reading resources by URI: an existence check, a size and a readable stream, all
 * asynchronous.
 */
using System.IO;
using System.Threading.Tasks;

namespace Garlarel.DataManagement
{
    public interface IDataProvider
    {
        Task<bool> ExistsAsync(string uri);
        
        Task<long> GetSizeAsync(string uri);
        
        Task<Stream> GetStreamAsync(string uri);
    }
}
