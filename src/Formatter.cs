/*
 * Builds readable strings for arrays, lists, chars and possibly-null objects, as used by the test
 * classes' ToString. Null and empty inputs get fixed markers instead of braces, and string items
 * are wrapped in double quotes.
 */
using System.Collections;
using System.Text;
using UnityEngine;

internal static class Formatter
{
    internal static string ArrayAsString(System.Array array)
    {
        if (array == null)
        {
            return "(NULL)";
        }

        if (array.Length == 0)
        {
            return "(EMPTY ARRAY)";
        }

        StringBuilder builder = new StringBuilder("ARRAY {");
        foreach (object item in array)
        {
            if (item is string)
            {
                builder.Append("\"");
                builder.Append(item);
                builder.Append("\"");
            }
            else
            {
                builder.Append(item);
            }

            builder.Append(", ");
        }

        // Drops the ", " left after the last item; the empty case returned earlier, so at least
        // one separator exists. For example, {"a", 1} gives ARRAY {"a", 1}.
        builder.Remove(builder.Length - 2, 2);
        builder.Append("}");

        return builder.ToString();
    }

    internal static string ListAsString(IList list)
    {
        if (list == null)
        {
            return "(NULL)";
        }

        if (list.Count == 0)
        {
            return "(EMPTY LIST)";
        }

        StringBuilder builder = new StringBuilder("LIST {");

        foreach (object item in list)
        {
            if (item is string)
            {
                builder.Append("\"");
                builder.Append(item);
                builder.Append("\"");
            }
            else
            {
                builder.Append(item);
            }

            builder.Append(", ");
        }

        // Uses the same trim as ArrayAsString. A null entry appends nothing, leaving an empty slot
        // between two separators.
        builder.Remove(builder.Length - 2, 2);
        builder.Append("}");

        return builder.ToString();
    }

    internal static string CharAsString(char chr)
    {
        // The zero char gets a marker because it would otherwise print invisibly between the
        // quotes.
        if (chr == '\0')
        {
            return "(NULLCHAR)";
        }

        return "\"" + chr + "\"";
    }

    internal static string ObjectAsString(object obj)
    {
        return (obj != null) ? obj.ToString() : "(NULL)";
    }
}
