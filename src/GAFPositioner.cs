/*
 * On Start, sets sortingOrder to 10 on the Renderer of each direct child; deeper descendants are
 * not changed.
 */
using UnityEngine;

public class GAFPositioner : MonoBehaviour {
    private void Start()
    {
        SetGAFLayers();
    }

    private void SetGAFLayers()
    {
        foreach (Transform child in transform)
        {
            if (child.GetComponent<Renderer>() != null)
            {
                child.GetComponent<Renderer>().sortingOrder = 10;
            }
        }
    }
}
