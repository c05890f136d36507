using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A spot of the map with several layouts of boxes, of which one is shown.
/// </summary>
public class BoxRandomizer : MonoBehaviour
{
	public static List<BoxRandomizer> randomizers = new List<BoxRandomizer>();

	public int ID;
	public GameObject[] Options;

	private int option = -1;

	void Awake() { randomizers.Add(this); }
	void OnDestroy() { randomizers.Remove(this); }

	public void SetOption(int i)
	{
		option = i;
		for (int o = 0; o < Options.Length; o++)
			Options[o].SetActive(o == i);
	}

	/// <summary>
	/// True only when the randomizer of that ID showed another option.
	/// </summary>
	public static bool SetOptionByID(int id, int i)
	{
		for (int r = 0; r < randomizers.Count; r++)
		{
			if (randomizers[r].ID == id && randomizers[r].option != i)
			{
				randomizers[r].SetOption(i);
				return true;
			}
		}
		return false;
	}
}
