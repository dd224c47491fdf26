// Stands in for Microsoft.SmallBasic.Library's GraphicsWindow and Internal.SmallBasicApplication,
// which no registry serves: a Windows Forms window that shows a white canvas of its inside size.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.SmallBasic.Library
{
  public static class GraphicsWindow
  {
    private static readonly SolidBrush _brush = new SolidBrush(Color.Black);
    private static readonly Pen _pen = new Pen(Color.Black);
    private static Form _window;

    private static Form Window
    {
      get
      {
        if (_window == null)
        {
          _window = new Form { StartPosition = FormStartPosition.Manual, BackgroundImageLayout = ImageLayout.None };
          Resize(_window.ClientSize);
        }
        return _window;
      }
    }

    public static Primitive Title
    {
      set { Window.Text = value.ToString(); }
    }

    public static Primitive Width
    {
      get { return Window.ClientSize.Width; }
      set { Resize(new Size((int)value.Number, Window.ClientSize.Height)); }
    }

    public static Primitive Height
    {
      get { return Window.ClientSize.Height; }
      set { Resize(new Size(Window.ClientSize.Width, (int)value.Number)); }
    }

    public static Primitive CanResize
    {
      set { Window.FormBorderStyle = Primitive.ConvertToBoolean(value) ? FormBorderStyle.Sizable : FormBorderStyle.FixedSingle; }
    }

    public static Primitive Left
    {
      set { Window.Left = (int)value.Number; }
    }

    public static Primitive Top
    {
      set { Window.Top = (int)value.Number; }
    }

    public static Primitive BrushColor
    {
      set { _brush.Color = ColorTranslator.FromHtml(value.ToString()); }
    }

    public static Primitive PenColor
    {
      set { _pen.Color = ColorTranslator.FromHtml(value.ToString()); }
    }

    // "#RRGGBB", each channel rounded into 0..255.
    public static Primitive GetColorFromRGB(Primitive red, Primitive green, Primitive blue) =>
      $"#{Channel(red):X2}{Channel(green):X2}{Channel(blue):X2}";

    public static void DrawText(Primitive x, Primitive y, Primitive text) =>
      Draw(graphics => graphics.DrawString(text.ToString(), Window.Font, _brush, (float)x.Number, (float)y.Number));

    public static void DrawLine(Primitive x1, Primitive y1, Primitive x2, Primitive y2) =>
      Draw(graphics => graphics.DrawLine(_pen, (float)x1.Number, (float)y1.Number, (float)x2.Number, (float)y2.Number));

    public static void FillRectangle(Primitive x, Primitive y, Primitive width, Primitive height) =>
      Draw(graphics => graphics.FillRectangle(_brush, (float)x.Number, (float)y.Number, (float)width.Number, (float)height.Number));

    // Shows the window, where the program has used it, until the user closes it; a program
    // that runs after it starts on a new window with the first colours.
    internal static void ShowUntilClosed()
    {
      if (_window == null)
        return;
      Application.Run(_window);
      _window = null;
      _brush.Color = _pen.Color = Color.Black;
    }

    private static int Channel(Primitive value) => (int)System.Math.Round(System.Math.Max(0, System.Math.Min(255, value.Number)));

    private static void Draw(Action<Graphics> draw)
    {
      using (var graphics = Graphics.FromImage(Window.BackgroundImage))
        draw(graphics);
    }

    // The canvas follows the inside size and keeps what is drawn on it.
    private static void Resize(Size size)
    {
      var canvas = new Bitmap(size.Width, size.Height);
      using (var graphics = Graphics.FromImage(canvas))
      {
        graphics.Clear(Color.White);
        if (_window.BackgroundImage != null)
          graphics.DrawImageUnscaled(_window.BackgroundImage, 0, 0);
      }
      _window.ClientSize = size;
      _window.BackgroundImage = canvas;
    }
  }
}

namespace Microsoft.SmallBasic.Library.Internal
{
  public static class SmallBasicApplication
  {
    // Nothing to set up: the graphics window is made at its first use.
    public static void BeginProgram()
    {
    }

    public static void EndProgram() => GraphicsWindow.ShowUntilClosed();
  }
}
