using UnityEngine;

/// <summary>
/// The king of the boxes zone; the game manager shows, moves and scales it.
/// </summary>
public class KingOfTheBoxSphere : MonoBehaviour
{
}
