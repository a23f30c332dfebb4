/// <summary>
/// Seventeen codes, Code0 through Code16, with values 0 to 16.
/// </summary>
internal enum StatusCode2
{
  Code0,
  Code1,
  Code2,
  Code3,
  Code4,
  Code5,
  Code6,
  Code7,
  Code8,
  Code9,
  Code10,
  Code11,
  Code12,
  Code13,
  Code14,
  Code15,
  Code16
}
