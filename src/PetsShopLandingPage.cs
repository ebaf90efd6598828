/*
 * Empty page type that the pets shop loader attaches as its controller.
 */
using UnityEngine;

using CYDAVIK.Pages.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.DalneTia.UserData;

public class PetsShopLandingPage : BasePageWithParameters
{

}
