/*
 * Shows one tile for each family member that the family-info request returns and lets the parent
 * pick one to open that member's settings. Awake registers the back-button tap, clears the
 * selected child and requests the family info. The response handler builds a tile per member from
 * a tablet or phone prefab, skipping non-child members in the CN market. It also starts one avatar
 * download per tile, keyed by URL in m_imagePath so each download fills every tile with that URL.
 * Tapping a tile calls LoadWithProfile, which records the chosen member and, three frames later,
 * sends the command that loads the ParentSettings scene.
 */
namespace CYDAVIK.ParentDashboard.V1
{

using DG.Tweening;
using UnityEngine;
using CYDAVIK.Core.V1.Settings;
using UnityEngine.UI;
using CYDAVIK.Analytics.V1;
using UnityEngine.EventSystems;
using CYDAVIK.WebServices.V1;
using System.Collections.Generic;
using CYDAVIK.UI.V1;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.Synapse.V1;

public class ParentSettingsSelectChildPage : CYDAVIK.Pages.V1.BasePageWithParameters
{
    /// <summary>
    /// Base prefab name. OnSuccessAddChildren appends "_Tablet" or "_Phone" to it and loads the
    /// result from Resources.
    /// </summary>
    private const string CHILD_CARD_PREFAB_BASE_NAME = "ChildTile";

	/// <summary>
	/// Path is relative to this page's transform. It is resolved once, in SetObjectReferences.
	/// </summary>
	private const string CHILD_LIST_GRID_CONTAINER = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/Content";	
	private Transform m_childGridContainer;
	private const string GET_FAMILY_ENDPOINT = "user_get_family_info";
    private const string ASSETS_KEY = "ParentsHome";

    private string m_prefabString = string.Empty;
    /// <summary>
    /// Maps a child GameObject's name to its tap handler. SetupPointerEventHandler reads it, so
    /// only names added in Awake get a handler.
    /// </summary>
    private Dictionary<string, System.Action> m_childActions;

    private GetFamilyPayload m_getFamilyPayload;
	private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();

    /// <summary>
    /// Avatar URL to every tile Image that shows that avatar, so one download result can fill
    /// several tiles.
    /// </summary>
    Dictionary<string, List<Image>> m_imagePath = new Dictionary<string, List<Image>>();

    /// <summary>
    /// Passed to each ChildCard as its tap callback. A null or empty id does nothing: no child is
    /// selected, no scene load starts and no analytics are logged.
    /// </summary>
    public void LoadWithProfile(string p_id)
    {
        if (!string.IsNullOrEmpty(p_id))
        {
            UserDataManager.instance.SetTargetChild(p_id);

            StartCoroutine(LoadWithProfileCoroutine());
            AnalyticsReceiver.instance.LogClickEvent(string.Concat("native parents:native settings:", UserDataManager.instance.SelectedIsParentAsString, " profile settings"), null);
        }
    }

    /// <summary>
    /// Yields three frames before sending the LoadSceneSC, so the scene switch comes after
    /// SetTargetChild and the click analytics in LoadWithProfile.
    /// </summary>
    System.Collections.IEnumerator LoadWithProfileCoroutine()
    {   
        yield return null;
        yield return null;
        yield return null;

        CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send(new LoadSceneSC("ParentSettings"));
    }

    protected override void Awake()
    {   
		base.Awake();

        m_childActions = new Dictionary<string, System.Action>();
        m_childActions.Add("BackButton", OnBackPressed);

        InitDataFromAPI();
    }

	/// <summary>
	/// Looks up the grid only while it is unset. If the path is missing, m_childGridContainer stays
	/// null.
	/// </summary>
	private void SetObjectReferences()
	{
		Transform childToFindTransform = null;
		if (m_childGridContainer == null)
		{
			childToFindTransform = transform.FindChild(CHILD_LIST_GRID_CONTAINER);
			if(childToFindTransform != null)
				m_childGridContainer = childToFindTransform.GetComponent<Transform>();
		}
	}

    protected override void OnEnable()
    {
        base.OnEnable();
        // Clears any selected child each time the page is enabled, so no member is selected until
        // a tile is tapped.
        UserDataManager.instance.SetTargetChild(null);
    }

    private void InitDataFromAPI()
	{
		SetObjectReferences();

        // make sure the selected nested account state isn't set
        UserDataManager.instance.SetTargetChild(null);

        // Only a success callback is given. If the request fails, no tiles are built.
        WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetFamilyPayload>>(GET_FAMILY_ENDPOINT, null, OnSuccessAddChildren);
    }

