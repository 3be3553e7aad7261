// Stand-in for jansson, the C JSON library that reads the update server's version file:
// the framework's JSON reader parses, the values are json_t blocks on the native heap
// (type +0, refcount +4, value +8: a string pointer with its length at +12, a number, or
// the handle of an object's or array's members).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;
using System.Xml.Linq;

internal partial class Module1
{
    // json_type: object 0, array 1, string 2, integer 3, real 4, true 5, false 6, null 7
    internal unsafe static json_t* json_loadb(sbyte* buffer, uint length, uint flags, void* error)
    {
        // The flags and error arguments are ignored: a parse failure gives null with no error text
        // filled in, whereas jansson writes the failure's line, column and message into a non-null
        // json_error_t.
        try
        {
            return JsonValue(XElement.Load(JsonReaderWriterFactory.CreateJsonReader(new UnmanagedMemoryStream((byte*)buffer, length), XmlDictionaryReaderQuotas.Max)));
        }
        catch (Exception)
        {
            return null;
        }
    }

    unsafe static json_t* JsonValue(XElement element)
    {
        string type = (string)element.Attribute("type");
        int kind = Array.IndexOf(new[] { "object", "array", "string", "number", "real", "true", "false", "null" }, type == "boolean" ? element.Value : type);
        nint json = (nint)@new(16u);
        // An integer too large for a long becomes a real here, where jansson rejects it as a parse
        // error.
        if (kind == 3 && !long.TryParse(element.Value, out *(long*)(json + 8)))
        {
            kind = 4;
            *(double*)(json + 8) = double.Parse(element.Value, System.Globalization.CultureInfo.InvariantCulture);
        }
        else if (kind == 2)
        {
            byte[] text = Encoding.UTF8.GetBytes(element.Value);
            sbyte* value = (sbyte*)@new((uint)text.Length + 1u);
            System.Runtime.InteropServices.Marshal.Copy(text, 0, (IntPtr)value, text.Length);
            *(int*)(json + 8) = (int)value;
            *(int*)(json + 12) = text.Length;
        }
        else if (kind < 2)
        {
            Dictionary<string, uint> members = new Dictionary<string, uint>();
            foreach (XElement member in element.Elements())
            {
                members[(string)member.Attribute("item") ?? (kind == 1 ? members.Count.ToString() : member.Name.LocalName)] = (uint)JsonValue(member);
            }
            *(int*)(json + 8) = (int)AddHandle(members);
        }
        *(int*)json = kind;
        *(int*)(json + 4) = 1;
        return (json_t*)json;
    }

    internal unsafe static json_t* json_object_get(json_t* json, sbyte* key)
    {
        Dictionary<string, uint> members = json != null && *(int*)json == 0 ? GetHandle<Dictionary<string, uint>>((uint)*(int*)((nint)json + 8)) : null;
        return members != null && members.TryGetValue(new string(key), out uint value) ? (json_t*)value : null;
    }

    internal unsafe static sbyte* json_string_value(json_t* json)
    {
        return json != null && *(int*)json == 2 ? (sbyte*)*(int*)((nint)json + 8) : null;
    }

    internal unsafe static void json_delete(json_t* json)
    {
        uint value = (uint)*(int*)((nint)json + 8);
        if (*(int*)json < 2)
        {
            foreach (uint member in GetHandle<Dictionary<string, uint>>(value).Values)
            {
                ReleaseJson((json_t*)member);
            }
            CloseHandle(value);
        }
        else if (*(int*)json == 2)
        {
            delete((void*)value);
        }
        delete(json);
    }
}
