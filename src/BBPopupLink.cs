using System.Collections;
using UnityEngine;

/// <summary>
/// A link that runs in the shared popup: its buttons come back to performPopupButtonAction.
/// </summary>
public abstract class BBPopupLink : BBStoryLink
	{
	public BBPopupLink(Hashtable aRecord) : base(aRecord)
		{
		}

	public abstract void doPopup();

	public abstract void performPopupButtonAction(int actionIndex);

	/// <summary>
	/// Takes the popup down and ends the link, so the page takes taps again.
	/// </summary>
	public void finishPopup()
		{
		BBUIPopupPanel.sharedPopupPanel.unpop ();
		GameObject.FindGameObjectWithTag ("masterLayout").GetComponent<BBMasterLayout> ().rollDidComplete ();
		}
	}
