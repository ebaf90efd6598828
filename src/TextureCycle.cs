/*
 * Scrolls the main texture of a mesh renderer on this object, or on a child when this object has
 * none, so the texture slides continuously. Each axis moves one full texture repeat per period in
 * seconds. An optional random offset keeps copies from moving in step.
 */
using UnityEngine;
using System.Collections.Generic;

//To enable, attach this script to an object type Animated//Texture cycle with the parameters periodX, periodY, randomPhase.
//It scrolls the main texture offset of the mesh renderer over time.
public class TextureCycle : MarkerFormPSD
{
    public float periodX = 5;
    public float periodY;
    private Renderer targetRenderer;
    public bool randomPhase = true;
    public float randomPhaseSeed;
    

    public override void InitWithMarkerParamsListFloat (List<float> param)
    {
        VerifyParamCount(param,1,3);


        this.periodX = (param.Count >0) ? param[0] : this.periodX;
        this.periodY = (param.Count >1) ? param[1] : this.periodY;
        this.randomPhase = (param.Count >2) ? param[2] > 0.0001f : this.randomPhase;

    }
    
    private void Start ()
    { 
        // Use this for initialization
        targetRenderer = GetComponent<MeshRenderer> ();
        if (targetRenderer == null) {
            
            targetRenderer = GetComponentInChildren<MeshRenderer> ();    
        }
        if (randomPhase)
        {
            // The seed is a fraction of one texture repeat, 0 to 0.999, and is added to both axes.
            randomPhaseSeed = (Random.Range(0, 1000)/1000f);
            
        }
        
    }
    void Update ()
    {
        // A period of zero or less keeps that axis at 0; e.g. periodX 5 at time 10 s gives an
        // offset of 2 plus the seed.
        var x = (periodX > 0) ? Time.time / periodX + randomPhaseSeed: 0;
        var y = (periodY > 0) ? Time.time / periodY + randomPhaseSeed: 0;
        // Transform the UV offsets with time.
        targetRenderer.material.mainTextureOffset = new Vector2 (x,y);
        
    }
}
