// Stand-in for the Unity engine: AssetBundleRequest, an asset load from a bundle (done at once).
namespace UnityEngine
{
	public class AssetBundleRequest : AsyncOperation
	{
		internal AssetBundleRequest(Object asset, Object[] allAssets)
		{
			this.asset = asset;
			this.allAssets = allAssets;
			Complete();
		}

		public Object asset { get; private set; }

		public Object[] allAssets { get; private set; }
	}
}
