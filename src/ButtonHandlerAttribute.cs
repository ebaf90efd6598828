using System;

/// <summary>
/// This attribute is used to specify which Button Handler should be used for a group of buttons.
/// Each button group are in a root GameObject that is a child of a root Panel Layer.
/// This attribute is added to Script that corresponds to a Panel Scene.
/// </summary>
public class ButtonHandlerClassAttribute : Attribute
{
    public string buttonGroupName;

    public ButtonHandlerClassAttribute(string buttonGroupName)
    {
        this.buttonGroupName = buttonGroupName;
    }
}

/// <summary>
/// This attribute is used to map a string (e.g. "Left Button") to a callback method (e.g OnClicked() method) to
/// identify a script that is contained in each button GameObject of the Button Handler script.
/// This attribute is added to the method inside a subclass of the ButtonHandler class.
/// </summary>
public class ButtonHandlerMethodAttribute : Attribute
{
    public string objectName;

    public ButtonHandlerMethodAttribute(string objectName)
    {
        this.objectName = objectName;
    }
}

/// <summary>
/// Method marked with this attribute will be called whenever the corresponding button is clicked.
/// </summary>
public class OnClickedAttribute : ButtonHandlerMethodAttribute
{
    public OnClickedAttribute(string objectName) : base(objectName) { }
}

/// <summary>
/// Method marked with this attribute will be called whenever a hover event is occurred on a given button.
/// </summary>
public class OnHoverAttribute : ButtonHandlerMethodAttribute
{
    public OnHoverAttribute(string objectName) : base(objectName) { }
}
