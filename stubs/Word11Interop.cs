// Stand-in for the Word 11 object model interop assembly (My.Word11.Interop), which no package
// registry here serves. It holds only the types and members that formMain.GetWord.FontSize calls.
// Word itself does not run here, so Marshal.GetActiveObject("Word.Application") fails and
// FontSize returns its last known size; on Windows with Word, the real interop assembly replaces
// this file.
namespace My.Word11.Interop
{
    public interface Application
    {
        Document ActiveDocument { get; }
    }

    public interface Document
    {
        Window ActiveWindow { get; }
    }

    public interface Window
    {
        Selection Selection { get; }
        View View { get; }
    }

    public interface Selection
    {
        Range Range { get; }
    }

    public interface Range
    {
        Font Font { get; }
    }

    public interface Font
    {
        float Size { get; }
    }

    public interface View
    {
        Zoom Zoom { get; }
    }

    public interface Zoom
    {
        int Percentage { get; }
    }
}
