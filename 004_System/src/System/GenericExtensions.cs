/*
 * Converts values and copies objects by reflection. To and Is go through the private Convert,
 * which decides whether a value can take a given type. For any other type, To copies the
 * same-named plain-value properties of a source object or CommunicationBase onto a target. JsonTo
 * fills a model from JSON: a CommunicationBase goes through the small reader built from ReadGroup,
 * ReadToken and SkipSpace, and any other type goes to Json.NET. IsValue decides what counts as a
 * plain value on both sides of a copy, and IsKeyName stops zero keys from overwriting a target's
 * key.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;

namespace System
{
  public static class GenericExtensions
  {
    /// <summary>
    /// Converts a value to T, or maps the same-named values of o into a new T.
    /// </summary>
    public static T To<T>(this object o)
    {
      // default(T) is null for reference types, so To(def) then builds a new T. For value types it
      // is the type's zero, which is what a failed conversion returns.
      return o.To(default(T));
    }

    /// <summary>
    /// For a value (primitive, string, Guid, DateTime, enum and their nullables) returns o converted,
    /// or def when o is null or can't be converted. For any other T, copies the same-named values
    /// of o onto def in place (a new T when def is null) and returns it; keys left unset in o and
    /// relationships (navigation properties) of def stay as they are.
    /// </summary>
    public static T To<T>(this object o, T def)
    {
      return o.To(def, null);
    }

    /// <summary>
    /// Like To(def), with a rename table: each member of map names, as its value, the property of o
    /// that fills the target property of the member's name.
    /// </summary>
    public static T To<T>(this object o, T target, object map)
    {
      var type = typeof(T);
      if (IsValue(type))
      {
        object value;
        // For example, "12".To<int>() gives 12, but "1.5".To<int>() gives the target (0) because
        // Convert rejects a decimal point for integral types.
        return Convert(o, type, out value) ? (T)value : target;
      }
      if (o == null) return target;
      // These shortcuts return o itself, not a copy: when T is object, when o is already exactly T
      // and no target was given, or when o is the target.
      if (type == typeof(object) || (target == null && o.GetType() == type) || ReferenceEquals(o, target)) return (T)o;

      // T needs a public parameterless constructor, otherwise CreateInstance throws.
      if (target == null) target = (T)Activator.CreateInstance(type);
      if (target is CommunicationBase)
      {
        // A CommunicationBase source is returned as it is, and the target passed in is dropped.
        if (o is CommunicationBase) return (T)o;
        var com = target as CommunicationBase;
        // Every readable, non-indexed property becomes a child here, including non-value ones.
        // This is unlike the copy below, which takes only plain values.
        foreach (var p in o.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(x => x.CanRead && x.GetIndexParameters().Length == 0))
          com.Add(new CommunicationBase { Name = p.Name, Value = p.GetValue(o) });
        return target;
      }

      // The map sends source names to target names: new { Title = "Name" } fills target.Title from
      // o.Name, and unmapped properties keep their own names.
      var names = new Dictionary<string, string>();
      if (map != null)
        foreach (var p in map.GetType().GetProperties())
          names[p.Name] = System.Convert.ToString(p.GetValue(map));

      var values = new List<KeyValuePair<string, object>>();
      // Only direct children are read. A group child has a null Value, and values read by JsonTo
      // arrive as strings for Convert to parse.
      if (o is CommunicationBase)
        values.AddRange(((CommunicationBase)o).Select(x => new KeyValuePair<string, object>(x.Name, x.Value)));
      else
        values.AddRange(o.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
          .Where(x => x.CanRead && x.GetIndexParameters().Length == 0 && IsValue(x.PropertyType))
          .Select(x => new KeyValuePair<string, object>(x.Name, x.GetValue(o))));

      foreach (var p in target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
      {
        // Only writable, non-indexed, plain-value properties are filled, so navigation and
        // collection properties of the target stay untouched.
        if (!p.CanWrite || p.GetIndexParameters().Length != 0 || !IsValue(p.PropertyType)) continue;
        string sourceName;
        if (!names.TryGetValue(p.Name, out sourceName)) sourceName = p.Name;
        // If a CommunicationBase holds two children with the same name, the first one wins.
        var found = values.Where(x => x.Key == sourceName).ToList();
        if (found.Count == 0) continue;
        var raw = found[0].Value;
        if (raw is DBNull) raw = null;
        object value;
        if (raw == null)
        {
          // A null source value clears reference and nullable properties, while a non-nullable
          // value property keeps what it had.
          if (!p.PropertyType.IsValueType || Nullable.GetUnderlyingType(p.PropertyType) != null) p.SetValue(target, null);
          continue;
        }
        // A value that cannot be converted leaves the property as it was.
        if (!Convert(raw, p.PropertyType, out value)) continue;
        // A zero or empty key is not written: a source User_ID of 0 leaves a target User_ID of 5
        // unchanged. Convert returns the underlying type for nullables, so this check also covers
        // long? keys.
        if (IsKeyName(p.Name) && value.GetType().IsValueType && Equals(value, Activator.CreateInstance(value.GetType()))) continue;
        p.SetValue(target, value);
      }
      return target;
    }

    /// <summary>
    /// True when o can be read as a T (a string is parsed, not only type-tested).
    /// </summary>
    public static bool Is<T>(this object o, T def)
    {
      object value;
      // Null and DBNull give false; "42".Is(0) gives true and "abc".Is(0) gives false.
      return Convert(o, typeof(T), out value);
    }

    public static T CreateNewInstance<T>(this T t)
    {
      // Uses the runtime type of t, so a derived instance gives a new derived instance. A null t
      // throws at GetType.
      return (T)Activator.CreateInstance(t.GetType());
    }

    public static List<T> AddItem<T>(this List<T> list, T item)
    {
      list.Add(item);
      // Returns the same list so calls can be chained.
      return list;
    }

    public static List<T> AddToList<T>(this List<T> list, T item)
    {
      return list.AddItem(item);
    }

    public static string ToJson(this object o, bool indented, bool ignoreNulls)
    {
      // ReferenceLoopHandling.Ignore skips properties that lead back to an object already being
      // written, such as an entity's back-reference.
      return JsonConvert.SerializeObject(o, indented ? Formatting.Indented : Formatting.None,
        new JsonSerializerSettings { NullValueHandling = ignoreNulls ? NullValueHandling.Ignore : NullValueHandling.Include, ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
    }

    /// <summary>
    /// Fills model from json and returns it. A CommunicationBase is read leniently: names and
    /// values may be left unquoted, as in {Key:0c6b...}; a nested object or array becomes a group.
    /// </summary>
    public static T JsonTo<T>(this string json, T model)
    {
      // Blank input returns the model unchanged.
      if (string.IsNullOrWhiteSpace(json)) return model;
      var com = model as CommunicationBase;
      if (com != null)
      {
        var i = 0;
        SkipSpace(json, ref i);
        // Children are appended after any the group already has. Input that does not start with a
        // brace or bracket adds nothing.
        if (i < json.Length && (json[i] == '{' || json[i] == '[')) ReadGroup(json, ref i, com);
        return model;
      }
      // PopulateObject sets only the properties present in the JSON, so the others keep their
      // values.
      JsonConvert.PopulateObject(json, model);
      return model;
    }

    static void ReadGroup(string s, ref int i, CommunicationBase group)
    {
      // Array items get their position as a name: "0", "1", and so on.
      var close = s[i] == '{' ? '}' : ']';
      var isObject = close == '}';
      i++;
      var index = 0;
      while (true)
      {
        SkipSpace(s, ref i);
        // Input that ends before the closing bracket stops quietly, keeping what was read so far.
        if (i >= s.Length) return;
        if (s[i] == close) { i++; return; }
        // Commas are skipped, so ",," adds nothing and does not advance index.
        if (s[i] == ',') { i++; continue; }
        string name = (index++).ToString();
        if (isObject)
        {
          name = ReadToken(s, ref i, ":");
          SkipSpace(s, ref i);
          if (i < s.Length && s[i] == ':') i++;
          SkipSpace(s, ref i);
        }
        var node = new CommunicationBase { Name = name };
        if (i < s.Length && (s[i] == '{' || s[i] == '['))
          ReadGroup(s, ref i, node);
        else
        {
          var quoted = i < s.Length && (s[i] == '"' || s[i] == '\'');
          var token = ReadToken(s, ref i, "," + close);
          // Every value stays a string: {Key:0c6b, N:null, S:"null", T:true} gives "0c6b", null,
          // the text "null" and "true". To converts these later.
          node.Value = !quoted && token == "null" ? null : token;
        }
        group.Add(node);
      }
    }

    static string ReadToken(string s, ref int i, string stops)
    {
      if (s[i] == '"' || s[i] == '\'')
      {
        var quote = s[i++];
        var sb = new StringBuilder();
        while (i < s.Length && s[i] != quote)
        {
          if (s[i] == '\\' && i + 1 < s.Length)
          {
            i++;
            switch (s[i])
            {
              case 'n': sb.Append('\n'); break;
              case 'r': sb.Append('\r'); break;
              case 't': sb.Append('\t'); break;
              case 'u':
                if (i + 4 < s.Length) { sb.Append((char)int.Parse(s.Substring(i + 1, 4), NumberStyles.HexNumber)); i += 4; }
                break;
              default: sb.Append(s[i]); break;
            }
          }
          else sb.Append(s[i]);
          i++;
        }
        // Steps past the closing quote. An unclosed string leaves i past the end, which the
        // callers' bounds checks treat as the end of input.
        i++;
        return sb.ToString();
      }
      var start = i;
      while (i < s.Length && stops.IndexOf(s[i]) < 0) i++;
      // Trimming keeps inner spaces: " a b ," reads as "a b".
      return s.Substring(start, i - start).Trim();
    }

    static void SkipSpace(string s, ref int i)
    {
      while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
    }

    static bool IsKeyName(string name)
    {
      // The match is case-sensitive: User_ID, ProductId and item_id match, and id matches only as
      // the whole name.
      return name.EndsWith("ID") || name.EndsWith("Id") || name.EndsWith("_id") || name == "id";
    }

    static bool IsValue(Type type)
    {
      type = Nullable.GetUnderlyingType(type) ?? type;
      // byte[] counts as a value, so To puts the same array instance on the target.
      return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
        || type == typeof(Guid) || type == typeof(TimeSpan) || type == typeof(DateTimeOffset) || type == typeof(byte[]);
    }

    static bool Convert(object o, Type type, out object value)
    {
      value = null;
      var nullable = Nullable.GetUnderlyingType(type);
      if (o == null || o is DBNull) return false;
      var t = nullable ?? type;
      // A value already of the target type passes as it is, for example a boxed int going into an
      // int? property.
      if (t.IsInstanceOfType(o)) { value = o; return true; }
      if (t == typeof(string)) { value = o.ToString(); return true; }
      var s = o as string;
      try
      {
        if (t.IsEnum)
        {
          if (s != null)
          {
            long n;
            // A digit string becomes that number even when no member has it. Otherwise the name is
            // matched without case, so "users" gives Partitions.Users, and an unknown name throws
            // and is caught.
            if (long.TryParse(s, out n)) value = Enum.ToObject(t, n);
            else value = Enum.Parse(t, s, true);
          }
          else value = Enum.ToObject(t, o);
          return true;
        }
        if (t == typeof(Guid))
        {
          Guid g;
          if (!Guid.TryParse(o.ToString(), out g)) return false;
          value = g;
          return true;
        }
        if (t == typeof(DateTime))
        {
          DateTime d;
          // Parsing uses the invariant culture, so numeric dates are read month first.
          if (!DateTime.TryParse(o.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return false;
          value = d;
          return true;
        }
        if (t == typeof(bool))
        {
          bool b;
          // Only "true" or "false", in any case, are accepted; "1" and "yes" fail.
          if (!bool.TryParse(o.ToString().Trim(), out b)) return false;
          value = b;
          return true;
        }
        if (s != null)
        {
          s = s.Trim();
          if (s.Length == 0) return false;
          var integral = t == typeof(byte) || t == typeof(sbyte) || t == typeof(short) || t == typeof(ushort) || t == typeof(int) || t == typeof(uint) || t == typeof(long) || t == typeof(ulong);
          // Integral targets refuse decimals and exponents instead of rounding: "3" converts to
          // int, but "3.0" and "1e3" fail.
          if (integral && (s.IndexOf('.') >= 0 || s.IndexOf('e') >= 0 || s.IndexOf('E') >= 0)) return false;
          // Overflow, such as "300" into byte, throws inside ChangeType and ends as false.
          value = System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
          return true;
        }
        if (o is IConvertible)
        {
          // A non-string IConvertible is converted through ChangeType; a double 2.7 going into int
          // rounds to 3.
          value = System.Convert.ChangeType(o, t, CultureInfo.InvariantCulture);
          return true;
        }
      }
      catch (Exception)
      {
        // Any parse, cast or overflow exception just means the value cannot be converted.
        value = null;
      }
      return false;
    }
  }

  public static class StringExtentions
  {
    /// <summary>
    /// One message from an exception: its own message, the inner exceptions' and, for an entity
    /// validation failure, every property error.
    /// </summary>
    public static string TakeError(this Exception ex)
    {
      var sb = new StringBuilder();
      // Walks the whole chain of inner exceptions, joining the messages with spaces.
      for (var e = ex; e != null; e = e.InnerException)
      {
        sb.Append(e.Message).Append(' ');
        // An EF6 DbEntityValidationException adds each failed property as "Name: message".
        var validation = e as Data.Entity.Validation.DbEntityValidationException;
        if (validation != null)
          foreach (var error in validation.EntityValidationErrors.SelectMany(x => x.ValidationErrors))
            sb.Append(error.PropertyName).Append(": ").Append(error.ErrorMessage).Append(' ');
      }
      return sb.ToString().Trim();
    }
  }
}
