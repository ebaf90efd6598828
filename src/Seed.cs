/*
 * Tags an object with an integer variant id from its marker, truncated so that 2.7 becomes 2; the
 * switcher matches on this id.
 */
using UnityEngine;
using System.Collections.Generic;


//To enable select Animated/Texture/Seed and add the parameter 1, 2 or 3.. This will activate the related gameObject
public class Seed : MarkerFormPSD
{
    public int seed;

    public override void InitWithMarkerParamsListFloat (List<float> param)
    {
        VerifyParamCount(param,1,1);
        this.seed = (param.Count >0) ? (int)param[0] : this.seed;
    }
    
}
