// Stand-in for TextMesh Pro: a text label that holds its text and colour and draws nothing.
using UnityEngine;

namespace TMPro
{
	public class TextMeshProUGUI : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
	}
}
