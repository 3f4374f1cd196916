using com.game.start;
using UnityEngine;

/// <summary>Added on store channels, whose builds come from the store: notes the apk version the platform gave.</summary>
public class UpdateDataManager : MonoBehaviour
{
    private void Start()
    {
        Debug.Log("apk version " + AppStart.versionCode);
    }
}
