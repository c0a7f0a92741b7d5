/// <summary>
/// Told how a load of asset bundles into memory goes (AssetBundleManager.LoadToCache): each
/// bundle's progress, a bundle that failed, and the end of the load.
/// </summary>
public interface AssetBundleDelegate
{
	void OnProgress(int currentLoaded, int totalLoaded, string bundleUrl = "", int version = -1);

	void OnError(string error);

	void OnComplete();
}
