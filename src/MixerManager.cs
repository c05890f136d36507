using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Moves the music between the mixer's snapshots.
/// </summary>
public class MixerManager : MonoBehaviour
{
	public static MixerManager instance;

	public AudioMixer mixer;
	public string currentSnapshot;

	void Awake() { instance = this; }

	/// <summary>
	/// Moves to the snapshot unless the mixer is already there; nothing without a mixer manager.
	/// </summary>
	public static void doTransition(string snapshot, float time)
	{
		if (!instance || instance.currentSnapshot == snapshot)
			return;
		instance.currentSnapshot = snapshot;
		instance.mixer.FindSnapshot(snapshot).TransitionTo(time);
	}
}
