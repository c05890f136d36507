// Stand-in for the pathfinding asset: there is no navigation here, it only reports the area it would update.
using UnityEngine;

public class Pathfinder : MonoBehaviour
{
	public static Pathfinder Instance;

	void Awake() { Instance = this; }

	public void DynamicRaycastUpdate(Bounds bounds) { Debug.Log("Pathfinding updated over " + bounds); }
}
