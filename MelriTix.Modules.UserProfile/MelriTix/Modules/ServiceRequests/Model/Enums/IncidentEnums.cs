namespace MelriTix.Modules.ServiceRequests.Model.Enums
{
    /// <summary>
    /// Options for the visibility requirement of a field in an incident type form
    /// </summary>
    public enum IncidentFieldRequirements
    {
        /// <summary>
        /// Unspecified is 0, so a default or unset value reads as Unspecified.
        /// </summary>
        Unspecified,
        NotVisible,
        Optional,
        Mandatory,
        VisibleDefaultTrue,
        VisibleDefaultFalse
    }

    /// <summary>
    /// Specifies the possible incident priorities
    /// </summary>
    public enum IncidentPriorities
    {
        Unspecified,
        Low,
        Medium,
        High
    }

    /// <summary>
    /// Specifies the possible incident statuses
    /// </summary>
    public enum IncidentStatuses
    {
        /// <summary>
        /// Statuses are numbered from 0 in declaration order, so reordering changes stored numeric
        /// values.
        /// </summary>
        Unspecified,
        Open,
        Acknowledged,
        InProgress,
        Closed,
        CancelledInvalid,
        CancelledDuplicate
    }

    /// <summary>
    /// A list of flags that can be applied to an incident type
    /// </summary>
    public enum IncidentTypeFlags
    {
        /// <summary>
        /// Values are distinct single bits, so flags can be combined, e.g. Report | Feedback is 5;
        /// declaration order does not follow bit order.
        /// </summary>
        Report = 0x00000004,
        Feedback = 0x00000001,
        NotVisible = 0x00000002,
        ComplimentOrComment = 0x00000008,
    }

    /// <summary>
    /// The visibility of incidents
    /// </summary>
    public enum IncidentVisibilities
    {
        /// <summary>
        /// No member is 0, so a default value matches neither Private nor Public.
        /// </summary>
        Private = 1,
        Public = 2
    }

    /// <summary>
    /// A list of incident raising channels
    /// </summary>
    public enum ReportedByChannels
    {
        /// <summary>
        /// Numbering starts at 1; a default of 0 is not a named channel.
        /// </summary>
        MobileApp = 1,
        Web = 2,
        CallCentre = 3,
        WalkIn = 4
    }

    /// <summary>
    /// Specifies the possible types of owners
    /// </summary>
    public enum TypeOfOwners
    {
        None = 0,
        Facility = 1,
        Incident = 2,
        Contact = 3
    }

    /// <summary>
    /// Indicates whether the user is from call centre incident/reporter
    /// </summary>
    public enum UserTypes
    {
        Reporter
    }
}
