// Stand-in for SA.Common.Models.Result (Android Native plugin): the outcome a service hands to its
// event handlers.
namespace SA.Common.Models
{
    public class Result
    {
        public Result(bool isSuccess)
        {
            IsSuccess = isSuccess;
        }

        public bool IsSuccess { get; private set; }
    }
}
