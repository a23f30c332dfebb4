/*
 * Holds a feature's id, name, friendly name and description; the constructor asserts the three
 * strings are non-null, and the private setters keep the values fixed once built.
 */
using System;
using Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.Tools.About 
{
  public class FeatureDto
  {
    public FeatureDto(Guid id, string name, string friendlyName, string description)
    {
      Assert.IsNotNull(name);
      Assert.IsNotNull(friendlyName);
      Assert.IsNotNull(description);

      Id = id;
      Name = name;      
      FriendlyName = friendlyName;
      Description = description;
    }

    public Guid Id { get; private set; }

    public string Name { get; private set; }

    public string FriendlyName { get; private set; }

    public string Description { get; private set; }
  }
}
