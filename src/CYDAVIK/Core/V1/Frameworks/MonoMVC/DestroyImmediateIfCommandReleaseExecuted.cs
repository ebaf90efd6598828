using System;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// A Texture2D field or property of an input command that is destroyed when the command leaves
    /// the history while executed (dropped as the oldest entry); see InputCommand.PrepareToReleaseExecuted.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DestroyImmediateIfCommandReleaseExecuted : Attribute
    {
    }
}
