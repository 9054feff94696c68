/*
 * Immutable outcome of a typed authorization check, made of a success flag and an optional failure
 * reason, with cached instances for success and for a failure without a reason.
 */
using System.Threading.Tasks;

namespace QuareRix.StalcraftClan.Security
{
    public struct TypedAuthorizationResult
    {
        public static TypedAuthorizationResult Success { get; } = new TypedAuthorizationResult(true, null);
        private static readonly TypedAuthorizationResult _fail = new TypedAuthorizationResult(false, null);

        public bool Succeeded { get; }
        public string Reason { get; }

        private TypedAuthorizationResult(bool succeeded, string reason)
        {
            this.Succeeded = succeeded;
            this.Reason = reason;
        }

        public static TypedAuthorizationResult Fail(string reason) => new TypedAuthorizationResult(false, reason);
        public static TypedAuthorizationResult Fail() => _fail;
        /// <summary>
        /// Wraps the value in an already completed task, for policy methods that must return a Task
        /// without awaiting anything.
        /// </summary>
        public Task<TypedAuthorizationResult> AsTask() => Task.FromResult(this);
    }
}
