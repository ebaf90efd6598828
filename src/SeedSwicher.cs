/*
 * Shows one variant of its Seed children at a time, chosen with on-screen buttons numbered over
 * the marker's min..max range, plus a button that flips all of them. The Seed components are
 * looked up on the first click and cached for later ones.
 */
using UnityEngine;
using System.Collections.Generic;

//To enable select Animated/Multiple and add the parameter min,max of seed id. (min max) 
//It also adds a debugging GUI on the screen with a button per seed and one to toggle all seeds.
[ExecuteInEditMode]
public class SeedSwicher : MarkerFormPSD
{

    public int minSeedCount;
    public int maxSeedCount = 7;
    private Seed[] seeds;

    public override void InitWithMarkerParamsListFloat (List<float> param)
    {
        VerifyParamCount(param,2,2);

        this.minSeedCount= (param.Count >0) ? (int)param[0] : this.minSeedCount;
        this.maxSeedCount= (param.Count >1) ? (int)param[1] : this.maxSeedCount;

    }

    public void OnGUI()
    {
        int step = 25;
        int left = 270;
        for(int i = this.minSeedCount; i <= this.maxSeedCount; i++)
        {

            if (GUI.Button(new Rect(left,step*i,25,25), 
                           "" + i))
            {
                SwichToSeed(i,true);
            }
        }

        // With the defaults 0 and 7 this button sits at y 225, one row below the last seed button
        // at 175.
        if (GUI.Button(new Rect(left,step * (maxSeedCount+2 ),40,25), 
                       "all"))
        {
            SwichAllSeed();
        }

    }
    
    public void SwichToSeed(int seedNuber, bool enabledOn)
    {
        if(seeds == null)
        {
            // The parameterless lookup returns only components on active objects, so seeds already
            // hidden when the cache is built are left out.
            seeds = GetComponentsInChildren<Seed>();
        }
        foreach(Seed seed in seeds)
        {
            // Every seed with a matching id is shown and all others are hidden, so several
            // children may share one id.
            if(seed.seed == seedNuber)
            {
                seed.gameObject.SetActive(true);
            }
            else
            {
                seed.gameObject.SetActive(false);
            }

        }
    }
    private void SwichAllSeed()
    {
        if(seeds == null)
        {
            seeds = GetComponentsInChildren<Seed>();
        }
        bool onORoff  = true;

        if(seeds.Length > 0)
        {
            // The first seed decides for all: if it is active every seed is hidden, otherwise
            // every seed is shown; with no seeds nothing happens.
            onORoff = seeds[0].gameObject.activeSelf;
        }

        foreach(Seed seed in seeds)
        {
            seed.gameObject.SetActive(!onORoff);   
        }
    }
    
}
