using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class ChartTest
{
  // Two years and three currencies: bars 96 px wide, the left scale tops at 40 (600 px),
  // the right one runs from 100 to 140.
  private const string Table = "Год\tA\tB\tC\tСумма\n15\t20\t30\t10\t100\n16\t25\t35\t40\t140\n";

  [Fact]
  public void DrawsBarsAndTotalsLineFromFinDat()
  {
    AssertChart(Run(Table));
  }

  [Fact]
  public void RowsAfterAnEmptyLineGetNoBars()
  {
    AssertChart(Run(Table + "\n17\t90\t90\t90\t900\n"));
  }

  [Fact]
  public void AShortRowLeavesItsMissingFieldsEmpty()
  {
    // 2016 holds only its first currency; 2015's 30 would fill the second one's place at
    // x 30 + 5 * 96 + 3 * 96 to the top of the 30 scale.
    var picture = Run("Год\tA\tB\tC\tСумма\n15\t20\t30\t10\t100\n16\t25\n");
    Assert.Equal(Color.White.ToArgb(), picture.GetPixel(798 + 48, 340).ToArgb());
  }

  private static void AssertChart(Bitmap picture)
  {
    // The first currency of 2015: 20 of 40 is 300 px high, at x 222 (x0 30 + slot 2 of 96).
    AssertBar(picture, 222, 300, Color.FromArgb(154, 111, 202));
    // The third currency of 2016: 40 of 40 fills the 600 px, at x 30 + 5 * 96 + 4 * 96.
    AssertBar(picture, 894, 600, Color.FromArgb(202, 186, 55));
    // The totals line runs from (205, 640) to (685, 40); halfway it crosses x 445 at y 340.
    Assert.Contains(Color.Blue.ToArgb(), new[] { 338, 339, 340, 341, 342 }.Select(y => picture.GetPixel(445, y).ToArgb()));
  }

  private static void AssertBar(Bitmap picture, int left, int height, Color colour)
  {
    Assert.Equal(colour.ToArgb(), picture.GetPixel(left + 48, 640 - height + 4).ToArgb());
    Assert.Equal(Color.White.ToArgb(), picture.GetPixel(left + 48, 640 - height - 4).ToArgb());
  }

  // Runs the program in a folder of its own with that fin.dat and takes its window's picture.
  private static Bitmap Run(string table)
  {
    var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    Directory.CreateDirectory(folder);
    File.WriteAllText(Path.Combine(folder, "fin.dat"), table);
    Directory.SetCurrentDirectory(folder);
    Bitmap picture = null;
    EventHandler shoot = null;
    shoot = (sender, e) =>
    {
      Application.Idle -= shoot;
      var window = Application.OpenForms[0];
      picture = new Bitmap(window.ClientSize.Width, window.ClientSize.Height);
      window.DrawToBitmap(picture, new Rectangle(Point.Empty, picture.Size));
      window.Close();
    };
    Application.Idle += shoot;
    _SmallBasicProgram._Main();
    return picture;
  }
}
