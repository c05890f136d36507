// Stand-in for the runtime mesh batcher asset: it renders nothing, it only keeps whether the meshes are combined.
using UnityEngine;

public class RuntimeMeshBatcherController : MonoBehaviour
{
	public static RuntimeMeshBatcherController instance;
	public bool initCombined;

	void Awake() { instance = this; }

	public void CombineMeshes()
	{
		initCombined = true;
		Debug.Log("Meshes combined");
	}

	public void UncombineMeshes()
	{
		initCombined = false;
		Debug.Log("Meshes uncombined");
	}
}
