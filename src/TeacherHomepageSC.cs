/*
 * Declares TeacherHomepageSC, an empty command that TeacherHomepageController handles to start the
 * teacher account switch.
 */
using UnityEngine;
using CYDAVIK.WebServices.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Shell;
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.DalneTia;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Pages.V1;
using Newtonsoft.Json;
using CYDAVIK.StudentHomepage.V1;

public class TeacherHomepageSC : SynapseCommand
{

}
