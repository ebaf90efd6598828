/*
 * Spins an object around its local Z axis at a speed picked once per object, counted from the
 * rotation it had at Start. The marker gives a minimum speed, an optional maximum and a
 * random-phase flag. Start fixes the speed and phase, and Update applies them only while the base
 * enable flag is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class Rotate : MarkerFormPSD
{
    public Vector3 startRotation;
    public float angularVelocity = 3.14f;
    public float randomPhaseSeed;
    public float startTime;
    public float angularVelocityMin  = 90;
    public float angularVelocityMax = 180;
    public bool randomPhase = true;

    public override void InitWithMarkerParamsListFloat (List<float> param)
    {
        VerifyParamCount(param,1,3);

        this.angularVelocityMin = (param.Count >0) ? param[0] : this.angularVelocityMin;
        this.angularVelocityMax = (param.Count >1) ? param[1] : this.angularVelocityMax;
        this.randomPhase  = (param.Count >2) ? param[2] > 0.0001f : this.randomPhase;

        // With a single value the range collapses, so every copy spins at exactly that speed.
        if(param.Count < 2)
        {
            this.angularVelocityMax = angularVelocityMin;
        }
    }
    
    private void Start ()
    { 
        // Use this for initialization
        thisTransform = transform;
        
        startTime = Time.time;

        float randomColor = (float)(UnityEngine.Random.Range(0, 1000)/1000f);

        // Blends the bounds by a random fraction from 0 to 0.999; e.g. fraction 0.25 with 90 and
        // 180 gives 0.25*90 + 0.75*180 = 157.5 degrees per second.
        angularVelocity =  randomColor * angularVelocityMin  + (1f-randomColor) * angularVelocityMax;

        startRotation = transform.localRotation.eulerAngles;

        if (randomPhase)
        {
            randomPhaseSeed = (Random.Range(0, 1000)/1000f) * Mathf.PI * 2;

        }
    }
    void Update()
    {
        if (!enable)
        {
            return;
        }
        float t = Time.time - startTime + randomPhaseSeed;
        Vector3 rot = new Vector3 (0, 0, angularVelocity *t);
        thisTransform.localRotation = Quaternion.Euler ( startRotation + rot);
    }
}
