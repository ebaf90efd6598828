/*
 * Models the billing-info response. GetBillingInfo holds a BillingInfo and a CreditCard, which
 * Json.NET fills from the billing_info and credit_card objects, and its ToString delegates to
 * theirs. GetBillingInfoError maps its one known failure code to a shared error.
 */
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Models.Parent
{
	public class GetBillingInfo : Payload
	{		
		[JsonProperty ("billing_info")]
		public BillingInfo billingInfo;
		
		[JsonProperty ("credit_card")]
		public CreditCard creditCard;
		
		public GetBillingInfo ()
		{
		}
		
		public override string ToString ()
		{
			// Each section is checked for null and printed as empty text when absent, so partial
			// responses still dump.
			return string.Format ("[GetBillingInfo] BillingInfo:\n{0}\n[GetBillingInfo] CreditCard:\n{1}", (billingInfo == null ? string.Empty : billingInfo.ToString ()), (creditCard == null ? string.Empty : creditCard.ToString ()));	
		}

		public override IEndpointError GetErrorObject ()
		{
			return new GetBillingInfoError (m_error);
		}
	}
	
	public class BillingInfo
	{
		[JsonProperty ("current_payment_type")]
		public string currentPaymentType;
		
		[JsonProperty ("account_type")]
		public string accountType;
		
		public BillingInfo ()
		{
		}
		
		public override string ToString ()
		{
			return string.Format ("[BillingInfo] currentPaymentType:{0}, accountType:{1}", currentPaymentType, accountType);
		}
	}
	
	public class CreditCard
	{
		[JsonProperty ("cc_name")]
		public string name;
		
		/// <summary>
		/// The last four digits are kept as a string, while the month, year and zip code are ints.
		/// </summary>
		[JsonProperty ("cc_last_4")]
		public string lastFour;
		
		[JsonProperty ("cc_exp_month")]
		public int expirationMonth;
		
		[JsonProperty ("cc_exp_year")]
		public int expirationYear;
		
		[JsonProperty ("cc_zip_code")]
		public int zipCode;
		
		public CreditCard ()
		{
		}
		
		public override string ToString ()
		{
			return string.Format ("[CreditCard] name:{0}, lastFour:{1}, expirationMonth:{2}, expirationYear:{3}, zipCode:{4}", name, lastFour, expirationMonth, expirationYear, zipCode);
		}
	}



	public class GetBillingInfoError : EndpointError
	{
		public GetBillingInfoError (ErrorCode code) : base (code, allPossibleErrors)
		{
		}
		
		/// <summary>
		/// Holds only the shared non-200 error, which is the value that code 110114 maps to below.
		/// </summary>
		private static List<ResponseError> allPossibleErrors = new List<ResponseError> () {
			SharedEndpointErrorResponseErrors.RequestDidNotReceive200Response
		};
		
		protected override List<ResponseError> GenerateAllPossibleResponseErrors ()
		{
			return allPossibleErrors;
		}
		/// <summary>
		/// Code 110114 gives the shared RequestDidNotReceive200Response, any other non-null code
		/// gives UndocumentedError with that code, and null is logged and returns an empty list.
		/// </summary>
		protected override  List<ResponseError>  GenerateResponseErrors (ErrorCode code)
		{
			List<ResponseError> responseErrors = new List<ResponseError> ();
			if (code != null) {
				switch (code.m_code) {
				case 110114:
					responseErrors.Add (SharedEndpointErrorResponseErrors.RequestDidNotReceive200Response);
					break;
				default:
					responseErrors.Add (ResponseError.UndocumentedError (code.m_code));
					break;
				}
			} else {
				UnityEngine.Debug.LogError ("ErrorCode is null.");
			}
			return responseErrors;
		}
	}
}
