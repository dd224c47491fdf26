/*
 * Reads a tab-separated table from fin.dat and draws it in a fixed 1020×720 window as a grouped
 * bar chart with a line chart over it. _Main sets the layout constants, then calls readdata,
 * podgotovka and grafik in that order. readdata fills the shared table dat and the counts kol and
 * god. podgotovka stores one colour per column, computes the scales and draws the axes, and grafik
 * relies on those values. All state is held in static fields, and i, j, x and y are reused as
 * scratch values by every method.
 */
using Microsoft.SmallBasic.Library;

  internal sealed class _SmallBasicProgram
  {
    private static Primitive del;

    private static Primitive fil;

    private static Primitive x0;

    private static Primitive y0;

    private static Primitive vysota;

    private static Primitive wirina;

    private static Primitive colsum;

    private static Primitive collin;

    private static Primitive j;

    private static Primitive stro;

    /// <summary>
    /// Table keyed by line number: row 1 is the header, rows 2..god hold data, and row god+1 is
    /// added by podgotovka to hold one colour per column.
    /// </summary>
    private static Primitive dat;

    private static Primitive mas;

    /// <summary>
    /// Header field count minus one; columns 2..kol are drawn as bars and column kol+1 holds the
    /// total drawn as a line.
    /// </summary>
    private static Primitive kol;

    private static Primitive god;

    private static Primitive i;

    private static Primitive q;

    private static Primitive zna;

    /// <summary>
    /// Pixel width of one slot; each data row gets a group of kol+1 slots.
    /// </summary>
    private static Primitive wirkol;

    private static Primitive r;

    private static Primitive g;

    private static Primitive b;

    private static Primitive y;

    private static Primitive x;

    private static Primitive max1;

    private static Primitive max2;

    private static Primitive min2;

    private static Primitive xx;

    private static Primitive yy;

    private static Primitive dli;

    private static Primitive s;

    private static Primitive xp;

    private static Primitive yp;

    internal static void _Main()
    {
      Microsoft.SmallBasic.Library.Internal.SmallBasicApplication.BeginProgram();
      GraphicsWindow.Title = (Primitive) "Вывод графиков по табличным данным";
      GraphicsWindow.Width = (Primitive) 1020.0;
      GraphicsWindow.Height = (Primitive) 720.0;
      GraphicsWindow.CanResize = (Primitive) "False";
      GraphicsWindow.Left = (Desktop.Width - GraphicsWindow.Width) / (Primitive) 2.0;
      GraphicsWindow.Top = (Desktop.Height - GraphicsWindow.Height) / (Primitive) 2.0;
      // Character code 9 is a tab, the field separator used by razbor.
      del = Text.GetCharacter((Primitive) 9.0);
      fil = (Primitive) "fin.dat";
      x0 = (Primitive) 30.0;
      y0 = (Primitive) 640.0;
      vysota = (Primitive) 600.0;
      // Plot width minus a margin of x0 on each side: 1020 - 60 = 960.
      wirina = GraphicsWindow.Width - (Primitive) 2.0 * x0;
      colsum = GraphicsWindow.GetColorFromRGB((Primitive) 0.0, (Primitive) 0.0, (Primitive) 255.0);
      collin = (Primitive) "#000000";
      readdata();
      podgotovka();
      grafik();
      TextWindow.PauseIfVisible();
      Microsoft.SmallBasic.Library.Internal.SmallBasicApplication.EndProgram();
    }

    internal static void readdata()
    {
      j = (Primitive) 0.0;
      while (true)
      {
        // j only grows, so this test always passes, and the loop ends only on an empty line.
        if (!Primitive.ConvertToBoolean(j >= (Primitive) 0.0))
          break;
        j += (Primitive) 1.0;
        stro = File.ReadLine(fil, j);
        // Reading stops at the first empty result, so any lines after a blank line are ignored.
        if (Primitive.ConvertToBoolean(stro == (Primitive) ""))
          break;
        razbor();
        // Row j holds the fields just split.
        dat = Primitive.SetArrayValue(mas, dat, j);
      }
      // Count the fields in the header row, excluding the first.
      kol = Array.GetItemCount(Primitive.GetArrayValue(dat, (Primitive) 1.0)) - (Primitive) 1.0;
      // j points at the empty line, so god is the number of lines read, header included.
      god = j - (Primitive) 1.0;
    }

    /// <summary>
    /// Splits stro at each tab into mas[1], mas[2] and so on, and leaves stro empty when done.
    /// </summary>
    internal static void razbor()
    {
      mas = (Primitive) "";
      i = (Primitive) 0.0;
      while (true)
      {
        if (Primitive.ConvertToBoolean(stro != (Primitive) ""))
        {
          q = Text.GetIndexOf(stro, del);
          // With no tab left, q is set to one past the end, so the rest of the line is the last
          // field and the next GetSubTextToEnd returns "", ending the loop; a trailing tab
          // therefore adds no empty field.
          if (Primitive.ConvertToBoolean(q == (Primitive) 0.0))
            q = Text.GetLength(stro) + (Primitive) 1.0;
          zna = Text.GetSubText(stro, (Primitive) 1.0, q - (Primitive) 1.0);
          i += (Primitive) 1.0;
          mas = Primitive.SetArrayValue(zna, mas, i);
          stro = Text.GetSubTextToEnd(stro, q + (Primitive) 1.0);
        }
        else
          break;
      }
    }

    internal static void podgotovka()
    {
      // Example with god = 11 (10 data rows) and kol = 5: floor(960 / 10 / 6) = 16 px per slot.
      wirkol = Math.Floor(wirina / (god - (Primitive) 1.0) / (kol + (Primitive) 1.0));
      j = (Primitive) 2.0;
      while (true)
      {
        if (Primitive.ConvertToBoolean(j <= kol))
        {
          // Scaling |sin| by 204 keeps each channel at or below 204, and the multipliers 2, 5 and
          // 7 give each column a different mix.
          r = (Primitive) 204.0 * Math.Abs(Math.Sin(j * (Primitive) 2.0));
          g = (Primitive) 204.0 * Math.Abs(Math.Sin(j * (Primitive) 5.0));
          b = (Primitive) 204.0 * Math.Abs(Math.Sin(j * (Primitive) 7.0));
          dat = Primitive.SetArrayValue(
            Primitive.SetArrayValue(GraphicsWindow.GetColorFromRGB(r, g, b), Primitive.GetArrayValue(dat, god + (Primitive) 1.0), j),
            dat, god + (Primitive) 1.0);
          j += (Primitive) 1.0;
        }
        else
          break;
      }
      GraphicsWindow.BrushColor = collin;
      y = y0 + (Primitive) 48.0;
      GraphicsWindow.DrawText(x0, y, (Primitive) "Цвета валют:");
      j = (Primitive) 2.0;
      while (true)
      {
        if (Primitive.ConvertToBoolean(j <= kol))
        {
          // Legend entries are 60 px apart and start at x0 + 120 for column 2, each drawn in its
          // column colour.
          x = x0 + j * (Primitive) 60.0;
          GraphicsWindow.BrushColor = Primitive.GetArrayValue(Primitive.GetArrayValue(dat, god + (Primitive) 1.0), j);
          GraphicsWindow.DrawText(x, y, Primitive.GetArrayValue(Primitive.GetArrayValue(dat, (Primitive) 1.0), j));
          j += (Primitive) 1.0;
        }
        else
          break;
      }
      max1 = (Primitive) 0.0;
      max2 = (Primitive) 0.0;
      min2 = (Primitive) 100000.0;
      i = (Primitive) 2.0;
      while (true)
      {
        // Data rows only: max1 is taken over all bar columns, and max2/min2 over the total column.
        if (Primitive.ConvertToBoolean(i <= god))
        {
          if (Primitive.ConvertToBoolean(max2 < Primitive.GetArrayValue(Primitive.GetArrayValue(dat, i), kol + (Primitive) 1.0)))
            max2 = Primitive.GetArrayValue(Primitive.GetArrayValue(dat, i), kol + (Primitive) 1.0);
          if (Primitive.ConvertToBoolean(min2 > Primitive.GetArrayValue(Primitive.GetArrayValue(dat, i), kol + (Primitive) 1.0)))
            min2 = Primitive.GetArrayValue(Primitive.GetArrayValue(dat, i), kol + (Primitive) 1.0);
          j = (Primitive) 2.0;
          while (true)
          {
            if (Primitive.ConvertToBoolean(j <= kol))
            {
              if (Primitive.ConvertToBoolean(max1 < Primitive.GetArrayValue(Primitive.GetArrayValue(dat, i), j)))
                max1 = Primitive.GetArrayValue(Primitive.GetArrayValue(dat, i), j);
              j += (Primitive) 1.0;
            }
            else
              break;
          }
          i += (Primitive) 1.0;
        }
        else
          break;
      }
      // Round the bar maximum up to a multiple of 10, e.g. 37 becomes 40.
      max1 = Math.Ceiling(max1 / (Primitive) 10.0) * (Primitive) 10.0;
      max2 = Math.Ceiling(max2 / (Primitive) 10.0) * (Primitive) 10.0;
      // Rounding min2 down and max2 up makes max2-min2 a multiple of 10, so the right scale ticks
      // fall on step 10. When every total is the same multiple of 10, the rounded bounds are equal
      // and the divisor is zero.
      min2 = Math.Floor(min2 / (Primitive) 10.0) * (Primitive) 10.0;
      // Right edge of the chart: 45 + 16·6·10 = 1005 with the example sizes.
      xx = (Primitive) 1.5 * x0 + wirkol * (kol + (Primitive) 1.0) * (god - (Primitive) 1.0);
      yy = y0 - vysota;
      GraphicsWindow.BrushColor = collin;
      GraphicsWindow.DrawLine(x0, y0, xx, y0);
      GraphicsWindow.DrawLine(x0, y0, x0, yy);
      GraphicsWindow.DrawLine(xx, y0, xx, yy);
      // Count of 5-unit steps on the left scale; with max1 = 40 there are 8 labels, 5 to 40, 75 px
      // apart.
      dli = max1 / (Primitive) 5.0;
      i = (Primitive) 1.0;
      while (true)
      {
        if (Primitive.ConvertToBoolean(i <= dli))
        {
          GraphicsWindow.DrawText(x0 - (Primitive) 24.0, y0 - vysota / dli * i, i * (Primitive) 5.0);
          i += (Primitive) 1.0;
        }
        else
          break;
      }
      GraphicsWindow.DrawText(x0 - (Primitive) 24.0, y0 - vysota - (Primitive) 20.0, (Primitive) "Процент");
      i = (Primitive) 2.0;
      while (true)
      {
        if (Primitive.ConvertToBoolean(i <= god))
        {
          x = x0 * (Primitive) 1.5 + wirkol * (kol + (Primitive) 1.0) * (i - (Primitive) 2.0);
          // The first column holds a year offset; 7 is labelled 2007.
          s = (Primitive) 2000.0 + Math.Floor(Primitive.GetArrayValue(Primitive.GetArrayValue(dat, i), (Primitive) 1.0));
          GraphicsWindow.DrawText(x, y0 + (Primitive) 12.0, s);
          i += (Primitive) 1.0;
        }
        else
          break;
      }
      // Count of 10-unit steps on the right scale; totals 123..187 give min2 120, max2 190, and 7
      // steps about 85.7 px apart, labelled from 120 to 190.
      dli = (max2 - min2) / (Primitive) 10.0;
      GraphicsWindow.BrushColor = colsum;
      GraphicsWindow.PenColor = collin;
      i = (Primitive) 0.0;
      while (true)
      {
        if (Primitive.ConvertToBoolean(i <= dli))
        {
          GraphicsWindow.DrawText(xx + (Primitive) 8.0, y0 - i / dli * vysota - (Primitive) 6.0, i * (Primitive) 10.0 + min2);
          GraphicsWindow.DrawLine(xx, y0 - i / dli * vysota, xx + (Primitive) 5.0, y0 - i / dli * vysota);
          i += (Primitive) 1.0;
        }
        else
          break;
      }
      GraphicsWindow.DrawText(xx, y0 - vysota - (Primitive) 25.0, (Primitive) "Сумма");
    }

    /// <summary>
    /// Needs max1, max2, min2, wirkol and the colour row set by podgotovka.
    /// </summary>
    internal static void grafik()
    {
      xp = x0;
      yp = y0;
      i = (Primitive) 2.0;
      while (true)
      {
        if (Primitive.ConvertToBoolean(i <= god))
        {
          j = (Primitive) 2.0;
          while (true)
          {
            if (Primitive.ConvertToBoolean(j <= kol))
            {
              GraphicsWindow.BrushColor = Primitive.GetArrayValue(Primitive.GetArrayValue(dat, god + (Primitive) 1.0), j);
              // The bar height is scaled so that max1 reaches the top of the plot.
              y = Primitive.GetArrayValue(Primitive.GetArrayValue(dat, i), j) / max1 * vysota;
              // A bar sits j slots into its group; for i = 2 and j = 2, x = 30 + 32 = 62.
              x = x0 + (i - (Primitive) 2.0) * (kol + (Primitive) 1.0) * wirkol + j * wirkol;
              // Drawing 1 px narrower than the slot leaves a gap between bars, and y0 - y is the
              // bar top.
              GraphicsWindow.FillRectangle(x, y0 - y, wirkol - (Primitive) 1.0, y);
              j += (Primitive) 1.0;
            }
            else
              break;
          }
          // сумма
          GraphicsWindow.PenColor = colsum;
          // Unlike the bars, the total is scaled from min2 rather than zero, so its line spans the
          // full height.
          y = (Primitive.GetArrayValue(Primitive.GetArrayValue(dat, i), kol + (Primitive) 1.0) - min2) / (max2 - min2) * vysota;
          // The point sits one third of the way into the group's width, e.g. 45 + 96/3 = 77 for
          // the first group.
          x = x0 * (Primitive) 1.5 + wirkol * (kol + (Primitive) 1.0) * (i - (Primitive) 2.0) + wirkol * (kol + (Primitive) 1.0) / (Primitive) 3.0;

          // xp starts at x0, while every point lies at least 1.5·x0 across, so only the first row
          // skips drawing and just records its point.
          if (Primitive.ConvertToBoolean(xp != x0))
            GraphicsWindow.DrawLine(xp, yp, x, y0 - y);

          xp = x;
          yp = y0 - y;
          i += (Primitive) 1.0;
        }
        else
          break;
      }
    }
  }
