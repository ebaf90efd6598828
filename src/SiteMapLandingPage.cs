/*
 * After base setup, passes the inherited buttons to SetAlphaToObjects, and hides the shared
 * loading indicator once the base page has handled the asset payload.
 */
using UnityEngine;
using UnityEngine.UI;

public class SiteMapLandingPage : CYDAVIK.Pages.V1.BasePageWithParameters
{

    protected override void Awake()
    {
        base.Awake();

        SetAlphaToObjects(buttons);
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnReceivedData(CYDAVIK.WebServices.V1.CYDAVIKWebServicesResponse<CYDAVIK.WebServices.V1.GetAssetsPayload> response)
    {
        base.OnReceivedData(response);
        CYDAVIK.UI.V1.LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
    }
}
