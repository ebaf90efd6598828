namespace CYDAVIK.DalneTia.Models.Parent
{
    using Newtonsoft.Json;

    using WebServices.V1;

    /// <summary>
    /// Representation of the "GetSubscriptionInfo" object from the GetSubscriptionInfo endpoint.
    /// </summary>
    public class GetSubscriptionInfo : Payload
    {
        /* Attributes: */

        /// <summary>
        /// subscription object
        /// </summary>
        [JsonProperty("subscription_info")]
        public SubscriptionInfo subscriptionInfo;

        /// <summary>
        /// assessment object
        /// </summary>
        [JsonProperty("assessment_info")]
        public AssessmentInfo assessmentInfo;

        /// <summary>
        /// tutorIQ object
        /// </summary>
        [JsonProperty("tutorIQ_info")]
        public TutorIQInfo tutorIQInfo;

        /* Functions: */

        public override string ToString()
        {
            return string.Format("[GetSubscriptionInfo] subscriptionInfo:\n{0}\n" +
                                                     "[GetSubscriptionInfo] assessmentInfo:\n{1}\n" +
                                                     "[GetSubscriptionInfo] tutorIQInfo:\n{2}",
                                                     subscriptionInfo == null ? string.Empty : subscriptionInfo.ToString(),
                                                     assessmentInfo == null ? string.Empty : assessmentInfo.ToString(),
                                                     tutorIQInfo == null ? string.Empty : tutorIQInfo.ToString());
        }

        /// <summary>
        /// Creates the error for this endpoint.
        /// </summary>
        public override IEndpointError GetErrorObject()
        {
            return new GetSubscriptionInfoError(this.m_error);
        }
    }

    /// <summary>
    /// Subscription status info.
    /// </summary>
    public class SubscriptionInfo
    {
        /// <summary>
        /// account type: Grouped Classroom or Standard Account.
        /// </summary>
        [JsonProperty("account_type")]
        public string accountType;

        /// <summary>
        /// Date that the account became active.
        /// </summary>
        [JsonProperty("member_since")]
        public long memberSince;

        /// <summary>
        /// Subscription status.
        /// </summary>
        [JsonProperty("subscription_status")]
        public string subscriptionStatus;

        /// <summary>
        /// Monthly price.
        /// </summary>
        [JsonProperty("billing_amount")]
        public string billingAmount;

        /// <summary>
        /// Next date when the customer will be billed.
        /// </summary>
        [JsonProperty("next_billing_date")]
        public long nextBillingDate;

        /// <summary>
        /// True if the user opted out of the subscription. 
        /// Customer will see this subscription. 
        /// </summary>
        [JsonProperty("opt_out")]
        public bool optOut;

        /// <summary>
        /// Only true if customer is eligible to opt out,
        /// whether user currently has this as status or not.
        /// </summary>
        [JsonProperty("opt_out_available")]
        public bool optOutAvilable;

        /// <summary>
        /// Is subscription able to upgrade to different subscription(only applies to monthly subscription)
        /// </summary>
        [JsonProperty("upgrade_eligible")]
        public bool upgradeEligible;

        /// <summary>
        /// Is subscription able to reactivate?
        /// </summary>
        [JsonProperty("reinstate_eligible")]
        public bool reinstateEligible;

        /// <summary>
        /// Card or Tab.
        /// </summary>
        [JsonProperty("current_payment_type")]
        public string currentPaymentType;

        /// <summary>
        /// Subscription period/term converted into string. Ex: 1_YEAR, 6_MONTH, 3_MONTH
        /// </summary>
        [JsonProperty("subscription")]
        public string subscription;

        /// <summary>
        /// Subscription period/term converted into string. Ex: 1 YEAR, 6 MONTH, 3 MONTH
        /// </summary>
        [JsonProperty("subscription_label")]
        public string subscriptionLabel;

        /// <summary>
        /// Is customer eligible to extend their subscription at a discounted price.
        /// </summary>
        [JsonProperty("extend_eligible")]
        public bool extendEligible;

        /// <summary>
        /// Renew interval unit. Ex. 1: year 2: month
        /// </summary>
        [JsonProperty("subscription_period")]
        public int subscriptionPeriod;

        /// <summary>
        /// Renew interval count. Ex. 1: 1 year or 1 month
        ///                           2: 6 month
        ///                           3: 3 month
        /// </summary>
        [JsonProperty("subscription_term")]
        public int subscriptionTerm;

        /// <summary>
        /// True if the user is in a trial; false if otherwise.
        /// </summary>
        [JsonProperty("subscription_trial")]
        public bool subscriptionTrial;

        /// <summary>
        /// Renewal term. Ex. 3: 3 months
        /// </summary>
        [JsonProperty("renewal_term")]
        public int renewalTerm;

        /// <summary>
        /// Renewal period. Ex. 1: year 2: month
        /// </summary>
        [JsonProperty("renewal_period")]
        public int renewalPeriod;

        /* Functions: */

        public override string ToString()
        {
            return string.Format("[SubscriptionInfo] accountType:{0}, " +
                                                   "memberSince:{1}, " +
                                                   "subscriptionStatus:{2}, " +
                                                   "billingAmount:{3}, " +
                                                   "nextBillingDate:{4}, " +
                                                   "optOut:{5}, " +
                                                   "optOutAvilable:{6}, " +
                                                   "upgradeEligible:{7}, " +
                                                   "reactivateEligible:{8}, " +
                                                   "currentPaymentType:{9}, " +
                                                   "subscription:{10}, " +
                                                   "subscriptionLabel:{11}, " +
                                                   "extendEligible:{12}, " +
                                                   "subscriptionPeriod:{13}, " +
                                                   "subscriptionTerm:{14}, " +
                                                   "subscriptionTrial:{15}, " +
                                                   "renewalTerm:{16}, " +
                                                   "renewalPeriod:{17}",
                                    this.accountType, this.memberSince, this.subscriptionStatus, this.billingAmount,
                                    this.nextBillingDate, this.optOut, this.optOutAvilable, this.upgradeEligible,
                                    this.reinstateEligible, this.currentPaymentType, this.subscription, this.subscriptionLabel, this.extendEligible,
                                    this.subscriptionPeriod, this.subscriptionTerm, this.subscriptionTrial, this.renewalTerm, this.renewalPeriod);
        }

        public bool IsMonthlySubscription()
        {
            return this.renewalPeriod == 1 && this.renewalTerm == 3;
        }
    }


    /// <summary>
    /// Assessment info.
    /// </summary>
    public class AssessmentInfo
    {
        /// <summary>
        /// Subscription status.
        /// </summary>
        [JsonProperty("subscription_status")]
        public string subscriptionStatus;

        /// <summary>
        /// Monthly price.
        /// </summary>
        [JsonProperty("billing_amount")]
        public string billingAmount;

        /// <summary>
        /// Next date when the customer will be billed.
        /// </summary>
        [JsonProperty("next_billing_date")]
        public long nextBillingDate;

        /// <summary>
        /// True if the user opted out of the subscription. 
        /// Customer will see this subscription. 
        /// </summary>
        [JsonProperty("opt_out")]
        public bool optOut;

        /// <summary>
        /// Only true if customer is eligible to opt out,
        /// whether user currently has this as status or not.
        /// </summary>
        [JsonProperty("opt_out_available")]
        public bool optOutAvilable;

        /// <summary>
        /// Is subscription able to reactivate?
        /// </summary>
        [JsonProperty("reinstate_eligible")]
        public bool reactivateEligible;

        /* Functions: */

        public override string ToString()
        {
            return string.Format("[AssessmentInfo] subscriptionStatus:{0}, " +
                                                   "billingAmount:{1}, " +
                                                   "nextBillingDate:{2}, " +
                                                   "optOut:{3}, " +
                                                   "optOutAvilable:{4}, " +
                                                   "reactivateEligible:{5}",
                                    this.subscriptionStatus, this.billingAmount, this.nextBillingDate,
                                    this.optOut, this.optOutAvilable, this.reactivateEligible);
        }
    }

    /// <summary>
    /// TutorIQ info.
    /// </summary>
    public class TutorIQInfo
    {
        /// <summary>
        /// Subscription status.
        /// </summary>
        [JsonProperty("subscription_status")]
        public string subscriptionStatus;

        /* Functions: */

        public override string ToString()
        {
            return string.Format("[TutorIQInfo] subscriptionStatus:{0}",
                                    this.subscriptionStatus);
        }
    }
}
