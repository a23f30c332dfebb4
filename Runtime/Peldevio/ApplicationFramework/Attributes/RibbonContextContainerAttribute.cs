using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Marks ribbon context categories specified by the tab will be always visible in the ribbon
    /// </summary>
    [AttributeUsage( AttributeTargets.All,
                    AllowMultiple = true,
                    Inherited = true )]
    public sealed class RibbonContextContainerAttribute : Attribute
    {
        private readonly string m_TypeName;
        private Type m_Type;       

        /// <summary>
        /// Constructor of RibbonContextContainerAttribute class.
        /// </summary>
        /// <param name="typeName">Type name of the RibbonContextTab's class.</param>
        public RibbonContextContainerAttribute( string typeName )
        {
            // The name is kept as given; resolving it to a Type is deferred until Type is first
            // read.
            m_TypeName = typeName;            
        }

        /// <summary>
        /// Gets the type name for which the context stands.
        /// </summary>
        public string TypeName
        {
            get
            {
                return m_TypeName;
            }
        }

        /// <summary>
        /// Gets the type for which the context stands.
        /// </summary>
        public Type Type
        {
            get
            {
                // The result is cached only when found; a failed lookup leaves the field null and
                // is retried on every read.
                if ( m_Type == null )
                    m_Type = Type.GetType( m_TypeName );

                // Null when Type.GetType cannot resolve the name, so callers must check before
                // use.
                return m_Type;
            }
        }

        /// <summary>
        /// Sort order of the ribbon context categories in a tab.
        /// </summary>
        public int SortOrder { get; set; }

        /// <summary>
        /// Gets or sets the resource dictionary which contains a style for the ribbon context categorie
        /// </summary>
        public string ResourceDictionaryUri { get; set; }

        /// <summary>
        /// Adds the container to the ribbon even when not every selected object names it.
        /// </summary>
        public bool AddAsGeneral { get; set; }
    }
}
