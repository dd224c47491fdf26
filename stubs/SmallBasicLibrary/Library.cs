// Stands in for Microsoft.SmallBasic.Library's Text, File, Math, Array, Desktop and TextWindow,
// which no registry serves: only the members that the program calls. Positions are 1-based.
using System;
using System.Windows.Forms;

namespace Microsoft.SmallBasic.Library
{
  public static class Text
  {
    public static Primitive GetCharacter(Primitive characterCode) => char.ConvertFromUtf32((int)characterCode.Number);

    // 0 where the text is not found.
    public static Primitive GetIndexOf(Primitive text, Primitive subText) =>
      text.ToString().IndexOf(subText.ToString(), StringComparison.Ordinal) + 1;

    public static Primitive GetLength(Primitive text) => text.ToString().Length;

    public static Primitive GetSubText(Primitive text, Primitive start, Primitive length)
    {
      var value = text.ToString();
      var from = Clamp(start.Number - 1, value.Length);
      return value.Substring(from, Clamp(length.Number, value.Length - from));
    }

    public static Primitive GetSubTextToEnd(Primitive text, Primitive start)
    {
      var value = text.ToString();
      return value.Substring(Clamp(start.Number - 1, value.Length));
    }

    private static int Clamp(double value, int max) => (int)System.Math.Max(0, System.Math.Min(value, max));
  }

  public static class File
  {
    // The line without its line end, "" past the end of the file.
    public static Primitive ReadLine(Primitive filePath, Primitive lineNumber)
    {
      var lines = System.IO.File.ReadAllLines(filePath.ToString());
      var index = (int)lineNumber.Number - 1;
      return index >= 0 && index < lines.Length ? lines[index] : "";
    }
  }

  public static class Math
  {
    public static Primitive Floor(Primitive number) => System.Math.Floor(number.Number);

    public static Primitive Ceiling(Primitive number) => System.Math.Ceiling(number.Number);

    public static Primitive Abs(Primitive number) => System.Math.Abs(number.Number);

    public static Primitive Sin(Primitive angle) => System.Math.Sin(angle.Number);
  }

  public static class Array
  {
    public static Primitive GetItemCount(Primitive array) => array.Count;
  }

  public static class Desktop
  {
    public static Primitive Width => Screen.PrimaryScreen.Bounds.Width;

    public static Primitive Height => Screen.PrimaryScreen.Bounds.Height;
  }

  public static class TextWindow
  {
    // The program shows no text window, so there is nothing to wait for.
    public static void PauseIfVisible()
    {
    }
  }
}
