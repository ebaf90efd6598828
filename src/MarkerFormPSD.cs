/*
 * Base for marker-driven components: it turns a comma-separated parameter string into floats and
 * hands them to a subclass override, which reads its own values and checks the count. Subclasses
 * cache their transform in thisTransform and read the enable flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class MarkerFormPSD : MonoBehaviour {

	//advice: “use localRotation and localPosition instead of rotation and position in your personal scripts”
	public Transform thisTransform;

	/// <summary>
	/// Every VerifyParamCount call overwrites these, so they hold the bounds of the last check
	/// made.
	/// </summary>
	public int PSD_PARAM_COUNT_MIN = 2;
	public int PSD_PARAM_COUNT_MAX = 3;


	//fill this variable, see bellow
	public List<float> paramsListFloat = new List<float>();

    // parameters from PSD StringFormat using delimeter "," e.g. marker = "Rotate;10,20,30::800"
    public bool enable = true;
    public string markerParamsString = string.Empty;

    public virtual void InitWithMarkerParams( string str)
    {
        this.markerParamsString = str;

        // The parsed list is stored before the override runs, because VerifyParamCount checks this
        // field rather than the list passed to it.
        this.paramsListFloat = StringParamsToListFloat(this.markerParamsString);
        InitWithMarkerParamsListFloat(this.paramsListFloat);
    }
    public virtual void InitWithMarkerParamsListFloat(List<float> paramsListFloat)
    {
        this.paramsListFloat = paramsListFloat;

        Debug.LogError("IMPORT ERROR: AnimationFromPSDMarker.InitWithMarkerParamsListFloat You need override this function do not use base");

    }

    public List<float> StringParamsToListFloat(string str)
    {
        // Splits on commas only and parses each piece with the invariant culture's number format.
        // Each piece becomes one entry, so "10,abc" yields [10, 0] and logs one error.
        var arrayParam = str.Split(","[0]);
        
        List<float>  result = new  List<float>();
        foreach(string s in arrayParam)
        {
            float v = 0f;
            
            bool isOk = float.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out v);
            if(isOk == false)
            {
                Debug.LogError("Can not parse s = " + s + " as float in obj = " + gameObject.name + " so value became 0");
            }
            result.Add(v);
        }
        return result;
    }

    /// <summary>
    /// Logs one error for each bound the count breaks; e.g. Rotate given "90,180,1,5" has 4 values
    /// against a maximum of 3.
    /// </summary>
    public virtual bool VerifyParamCount(List<float> param, int min, int max )
    {
        this.PSD_PARAM_COUNT_MIN = min;
        this.PSD_PARAM_COUNT_MAX = max;
        bool isOk = true;

        if( this.paramsListFloat.Count < this.PSD_PARAM_COUNT_MIN)
        {
            Debug.LogError(GetType().Name + ": Can not set up parameter from PSD paramsListFloat.Count = " + this.paramsListFloat.Count + " in obj = " +  gameObject.name + " Count must be min =  " + this.PSD_PARAM_COUNT_MIN + " so value became default");
            isOk = false;
        }
        
        if( this.paramsListFloat.Count > this.PSD_PARAM_COUNT_MAX && this.PSD_PARAM_COUNT_MIN >= 0 )
        {
            Debug.LogError(GetType().Name + ": Can not set up parameter from PSD paramsListFloat.Count = " + this.paramsListFloat.Count + " in obj = " +  gameObject.name + " Count must be max =  " + this.PSD_PARAM_COUNT_MAX + " so value became default");
            isOk = false;
            
        }

        // The result only reports the check; the shown subclasses do not read it and still assign
        // whatever values are present.
        return isOk;
    }
}
