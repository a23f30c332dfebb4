namespace Weldera.Signature {
  /// <summary>
  /// Important to not having to do a full recompile-and-QA each time something is added. Should only be appended to when adding new features.
  /// </summary>
  public static class Reasons {
      /// <summary>
      /// Existing texts may be referenced by ApiMetadata; only append new ones.
      /// </summary>
      public const string ComponentLibrarySupportForXamlBindings = "Component library got official xaml-support and support for binding to three properties on SymbolViewbox";
      public const string ElleTecSeltefenGetIxDeveloper2Compatibility = "Seltefen CAT-controls in order to get compaibility with iX2";
      public const string ElleTecSeltefenOpenedClosedCrossReference = "Seltefen CAT-controls has to have the capablity to add crossreferenceproviders";
      public const string ElleTecSeltefenStructTagBindingSupport = "Seltefen CAT-controls has to have the capablity to bind to structured tags";
  }
}
