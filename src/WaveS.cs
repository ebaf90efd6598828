/*
 * Pulses an object's X and Y size on a sine wave around the size it had at Start. The marker gives
 * the half-period and how far each axis swings, as a fraction of its start size. The Z scale is
 * always written as 1.
 */
using UnityEngine;
using System.Collections.Generic;

//To enable, attach this script to an object type animated movieclip with the parameters period (like 5), scale x, scale y e.g. (5, 1.25, 1).
//This pulses the object size around the size it is set to in PSD.
public class WaveS : MarkerFormPSD
{
    public Vector3 startScale;

    public Vector2 scale = new Vector2(1.25f,1f);

    public float period = 5;

    public bool randomPhase = true;
    public float randomPhaseSeed;
    public float startTime;
    


    public override void InitWithMarkerParamsListFloat (List<float> param)
    {
        VerifyParamCount(param,3,4);


        this.period = (param.Count >0) ? param[0] : this.period;
        this.scale.x =  (param.Count >1) ? param[1] : this.scale.x;
        this.scale.y  = (param.Count >2) ? param[2] : this.scale.y;
    }
    
    private void Start ()
    { 
        // Use this for initialization
        thisTransform = transform;
        
        startScale = transform.localScale;
        
        if (randomPhase)
        {
            randomPhaseSeed = (Random.Range(0, 1000)/1000f) * Mathf.PI * 2;
            
        }
    }
    void Update()
    {
        
        float x = 0f;
        float t = Time.time - startTime + randomPhaseSeed;
        x = Mathf.Sin(t*Mathf.PI/period);
        // Each axis is start × (1 + factor × sine); with factor 1.25 and a start of 1 the width
        // ranges from 2.25 down to −0.25.
        thisTransform.localScale = new Vector3(startScale.x + scale.x * startScale.x* x, startScale.y + scale.y * startScale.y* x,1);
    }
}
