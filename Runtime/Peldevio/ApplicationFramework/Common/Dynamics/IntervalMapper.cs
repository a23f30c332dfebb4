/*
 * Fixes the provider of IntervalMapperBase to IntervalProvider, so a mapper names only its value,
 * interval and list types. Each list type must be a BindingList with a parameterless constructor.
 */
namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    using System.ComponentModel;

    using Interfaces;

    public abstract class IntervalMapper<TValue, TInterval, TBindingList> : IntervalMapperBase<TValue, TInterval, TBindingList, IntervalProvider<TInterval, TValue>>
        where TInterval : IInterval<TValue>
        where TBindingList : BindingList<TInterval>, new()
    {
    }
}
