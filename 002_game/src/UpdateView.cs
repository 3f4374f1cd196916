using com.game.basescript;
using UnityEngine;

/// <summary>Shows how much the asset update has downloaded, as a log line each time it grows.</summary>
public class UpdateView : Singleton<UpdateView>
{
    private long shownSize;

    public void UpdateDownLoadSize()
    {
        if (ClientUpdate.downLoadSize != shownSize)
        {
            shownSize = ClientUpdate.downLoadSize;
            Debug.Log("update: downloaded " + (shownSize / 1024f).ToString("0.0") + " KB");
        }
    }
}
