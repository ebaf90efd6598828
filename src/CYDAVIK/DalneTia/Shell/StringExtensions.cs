namespace CYDAVIK.DalneTia.Shell
{
    public static class StringExtensions
    {
        /// <summary>
        /// The string cut to at most maxLength characters.
        /// </summary>
        public static string Truncate(string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value) || maxLength < 0 || value.Length <= maxLength)
            {
                return value;
            }

            return value.Substring(0, maxLength);
        }
    }
}
