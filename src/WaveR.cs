/*
 * Swings an object back and forth around its local Z axis on a sine wave, centred on the rotation
 * it had at Start. The marker gives the half-period, the peak angle and an optional random-phase
 * flag.
 */
using UnityEngine;
using System.Collections.Generic;

//To enable, attach this script to an object type animated movieclip with the parameters period (like 2), angle (like 5-15), randomPhase (0-1) e.g. (2, 15, 1).
//This swings the object rotation back and forth around the rotation it is set to in PSD.
public class WaveR : MarkerFormPSD
{
    public Vector3 startRotation;
    public float period = 2;
    public float angularVelocity = 3.14f;
    public float angle = 5;
    public bool randomPhase = true;
    public float randomPhaseSeed;
    public float startTime;


    public override void InitWithMarkerParamsListFloat (List<float> param)
    {
        VerifyParamCount(param,2,3);


        this.period = (param.Count >0) ? param[0] : this.period;
        this.angle  = (param.Count >1) ? param[1] : this.angle;
        this.randomPhase  = (param.Count >2) ? param[2] > 0.0001f : this.randomPhase;

       
    }

    private void Start ()
    { 
        // Use this for initialization
        thisTransform = transform;

        startRotation = transform.localRotation.eulerAngles;
        
        if (randomPhase)
        {
            // The seed, up to 2π, is added to time in seconds, shifting the swing by up to about
            // 6.3 s.
            randomPhaseSeed = (Random.Range(0, 1000)/1000f) * Mathf.PI * 2;
            
        }
    }
    void Update()
    {

        float x = 0f;
        float t = Time.time - startTime + randomPhaseSeed;
        // One full cycle takes 2 × period seconds; with period 2 and angle 15 the object reaches
        // +15° at t = 1 s and −15° at t = 3 s.
        x = Mathf.Sin(t*Mathf.PI/period);
        // A zero angle leaves the rotation untouched rather than resetting it.
        if(angle != 0)
        {
            thisTransform.localRotation = Quaternion.Euler(startRotation + (new Vector3 (0, 0, angle))*x);
        }
    }
}
