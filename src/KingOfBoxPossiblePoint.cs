using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A place where the king of the boxes zone may stand.
/// </summary>
public class KingOfBoxPossiblePoint : MonoBehaviour
{
	public static List<KingOfBoxPossiblePoint> points = new List<KingOfBoxPossiblePoint>();

	void Awake() { points.Add(this); }
	void OnDestroy() { points.Remove(this); }
}
