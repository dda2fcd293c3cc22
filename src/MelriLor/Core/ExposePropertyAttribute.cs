/*
 * Marks properties with an optional tooltip; AttributeUsage limits it to properties.
 */
using System;

namespace MelriLor.Core
{
    /// <summary>
    /// Put this attribute on your property variables to expose them to the editor
    /// i.e. accessible on the prefab rather than the object in the scene
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ExposePropertyAttribute : Attribute
    {
        #region Constructors
        public ExposePropertyAttribute()
        {
            ToolTip = String.Empty;
        }
        public ExposePropertyAttribute(string toolTip)
        {
            ToolTip = toolTip;
        }
        #endregion
        #region Public Fields

        /// <summary>
        /// The parameterless constructor sets this to String.Empty rather than null, so readers
        /// need no null check.
        /// </summary>
        public readonly string ToolTip;

        #endregion

    }
}
