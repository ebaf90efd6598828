/*
 * Empty page type that the toy store loader attaches; all of its behaviour comes from
 * BasePageWithParameters.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

using CYDAVIK.Assets.V2;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Pages.V1;

public class ToyStoreLandingPage : BasePageWithParameters
{
    
}