	private void OnSuccessAddChildren(CYDAVIKWebServicesResponse<GetFamilyPayload> p_response)
	{	
		// Every entry of m_member_info is read from this payload. Null entries are skipped in the
		// loop.
		m_getFamilyPayload = p_response.m_payload;        

        if (QualityManager.GetDeviceType() == HandheldType.TABLET)
            m_prefabString = CHILD_CARD_PREFAB_BASE_NAME + "_Tablet";
        else        
            m_prefabString = CHILD_CARD_PREFAB_BASE_NAME + "_Phone";
        

		for (int index = 0; index < m_getFamilyPayload.m_member_info.Count; index ++)
		{
			if (m_getFamilyPayload.m_member_info[index] != null)
            {
				// Only children are added in the CN market.
				if (CYDAVIK.Core.V1.AppData.AppData.Market == CYDAVIK.Core.V1.AppData.MarketInfo.CN && m_getFamilyPayload.m_member_info[index].m_type_of_user != "child")
					continue;
				
				GameObject childTile = GameObject.Instantiate(Resources.Load(m_prefabString) as GameObject);

				// worldPositionStays false keeps the prefab's local layout inside the grid.
				childTile.transform.SetParent(m_childGridContainer, false);

                // cdn url concat 
                string url = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnRootUrl) +
                    "/" + m_getFamilyPayload.m_member_info[index].m_avatar;

                ChildCard card = childTile.AddComponent<ChildCard>();
                // Init returns the Image that will receive the avatar sprite.
                var img = card.Init(m_getFamilyPayload.m_member_info[index].m_firstname, m_getFamilyPayload.m_member_info[index].m_id, LoadWithProfile);
                // Groups tiles by URL. For example, two members with the same m_avatar end up in
                // one list of two Images, and each of their two requests sets both.
                if(m_imagePath.ContainsKey(url))
                {
                    m_imagePath[url].Add(img);
                }
                else
                {
                    m_imagePath.Add(url, new List<Image> { img });
                }

                var request = new LoadWebAssetRequest<Sprite>();
                request.m_url = url;
                request.m_callback = GetAssetCallback;

                // One request is issued per tile, even when the URL is already in m_imagePath.
                WebServicesWrapper.instance.GetAsset(request);

            }
		}
	}

    /// <summary>
    /// On success, sets the sprite on every Image registered under the request's URL. On failure,
    /// it only logs, so the tiles keep the prefab's sprite.
    /// </summary>
    private void GetAssetCallback(bool isSucess, Sprite loadedSprite, LoadWebAssetRequest<Sprite> loadRequestResponse)
    {
        if(isSucess)
        {
            List<Image> path;
            if(m_imagePath.TryGetValue(loadRequestResponse.m_url,out path))
            {
                foreach (var image in path)
                {
                    image.sprite = loadedSprite;
                }
            }
        }
        else
        {
            Debug.Log("Avatar not found");
        }
    }

    protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
	{
        System.Action action;

        // Only children whose names are keys in m_childActions get a tap handler. Other children
        // are left untouched.
        if(m_childActions.TryGetValue(child.name, out action))
        {
            pointerEventHandler.OnTapAction += action;
        }
    }

    /// <summary>
    /// Hides the progress indicator. If no audio map was set, it logs an error and stops.
    /// </summary>
    private void PreloadAudioButtons()
    {
        LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

        
        if (m_audioAssets == null)
        {
            Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
            return;
        }
    }

    protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
    {
        if (data.m_payload != null)
        {
            GetAssetsPayload responsePayload = data.m_payload;

            // When the key is absent, m_audioAssets keeps its previous value. PreloadAudioButtons
            // runs in every case, so the indicator is always hidden.
            if (responsePayload.m_assets.ContainsKey(ASSETS_KEY))
            {
                m_audioAssets = responsePayload.m_assets[ASSETS_KEY];
            }
        }
        else
        {
            Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);
        }
        PreloadAudioButtons();
    }

    // Button NavigationBackButton pressed
    private void OnBackPressed()
    {
        // Clears the selected child before the back command is sent.
        UserDataManager.instance.SetTargetChild(null);
        Transmitter.instance.Send(new NativeBackButtonPressedSC());
    }

}
}
