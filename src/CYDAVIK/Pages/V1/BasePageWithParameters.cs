/*
 * Applies server-supplied parameters to a page and its children, logs one page-view event per time
 * the page is shown, and fetches and preloads the page's audio. AddAdditionalData is the entry
 * point: HandleBaseParameters stores the view event, audio settings, audio key and shell flag,
 * registers buttons and may start the audio fetch, then each additional-content item's dynamic
 * parameters go to every IAdditionalContentParametersHandler on the objects it matches, then
 * ParametersHandled runs. OnEnable repeats the shell change, audio fetch and view log when the
 * page is shown again. GetAudioAssets posts the key, and OnReceivedData turns each returned asset
 * into a sound config and preloads it, with hooks for subclasses.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.WebServices.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UnityAudio.V1;

namespace CYDAVIK.Pages.V1
{
  public class BasePageWithParameters : BasePage, IAdditionalContentParametersHandler
  {

    protected const string ARGUMENTS = "arguments";
    const string GET_ASSETS_ENDPOINT = "unity_get_assets";
    /// <summary>
    /// Set when the view event is logged and cleared in OnDisable, so each enabled period logs the
    /// view at most once.
    /// </summary>
    private bool m_analyticsWasSent = false;

    protected bool m_isPersistent;
    /// <summary>
    /// Defaults to true, so the loading indicator is hidden unless the parameters say otherwise.
    /// </summary>
    private bool m_stopLoadingIndicator = true;

    private bool m_hasShell = true;

    private ViewAnalyticsEvent m_viewAnalyticsEvent;

    protected Dictionary<string, BasePageAudio> m_audio;
    private string m_audioAssetsKey;

    protected Sound2D.SoundFinishedPlaying m_soundFinished;
    protected Sound2D.SoundStartedPlaying m_soundStarted;
    protected Sound2D.SoundStoppedPlaying m_soundStopped;

    protected void SetAnalyticsWasSent(bool bAnalyticsWasSent)
    {
      m_analyticsWasSent = bAnalyticsWasSent;
    }

    protected virtual void OnEnable()
    {
      // The end of this method sets available, so on later enables this branch re-sends the shell
      // state, refetches audio and logs the view; otherwise only non-persistent pages log the view
      // here.
      if (available)
      {
        Transmitter.instance.Send(new ChangeShellPanelSC(m_hasShell));
        GetAudioAssets();
        SendPageViewAnalytics();
      }
      else if (!m_isPersistent)
      {
        SendPageViewAnalytics();
      }

      available = true;
    }

    protected override void OnDisable()
    {
      base.OnDisable();
      // Clearing the flag lets the next OnEnable log the view again.
      m_analyticsWasSent = false;
    }

    protected void SendPageViewAnalytics()
    {
      // Nothing is logged until HandleBaseParameters has supplied an event.
      if (m_viewAnalyticsEvent != null)
      {
        if (!m_analyticsWasSent)
        {
          m_analyticsWasSent = true;
          AnalyticsReceiver.instance.LogEvent(m_viewAnalyticsEvent);
        }
      }
    }

    #region IAdditionalContentParametersHandler implementation

    public virtual void AddAdditionalData(BasePageContent basePageContent)
    {
      if (basePageContent != null && basePageContent.m_baseParameters != null)
      {
        HandleBaseParameters(basePageContent.m_baseParameters);
      }

      Dictionary<GameObject, BaseAdditionalContent> pageObjectToAdditionalContentLookup = new Dictionary<GameObject, BaseAdditionalContent>();

      if (basePageContent != null && basePageContent.m_additionalContent != null)
      {

        foreach (BaseAdditionalContent item in basePageContent.m_additionalContent)
        {
          // Items without a path are ignored; the path "self" maps the item to the page object
          // itself.
          if (item.m_hierarchyPath != null)
          {

            if (item.m_hierarchyPath.Equals("self"))
            {
              // Dictionary.Add throws if the page is already a key, for example when two items
              // both use "self".
              pageObjectToAdditionalContentLookup.Add(gameObject, item);
            }
            else
            {

              Transform itemTransform = transform.FindChild(item.m_hierarchyPath);

              // The target name is the text after the last slash, so "Panel/Star" gives "Star"; a
              // path with no slash gives -1 + 1 = 0 and keeps the whole path.
              string targetObjectName = item.m_hierarchyPath.Substring(item.m_hierarchyPath.LastIndexOf("/") + 1);

              if (itemTransform == null)
              {
                Debug.LogWarning("Hierarchy path not found for: " + item.m_hierarchyPath);
              }
              else if (itemTransform.parent != null)
              {
                // Every object with the target name under the found object's parent, inactive ones
                // included, receives the item; when several items match the same object, the first
                // one stays.
                Transform[] children = itemTransform.parent.gameObject.GetComponentsInChildren<Transform>(true);

                foreach (Transform child in children)
                {
                  if (child.name == targetObjectName)
                  {
                    if (!pageObjectToAdditionalContentLookup.ContainsKey(child.gameObject))
                    {
                      pageObjectToAdditionalContentLookup.Add(child.gameObject, item);
                    }
                  }
                }
              }
              else
              {
                pageObjectToAdditionalContentLookup.Add(itemTransform.gameObject, item);
              }


            }
          }
        }

        // Routing starts only after all items are matched; entries without dynamic parameters are
        // skipped, and every handler component on a matched object receives them, including the
        // page itself for "self".
        foreach (var entry in pageObjectToAdditionalContentLookup)
        {
          if (entry.Value.m_dynamicParameters != null)
          {
            var components = entry.Key.GetComponents<IAdditionalContentParametersHandler>();
            foreach (var component in components)
            {
              component.HandleParameters(entry.Value.m_dynamicParameters);
            }
          }
        }

        // Called only when additional content was present.
        ParametersHandled();
      }
      else
      {
        Debug.LogWarningFormat("No AdditionalData found for {0}", gameObject.name);
      }

      // Pages carrying PersistentScene skip the view log here and leave it to OnEnable.
      if (transform.GetComponent<PersistentScene>() == null)
      {
        SendPageViewAnalytics();
      }
    }

    public virtual void HandleParameters(Dictionary<string,string> dynamicParameters) {}

    #endregion

    protected virtual void ParametersHandled()
    {
    }

    protected virtual void HandleBaseParameters(BasePageParameters parameters)
    {
      // These stored values drive the later OnEnable and OnReceivedData calls.
      m_isPersistent = parameters.m_isPersistent;

      m_viewAnalyticsEvent = parameters.m_analytics;
      m_audio = parameters.m_audio;
      m_audioAssetsKey = parameters.m_audioAssetsKey;
      m_hasShell = parameters.m_hasShell;
      m_stopLoadingIndicator = parameters.m_stopLoadingIndicator;

      // Persistent pages skip the shell change here; OnEnable sends it with the stored flag when
      // they are shown again.
      if (!m_isPersistent)
      {
        Transmitter.instance.Send(new ChangeShellPanelSC(parameters.m_hasShell));
      }

      foreach (string button in parameters.m_buttonParents)
      {
        AddHandlerToAndRegisterButtons(button);
      }

      // When ordered highlighting is asked for, the registered buttons first get their alpha set,
      // then a coroutine highlights them from left to right.
      if (parameters.m_highlightInOrder)
      {
        SetAlphaToObjects(buttons);
        StartCoroutine(HighlightButtonsFromLeftToRight(false));
      }

      // Persistent pages fetch audio from OnEnable instead.
      if (!string.IsNullOrEmpty(m_audioAssetsKey) && !m_isPersistent)
      {
        GetAudioAssets();
      }
    }

    protected void GetAudioAssets()
    {
      if (string.IsNullOrEmpty(m_audioAssetsKey))
      {
        Debug.Log("Getting page audio but audioAssetsKey is empty, skipping audio assets api call");
        return;
      }

      Dictionary<string, string> postData = new Dictionary<string, string>();
      // The key is sent as a JSON array nested inside another array, so the key "intro" becomes
      // [["intro"]].
      postData.Add(ARGUMENTS, JsonConvert.SerializeObject(new[]{new[] {
        m_audioAssetsKey
      }}));
      // The answer arrives later through OnReceivedData.
      WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetAssetsPayload>>(GET_ASSETS_ENDPOINT, postData, OnReceivedData);
    }

    protected virtual void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> response)
    {
      // The indicator is hidden before any checks, so it also goes away on failure or when the
      // page is gone.
      if (m_stopLoadingIndicator)
      {
        LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
      }

      //Sometimes by here, it may have been destroyed by the next page load
      bool destroyed = this == null;

      // Unity's == reports a destroyed component as null; an inactive page also ignores the
      // result.
      if(string.IsNullOrEmpty(m_audioAssetsKey) || response.m_success == false || destroyed || gameObject.activeInHierarchy == false)
      {
        return;
      }

      // The indexer throws if the payload lacks this page's key.
      Dictionary<string, string> assetValues = response.m_payload.m_assets[m_audioAssetsKey];

      foreach (KeyValuePair<string, string> keyValuePair in assetValues)
      {
        SoundConfigParamObject paramObject = new SoundConfigParamObject();
        // Each clip path is the CDN root joined with the asset's relative value.
        paramObject.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl) + keyValuePair.Value;

        // Assets without a matching audio entry keep the defaults of SoundConfigParamObject.
        if(m_audio != null && m_audio.ContainsKey(keyValuePair.Key))
        {
          BasePageAudio audioForKVP = m_audio[keyValuePair.Key];
          paramObject.m_isStreamed = audioForKVP.m_isStreamed;
          paramObject.m_isLooped = audioForKVP.m_isLooped;
          paramObject.m_isPlayOnAwake = audioForKVP.m_isPlayOnAwake;
          paramObject.m_destroyAfterPlaying = audioForKVP.m_destroyAfterPlaying;
          paramObject.m_isKeepAlive = audioForKVP.m_isKeepAlive;
          paramObject.m_isPlayedThroughSceneLoad = audioForKVP.m_isPlayedThroughSceneLoad;
          paramObject.m_isPlayOnLoad = audioForKVP.m_isPlayOnLoad;
          // The group type is parsed by its exact enum name; an unknown name throws and stops the
          // loop before the remaining assets.
          AudioGroupType newGroupType = (AudioGroupType)System.Enum.Parse(typeof(AudioGroupType), audioForKVP.m_groupType);
          paramObject.m_groupType = newGroupType;
          paramObject.m_volume = audioForKVP.m_volume;
          paramObject.m_pitch = audioForKVP.m_pitch;
          paramObject.m_delay = audioForKVP.m_delay;
          paramObject.m_uniqueId = audioForKVP.m_uniqueID;
        }

        // The hook runs after the copied settings and before preloading, so its changes take
        // precedence.
        ModifyParamsOnSoundConfig(ref paramObject, keyValuePair);

        UnityAudioPlayerController.instance.PreloadSound(paramObject, OnSoundLoaded);
      }
    }

    protected virtual void OnSoundLoaded(bool succes, string id)
    {}

    protected virtual void ModifyParamsOnSoundConfig(ref SoundConfigParamObject paramObject, KeyValuePair<string, string> kvp)
    {}

  }
}
