using System;

namespace WellaBex
{
    /// <summary>
    /// 参数检查
    /// </summary>
    public static class Checker
    {
        /// <summary>
        /// Throws ArgumentException with the message when the condition is false.
        /// </summary>
        public static void Parameter(bool condition, string message)
        {
            if (!condition) throw new ArgumentException(message);
        }
    }
}
