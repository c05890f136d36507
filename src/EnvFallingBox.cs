using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A box that falls onto the map. The active ones are listed.
/// </summary>
public class EnvFallingBox : MonoBehaviour
{
	public static List<EnvFallingBox> dynBoxes = new List<EnvFallingBox>();

	void OnEnable() { dynBoxes.Add(this); }
	void OnDisable() { dynBoxes.Remove(this); }
}
