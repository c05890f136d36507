using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A place on the ground where players and bots spawn.
/// </summary>
public class SpawnPoint : MonoBehaviour
{
	public static List<SpawnPoint> points = new List<SpawnPoint>();

	void Awake() { points.Add(this); }
	void OnDestroy() { points.Remove(this); }

	public Vector3 GetGroundPosition(float height)
	{
		return transform.position.Above(height);
	}

	/// <summary>
	/// The point whose nearest live player is farthest away; any point when none is alive.
	/// </summary>
	public static SpawnPoint GetIsolatedSpawnPoint()
	{
		SpawnPoint best = points[Random.Range(0, points.Count)];
		float bestDistance = DistanceToNearestLivePlayer(best.transform.position);
		for (int i = 0; i < points.Count; i++)
		{
			float distance = DistanceToNearestLivePlayer(points[i].transform.position);
			if (distance > bestDistance)
			{
				best = points[i];
				bestDistance = distance;
			}
		}
		return best;
	}

	/// <summary>
	/// Of a few random places on the map's floor (the bottom of its bounds), the one farthest from
	/// the live players.
	/// </summary>
	public static Vector3 GetRealRandomIsolatedFloorPos()
	{
		Bounds map = CGameManager.Instance.wholeMap.bounds;
		Vector3 best = map.center;
		float bestDistance = -1f;
		for (int i = 0; i < 5; i++)
		{
			Vector3 floor = new Vector3(Random.Range(map.min.x, map.max.x), map.min.y, Random.Range(map.min.z, map.max.z));
			float distance = DistanceToNearestLivePlayer(floor);
			if (distance > bestDistance)
			{
				best = floor;
				bestDistance = distance;
			}
		}
		return best;
	}

	private static float DistanceToNearestLivePlayer(Vector3 position)
	{
		float nearest = float.MaxValue;
		for (int i = 0; i < CPlayerManager.playersList.Count; i++)
		{
			if (CPlayerManager.playersList[i].state == PlayerState.Alive)
				nearest = System.Math.Min(nearest, Vector3.Distance(position, CPlayerManager.playersList[i].transform.position));
		}
		return nearest;
	}
}
