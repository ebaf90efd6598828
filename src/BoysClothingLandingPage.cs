/*
 * Boys' clothing store landing page with a toggle button that sends a scene-load command for the
 * girls' clothing shop. The button is shown only to users whose m_girlFeatures is set.
 */
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Pages.V1;
using UnityEngine;
using UnityEngine.UI;

public class BoysClothingLandingPage : BasePageWithParameters
{
    private const string GIRL_STORE_SCENE = "GirlsClothingShop";
    private const string TOGGLE_BUTTON_PATH = "Content/ClothingStore/FromPSD/Buttons/ToggleButton";

    private Button m_toggleButton;

    protected override void Awake()
    {
        base.Awake();
        SetToggleButton();
    }

    private void SetToggleButton()
    {
        // Requires the button to exist at TOGGLE_BUTTON_PATH under this page; if it is missing,
        // FindChild returns null and this line throws.
        m_toggleButton = this.transform.FindChild(TOGGLE_BUTTON_PATH).gameObject.GetComponent<Button>();
        m_toggleButton.onClick.AddListener(OnToggleButtonClicked);

        if (UserDataManager.instance.GetCurrentUser().m_girlFeatures)
        {
            m_toggleButton.gameObject.SetActive(true);
        }
        else
        {
            m_toggleButton.gameObject.SetActive(false);
        }
    }

    public void OnToggleButtonClicked()
    {
        // The scene switch goes through the Transmitter as a LoadSceneSC rather than loading the
        // scene here.
        CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send(new LoadSceneSC(GIRL_STORE_SCENE));
    }
}
