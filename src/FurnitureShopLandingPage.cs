/*
 * Empty page type that the furniture shop loader attaches as its controller.
 */
using UnityEngine;

using CYDAVIK.Pages.V1;
using CYDAVIK.WebServices.V1;

public class FurnitureShopLandingPage : BasePageWithParameters
{
}
