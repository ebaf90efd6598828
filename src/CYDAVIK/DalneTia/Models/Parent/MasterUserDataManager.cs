/*
 * Caches the latest payload from each parent-account endpoint: settings language, billing,
 * account, subscription, transactions, children, user settings, password check and FAQ. Each
 * public method wraps the caller's callback in a proxy and forwards the request to
 * Client.Endpoints.Parent. When a response arrives, the proxy passes it through
 * OnEndpointResponse, which stores a non-null payload in the matching field and then calls the
 * callback. The constructor gives every cache an empty instance, and nulls are never stored, so
 * the Data properties always return an object. GetAllUserSettings chains two requests: family info
 * first, then user settings for the collected member IDs.
 */
using System.Collections.Generic;

using CYDAVIK.WebServices.V1;

using CYDAVIK.DalneTia.Models.User;
using CYDAVIK.Core.V1.AppData;
using Core.Localization.LinguaFranca.Runtime;

namespace CYDAVIK.DalneTia.Models.Parent
{
	public class MasterUserDataManager
	{
		private SetParentSettingsLanguage setParentSettingsLanguage;
		private GetParentSettingsLanguage getParentSettingsLanguage;

		private GetBillingInfo getBillingInfo;
		private GetMyAccountInfo getMyAccountInfo;
		private GetSubscriptionInfo getSubscriptionInfo;
		private GetTransactionHistory getTransactionHistory;
		private SetMyAccountInfo setMyAccountInfo;
		private UpdateAccountPassword updateAccountPassword;
		private UpdateBillingMethod updateBillingMethod;

		private DeleteChild deleteChild;
		private GetChildrenInfo getChildrenInfo;
		private GetUserSettings getUserSettings;
		private ResetChildPath resetChildPath;
		private SetUserSettings setUserSettings;

		private ValidatePassword validatePassword;

		/// <summary>
		/// The FAQ has two separate caches, one for the default language and one for the localized
		/// language, so a response for one never overwrites the other.
		/// </summary>
		private GetFAQContent getDefaultLanguageFAQContent;
		private GetFAQContent getLocalizedLanguageFAQContent;

		public MasterUserDataManager ()
		{
			setParentSettingsLanguage	= new SetParentSettingsLanguage ();
			getParentSettingsLanguage	= new GetParentSettingsLanguage ();

			getBillingInfo			= new GetBillingInfo ();
			getMyAccountInfo		= new GetMyAccountInfo ();
			getSubscriptionInfo		= new GetSubscriptionInfo ();
			getTransactionHistory	= new GetTransactionHistory ();
			setMyAccountInfo		= new SetMyAccountInfo ();
			updateAccountPassword	= new UpdateAccountPassword ();
			updateBillingMethod		= new UpdateBillingMethod ();

			deleteChild			= new DeleteChild ();
			getChildrenInfo		= new GetChildrenInfo ();
			getUserSettings		= new GetUserSettings ();
			resetChildPath		= new ResetChildPath ();
			setUserSettings		= new SetUserSettings ();

			validatePassword	= new ValidatePassword ();

			// Both FAQ caches are filled from the same type but kept as separate instances.
			getDefaultLanguageFAQContent = new GetFAQContent ();
			getLocalizedLanguageFAQContent = new GetFAQContent ();
			
			// This must run after getParentSettingsLanguage is created above. The
			// SelectedParentLangauge setter ignores the value while that field is null. Amazon
			// builds start from the default language, and every other store starts from the
			// localized one.
			if( AppData.Store == StoreInfo.AMAZON )
			{
				SelectedParentLangauge = LanguageToNative.mapping[ AppData.DefaultLanguage ];
			}
			else
			{
				SelectedParentLangauge = LanguageToNative.mapping[ AppData.LocalizedLanguage ];
			}
		}

		public SetParentSettingsLanguage SetParentSettingsLanguageData { get { return setParentSettingsLanguage; } }
		public GetParentSettingsLanguage GetParentSettingsLanguageData { get { return getParentSettingsLanguage; } }

		public GetBillingInfo GetBillingInfoData { get { return getBillingInfo; } }
		public GetMyAccountInfo GetMyAccountInfoData { get { return getMyAccountInfo; } }
		public GetSubscriptionInfo GetSubscriptionInfoData { get { return getSubscriptionInfo; } }
		public GetTransactionHistory GetTransactionHistoryData { get { return getTransactionHistory; } }
		public SetMyAccountInfo SetMyAccountInfoData { get { return setMyAccountInfo; } }
		public UpdateAccountPassword UpdateAccountPasswordData { get { return updateAccountPassword; } }
		public UpdateBillingMethod UpdateBillingMethodData { get { return updateBillingMethod; } }
		
