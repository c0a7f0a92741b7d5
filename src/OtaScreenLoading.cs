using UnityEngine;

/// <summary>
/// The loading screen shown while downloaded (over-the-air) assets are prepared: PreloadManager
/// shows it (activates its object) and ends it with Finish. The guidance waits while it runs.
/// </summary>
public class OtaScreenLoading : MonoBehaviour
{
    public bool IsRunning()
    {
        return gameObject.activeSelf;
    }

    public void Finish()
    {
        gameObject.SetActive(false);
    }
}
