namespace Peldevio.ApplicationFramework.Interfaces
{
    // Zusammenfassung:
    //     Specifies what alignment is to be used when a smaller image is to be centered
    //     within a larger area.
    public enum ImageAlignment
    {
        // Zusammenfassung:
        //     Specifies the image be left aligned.
        Left = 0,
        //
        // Zusammenfassung:
        //     Specifies the image be top aligned.
        Top = 1,
        //
        // Zusammenfassung:
        //     Specifies the image be right aligned.
        Right = 2,
        //
        // Zusammenfassung:
        //     Specifies the image be bottom aligned.
        Bottom = 3,
        //
        // Zusammenfassung:
        //     Specifies the image stretched to fit the screen area
        Fill = 4,
        //
        // Zusammenfassung:
        //     Specifies the image be centered.
        Middle = 5,
        //
        // Zusammenfassung:
        //     Specifies the image be bottom aligned and centered horizontally.
        BottomCenter = 6,
        // Fixed alignments the IDE's action menu and navigation items report.
        TopLeft = 7,
        CenterCenter = 8,
        BottomRight = 9,
    }
}
