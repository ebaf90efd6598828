/*
 * Builds the account-area pages. Start instantiates the page prefabs and requests account info.
 * For each instantiated object, OnGetInstantiatedGameObject looks up the object's name in
 * pageTypes and attaches the matching controller class. An object whose name is not in the table
 * is logged and destroyed.
 */
namespace CYDAVIK.ParentDashboard.V1 {
	using System.Collections.Generic;
	using Analytics.V1;
	using Assets.V2;
	using UI.V1;
	using UnityEngine;
	using WebServices.V1;

	public class ParentMyAccountLoader : GroupedPagesLoader {
		public const string MY_ACCOUNT_PAGE_NAME = "ParentMyAccount";
		public const string MEMBERSHIP_PAGE_NAME = "ParentMembership";
		public const string MY_ACCOUNT_INFO = "MyAccountInfo";
		public const string MY_ACCOUNT_TRANSACTION_HIST_PAGE = "MyAccountTransactionHistory";
		public const string ITUNES_MEMBERSHIP_PAGE_NAME = "ParentItunesMembership";

		void Start() {
			InstantiatePrefabs();
			// Fired without a callback; prefabs are handled as they arrive through
			// OnGetInstantiatedGameObject.
			CYDAVIK.DalneTia.UserData.UserDataManager.instance.MasterUserData.GetMyAccountInfo();
		}

		// maps grouped page name to corresponding script type
		static Dictionary<string, int> pageTypes = new Dictionary<string, int>(5) {
			{ MY_ACCOUNT_PAGE_NAME, 0 },
			{ MEMBERSHIP_PAGE_NAME, 1 },
			{ ITUNES_MEMBERSHIP_PAGE_NAME, 2 },
			{ MY_ACCOUNT_INFO, 3},
			{ MY_ACCOUNT_TRANSACTION_HIST_PAGE, 4}
		};

		protected override void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, Assets.V2.AssetBundleRequest info) {
			base.OnGetInstantiatedGameObject(isSuccess, obj, info);

			int type;
			// The object's name must equal one of the page-name constants exactly, for example
			// "ParentMembership" maps to 1 and gets a ParentMembershipPage.
			if(obj.name != null && pageTypes.TryGetValue(obj.name, out type)) {
				switch(type) {
					case 0: InitControllerOfType<ParentMyAccountPage>(obj); break;
					case 1: InitControllerOfType<ParentMembershipPage>(obj); break;
					case 2: InitControllerOfType<ParentItunesMembershipPage>(obj); break;
					case 3: InitControllerOfType<MyAccountInfoPage>(obj); break;
					case 4: InitControllerOfType<ParentMyAccountTransactionHistoryPage>(obj); break;
				}
			}else{
				Debug.LogError("My Account grouped pages loader cannot handle page: " + obj.name + ". Destroying instantiated prefab");
				Destroy(obj);
			}
		}
	}
}
