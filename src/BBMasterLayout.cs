using System.Collections;
using UnityEngine;

/// <summary>
/// The reading screen's controller (tag "masterLayout"): a tapped link turns to its section or runs
/// through the action its section gave it; one link runs at a time.
/// </summary>
public class BBMasterLayout : MonoBehaviour
	{
	public GACombatController combatController;

	private BBStoryLink runningLink;

	public void linkTapped(BBStoryLink link)
		{
		if (runningLink != null || !link.isActiveFor (BBGameController.instance.character))
			return;
		if (link.delegateAction.Length == 0)
			{
			BBGameController.instance.loadSection (link.sectionID);
			return;
			}
		runningLink = link;
		SendMessage (link.delegateAction, link);
		}

	public void startRoll(BBRollLink link)
		{
		BBDiceThrower diceThrower = GameObject.Find ("DiceThrower").GetComponent<BBDiceThrower> ();
		diceThrower.rollDelegate = gameObject;
		diceThrower.delegateMessage = "rollDidFinishWithValues";
		diceThrower.throwDice (2);
		}

	public void startLuckRoll(BBLuckRollLink link)
		{
		startRoll (link);
		}

	public void rollDidFinishWithValues(ArrayList values)
		{
		int total = 0;
		foreach (int value in values)
			total += value;
		BBRollLink link = runningLink as BBRollLink;
		link.rollDidCompleteWithTotal (total);
		BBUIPopupPanel.sharedPopupPanel.setPopupContents (link.simpleRollPopupContent ());
		BBUIPopupPanel.sharedPopupPanel.buttonCount = 1;
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel (0, link.simpleRollPopupOkButton ());
		BBUIPopupPanel.sharedPopupPanel.setButtonAction (0, "rollDidComplete", gameObject);
		BBUIPopupPanel.sharedPopupPanel.showPopup ();
		}

	public void startSpecialLink(BBPopupLink link)
		{
		link.doPopup ();
		}

	public void startCombatRoll(BBCombatLink link)
		{
		BBNotificationServer.instance.postNotification ("BBCrossfadeToCombat");
		combatController.startCombat (link);
		}

	/// <summary>
	/// The running link is done; the page takes taps again.
	/// </summary>
	public void rollDidComplete()
		{
		runningLink = null;
		}
	}
