using CYDAVIK.BasicsSubpages.MonoMVC.V1;
using CYDAVIK.Core.V1.Frameworks.DataService;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Loaders;
using CYDAVIK.Core.V1.Logging;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Schedulers;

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
