/*
 * A translated "Site Map" label that refits its sign after every translation pass, key refresh or
 * language change by starting ResizeBackground's coroutine on this component.
 */
using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using UnityEngine;

public class TextToTranslate_SiteMap : TextToTranslate
{
    [SerializeField]
    [TranslationKeyIsValueInInspector("Site Map")]
    private TextMeshProUGUI text;

    [SerializeField]
    private ResizeBackground resizeBackgroundComponent;
    protected override void Awake()
    {
        base.Awake();
        // Registered in Awake and removed in OnDestroy, so the manager never calls back into a
        // destroyed label.
        TranslationManager.instance.m_observerDelegates += ResizeTheSign;
    }

    private void OnDestroy()
    {
        TranslationManager.instance.m_observerDelegates -= ResizeTheSign;
    }

    public override void Translate()
    {
        base.Translate();
        StartCoroutine(resizeBackgroundComponent.CalculateBackgroundSize());
    }

    public override void RefreshDumpKeyAndTranslate()
    {
        base.RefreshDumpKeyAndTranslate();
        StartCoroutine(resizeBackgroundComponent.CalculateBackgroundSize());
    }

    public void ResizeTheSign(Language language)
    {
        StartCoroutine(resizeBackgroundComponent.CalculateBackgroundSize());
    }
}
