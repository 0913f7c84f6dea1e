using System;

namespace CoreCommonTypes
{
    /// <summary>What the form steps (PreProcessForm, PostProcessForm...) return when all went well.</summary>
    public static class ReturnCode
    {
        public const int OK = 0;
    }

    public static class RetCode
    {
        public const int SUCCESS = ReturnCode.OK;
    }

    /// <summary>Result of a form check; NoError when nothing is wrong.</summary>
    public enum CWarning
    {
        NoError = 0
    }

    /// <summary>Reports how far a long run has come, in percent.</summary>
    public delegate void ShowProgressDelegate(int percent);

    /// <summary>Marks a form class whose methods handle the events of its page.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class EventHandlerClassAttribute : Attribute
    {
    }
}
