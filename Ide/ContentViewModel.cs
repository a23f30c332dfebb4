/// <summary>
/// A view model that a content area of the transfer window shows (a page, a control or a dialog).
/// </summary>
internal interface ContentViewModel
{
}
