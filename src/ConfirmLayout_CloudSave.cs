/*
 * Confirm dialog that compares a local save with a cloud save. Each side shows bio bits, beasts,
 * mutations and the save date and time, with arrows showing the direction of the copy.
 * SetupConfirmLayoutParams copies everything from a ConfirmLayout_CloudSave_Params and picks the
 * normal or the error background set. Yes and No both close the dialog through ConfirmUIManager,
 * and Yes then runs the stored confirm function, if there is one.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ConfirmLayout_CloudSave : ConfirmLayout
{
	public enum BackgroundStyle
	{
		Normal,
		Error
	}
	
	public enum ArrowDirection
	{
		Left,
		Right
	}
	
	public delegate void ConfirmFunction();
	
	[Header("Background")]
	public GameObject imageContentNormal;
	public GameObject imageContentError;
	public GameObject imageHeaderNormal;
	public GameObject imageHeaderError;
	public GameObject imageFooterNormal;
	public GameObject imageFooterError;

	[Header("Image")]
	public Image imageCloudIcon;
	public Image imageArrowBioBits;
	public Image imageArrowBeasts;
	public Image imageArrowMutations;
	public Image imageArrowTime;
	
	[Header("Text")]
	public TextMeshProUGUI textTitle;
	public TextMeshProUGUI textLocalBioBits;
	public TextMeshProUGUI textLocalBeasts;
	public TextMeshProUGUI textLocalMutations;
	public TextMeshProUGUI textLocalDate;
	public TextMeshProUGUI textLocalTime;
	public TextMeshProUGUI textCloudBioBits;
	public TextMeshProUGUI textCloudBeasts;
	public TextMeshProUGUI textCloudMutations;
	public TextMeshProUGUI textCloudDate;
	public TextMeshProUGUI textCloudTime;
	public TextMeshProUGUI textOverwrite;

	[Header("Buttons")]
	public EpicButton btnConfirmYes;
	public EpicButton btnConfirmNo;

	public TextMeshProUGUI textYes;
	public TextMeshProUGUI textNo;

	/// <summary>
	/// Set only by SetupConfirmLayoutParams; while it is null, Yes only closes the dialog.
	/// </summary>
	protected ConfirmFunction _confirmFunction;
	
	protected override void Awake()
	{
		base.Awake();
		
		btnConfirmNo.onClick += ClickNo;
		btnConfirmYes.onClick += ClickYes;
		
		// Error art starts hidden, so only the normal art can show before parameters are applied.
		imageHeaderError.SetActive(false);
		imageFooterError.SetActive(false);
		imageContentError.SetActive(false);
	}

	public override void SetupConfirmLayoutParams(ConfirmLayoutParams confirmLayoutParams)
	{
		base.SetupConfirmLayoutParams(confirmLayoutParams);

		// Direct cast, so passing any other parameter type throws InvalidCastException.
		ConfirmLayout_CloudSave_Params parameters = (ConfirmLayout_CloudSave_Params)confirmLayoutParams;

		textTitle.text = parameters.title;
		
		imageCloudIcon.sprite = parameters.iconSprite;
		textLocalBioBits.text = parameters.localBioBits;
		textLocalBeasts.text = parameters.localBeasts;
		textLocalMutations.text = parameters.localMutations;

		// Dates and times use the current culture's short formats.
		textLocalDate.text = parameters.localTime.ToShortDateString();
		textLocalTime.text = parameters.localTime.ToShortTimeString();

		// All four arrows share one direction.
		ChangeArrowDirection(imageArrowBioBits, parameters.arrowDirection);
		ChangeArrowDirection(imageArrowBeasts, parameters.arrowDirection);
		ChangeArrowDirection(imageArrowMutations, parameters.arrowDirection);
		ChangeArrowDirection(imageArrowTime, parameters.arrowDirection);

		textCloudBioBits.text = parameters.cloudBioBits;
		textCloudBeasts.text = parameters.cloudBeasts;
		textCloudMutations.text = parameters.cloudMutations;
		
		textCloudDate.text = parameters.cloudTime.ToShortDateString();
		textCloudTime.text = parameters.cloudTime.ToShortTimeString();
		
		textOverwrite.text = parameters.overwrite;

		textYes.text = parameters.yesText;
		textNo.text = parameters.noText;

		// Exactly one background set ends up active, since BackgroundStyle has only these two
		// values.
		bool normal = parameters.backgroundColor == BackgroundStyle.Normal;
		bool error = parameters.backgroundColor == BackgroundStyle.Error;
		
		imageHeaderNormal.SetActive(normal);
		imageFooterNormal.SetActive(normal);
		imageContentNormal.SetActive(normal);
		imageHeaderError.SetActive(error);
		imageFooterError.SetActive(error);
		imageContentError.SetActive(error);

		_confirmFunction = parameters.confirmFunction;
	}

	private void ClickNo(EpicButton btn)
	{
		// No closes the dialog but never runs the confirm function.
		ConfirmUIManager.instance.Close();
	}

	private void ClickYes(EpicButton btn)
	{
		ConfirmUIManager.instance.Close();

		if (_confirmFunction != null) {
			_confirmFunction();
		}
	}

	private void ChangeArrowDirection(Image imageArrow, ArrowDirection arrowDirection)
	{
		// Flips the arrow by mirroring its x scale: Right gives +1 and Left gives -1, while y and
		// z are kept.
		Vector3 localScale = imageArrow.rectTransform.localScale;

		if (arrowDirection == ArrowDirection.Right) {
			localScale.x = 1;
		}
		else {
			localScale.x = -1;
		}

		imageArrow.rectTransform.localScale = localScale;
	}
}
