/*
 * Empty footer component with no fields or behaviour of its own.
 */
using UnityEngine;

public class FooterManager : MonoBehaviour
{

    #region PRIVATE PARAMS

    #endregion
    #region PUBLIC PARAMS
    #endregion

}
