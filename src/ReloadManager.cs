using UnityEngine;

/// <summary>
/// Lives in the "Reload" scene between two matches: the master client loads the next level.
/// </summary>
public class ReloadManager : MonoBehaviour
{
	public static string lastLevelLoaded;

	void Start()
	{
		if (PhotonNetwork.isMasterClient)
			CGameManager.LoadRandomLevel();
	}
}
