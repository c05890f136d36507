/*
 * Shows one alert at a time on the top label. Alert sets its text, colour and a hide time, and
 * Update hides it once Time.time reaches that time. An AlertManager must be awake before the first
 * Alert.
 */
using TMPro;
using UnityEngine;

public enum AlertType { Top }

/// <summary>
/// Shows short alerts on a label for a while.
/// </summary>
public class AlertManager : MonoBehaviour
{
	private static AlertManager instance;

	public TextMeshProUGUI topText;

	private float hideTime;

	void Awake() { instance = this; }

	public static void Alert(string text, Color color, AlertType type, float seconds)
	{
		instance.topText.text = text;
		instance.topText.color = color;
		instance.topText.enabled = true;
		instance.hideTime = Time.time + seconds;
	}

	void Update()
	{
		if (topText.enabled && Time.time >= hideTime)
			topText.enabled = false;
	}
}
