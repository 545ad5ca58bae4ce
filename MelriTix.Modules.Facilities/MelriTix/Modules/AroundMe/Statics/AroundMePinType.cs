namespace MelriTix.Modules.AroundMe.Statics
{
    /// <summary>
    /// The kinds of pin put on a map; a pin's Type holds one of these.
    /// </summary>
    public static class AroundMePinType
    {
        public const int Station = 1;
    }

    /// <summary>
    /// The same pin kinds under the names the map pages check a tapped pin against.
    /// </summary>
    public static class PinFlags
    {
        public const int Facility = AroundMePinType.Station;
    }
}
