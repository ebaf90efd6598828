/*
 * Multiplies the object's X and Y scale by two marker factors once, at Start, and forces the Z
 * scale to 1; nothing changes after that.
 */
using UnityEngine;
using System.Collections.Generic;

//To enable, attach this script to an object type animated movieclip with the parameter (1.2, 1.2) or (1, 1.3), or whatever.
//This scales the object size from what it is set to in PSD.
public class Scale : MarkerFormPSD
{
    public Vector3 startScale;
    public Vector2 scale = new Vector2(1f,1f);


    public override void InitWithMarkerParamsListFloat (List<float> param)
    {
        VerifyParamCount(param,2,2);
        this.scale.x =  (param.Count >0) ? param[0] : this.scale.x;
        this.scale.y  = (param.Count >1) ? param[1] : this.scale.y;
            
    }
    
    private void Start ()
    { 
        // Use this for initialization
        thisTransform = transform;
        
        startScale = transform.localScale;
        // Example: a start scale of (2, 2, 1) with factors (1.2, 1.3) becomes (2.4, 2.6, 1).
        thisTransform.localScale = new Vector3(startScale.x * scale.x, scale.y * startScale.y,1);
    }
}
