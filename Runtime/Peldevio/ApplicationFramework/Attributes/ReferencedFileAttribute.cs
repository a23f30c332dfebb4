using System;

namespace Peldevio.ApplicationFramework.Attributes {
  /// <summary>
  /// Attribute that allows classes (task, control, tool task) to define additional dependant files.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, Inherited=true, AllowMultiple=true)]
  public class ReferencedFileAttribute: Attribute {
    /// <summary>
    /// Name of the file to mark as a referenced file.
    /// </summary>
    public String FileName { get; set; }

    /// <summary>
    /// Constructor for the Dependant Image Attribute.
    /// </summary>
    /// <param name="fileName">Name of the image file.</param>
    public ReferencedFileAttribute(String fileName) {
      // The file name is stored as given, with no check for null or existence. Inherited and
      // AllowMultiple let a class and its subclasses list several files.
      FileName = fileName;
    }
  }
}
