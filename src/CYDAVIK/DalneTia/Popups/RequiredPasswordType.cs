namespace CYDAVIK.DalneTia.Popups
{
    /// <summary>
    /// Whose password the password popup asks for, and why.
    /// </summary>
    public enum RequiredPasswordType
    {
        PARENTS,
        TEACHER,
        CHANGE_USER,
        LOGOUT
    }
}
