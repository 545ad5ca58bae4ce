namespace MelriTix.Modules.Facilities.Models
{
    /// <summary>
    /// One entry of a server reference list (drop-down), such as a facility type.
    /// </summary>
    public class ReferenceList
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
