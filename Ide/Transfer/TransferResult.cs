/*
 * Mutable report of one transfer step, holding a status, a message and a progress percentage, each
 * kept in a plain field.
 */
namespace Transfer
{
  public sealed class TransferResult
  {
    private TransferStatus es;
    private string et;
    private int eu;
    public TransferStatus Status
    {
      get
      {
        return this.es;
      }
      set
      {
        this.es = value;
      }
    }

    public string Message
    {
      get
      {
        return this.et;
      }
      set
      {
        this.et = value;
      }
    }

    /// <summary>
    /// Stored as given; nothing checks that the value stays within a range.
    /// </summary>
    public int ProgressPercentage
    {
      get
      {
        return this.eu;
      }
      set
      {
        this.eu = value;
      }
    }
  }
}
