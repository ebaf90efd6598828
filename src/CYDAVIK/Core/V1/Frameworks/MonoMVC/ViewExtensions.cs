namespace CYDAVIK
{
    public static class ViewExtensions
    {
        /// <summary>
        /// The whole number written in the string, or 0 when it is not one.
        /// </summary>
        public static int ToInt(this string value)
        {
            int result;
            if (int.TryParse(value, out result))
            {
                return result;
            }
            return 0;
        }
    }
}
