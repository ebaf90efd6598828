using System;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// A Texture2D field or property of an input command that is destroyed when the command leaves
    /// the history while undone (the redo tail is cut); see InputCommand.PrepareToReleaseUnExecuted.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DestroyImmediateIfCommandReleaseUnExecuted : Attribute
    {
    }
}
