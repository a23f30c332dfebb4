namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Describes one system tag: its name, how it is shown, and the value it starts with.
    /// </summary>
    public interface ISystemTagInfo
    {
        string DisplayName { get; set; }

        string Name { get; set; }

        string Description { get; set; }

        string Category { get; set; }

        VariantValue InitialValue { get; }

        bool AlwaysActive { get; set; }
    }
}
