/*
 * Command run synchronously against a context of type TContext.
 */
namespace Garlarel.Commands
{
    public interface ICommand<TContext>
        where TContext : IExecutionContext
    {
        void Execute(TContext context);
    }
}
