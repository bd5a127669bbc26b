/*
 * Passes PlayV4VCAd's zone ID to AdColony.ShowV4VC and ignores both popup flags.
 */
using UnityEngine;

public class AdColControl : MonoBehaviour
{
    public string AndroidZoneID;

    public void PlayV4VCAd (string zoneID, bool prePopup, bool postPopup)
    {
        AdColony.ShowV4VC (zoneID);
    }
}
