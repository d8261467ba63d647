// Stand-in for the Unity engine: AssetBundleCreateRequest, a bundle read from memory (done at once).
namespace UnityEngine
{
	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundleCreateRequest(AssetBundle bundle)
		{
			assetBundle = bundle;
			Complete();
		}

		public AssetBundle assetBundle { get; private set; }
	}
}
