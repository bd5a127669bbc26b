// Stand-in for the AdColony ad network plug-in; the ad network is not rebuilt. A zone that is set has
// a rewarded video ready, and playing it prints that it played.
using System;

public static class AdColony
{
    public static bool IsV4VCAvailable (string zoneID)
    {
        // Any non-empty zone counts as ready here; the real plug-in needs a loaded video.
        return !string.IsNullOrEmpty (zoneID);
    }

    public static void ShowV4VC (string zoneID)
    {
        Console.WriteLine ("AdColony: a rewarded video played in zone " + zoneID);
    }
}
