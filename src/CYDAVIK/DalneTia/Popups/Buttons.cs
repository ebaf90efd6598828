namespace CYDAVIK.DalneTia.Popups
{
    /// <summary>
    /// Names of the buttons in the daily time limit popups.
    /// </summary>
    public static class Buttons
    {
        public const string AdjustTimeLimitButton = "AdjustTimeLimitButton";
        public const string DisableTimeLimitButton = "DisableTimeLimitButton";
        public const string ForgotPasswordButton = "ForgotPasswordButton";

        public const string Add15Minutes = "Add15Minutes";
        public const string Add30Minutes = "Add30Minutes";
        public const string Add45Minutes = "Add45Minutes";
        public const string Add1Hour = "Add1Hour";
        public const string Subtract15Minutes = "Subtract15Minutes";
        public const string Subtract30Minutes = "Subtract30Minutes";
        public const string Subtract45Minutes = "Subtract45Minutes";
        public const string Subtract1Hour = "Subtract1Hour";
        public const string SubmitButton = "SubmitButton";

        public const string NoButton = "NoButton";
        public const string YesButton = "YesButton";
    }
}
