// Stand-in for the Cimetrix CIMControlFramework host (Common.Commands), which can't be had: the
// results of the commands that a component runs on its queue.
using System.Threading.Tasks;

namespace Cimetrix.CimControlFramework.Common.Commands
{
    public interface ICommandResult
    {
        bool Succeeded { get; }

        bool Failed { get; }

        string ErrorCode { get; }
    }

    public interface ICommandProxy
    {
        /// <summary>
        /// Blocks until the command has run and returns its result.
        /// </summary>
        ICommandResult WaitForCompletion();
    }

    public static class CommandResults
    {
        public static ICommandResult Succeeded
        {
            get { return new CommandResult(true, string.Empty); }
        }

        public static ICommandResult Failed(string errorCode)
        {
            return new CommandResult(false, errorCode);
        }

        private class CommandResult : ICommandResult
        {
            public CommandResult(bool succeeded, string errorCode)
            {
                Succeeded = succeeded;
                ErrorCode = errorCode;
            }

            public bool Succeeded { get; private set; }

            public bool Failed
            {
                get { return !Succeeded; }
            }

            public string ErrorCode { get; private set; }

            public override string ToString()
            {
                return Succeeded ? "Succeeded" : "Failed " + ErrorCode;
            }
        }
    }

    /// <summary>
    /// Completed by the component's command thread once the command has run.
    /// </summary>
    public class CommandProxy : ICommandProxy
    {
        private readonly TaskCompletionSource<ICommandResult> mResult = new TaskCompletionSource<ICommandResult>();

        public void Complete(ICommandResult result)
        {
            mResult.SetResult(result);
        }

        public ICommandResult WaitForCompletion()
        {
            return mResult.Task.Result;
        }
    }
}
