/*
 * Static helpers that check elapsed time against Time.time, build TextMesh Pro colour and size
 * tags, format a countdown as m:ss and raise a Vector3.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// Small helpers for time and rich text.
/// </summary>
public static class Get
{
	public static bool IntervalElapsedSince(float since, float seconds)
	{
		return Time.time - since >= seconds;
	}

	public static string Colored(string text, Color color)
	{
		return "<color=#" + Hex(color.r) + Hex(color.g) + Hex(color.b) + ">" + text + "</color>";
	}

	public static string ColorString(object value, Color color)
	{
		return Colored(value.ToString(), color);
	}

	public static string Sized(string text, int size)
	{
		return "<size=" + size + ">" + text + "</size>";
	}

	public static void Clear(StringBuilder builder, bool releaseMemory)
	{
		builder.Length = 0;
		if (releaseMemory)
			builder.Capacity = 0;
	}

	/// <summary>
	/// Whole seconds as "m:ss".
	/// </summary>
	public static string timerToString(float seconds)
	{
		int whole = (int)seconds;
		// For example, 125.7 is cut to 125, which gives "2:05".
		return whole / 60 + ":" + (whole % 60).ToString("00");
	}

	public static Vector3 Above(this Vector3 position, float height)
	{
		return new Vector3(position.x, position.y + height, position.z);
	}

	private static string Hex(float channel)
	{
		// A channel is scaled to 0–255, truncated and written as two hex digits. For example, 1
		// gives FF and 0.5 gives 127.5, cut to 127, which is 7F, so cyan becomes
		// "<color=#00FFFF>". Alpha is left out of the tag.
		return ((int)(channel * 255)).ToString("X2");
	}
}
