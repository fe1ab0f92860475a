/*
 * Drives an ability button: it shows the name and remaining uses, disables itself while the charge
 * image has any fill or no uses remain, and toggles itself as GameManager's selected element on
 * click.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilityClickEvent : UIClickEvent
{
	[Header("UI Display")]
	public string AbilityName = "NAME";
	public Text AbilityLabel;
	public Text AmountLabel;
	public float ClickScale = 1.5f;
	public Button AbilityButton;
	public Image AbilityIcon;
	public Image AbilityCharge;
	public float Cooldown = 1.0f;

	[Header("Values")]
	public int TotalAmount;

	[Header("Modifiers")]
	public AbilityAttribute AbilityAttribute;
	public float AbilitySize = 10.0f;

	private GameManager gameManager;

	/// <summary>
	/// Setting this rewrites the count label and rechecks interactability; assigning TotalAmount
	/// directly does neither.
	/// </summary>
	public int AbilityAmount
	{
		get
		{
			return TotalAmount;
		}
		set
		{
			TotalAmount = value;
			AmountLabel.text = TotalAmount.ToString();

			VerifyInteractable();
		}
	}

	public void Initialize()
	{
		AbilityLabel.text = AbilityName;

		AbilityCharge.fillAmount = 0.0f;

		AbilityAttribute.AbilitySize = new Vector2(AbilitySize, AbilitySize);

		AbilityAmount = TotalAmount;
	}

	void Start()
	{
		gameManager = GameManager.instance;
	}

	public void VerifyInteractable()
	{
		if (AbilityCharge.fillAmount > 0.0f)
		{
			AbilityButton.interactable = false;
		}
		else
			AbilityButton.interactable = TotalAmount > 0 ? true : false;
	}

	/// <summary>
	/// Replaces the base click entirely, so no click sound plays; clicking the already selected
	/// button again clears the selection.
	/// </summary>
	public override void OnClick()
	{
		if (gameManager.GetSelectedUIElement() == transform)
		{
			gameManager.SetSelectUIElement(null);
		}
		else
		{
			gameManager.SetSelectUIElement(transform);

			UIManager.instance.Animate(AbilityButton, transform, ClickScale, 5.0f, UIEvent.Ability, transform);
		}
	}
}
