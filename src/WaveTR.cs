/*
 * Holds translate-and-swing settings read from a marker: half-period, X and Y displacement, and
 * angle.
 */
using UnityEngine;
using System.Collections.Generic;

//To enable, attach this script to an object type animated marker with the parameters fq (like 0.5), displacment -x (100), y (0), angle(0). e.g. (0.5, 100, 0, 0.5).
// Only stores its parameters; it does not animate the object.
public class WaveTR : MarkerFormPSD
{

    public Vector2 displacment = new Vector2(50, 0);
    public float period = 2;
    public float angle = 5;
    
    public override void InitWithMarkerParamsListFloat (List<float> param)
    {
        // Exactly four values are required; on any other count an error is logged, yet whichever
        // of the first four are present are still assigned.
        VerifyParamCount(param,4,4);


        this.period = (param.Count >0) ? param[0] : this.period;
        this.displacment.x = (param.Count >1) ? param[1] : this.displacment.x;
        this.displacment.y = (param.Count >2) ? param[2] : this.displacment.y;
        this.angle = (param.Count >3) ? param[3] : this.angle;
        
        
    }
    
    private void Start ()
    { 
    }

    void Update()
    {

    }
}
