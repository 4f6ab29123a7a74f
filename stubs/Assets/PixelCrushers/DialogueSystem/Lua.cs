// Stand-in for the Dialogue System's Lua layer (PixelCrushers.DialogueSystem.Lua): a registry of C# functions
// callable by name, and a small interpreter for the Lua subset that save data, the game's conditions and the dialogue
// database's scripts use (literals, Variable/Item/Actor tables, calls of registered functions and of the built-ins
// SetQuestState and CurrentQuestState, "==", negation, assignments, "return").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public static class Lua
    {
        /// <summary>A Lua value read back: nil, a boolean, a number or a string.</summary>
        public struct Result
        {
            private readonly object value;

            internal Result(object value) { this.value = value; }

            public bool hasReturnValue { get { return value != null; } }
            public bool isString { get { return value is string; } }
            public bool isNumber { get { return value is double; } }
            public bool isBool { get { return value is bool; } }
            public string asString { get { return ToText(value); } }
            public string AsString { get { return asString; } }
            public int asInt { get { return (int)asDouble; } }
            public int AsInt { get { return asInt; } }
            public float asFloat { get { return (float)asDouble; } }
            public bool asBool { get { return value is bool b ? b : value is string s && bool.TryParse(s, out var r) && r; } }

            private double asDouble
            {
                get
                {
                    if (value is double d) return d;
                    if (value is bool b) return b ? 1 : 0;
                    return value is string s && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var p) ? p : 0;
                }
            }
        }

        private class Function
        {
            public object target;
            public MethodInfo method;
        }

        private static readonly Dictionary<string, Function> functions = new Dictionary<string, Function>
        {
            { "SetQuestState", new Function { method = typeof(QuestLog).GetMethod(nameof(QuestLog.SetQuestState), new[] { typeof(string), typeof(string) }) } },
            { "CurrentQuestState", new Function { method = typeof(Lua).GetMethod(nameof(CurrentQuestState), BindingFlags.NonPublic | BindingFlags.Static) } },
        };

        /// <summary>The quest's state as the database writes it ("unassigned", "active", "success"...).</summary>
        private static string CurrentQuestState(string questName)
        {
            return QuestLog.GetQuestState(questName).ToString().ToLowerInvariant();
        }

        public static void RegisterFunction(string functionName, object target, MethodInfo method)
        {
            functions[functionName] = new Function { target = target, method = method };
        }

        public static void UnregisterFunction(string functionName)
        {
            functions.Remove(functionName);
        }

        /// <summary>Runs Lua code; returns the value of its "return" statement, or of a lone expression.</summary>
        public static Result Run(string luaCode)
        {
            if (string.IsNullOrWhiteSpace(luaCode)) return new Result(null);
            try
            {
                return new Result(new Interpreter(luaCode).RunChunk());
            }
            catch (Exception e)
            {
                Debug.LogError("Lua error in '" + luaCode + "': " + (e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e).Message);
                return new Result(null);
            }
        }

        /// <summary>True when the condition is empty or evaluates to something other than nil or false.</summary>
        public static bool IsTrue(string luaCondition)
        {
            if (string.IsNullOrWhiteSpace(luaCondition)) return true;
            var result = Run("return " + luaCondition);
            return result.hasReturnValue && !(result.isBool && !result.asBool);
        }

        internal static string ToText(object value)
        {
            if (value == null) return string.Empty;
            if (value is bool b) return b ? "true" : "false";
            if (value is double d)
            {
                if (d == Math.Floor(d) && Math.Abs(d) < 1e15) return ((long)d).ToString(CultureInfo.InvariantCulture);
                return (float)d == d ? ((float)d).ToString(CultureInfo.InvariantCulture) : d.ToString(CultureInfo.InvariantCulture);
            }
            return value as string ?? value.ToString();
        }

        /// <summary>Writes a value as a Lua literal that the interpreter reads back unchanged.</summary>
        internal static string ToLiteral(object value)
        {
            if (value == null) return "nil";
            if (value is bool b) return b ? "true" : "false";
            if (value is double d) return d.ToString("R", CultureInfo.InvariantCulture);
            var sb = new StringBuilder("\"");
            foreach (char c in (string)value)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.Append('"').ToString();
        }

        private static object CallFunction(string name, List<object> args)
        {
            if (!functions.TryGetValue(name, out var f)) throw new Exception("attempt to call nil function '" + name + "'");
            var parameters = f.method.GetParameters();
            var values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                object arg = i < args.Count ? args[i] : null;
                Type type = parameters[i].ParameterType;
                if (arg == null) values[i] = type.IsValueType ? Activator.CreateInstance(type) : null;
                else if (type == typeof(string)) values[i] = ToText(arg);
                else values[i] = Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
            }
            object result = f.method.Invoke(f.method.IsStatic ? null : f.target, values);
            if (result == null || result is bool || result is string) return result;
            return result is IConvertible ? Convert.ToDouble(result, CultureInfo.InvariantCulture) : result.ToString();
        }

        private sealed class FunctionRef
        {
            public string name;
        }

        /// <summary>Parses and evaluates in one pass.</summary>
        private sealed class Interpreter
        {
            private readonly List<string> tokens = new List<string>();
            private readonly List<bool> isString = new List<bool>();
            private int pos;

            public Interpreter(string code)
            {
                Tokenize(code);
            }

            private void Tokenize(string s)
            {
                int i = 0;
                while (i < s.Length)
                {
                    char c = s[i];
                    if (char.IsWhiteSpace(c)) { i++; continue; }
                    // Only double-quoted strings are read here; Lua's single-quoted and [[long]]
                    // strings fall apart into symbols and end in an error.
                    if (c == '"')
                    {
                        var sb = new StringBuilder();
                        i++;
                        while (i < s.Length && s[i] != c)
                        {
                            if (s[i] == '\\' && i + 1 < s.Length)
                            {
                                i++;
                                // Besides \n, \r and \t, an escape keeps the character after the
                                // backslash as it is, so Lua's other escapes, such as \a or the
                                // numeric \ddd form, do not give the character Lua would make.
                                sb.Append(s[i] == 'n' ? '\n' : s[i] == 'r' ? '\r' : s[i] == 't' ? '\t' : s[i]);
                            }
                            else sb.Append(s[i]);
                            i++;
                        }
                        if (i >= s.Length) throw new Exception("unfinished string");
                        i++;
                        Add(sb.ToString(), true);
                        continue;
                    }
                    int start = i;
                    if (char.IsDigit(c))
                    {
                        while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '.' ||
                            ((s[i] == '-' || s[i] == '+') && (s[i - 1] == 'e' || s[i - 1] == 'E')))) i++;
                    }
                    else if (char.IsLetter(c) || c == '_')
                    {
                        while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_')) i++;
                    }
                    else if (i + 1 < s.Length && s.Substring(i, 2) == "==")
                    {
                        i += 2;
                    }
                    else i++;
                    Add(s.Substring(start, i - start), false);
                }
            }

            private void Add(string token, bool str)
            {
                tokens.Add(token);
                isString.Add(str);
            }

            private string Peek { get { return pos < tokens.Count && !isString[pos] ? tokens[pos] : null; } }

            private bool Accept(string token)
            {
                if (Peek != token) return false;
                pos++;
                return true;
            }

            private void Expect(string token)
            {
                if (!Accept(token)) throw new Exception("'" + token + "' expected near '" + (pos < tokens.Count ? tokens[pos] : "<eof>") + "'");
            }

            public object RunChunk()
            {
                object last = null;
                while (pos < tokens.Count)
                {
                    if (Accept(";")) continue;
                    if (Accept("return")) return Expression();
                    int start = pos;
                    last = Suffixed(out var table, out var key);
                    if (Accept("="))
                    {
                        // Unlike Lua, where a plain global name can be assigned, only a slot
                        // reached by [key] can take a value here, so "x = 1" throws.
                        if (table == null) throw new Exception("cannot assign to '" + tokens[start] + "'");
                        object value = Expression();
                        if (value == null) table.Remove(key);
                        else table[key] = value;
                        last = null;
                    }
                }
                return last;
            }

            /// <summary>A value, or the comparison "value == value".</summary>
            private object Expression()
            {
                // Only == and unary minus are read as operators, unlike Lua: the expression ends
                // at and, or, ~=, <, +, .. and the like, and since RunChunk returns right after a
                // return's expression, "return a and b" gives a's value instead of combining them.
                object left = Unary();
                while (Accept("==")) left = LuaEquals(left, Unary());
                return left;
            }

            private object Unary()
            {
                if (Accept("-")) return -Number(Unary());
                return Suffixed(out _, out _);
            }

            /// <summary>A primary value followed by [key] and (args); reports the last table slot for assignments.</summary>
            private object Suffixed(out Dictionary<string, object> table, out string key)
            {
                table = null;
                key = null;
                object value = Primary();
                while (true)
                {
                    // Only bracket indexing is read; Lua's field form Variable.x is not, and the
                    // expression ends at the dot.
                    if (Accept("["))
                    {
                        // Keys are turned to text, so Variable[1] and Variable["1"] name the same
                        // slot here, while Lua keeps number and string keys apart.
                        key = ToText(Expression());
                        Expect("]");
                    }
                    else if (Accept("("))
                    {
                        var args = new List<object>();
                        if (!Accept(")"))
                        {
                            do { args.Add(Expression()); } while (Accept(","));
                            Expect(")");
                        }
                        table = null;
                        if (!(value is FunctionRef f)) throw new Exception("attempt to call a " + TypeName(value) + " value");
                        value = CallFunction(f.name, args);
                        continue;
                    }
                    else return value;

                    table = value as Dictionary<string, object>;
                    if (table == null) throw new Exception("attempt to index a " + TypeName(value) + " value (key '" + key + "')");
                    table.TryGetValue(key, out value);
                }
            }

            private object Primary()
            {
                if (pos >= tokens.Count) throw new Exception("unexpected end of code");
                string token = tokens[pos];
                if (isString[pos]) { pos++; return token; }
                pos++;
                switch (token)
                {
                    case "nil": return null;
                    case "true": return true;
                    case "false": return false;
                    case "{":
                        // Only the empty constructor {} is accepted; a Lua table constructor with
                        // entries, such as {1, 2}, throws here.
                        Expect("}");
                        return new Dictionary<string, object>();
                    case "Variable": return DialogueLua.variables;
                    case "Item": return DialogueLua.items;
                    case "Actor": return DialogueLua.actors;
                }
                if (char.IsDigit(token[0]))
                {
                    // Lua's hexadecimal numbers such as 0x1F fail here, because the whole token
                    // goes to double.TryParse.
                    if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return d;
                    throw new Exception("malformed number '" + token + "'");
                }
                // A name is a function when it is called; any other global is nil.
                if (char.IsLetter(token[0]) || token[0] == '_') return Peek == "(" ? new FunctionRef { name = token } : null;
                throw new Exception("unexpected symbol '" + token + "'");
            }

            private static double Number(object v)
            {
                if (v is double d) return d;
                if (v is string s && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
                throw new Exception("attempt to perform arithmetic on a " + TypeName(v) + " value");
            }

            private static bool LuaEquals(object a, object b) { return a == null ? b == null : a.Equals(b); }

            private static string TypeName(object v)
            {
                return v == null ? "nil" : v is bool ? "boolean" : v is double ? "number" : v is string ? "string" : v is FunctionRef ? "function" : "table";
            }
        }
    }

    /// <summary>Picks the method out of a lambda such as () => Foo(0), so it can be registered with Lua.</summary>
    public static class SymbolExtensions
    {
        public static MethodInfo GetMethodInfo(Expression<Action> expression)
        {
            if (expression.Body is MethodCallExpression call) return call.Method;
            throw new ArgumentException("The expression is not a method call.", nameof(expression));
        }
    }
}
