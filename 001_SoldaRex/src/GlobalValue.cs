using UnityEngine;

namespace SoldaRex
{
    /// <summary>
    /// Non-generic base, so values of different types can be held together.
    /// </summary>
    internal class GlobalValue
    {
        public virtual object Value { get; set; }
    }

    internal sealed class GlobalValue<T> : GlobalValue
    {
        /// <summary>
        /// Hides the base Value instead of overriding it, so reading through a GlobalValue
        /// reference returns the base property and not this one.
        /// </summary>
        public new T Value { get; set; }

    }
}
