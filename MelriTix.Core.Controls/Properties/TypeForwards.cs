using System.Runtime.CompilerServices;

// CustomEditor lives in MelriTix.Core; pages that load it from this assembly find it here.
[assembly: TypeForwardedTo(typeof(MelriTix.Core.Controls.CustomEditor))]
