/*
 * Command run asynchronously against a context of type TContext.
 */
using System.Threading.Tasks;

namespace Garlarel.Commands
{
    public interface IAsyncCommand<TContext>
        where TContext : IExecutionContext
    {
        Task ExecuteAsync(TContext context);
    }
}
