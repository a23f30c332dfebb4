/*
 * A string-valued interval whose text is its Value and which can be shallow-copied through
 * ICloneable.
 */
namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    using System;
    using Core.Component.Api.ComponentModel;

    public class BindableStringIntervalCF : BindableIntervalCF<string>, ICloneable
    {
        //// ****************************************************************************
        //// Public Methods
        public override string ToString()
        {
            // When Value is null, ToString returns null.
            return Value;
        }

        protected virtual object Clone()
        {
            // MemberwiseClone copies fields, so the copy shares any reference-typed state with the
            // original.
            return MemberwiseClone();
        }

        //// ****************************************************************************

        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
