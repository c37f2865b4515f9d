/*
 * Drives a stage-select tile's hover, up, down and locked visuals from the OUYA button's focus and
 * press callbacks, using the StageSelector on the same GameObject. Each branch that changes
 * visuals leaves exactly one of the four objects active, and only a press on an unlocked stage
 * forwards a click to the UI item.
 */
using UnityEngine;

public class OuyaButtonStageSelect : OuyaButton
{
    public StageSelector selector;

    public override void Awake()
    {
        // Cached first, so the selector is already set when the base Awake runs.
        selector = GetComponent<StageSelector>();
        base.Awake();
    }

    public override void OnUnSelected()
    {
        if(selector == null)
        {
            selector = GetComponent<StageSelector>();
        }

        // Refreshes isUnlocked before choosing between the locked and up visuals.
        selector.CheckUnlocked();

        if (selector.isUnlocked == false)
        {
            selector.hoverGameObject.SetActive(false);
            selector.upGameObject.SetActive(false);
            selector.downGameObject.SetActive(false);
            selector.lockedGameObject.SetActive(true);
        }
        else
        {
            selector.hoverGameObject.SetActive(false);
            selector.upGameObject.SetActive(true);
            selector.downGameObject.SetActive(false);
            selector.lockedGameObject.SetActive(false);
        }
    }

    public override void OnSelected()
    {
        if(selector == null)
        {
            selector = GetComponent<StageSelector>();
        }

        selector.hoverGameObject.SetActive(true);
        selector.upGameObject.SetActive(false);
        selector.downGameObject.SetActive(false);
        selector.lockedGameObject.SetActive(false);
    }

    public override void OnPress()
    {
        // isUnlocked is read as it stands, without the refresh done on unselect; a press on a
        // locked stage does nothing.
        if (selector.isUnlocked == true)
        {
            selector.hoverGameObject.SetActive(false);
            selector.upGameObject.SetActive(false);
            selector.downGameObject.SetActive(true);
            selector.lockedGameObject.SetActive(false);

            btn.uiItem.SimulateClick();
        }
    }
}
