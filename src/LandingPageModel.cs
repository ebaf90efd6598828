/*
 * Holds landing-page state for the MonoMVC framework. LoadSubpagePrefab maps a page name onto a
 * BasicsSubpageTypes value for LandingPageIC, and a pause flag flips on each PlayPauseBackSoung
 * call. Start commands come straight from the base Model after a log line.
 */
using CYDAVIK.BasicsSubpages.MonoMVC.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Scenes;
using System.Collections.Generic;
using CYDAVIK.Core.V1.AppData;
using System;
using CYDAVIK.WebServices.V1;

public class LandingPageModel : Model
{
    protected string[] BUNDLE_KEYS = 
    {
        "landingpage_basics",
        "sports_subpage_basics",
        "music_subpage_basics",
        "family_subpage_basics",
        "numbers_subpage_basics",
        "color_subpage_basics",
        "english_sounds_subpage_basics",
        "topics_subpage_basics",
        "games_subpage_basics",
        "animations_subpage_basics",
        "shapes_subpage_basics",
        "books_subpage_basics",
        "sightwords_advanced_subpage_basics",
        "sightwords_intermediate_subpage_basics",
        "sightwords_beginner_subpage_basics",
        "sightwords_subpage_basics",
        "wordfamilies_subpage_basics",
        "alphabet_subpage_basics"
    };

    /// <summary>
    /// Starts paused, so the first PlayPauseBackSoung call returns false and the second returns
    /// true.
    /// </summary>
    private bool m_paused = true;

    private AssetPathPayload m_assetPathPayload;

    public LandingPageModel()
	{
	
	}

	public BasicSubpageManagerMVC.BasicsSubpageTypes LoadSubpagePrefab(string p_pageToLoad)
	{
		// This Enum.Parse overload is case-sensitive and throws for null or for names that are not
		// members; LandingPageIC catches that.
		BasicSubpageManagerMVC.BasicsSubpageTypes l_pageType = (BasicSubpageManagerMVC.BasicsSubpageTypes)Enum.Parse(typeof(BasicSubpageManagerMVC
			.BasicsSubpageTypes),p_pageToLoad);
        return l_pageType;
    }

	public bool PlayPauseBackSoung()
	{
		m_paused = !m_paused;
		
		return m_paused;
	}

    public override List<OutputCommand> GetStartModelCommands()
    {

        UnityEngine.Debug.Log("GetStartModelCommands");
        // Adds nothing to the base start commands.
        List<OutputCommand> l_startCommands = base.GetStartModelCommands();

        return l_startCommands;
    }
   
}
