// Stand-in for the NativeShare plug-in: there is no share sheet, so Share() prints one "[share]"
// line with the file, subject and text it was given.
public class NativeShare
{
    private string _file = "";
    private string _subject = "";
    private string _text = "";

    public NativeShare AddFile(string filePath)
    {
        _file = filePath;
        return this;
    }

    public NativeShare SetSubject(string subject)
    {
        _subject = subject;
        return this;
    }

    public NativeShare SetText(string text)
    {
        _text = text;
        return this;
    }

    public void Share()
    {
        System.Console.WriteLine("[share] file=" + _file + " subject=" + _subject + " text=" + _text);
    }
}
