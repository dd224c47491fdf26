// Stands in for Microsoft.SmallBasic.Library's Primitive, which no registry serves:
// a value that is text, a number or an array. Numbers are read and written invariantly.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Microsoft.SmallBasic.Library
{
#pragma warning disable CS0660, CS0661 // == and != give a Primitive, as the program reads them
  public struct Primitive
  {
    private readonly string _text;
    private readonly double? _number;
    private readonly Dictionary<string, Primitive> _items;

    private Primitive(string text, double? number, Dictionary<string, Primitive> items)
    {
      _text = text;
      _number = number;
      _items = items;
    }

    public static implicit operator Primitive(string text) => new Primitive(text, null, null);

    public static implicit operator Primitive(double number) => new Primitive(null, number, null);

    // A value that is not a number counts as 0.
    internal double Number => TryNumber(out var number) ? number : 0;

    internal int Count => _items?.Count ?? 0;

    /// <summary>
    /// An array gives "" here. Small Basic differs: it writes an array's items out as text.
    /// </summary>
    public override string ToString() => _text ?? _number?.ToString(CultureInfo.InvariantCulture) ?? "";

    public static bool ConvertToBoolean(Primitive value) =>
      string.Equals(value.ToString(), "True", StringComparison.OrdinalIgnoreCase);

    // Arrays are values: the array that is given stays as it was.
    public static Primitive SetArrayValue(Primitive value, Primitive array, Primitive index)
    {
      var items = array._items == null
        ? new Dictionary<string, Primitive>()
        : new Dictionary<string, Primitive>(array._items);
      items[index.ToString()] = value;
      return new Primitive(null, null, items);
    }

    public static Primitive GetArrayValue(Primitive array, Primitive index) =>
      array._items != null && array._items.TryGetValue(index.ToString(), out var value) ? value : default(Primitive);

    /// <summary>
    /// + always adds the two values as numbers, and a value that is not a number counts as 0. Small
    /// Basic differs: it joins the two values as text when either one is not a number.
    /// </summary>
    public static Primitive operator +(Primitive left, Primitive right) => left.Number + right.Number;

    public static Primitive operator -(Primitive left, Primitive right) => left.Number - right.Number;

    public static Primitive operator *(Primitive left, Primitive right) => left.Number * right.Number;

    public static Primitive operator /(Primitive left, Primitive right) => left.Number / right.Number;

    // Two numbers compare as numbers, anything else as text.
    public static Primitive operator ==(Primitive left, Primitive right) =>
      Truth(left.TryNumber(out var a) && right.TryNumber(out var b) ? a == b : left.ToString() == right.ToString());

    public static Primitive operator !=(Primitive left, Primitive right) => Truth(!ConvertToBoolean(left == right));

    public static Primitive operator <(Primitive left, Primitive right) => Truth(left.Number < right.Number);

    public static Primitive operator >(Primitive left, Primitive right) => Truth(left.Number > right.Number);

    public static Primitive operator <=(Primitive left, Primitive right) => Truth(left.Number <= right.Number);

    public static Primitive operator >=(Primitive left, Primitive right) => Truth(left.Number >= right.Number);

    private static Primitive Truth(bool value) => value ? "True" : "False";

    private bool TryNumber(out double number)
    {
      if (_number.HasValue)
      {
        number = _number.Value;
        return true;
      }
      return double.TryParse(_text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
    }
  }
}
