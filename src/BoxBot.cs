using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A practice bot of the waiting minigame. The active ones are listed.
/// </summary>
public class BoxBot : MonoBehaviour
{
	public static List<BoxBot> bots = new List<BoxBot>();

	void OnEnable() { bots.Add(this); }
	void OnDisable() { bots.Remove(this); }
}
