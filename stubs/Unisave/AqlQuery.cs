// Stand-in for Unisave's AQL queries (not Unisave's or ArangoDB's code). It runs, over the
// in-memory documents, the part of AQL that LeaderboardFacet uses: FOR … IN, FILTER with == and >,
// SORT … DESC, LIMIT, COLLECT WITH COUNT INTO, RETURN of a value or an array, attribute access,
// ROUND and @bind parameters. An array result converts to a tuple.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using LightJson;

namespace Unisave.Facades
{
    public class AqlQuery
    {
        readonly string[] tokens;
        readonly JsonObject bindings = new JsonObject();
        int at;

        public AqlQuery(string aql)
        {
            tokens = Regex.Matches(aql, @"@?\w+|==|\S").Select(m => m.Value).ToArray();
        }

        public AqlQuery Bind(string name, object value)
        {
            bindings[name] = Normal(value);
            return this;
        }

        public List<T> GetAs<T>()
        {
            return Run().Select(v => (T)Convert(v, typeof(T))).ToList();
        }

        public T FirstAs<T>()
        {
            return GetAs<T>().FirstOrDefault();
        }

        internal static object Normal(object value)
        {
            return value is float || value is int ? System.Convert.ToDouble(value) : value;
        }

        static object Convert(object value, Type type)
        {
            if (value is JsonArray array)
            {
                var types = type.GetGenericArguments();
                return Activator.CreateInstance(type, array.Select((v, i) => Convert(v, types[i])).ToArray());
            }
            return System.Convert.ChangeType(value, type);
        }

        static int Compare(object a, object b)
        {
            // A number compared with a string is treated as two nulls and gives 0 here, whereas
            // ArangoDB orders every number before every string.
            return a is double x && b is double y ? x.CompareTo(y) : string.CompareOrdinal(a as string, b as string);
        }

        string Next()
        {
            return tokens[at++];
        }

        string Peek()
        {
            return at < tokens.Length ? tokens[at] : null;
        }

        // Each row holds the variables that the operations so far have set.
        List<object> Run()
        {
            at = 0;
            IEnumerable<JsonObject> rows = new[] { new JsonObject() };
            while (true)
            {
                switch (Next())
                {
                    case "FOR":
                        string variable = Next();
                        // The IN keyword is skipped without being checked, where ArangoDB rejects
                        // any other word in its place.
                        at++;
                        var documents = DB.Collection(Next());
                        rows = rows.SelectMany(row => documents.Select(d => With(row, variable, d))).ToList();
                        break;
                    case "FILTER":
                        var condition = Expression();
                        rows = rows.Where(row => (bool)condition(row)).ToList();
                        break;
                    case "SORT":
                        var key = Expression();
                        var order = Comparer<object>.Create(Compare);
                        bool descending = Peek() == "DESC";
                        at += descending ? 1 : 0;
                        rows = descending ? rows.OrderByDescending(key, order).ToList() : rows.OrderBy(key, order).ToList();
                        break;
                    case "LIMIT":
                        rows = rows.Take(int.Parse(Next())).ToList();
                        break;
                    case "COLLECT":
                        // Only COLLECT WITH COUNT INTO is handled: its three words are skipped
                        // unchecked, so a grouping COLLECT such as COLLECT x = … is misread, while
                        // ArangoDB runs it.
                        at += 3;
                        rows = new[] { With(new JsonObject(), Next(), (double)rows.Count()) };
                        break;
                    case "RETURN":
                        return rows.Select(Expression()).ToList();
                    default:
                        // Other keywords, LET among them, throw here, though ArangoDB accepts
                        // them.
                        throw new NotSupportedException("AQL: " + tokens[at - 1]);
                }
            }
        }

        static JsonObject With(JsonObject row, string variable, object value)
        {
            var copy = new JsonObject();
            foreach (var pair in row)
            {
                copy[pair.Key] = pair.Value;
            }
            copy[variable] = value;
            return copy;
        }

        Func<JsonObject, object> Expression()
        {
            var left = Term();
            string op = Peek();
            if (op != "==" && op != ">")
            {
                return left;
            }
            at++;
            var right = Term();
            return row => op == "==" ? Equals(left(row), right(row)) : Compare(left(row), right(row)) > 0;
        }

        Func<JsonObject, object> Term()
        {
            string token = Next();
            if (token == "[")
            {
                var items = new List<Func<JsonObject, object>>();
                while (token != "]")
                {
                    items.Add(Expression());
                    token = Next();
                }
                return row => new JsonArray(items.Select(item => item(row)));
            }
            if (token.StartsWith("@"))
            {
                var value = bindings[token.Substring(1)];
                return row => value;
            }
            if (token == "ROUND")
            {
                at++;
                var argument = Expression();
                at++;
                // AQL rounds halves up.
                return row => Math.Floor((double)argument(row) + 0.5);
            }
            Func<JsonObject, object> term = row => row[token];
            while (Peek() == ".")
            {
                at++;
                var inner = term;
                string attribute = Next();
                term = row => ((JsonObject)inner(row)).GetValueOrDefault(attribute);
            }
            return term;
        }
    }
}