		public DeleteChild DeleteChildData { get { return deleteChild; } }
		public GetChildrenInfo GetChildrenInfoData { get { return getChildrenInfo; } }
		public GetUserSettings GetUserSettingsData { get { return getUserSettings; } }
		public ResetChildPath ResetChildPathData { get { return resetChildPath; } }
		public SetUserSettings SetUserSettingsData { get { return setUserSettings; } }

		public ValidatePassword ValidatePasswordData { get { return validatePassword; } }
		
		public GetFAQContent GetDefaultLanguageFAQContentData { get { return getDefaultLanguageFAQContent; } }
		public GetFAQContent GetLocalizedLanguageFAQContentData { get { return getLocalizedLanguageFAQContent; } }

		/// <summary>
		/// Fires each getter with no callbacks, no error handlers and no progress indicator, so the
		/// results land only in the cache fields. The currentMemberID argument is not passed to any
		/// of the calls. User settings go through GetAllUserSettings, so they are requested only
		/// after family info comes back.
		/// </summary>
		public void CallAllGetterEndpoints( string currentMemberID )
		{
			GetParentSettingsLanguage( null, null, false );
			GetBillingInfo( null, null, false );
			GetMyAccountInfo( null, null, false );
			GetSubscriptionInfo( null, null, false );
			GetTransactionHistory( null, null, false );
			GetChildrenInfo( null, null, false );
			
			GetAllUserSettings( null, null, false );

			GetDefaultLanguageFAQContent( null, null, false );
			GetLocalizedLanguageFAQContent( null, null, false );
		}

		/// <summary>
		/// The getter returns the cached settings-language object's currentLanguage. The field is
		/// never null after construction, so the fallback branch repeats the constructor's
		/// store-based choice only in that case. The setter changes only the local cache and sends
		/// nothing to the server.
		/// </summary>
		public string SelectedParentLangauge
		{
			get
			{
				if( getParentSettingsLanguage != null )
				{
					return getParentSettingsLanguage.currentLanguage;
				}
				else
				{
					if( AppData.Store == StoreInfo.AMAZON )
					{
						return LanguageToNative.mapping[ AppData.DefaultLanguage ];
					}
					else
					{
						return LanguageToNative.mapping[ AppData.LocalizedLanguage ];
					}
				}
			}
			set
			{
				if( getParentSettingsLanguage != null )
				{
					getParentSettingsLanguage.currentLanguage = value;
				}
			}
		}

		/// <summary>
		/// The ref parameter lets one helper update whichever cache field the caller names. A null
		/// payload keeps the earlier cache but is still passed to the callback. For example, if
		/// GetBillingInfo returns null, getBillingInfo keeps its previous object and the callback
		/// receives null.
		/// </summary>
		private void OnEndpointResponse<T> (T payload, ref T cachedPayload, System.Action<T> callback) where T : CYDAVIK.WebServices.V1.Payload
		{
			if( payload != null )
			{
				cachedPayload = payload;
			}
			
			if( callback != null )
			{
				callback( payload );
			}
		}

		#region setParentSettingsLanguage Endpoint

		/// <summary>
		/// The response is cached in setParentSettingsLanguage, not getParentSettingsLanguage. This
		/// call therefore leaves SelectedParentLangauge unchanged until GetParentSettingsLanguage
		/// is called again. onFailure and onTimeout are passed straight to the endpoint.
		/// </summary>
		public void SetParentSettingsLanguage( string language, System.Action<SetParentSettingsLanguage> callback, System.Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false, System.Action onFailure = null, System.Action onTimeout = null )
		{
			System.Action<SetParentSettingsLanguage> callbackProxy = delegate (SetParentSettingsLanguage payload)
			{
				OnEndpointResponse<SetParentSettingsLanguage>( payload, ref setParentSettingsLanguage, callback );
			};
			
			Client.Endpoints.Parent.SetParentSettingsLanguage( language, callbackProxy, errorCallback, autoManageProgressIndicator, onFailure, onTimeout );
		}
		
