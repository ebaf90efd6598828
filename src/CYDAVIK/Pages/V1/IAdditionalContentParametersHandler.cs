/*
 * Receives a dictionary of string parameters to apply to content.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Pages.V1
{
    internal interface IAdditionalContentParametersHandler
    {
        void HandleParameters( Dictionary<string, string> dynamic_parameters );
    }
}
