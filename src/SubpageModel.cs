/*
 * Model whose only operation logs the name of the activity asked for.
 */
using CYDAVIK.BasicsSubpages.MonoMVC.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Scenes;

public class SubpageModel : Model
{
    public SubpageModel()
    {
    }

    public void LoadActivityPrefab(string p_activityToLoad)
    {
        UnityEngine.Debug.Log("Load Activity " + p_activityToLoad);        
    }

}
