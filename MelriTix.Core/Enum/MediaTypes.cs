/*
 * Media kinds as bit flags, so values combine, e.g. Photo | Audio = 5.
 */
using System;

namespace MelriTix.Core.Enum
{
    [Flags]
    public enum MediaTypes
    {
        Photo = 1,
        Video = 2,
        Audio = 4
    }
}
