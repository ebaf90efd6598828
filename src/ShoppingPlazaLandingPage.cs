/*
 * Runs the shopping plaza landing page. Awake finds the boy and girl clothing buttons under a
 * fixed path and shows only the one matching the user's chosen clothing store. It then starts a
 * coroutine that highlights the buttons left to right, with touch disabled until it completes.
 * Start sets alpha on the page's buttons. Every pointer handler is wired to run the subscription
 * check on enter, hold and tap, and the loading indicator is hidden after the base class handles
 * the asset response.
 */
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Pages.V1;
using UnityEngine;

public class ShoppingPlazaLandingPage : BasePageWithParameters
{
	#region BUTTONS
	private const string BUTTON_PATH = "Content/ShoppingPlaza/FromPSD/background/Buttons";
	private Transform boyClothingButton;
	private Transform girlClothingButton;
	#endregion

	protected override void Awake()
	{
		base.Awake();
		SelectBoyOrGirlClothingShop(BUTTON_PATH);
		// Runs after the shop selection, so only the button left active matches the user's choice.
		StartCoroutine(HighlightButtonsFromLeftToRight(disableTouchUntilComplete: true));
	}

	protected override void Start()
	{
		SetAlphaToObjects(buttons);
	}

	protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
	{
		// All three events point to the same check, so one tap can follow an enter or hold and run
		// the check again.
		pointerEventHandler.OnPointerEnterAction += CheckForSubscription;
		pointerEventHandler.OnHoldAction += CheckForSubscription;
		pointerEventHandler.OnTapAction += CheckForSubscription;
	}

	private void CheckForSubscription()
	{
		if(!IsStoreAvailableForThisAccount())
		{
			Debug.LogError("No User Accout Info Yet");
			ShowWindowsBuySubcription();
		}
	}

	private bool IsStoreAvailableForThisAccount()
	{
		Debug.Log("IsStoreAvailableForThisAccount: Not Implemented");
		return true; 
	}

	private void ShowWindowsBuySubcription()
	{
		Transmitter.instance.Send(new ShowMessageSC(text: "This is a temporary window while we have no prefab for this window",
			title: "Buy Subscribtion!",
			buttonText: null,
			excitingTextComponents: null,
			excitingTexts: null,
			buttonTextures: null,
			messageTextComponentType: null,
			useImage: false
		));
	}

	private void SelectBoyOrGirlClothingShop(string path)
	{
		boyClothingButton = this.transform.FindChild(path + "/GlowButtonWithParameters/BoysClothing");
		girlClothingButton = this.transform.FindChild(path + "/GlowButtonWithParameters/GirlsClothingShop");

		// Any value other than MALE or FEMALE leaves both buttons as they were in the prefab and
		// only logs.
		if (CYDAVIK.DalneTia.UserData.UserDataManager.instance.GetChosenClothingStore() == CYDAVIK.DalneTia.Models.UserDataPayload.ChosenClothingStore.MALE)
		{
			boyClothingButton.gameObject.SetActive(true);
			girlClothingButton.gameObject.SetActive(false);
		}
		else if (CYDAVIK.DalneTia.UserData.UserDataManager.instance.GetChosenClothingStore() == CYDAVIK.DalneTia.Models.UserDataPayload.ChosenClothingStore.FEMALE)
		{
			boyClothingButton.gameObject.SetActive(false);
			girlClothingButton.gameObject.SetActive(true);
		}
		else
		{
			Debug.Log("Could not find user data!");
		}
	}

	protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> response)
	{
		base.OnReceivedData(response);
		// Hidden only after the base class has processed the asset response.
		LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
	}
}
