using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Indicates bindable targets.
    /// </summary>
    [Flags]
    public enum BindableTargets
    {
        /// <summary>
        /// None indicates.
        /// </summary>
        None = 0x0,

        /// <summary>
        /// Desktop Runtime indicates.
        /// </summary>
        PC = 0x1,

        /// <summary>
        /// Compact Runtime indicates.
        /// </summary>
        CE = 0x2,

        /// <summary>
        /// All indicates.
        /// </summary>
        All = PC | CE,

        /// <summary>
        /// Property bindings indicates.
        /// </summary>
        Properties = 0x4,

        // The names the IDE's control hosts give their bindable properties.
        Both = All,
        Any = All,
        Property = Properties,
        BindableProperty = Properties,
        Application = 0x8,
        BindableSource = 0x10,
        BindingTarget = 0x20,
        Control = 0x40,
        Designer = 0x80,
        Display = 0x100,
        External = 0x200,
        Function = 0x400,
        Get = 0x800,
        HmiObject = 0x1000,
        In = 0x2000,
        InTransactions = 0x4000,
        Internal = 0x8000,
        NotInTransactions = 0x10000,
        Set = 0x20000,
        Value = 0x40000,
        Variable = 0x80000,
        View = 0x100000
    }
}
