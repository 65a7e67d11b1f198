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
        /// Keeps its value in the base Value, so reading through a GlobalValue reference returns
        /// the same value.
        /// </summary>
        public new T Value { get { return base.Value == null ? default(T) : (T)base.Value; } set { base.Value = value; } }

    }
}
