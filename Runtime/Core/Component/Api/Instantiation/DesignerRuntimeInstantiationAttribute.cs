/*
 * Declares a class attribute that holds two flags, plus an optional default instance name and an
 * optional condition type, all set at construction.
 */
using System;

namespace Core.Component.Api.Instantiation
{
    #region Using Statements

    #endregion

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DesignerRuntimeInstantiationAttribute : Attribute
    {
        /// <summary>
        /// Optional arguments that are left out become null where the attribute is applied.
        /// </summary>
        public DesignerRuntimeInstantiationAttribute(bool instantiate, bool generateAccessor, string defaultInstanceName = null, Type instantiationConditionType = null)
        {
            Instantiate = instantiate;
            GenerateAccessor = generateAccessor;
            InstantiationConditionType = instantiationConditionType;
            DefaultInstanceName = defaultInstanceName;
        }

        public bool Instantiate { get; private set; }
        public string DefaultInstanceName { get; private set; }
        public bool GenerateAccessor { get; private set; }
        public Type InstantiationConditionType { get; private set; }
    }
}
