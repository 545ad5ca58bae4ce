namespace MelriTix.Core.Models
{
    /// <summary>
    /// An answer that only tells whether the call succeeded.
    /// </summary>
    public class ResultModel
    {
        public bool IsSuccess { get; set; }
    }

    /// <summary>
    /// An answer with its status in Meta and its payload in Data.
    /// </summary>
    public class ResultModel<T>
    {
        public Meta Meta { get; set; }
        public T Data { get; set; }
    }
}