		/// <summary>
		/// Before caching, the proxy converts the returned native code to a Language. If the
		/// conversion succeeds, it updates the translation manager's parent-dashboard language.
		/// </summary>
		public void GetParentSettingsLanguage( System.Action<GetParentSettingsLanguage> callback, System.Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false )
		{
			System.Action <GetParentSettingsLanguage> callbackProxy = delegate(GetParentSettingsLanguage payload)
			{
				Language currentLanguage;
				// An unknown code, or a null payload, leaves the dashboard language as it was. The
				// payload is still handed to OnEndpointResponse.
				if( payload != null && NativeToLanguage.mapping.TryGetValue( payload.currentLanguage, out currentLanguage ) )
				{
					TranslationManager.instance.currentLanguage_parent_dashboard = currentLanguage;
				}

				OnEndpointResponse<GetParentSettingsLanguage> (payload, ref getParentSettingsLanguage, callback);
			};

			Client.Endpoints.Parent.GetParentSettingsLanguage( callbackProxy, errorCallback, autoManageProgressIndicator );
		}

		#endregion

		#region Getters

		public void GetBillingInfo( System.Action<GetBillingInfo> callback, System.Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false )
		{
			System.Action <GetBillingInfo> callbackProxy = delegate(GetBillingInfo payload)
			{
				OnEndpointResponse<GetBillingInfo> (payload, ref getBillingInfo, callback);
			};

			Client.Endpoints.Parent.GetBillingInfo( callbackProxy, errorCallback, autoManageProgressIndicator );
		}

		/// <summary>
		/// The callback and error handler default to null here, so CallAllGetterEndpoints and other
		/// callers can request a plain cache refresh.
		/// </summary>
		public void GetMyAccountInfo( System.Action<GetMyAccountInfo> callback = null, System.Action<IEndpointError> errorCallback = null, bool autoManageProgressIndicator = false )
		{
			System.Action <GetMyAccountInfo> callbackProxy = delegate(GetMyAccountInfo payload)
			{
				OnEndpointResponse<GetMyAccountInfo> (payload, ref getMyAccountInfo, callback);
			};

			Client.Endpoints.Parent.GetMyAccountInfo( callbackProxy, errorCallback, autoManageProgressIndicator );
		}

		public void GetSubscriptionInfo( System.Action<GetSubscriptionInfo> callback = null, System.Action<IEndpointError> errorCallback = null, bool autoManageProgressIndicator = false )
		{
			System.Action <GetSubscriptionInfo> callbackProxy = delegate(GetSubscriptionInfo payload)
			{
				OnEndpointResponse<GetSubscriptionInfo> (payload, ref getSubscriptionInfo, callback);
			};

			Client.Endpoints.Parent.GetSubscriptionInfo( callbackProxy, errorCallback, autoManageProgressIndicator );
		}

		public void GetTransactionHistory( System.Action<GetTransactionHistory> callback = null, System.Action<IEndpointError> errorCallback = null, bool autoManageProgressIndicator = false )
		{
			System.Action <GetTransactionHistory> callbackProxy = delegate(GetTransactionHistory payload)
			{
				OnEndpointResponse<GetTransactionHistory> (payload, ref getTransactionHistory, callback);
			};

			Client.Endpoints.Parent.GetTransactionHistory( callbackProxy, errorCallback, autoManageProgressIndicator );
		}

		#endregion

		#region Setters

		/// <summary>
		/// This method and the two SetMyAccountInfo variants below share the setMyAccountInfo
		/// cache, so whichever response arrives last is the one kept.
		/// </summary>
		public void SetMyAccountInfoPhoneOnly( string phone, System.Action<SetMyAccountInfo> callback, System.Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false )
		{
			System.Action <SetMyAccountInfo> callbackProxy = delegate(SetMyAccountInfo payload)
			{
				OnEndpointResponse<SetMyAccountInfo> (payload, ref setMyAccountInfo, callback);
			};

			Client.Endpoints.Parent.SetMyAccountInfoPhoneOnly( phone, callbackProxy, errorCallback, autoManageProgressIndicator );
		}

		public void SetMyAccountInfoEmailOnly( string email, System.Action<SetMyAccountInfo> callback, System.Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false )
		{
			System.Action <SetMyAccountInfo> callbackProxy = delegate(SetMyAccountInfo payload)
			{
				OnEndpointResponse<SetMyAccountInfo> (payload, ref setMyAccountInfo, callback);
			};

			Client.Endpoints.Parent.SetMyAccountInfoEmailOnly( email, callbackProxy, errorCallback, autoManageProgressIndicator );
		}

