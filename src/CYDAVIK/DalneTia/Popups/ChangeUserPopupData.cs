/*
 * Attaches one family member record to a game object through a public field.
 */
using UnityEngine;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Popups
{
	using FamilyMember = WebServices.V1.FamilyMember;

    public class ChangeUserPopupData: MonoBehaviour
    {
		#region fields

		public FamilyMember m_userData;

		#endregion
    }
}
