namespace MelriTix.Core.Models
{
    /// <summary>
    /// Status of an answer: Code is the status as text, such as "200" or "500".
    /// </summary>
    public class Meta
    {
        public string Code { get; set; }
        public string Message { get; set; }
    }
}
