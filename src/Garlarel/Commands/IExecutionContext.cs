namespace Garlarel.Commands
{
    /// <summary>
    /// Marks what a command is executed with.
    /// </summary>
    public interface IExecutionContext
    {
    }
}
