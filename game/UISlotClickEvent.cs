using UnityEngine;
using UnityEngine.UI;



public class UISlotClickEvent : MonoBehaviour
{
	private bool isOccupied;
	private int slotIndex;

	private GameManager gameManager;
	private UIManager uiManager;

	public int SlotIndex
	{
		get { return slotIndex; }
	}

	public void Initialize(int index, bool unitSlot)
	{
		slotIndex = index;

		isOccupied = unitSlot;
	}
    
	void Start()
	{
		gameManager = GameManager.instance;
		uiManager = UIManager.instance;
	}

	public void OnClick()
	{
		// Clicks are ignored while the UI is in transition.
		if (uiManager.InTransition == true) return;


		Transform currentlySelect = GameManager.instance.GetSelectedUIElement();
		
		// Clicking the selected slot again deselects it; a unit's slot clicked while another unit's
		// slot is selected swaps the two units; any other slot takes the selection and opens its
		// upgrade options (a unit's slot) or its buy options (the add slot).
		if (currentlySelect == transform)
		{
			gameManager.SetSelectUIElement(null);
		}
		else if (isOccupied && currentlySelect != null && currentlySelect.GetComponent<UISlotClickEvent>() != null && currentlySelect.GetComponent<UISlotClickEvent>().isOccupied)
		{
			gameManager.SwapUnitSlot(currentlySelect, transform);
			gameManager.SetSelectUIElement(null);
		}
		else
		{
			gameManager.SetSelectUIElement(transform);

			uiManager.Animate(GetComponent<Button>(), transform.parent, 1.25f, 3.0f, UIEvent.BuyUnit, transform);

			if (isOccupied) uiManager.ShowUpgradeUnitOption(slotIndex);
			else uiManager.ShowBuyUnitOption(slotIndex);
		}
	}
}
