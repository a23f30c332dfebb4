namespace Peldevio.ApplicationFramework.Controls.OpcClient
{
  ///<summary>
  ///<para>
  ///Item for a check box list of controllers: pairs a controller name with an IsActive flag.
  ///</para>
  ///</summary>
  public class ActiveControllerItemWrapper
  {
    private string m_ControllerName;
    private bool m_IsActive;

    public string ControllerName
    {
      get { return m_ControllerName; }
      set { m_ControllerName = value; }
    }

    public bool IsActive
    {
      get { return m_IsActive; }
      set { m_IsActive = value; }
    }

    public ActiveControllerItemWrapper()
    {
    }

    public ActiveControllerItemWrapper(string controllerName, bool isActive)
    {
      ControllerName = controllerName;
      IsActive = isActive;
    } 
  }
}
