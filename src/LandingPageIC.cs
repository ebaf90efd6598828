/*
 * Turns a landing-page selection into output commands. Execute parses the page type name through
 * LandingPageModel.LoadSubpagePrefab and wraps the result in a LandingPageOC. For items whose
 * subLinkType is NATIVE, it raises OnActivityWasClicked and sends a LoadSceneSC for the item's
 * subURL instead. Any exception falls back to that same scene-load path.
 */
using CYDAVIK.BasicsSubpages.MonoMVC.V1;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.Synapse.V1;
using System;
using System.Collections.Generic;
using CYDAVIK.UI.V1;
using UnityEngine;

public class LandingPageIC : InputCommand
{
    /// <summary>
    /// Static event raised before navigating for NATIVE items; it is null-checked, so having no
    /// subscribers is fine.
    /// </summary>
    public static Action OnActivityWasClicked;

	private string m_pageType = null;
    private UIItemCell m_item = null;
	
	public LandingPageIC(string p_pageType, UIItemCell p_item)
    {
		m_pageType = p_pageType;
        m_item = p_item;
    }

	public override bool IsCommandForHistory()
	{
		return false;
	}

	protected override List<OutputCommand> Execute(Model model)
	{
        if (model is LandingPageModel)
        {
			List<OutputCommand> outputs = new List<OutputCommand>();
			try { 
                Debug.Log("m_item - " + m_item);
                // With no item cell, the page type alone decides the subpage; a name that is not
                // in BasicsSubpageTypes throws and lands in the catch below.
                if(m_item == null) {
                    BasicSubpageManagerMVC.BasicsSubpageTypes subpageType = (model as LandingPageModel).LoadSubpagePrefab(m_pageType);
                    outputs.Add(new LandingPageOC(subpageType));
                }
                else {
                    Debug.Log(" m_item.subTitle = " + m_item.subTitle);
                    // Matching is exact and case-sensitive; any other subLinkType, null included,
                    // adds no output and navigates nowhere.
                    switch(m_item.subLinkType) {
                        case "UNITY":
                            BasicSubpageManagerMVC.BasicsSubpageTypes subpageType = (model as LandingPageModel).LoadSubpagePrefab(m_pageType);
                            outputs.Add(new LandingPageOC(subpageType));
                            break;
                        case "NATIVE":
                            if(OnActivityWasClicked != null)
                                OnActivityWasClicked();
                            
                            this.ProcessNavigation(m_item);
                            break;
                    }
                }                				
			}
			catch (Exception e) {
				Debug.LogException(e);
                Debug.Log("ERROR - " + m_pageType + " prefab doesn't exists.");
                this.ProcessNavigation(m_item);
			}
            
            return outputs;
        }
        return new List<OutputCommand>();
    }

    /// <summary>
    /// Sends a scene load only when the item exists and has a non-empty subURL.
    /// </summary>
    private void ProcessNavigation(UIItemCell m_item)
    {
        if (m_item != null)
        {
            if (!string.IsNullOrEmpty(m_item.subURL))
            {
                Transmitter.instance.Send(new LoadSceneSC(m_item.subURL));
            }
        }
    }

}
