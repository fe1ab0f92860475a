/*
 * A base component holding inspector-assigned sliders, images, texts and objects under headers,
 * with no behaviour; ActiveAbility inherits these slots.
 */
using UnityEngine;
using UnityEngine.UI;

public class StandardUI : MonoBehaviour
{
	[Header("Slider")]
	[Header("Main")]
	public Slider PrimarySlider;
	public Slider SecondarySlider;

	[Header("Image")]
	public Image PrimaryImage;
	public Image SecondaryImage;

	[Header("Text")]
	public Text PrimaryText;
	public Text SecondaryText;

	[Header("Object")]
	public GameObject PrimaryObject;
	public GameObject SecondaryObject;

	[Header("Extra")]
	public Image[] AltImages;
	public GameObject[] AltButtons;
	public Text[] AltText;
}
