/*
 * Toggles the renderer on a timer that restarts whenever the object is enabled. After time seconds
 * it shows toVisible, and once time2 seconds have passed it switches to the opposite state and
 * stops.
 */
using UnityEngine;


public class VisibleSwitcher : MonoBehaviour
{
    public float currentTime = 0;
    public bool toVisible = true;
    public float time  = 1;
    public float time2  = 1;
    public bool animateStarted = true;
    void Start ()
    {
        OnEnable();
    }

    void OnEnable()
    {
        Debug.Log("!OnEnable");
        currentTime = 0;
        animateStarted = true;


    }
    public void Animate ()
    {
        currentTime += Time.deltaTime ;


        if(currentTime >= time)
        {
            // With the defaults of 1 and 1 both limits are reached on the same frame, so the
            // renderer goes straight to !toVisible; with time2 at 0 or below it stays at
            // toVisible.
            if(time2>0 && currentTime >= time2)
            {
                gameObject.GetComponent<Renderer>().enabled = !toVisible;
                animateStarted= false;
            }
            else if(gameObject.GetComponent<Renderer>().enabled != toVisible)
            {
                gameObject.GetComponent<Renderer>().enabled = toVisible;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(animateStarted)
        {
            Animate();
        }

    }
}
