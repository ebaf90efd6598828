/*
 * Slides an object back and forth on a sine wave around its world position at Start, with separate
 * X and Y amplitudes and Z held fixed. The marker gives the half-period, the two amplitudes and an
 * optional random-phase flag.
 */
using UnityEngine;
using System.Collections.Generic;

//To enable, attach this script to an object type animated movieclip with the parameters fq (like 0.5), displacment -x (100), y (0). e.g. (3, 100, 0).
//This moves the object back and forth around the position it is set to in PSD.
public class WaveT : MarkerFormPSD
{
    public Vector3 startPosition;

    public Vector2 displacment = new Vector2(0, 100);
    public float period = 5;
    
    public bool randomPhase = true;
    public float randomPhaseSeed;
    public float startTime;


    public override void InitWithMarkerParamsListFloat (List<float> param)
    {
        VerifyParamCount(param,3,4);


        this.period = (param.Count >0) ? param[0] : this.period;
        this.displacment.x = (param.Count >1) ? param[1] : this.displacment.x;
        this.displacment.y = (param.Count >2) ? param[2] : this.displacment.y;
        this.randomPhase  = (param.Count >3) ? param[3] > 0.0001f : this.randomPhase;
        
        
    }
    
    private void Start ()
    { 
        // Use this for initialization
        thisTransform = transform;
        
        // World position is read here and written every frame, so moving the parent later does not
        // carry the wave with it.
        startPosition = transform.position;
        
        if (randomPhase)
        {
            randomPhaseSeed = (Random.Range(0, 1000)/1000f) * Mathf.PI * 2;
            
        }
    }
    void Update()
    {

        float x = 0f;
        float t = Time.time - startTime + randomPhaseSeed;
        // With period 5 and displacement (100, 0) the object is 100 units right of its start at t
        // = 2.5 s and 100 units left at t = 7.5 s, repeating every 10 s.
        x = Mathf.Sin(t*Mathf.PI/period);
        thisTransform.position = new Vector3(startPosition.x + displacment.x * x, startPosition.y + displacment.y * x, startPosition.z );
    }
}