		public void SetMyAccountInfo( string email, string phone, System.Action<SetMyAccountInfo> callback, System.Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false )
		{
			System.Action <SetMyAccountInfo> callbackProxy = delegate(SetMyAccountInfo payload)
			{
				OnEndpointResponse<SetMyAccountInfo> (payload, ref setMyAccountInfo, callback);
			};

			Client.Endpoints.Parent.SetMyAccountInfo( email, phone, callbackProxy, errorCallback, autoManageProgressIndicator );
		}

		public void UpdateAccountPassword( string currentPassword, string newPassword, System.Action<UpdateAccountPassword> callback, System.Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false )
		{
			System.Action <UpdateAccountPassword> callbackProxy = delegate(UpdateAccountPassword payload)
			{
				OnEndpointResponse<UpdateAccountPassword> (payload, ref updateAccountPassword, callback);
			};

			Client.Endpoints.Parent.UpdateAccountPassword( currentPassword, newPassword, callbackProxy, errorCallback, autoManageProgressIndicator );
		}

		/// <summary>
		/// The card details are forwarded as given. The response is cached in updateBillingMethod,
		/// the same field that the PayPal variant below uses.
		/// </summary>
		public void UpdateBillingMethodForCreditCard( string nameOnCard, string cardNumber, int cardExpirationMonth, int cardExpirationYear, int cardSecurityCode, int cardZipCode, System.Action<UpdateBillingMethod> callback, System.Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false )
		{
			System.Action <UpdateBillingMethod> callbackProxy = delegate(UpdateBillingMethod payload)
			{
				OnEndpointResponse<UpdateBillingMethod> (payload, ref updateBillingMethod, callback);
			};

			Client.Endpoints.Parent.UpdateBillingMethodForCreditCard( nameOnCard, cardNumber, cardExpirationMonth, cardExpirationYear, cardSecurityCode, cardZipCode, callbackProxy, errorCallback, autoManageProgressIndicator );
		}

		public void UpdateBillingMethodForPayPal( System.Action<UpdateBillingMethod> callback, System.Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false )
		{
			System.Action <UpdateBillingMethod> callbackProxy = delegate(UpdateBillingMethod payload)
			{
				OnEndpointResponse<UpdateBillingMethod> (payload, ref updateBillingMethod, callback);
			};

			Client.Endpoints.Parent.UpdateBillingMethodForPayPal( callbackProxy, errorCallback, autoManageProgressIndicator );
		}

		#endregion

		#region Children

		/// <summary>
		/// The deleteChild cache is updated, but getChildrenInfo is not. GetChildrenInfo must be
		/// called again to reflect the removal.
		/// </summary>
		public void DeleteChild( int childMemberID, System.Action<DeleteChild> callback, System.Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false )
		{
			System.Action <DeleteChild> callbackProxy = delegate(DeleteChild payload)
			{
				OnEndpointResponse<DeleteChild> (payload, ref deleteChild, callback);
			};

			Client.Endpoints.Parent.DeleteChild( childMemberID, callbackProxy, errorCallback, autoManageProgressIndicator );
		}

		public void GetChildrenInfo( System.Action<GetChildrenInfo> callback, System.Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false )
		{
			System.Action <GetChildrenInfo> callbackProxy = delegate(GetChildrenInfo payload)
			{
				OnEndpointResponse<GetChildrenInfo> (payload, ref getChildrenInfo, callback);
			};

			Client.Endpoints.Parent.GetChildrenInfo( callbackProxy, errorCallback, autoManageProgressIndicator );
		}

		/// <summary>
		/// This method is private and is reached only through GetAllUserSettings, which builds the
		/// member ID list.
		/// </summary>
		private void GetUserSettings( List<string> memberIDs, System.Action<GetUserSettings> callback, System.Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false )
		{
			System.Action <GetUserSettings> callbackProxy = delegate(GetUserSettings payload)
			{
				OnEndpointResponse<GetUserSettings> (payload, ref getUserSettings, callback);
			};

			Client.Endpoints.Parent.GetUserSettings( memberIDs, callbackProxy, errorCallback, autoManageProgressIndicator );
		}

