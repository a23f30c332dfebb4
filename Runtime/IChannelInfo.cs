/// <summary>Device information of the panel: the licence's OEM and brand ids, the system information values and the power led channel.</summary>
public interface IChannelInfo
{
    int Id { get; }

    int Order { get; }

    ushort ElementIndex { get; set; }

    ushort Flags { get; }

    string Name { get; }

    string Description { get; }

    string Tooltip { get; }

    short MinLimit { get; }

    string Unit { get; }

    int MaxLimit { get; }

    int Precision { get; }

    ushort __n5af0acca57065538ce20fc86(int index);

    void SetRange(ushort idx, ushort first, ushort second, ushort third);

    void SetThreshold(ushort idx, double value);
}
