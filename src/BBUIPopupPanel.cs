using System;
using UnityEngine;

/// <summary>
/// The shared popup: its contents label, up to buttons.Length buttons (each a UIButtonMessage that
/// sends "buttonPressed" here) with their labels, and a text input. A button press hides the
/// popup, then runs the button's action.
/// </summary>
public class BBUIPopupPanel : MonoBehaviour
	{
	public static BBUIPopupPanel sharedPopupPanel;

	public UILabel contentsLabel;
	public GameObject[] buttons;
	public UILabel[] buttonLabels;
	public UIInput input;

	private Action[] buttonActions;
	private int shownButtons;

	void Awake()
		{
		sharedPopupPanel = this;
		}

	public void setPopupContents(string contents)
		{
		contentsLabel.text = contents;
		}

	public void appendPopupContents(string contents)
		{
		contentsLabel.text += contents;
		}

	/// <summary>
	/// How many buttons show, from the first.
	/// </summary>
	public int buttonCount
		{
		get { return shownButtons; }
		set
			{
			shownButtons = value;
			for (int i = 0; i < buttons.Length; i++)
				buttons[i].SetActive (i < value);
			}
		}

	public void setButtonLabel(int index, string label)
		{
		buttonLabels[index].text = label;
		}

	public void setButtonAction(int index, Action action)
		{
		if (buttonActions == null)
			buttonActions = new Action[buttons.Length];
		buttonActions[index] = action;
		}

	public void setButtonAction(int index, string message, GameObject target)
		{
		setButtonAction (index, delegate() {
			target.SendMessage (message);
		});
		}

	public void setButtonAction(int index, string message, BBPopupLink popupLink)
		{
		setButtonAction (index, delegate() {
			popupLink.performPopupButtonAction (index);
		});
		}

	/// <summary>
	/// Shows the input with this prompt, empty, until the popup is taken down.
	/// </summary>
	public void setInputLabel(string label)
		{
		input.defaultText = label;
		input.text = string.Empty;
		input.gameObject.SetActive (true);
		}

	public string inputString()
		{
		return input.text;
		}

	public void showPopup()
		{
		gameObject.SetActive (true);
		}

	public void unpop()
		{
		input.gameObject.SetActive (false);
		gameObject.SetActive (false);
		}

	void buttonPressed(GameObject button)
		{
		int index = Array.IndexOf (buttons, button);
		unpop ();
		if (buttonActions != null && buttonActions[index] != null)
			buttonActions[index] ();
		}
	}
