/*
 * Student home landing page that registers the buttons under "FromPSD/background/Buttons" with the
 * base page's handler.
 */
using UnityEngine;
using CYDAVIK.Pages.V1;

public class StudentHomeLandingPage : BasePage
{
    protected override void Awake()
    {
        base.Awake(); 

        AddHandlerToAndRegisterButtons("FromPSD/background/Buttons");
    }
}
