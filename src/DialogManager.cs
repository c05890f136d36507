using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A pop-up panel that asks the player something.
/// </summary>
public class DialogManager : MonoBehaviour
{
	public enum DialogType { OkDialog, YesNoDialog }

	private static DialogManager instance;

	public CanvasGroup panel;
	public TextMeshProUGUI title;
	public TextMeshProUGUI text;
	public Button okButton;
	public Button yesButton;
	public Button noButton;

	private Action onYes;
	private Action onNo;

	void Awake() { instance = this; }

	/// <summary>
	/// Shows the panel with an OK button, or with Yes and No.
	/// </summary>
	public static void PopUpDialog(string title, string text, DialogType type, Action onYes, Action onNo = null)
	{
		instance.title.text = title;
		instance.text.text = text;
		instance.okButton.gameObject.SetActive(type == DialogType.OkDialog);
		instance.yesButton.gameObject.SetActive(type == DialogType.YesNoDialog);
		instance.noButton.gameObject.SetActive(type == DialogType.YesNoDialog);
		instance.onYes = onYes;
		instance.onNo = onNo;
		instance.Show(true);
	}

	/// <summary>
	/// The OK and the Yes button.
	/// </summary>
	public void Yes()
	{
		Answer(onYes);
	}

	public void No()
	{
		Answer(onNo);
	}

	private void Answer(Action callback)
	{
		Show(false);
		if (callback != null)
			callback();
	}

	private void Show(bool shown)
	{
		panel.alpha = shown ? 1 : 0;
		panel.interactable = shown;
		panel.blocksRaycasts = shown;
	}
}
