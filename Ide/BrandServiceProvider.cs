/// <summary>
/// The brand the merge runs for, as the file mergers read it: its assembly folder is the project's
/// folder of referenced assemblies (the one the project's referenced assembly info reads).
/// </summary>
static class BrandServiceProvider
{
  public static Brand CurrentBrandService { get; } = new Brand();

  internal sealed class Brand
  {
    public string AssemblyFolder => Peldevio.ApplicationFramework.Tools.ProjectManager.Constants.TerminalAssemblyFolderName;
  }
}