		/// <summary>
		/// Runs in two stages: first GetFamilyInfo on the User endpoints, then GetUserSettings for
		/// every member with an ID. The same progress-indicator flag is passed to both requests. A
		/// failure in the first stage is logged and then forwarded. A failure in the second stage
		/// goes straight to errorCallback.
		/// </summary>
		public void GetAllUserSettings( System.Action<GetUserSettings> successCallback = null, System.Action<IEndpointError> errorCallback = null, bool p_autoManageLoadingIndicator = false )
		{
			System.Action<GetFamilyInfo> familyInfoCallback = delegate(GetFamilyInfo payload)
			{
				List<string> memberIDs = new List<string>();

				// Null members and members with an empty id are skipped. For example, IDs "7", ""
				// and "9" produce the list ["7", "9"]. payload.memberInfo is read without a null
				// check.
				foreach (var member in payload.memberInfo)
				{
					if (member != null && !string.IsNullOrEmpty(member.id))
					{
						memberIDs.Add(member.id);
					}
				}

				// The list is sent even when it is empty.
				GetUserSettings(memberIDs, successCallback, errorCallback, p_autoManageLoadingIndicator);
			};

			System.Action<IEndpointError> familyInfoFailure = delegate(IEndpointError error)
			{
				// The error is written to the Unity console before the optional errorCallback
				// runs.
				UnityEngine.Debug.LogError("GetAllUserSettings encountered an error: " + error.ToString());
				if (errorCallback != null)
				{
					errorCallback(error);
				}
			};

			CYDAVIK.DalneTia.Client.Endpoints.User.GetFamilyInfo(familyInfoCallback, familyInfoFailure, p_autoManageLoadingIndicator);
		}

		/// <summary>
		/// The response replaces the resetChildPath cache. getChildrenInfo and getUserSettings are
		/// left untouched.
		/// </summary>
		public void ResetChildPath( int childMemberID, System.Action<ResetChildPath> callback, System.Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false )
		{
			System.Action <ResetChildPath> callbackProxy = delegate(ResetChildPath payload)
			{
				OnEndpointResponse<ResetChildPath> (payload, ref resetChildPath, callback);
			};

			Client.Endpoints.Parent.ResetChildPath( childMemberID, callbackProxy, errorCallback, autoManageProgressIndicator );
		}

		/// <summary>
		/// The caller builds the endpoint input, and this method forwards it unchanged. Only the
		/// setUserSettings cache is updated, not getUserSettings.
		/// </summary>
		public void SetUserSettings( IEndpointInput input, System.Action<SetUserSettings> callback, System.Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false )
		{
			System.Action <SetUserSettings> callbackProxy = delegate(SetUserSettings payload)
			{
				OnEndpointResponse<SetUserSettings> (payload, ref setUserSettings, callback);
			};

			Client.Endpoints.Parent.SetUserSettings( input, callbackProxy, errorCallback, autoManageProgressIndicator );
		}

		#endregion

		#region Password Validation

		/// <summary>
		/// Only the response object is cached. The password is passed through to the endpoint and
		/// is not stored here.
		/// </summary>
		public void ValidatePassword( string currentPassword, System.Action<ValidatePassword> callback, System.Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false )
		{
			System.Action <ValidatePassword> callbackProxy = delegate(ValidatePassword payload)
			{
				OnEndpointResponse<ValidatePassword> (payload, ref validatePassword, callback);
			};

			Client.Endpoints.Parent.ValidatePassword( currentPassword, callbackProxy, errorCallback, autoManageProgressIndicator );
		}

		#endregion

		#region FAQ
		
		/// <summary>
		/// Always requests the FAQ in AppData.DefaultLanguage, whatever SelectedParentLangauge
		/// holds.
		/// </summary>
		public void GetDefaultLanguageFAQContent(System.Action<GetFAQContent> callback, System.Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
		{
			System.Action <GetFAQContent> callbackProxy = delegate(GetFAQContent payload)
			{
				OnEndpointResponse<GetFAQContent> (payload, ref getDefaultLanguageFAQContent, callback);
			};
			
			Client.Endpoints.Parent.GetFAQContent( LanguageToNative.mapping[ AppData.DefaultLanguage ], callbackProxy, errorCallback, autoManageProgressIndicator );
		}
		
		/// <summary>
		/// Requests the FAQ in AppData.LocalizedLanguage and caches it apart from the
		/// default-language copy.
		/// </summary>
		public void GetLocalizedLanguageFAQContent( System.Action<GetFAQContent> callback, System.Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false )
		{
			System.Action <GetFAQContent> callbackProxy = delegate(GetFAQContent payload)
			{
				OnEndpointResponse<GetFAQContent> (payload, ref getLocalizedLanguageFAQContent, callback);
			};
			
			Client.Endpoints.Parent.GetFAQContent( LanguageToNative.mapping[ AppData.LocalizedLanguage ], callbackProxy, errorCallback, autoManageProgressIndicator );
		}
		
		#endregion // FAQ
	}
}
