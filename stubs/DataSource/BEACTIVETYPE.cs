// Stand-in for the activation state enum of the native data source's COM interop (Peldevio.ApplicationFramework.Interop.DataSource).
namespace Peldevio.ApplicationFramework.Interop.DataSource
{
    /// <summary>
    /// Whether the data source keeps a controller item updated. The callers spell the states several
    /// ways; every spelling is here, with one value per state.
    /// </summary>
    public enum BEACTIVETYPE
    {
        /// <summary>Known but not updated.</summary>
        INACTIVE = 0,
        BEACTIVETYPE_INACTIVE = INACTIVE,
        BEA_INACTIVE = INACTIVE,
        BEACTIVE_NONE = INACTIVE,
        Passive = INACTIVE,

        /// <summary>Updated at its update rate.</summary>
        ACTIVE = 1,
        BEACTIVETYPE_ACTIVE = ACTIVE,
        BE_ACTIVETYPE_ON = ACTIVE,

        /// <summary>Active and inactive users both: the item follows its users.</summary>
        BE_ACTIVETYPE_BOTH = 2,

        /// <summary>Not handed to the data source at all.</summary>
        BE_ACTIVETYPE_DISABLE = 3,

        /// <summary>No valid state.</summary>
        Invalid = -1,
    }
}
