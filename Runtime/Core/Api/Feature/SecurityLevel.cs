namespace Core.Api.Feature
{
    /// <summary>
    /// Declared order is High, Low, None, so numeric comparisons run opposite to strength.
    /// </summary>
    public enum SecurityLevel
    {
        High,
        Low,
        None,
        Plus,

        // Other names the customer features use: None for the one without security; each of the
        // others needs the licence, as High does.
        NoSecurity = None,
        SECURITY_LEVEL_1 = High,
        UserWithSecurity = High,
        Operator = High,
        DeveloperOnly = High,
        Level1 = High,
        L1 = High,
        SystemAdministrator = High,
        User = High,
        Limitation = High,
        Accessible = None,
        VendorOnly = High,
        System = High,
        CoreIde = High,
        LOW = Low,
        SecurityOfficer = High,
        Basic = Low,
        Full = High,
        ApplicationServer = High,

        // The level the engine's aggregate access resolver reports for itself; no feature requires it.
        Software = 4,

        // The product feature's level (the registration window's ProductFeature): above every
        // resolver's level, so no resolver grants it; own value.
        False = 6,

        // The level the EMS registration resolver (the IDE's EmsSecuredFeatureAccessResolver) reports for itself;
        // own value, below False.
        Ems = 5
    }
}
