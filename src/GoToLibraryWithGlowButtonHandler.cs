/*
 * A glow button handler that replaces the click entirely. It reports analytics, fades the button,
 * picks a library subject page by localization language and user path level, stores that page,
 * then loads SubjectPageMain. Because the base click is not called, the base class's account check
 * and highlight modes do not run here.
 */
using UnityEngine;
using System.Collections;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Utils;

[ButtonHandlerClass("GoToLibraryWithGlow")]
public class GoToLibraryWithGlowButtonHandler : GlowButtonWithParametersHandler
{
    /* Initial Button Handler */
    public override void OnButtonClicked(GameObject sender)
    {
        SendClickAnalytics();

        StartCoroutine(MakeLibraryTransition(sender));
    }

    private IEnumerator MakeLibraryTransition(GameObject sender)
    {
        string l_sceneName = "SubjectPageMain";

        // Make the button disappear. 
        yield return StartCoroutine(ChangeEffectAlpha(sender, 1f, true, false));

        string pageId;
        string args;

        switch (MarketAndLanguage.GetLocalizationLanguageString())
        {
            case "en-US":
                //check if user is above the T-K path level
                if (CYDAVIK.DalneTia.UserData.UserDataManager.instance != null && CYDAVIK.DalneTia.UserData.UserDataManager.instance.GetUserPathLevel() > 6)
                {
                    pageId = "en-fi-li-firs";
                    args = "[\"1st & 2nd Grade Classroom Library\", \"\", \"en\", \"\"]";
                }
                else 
                {
                    pageId = "en-tk-li-pres";
                    args = "[\"T-K Classroom Libraries\", \"\", \"en\", \"\"]";
                }
                break;

            case "zh-CN":
                // zh-CN has a single library page whatever the user's level.
                pageId = "zhs-tk-li";
                args = "[\"T-K Classroom Libraries\",\"\",\"zhs\",\"\"]";
                break;

            default:
                Debug.LogErrorFormat("GoToLibraryWithGlowButtonHandler.MakeLibraryTransition case {0} not implemented.", MarketAndLanguage.GetLocalizationLanguageString());
                // Any other language logs an error and stops after the fade, so no scene is
                // loaded.
                yield break;
        }

        // The page id and arguments are stored before the scene-load command is sent.
        SessionManager.SetSubjectPageIdAndParams(pageId, args);

        // Load the subject page scene. 
        Transmitter.instance.Send(new LoadSceneSC(l_sceneName));
    }
}
