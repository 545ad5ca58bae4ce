namespace MelriTix.Core.Enum
{
    /// <summary>
    /// Values start at 1, so a default zero value matches no member.
    /// </summary>
    public enum FieldsVisibility
    { 
        HasValueOnly = 1,
        ShowEmpty = 2,
        PublicAndShared = 3,
        CustomAndLorverelDefined = 4
    }
}
