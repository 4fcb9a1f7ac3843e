/*
 * Checks the plug-in's dialog file against PluginData. It reads WX_PKL.inp from the test output
 * folder, pulls a name and a kind from each parameter(...) and attribute(...) entry, and compares
 * the sorted list with one built from each field's StructuresField name and C# type: double as
 * distance, int as integer, anything else as string. Ordinal sorting makes the match ignore
 * declaration order but keeps duplicates, so a name declared twice on one side fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using OBRORO;
using Tekla.Structures.Plugins;
using Xunit;

namespace Tests
{
    public class DialogTests
    {
        // "name kind" for every attribute; an int is an integer field or an option list.
        [Fact]
        public void DialogHoldsEveryAttributeOnceWithItsKind()
        {
            string inp = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WX_PKL.inp"));
            // In parameter(...) the name is the second quoted string, in attribute(...) the first;
            // both alternatives fill the same named groups.
            string[] dialog = Regex.Matches(inp, @"parameter\(""[^""]*"", ""(?<name>\w+)"", (?<kind>\w+)|attribute\(""(?<name>\w+)"", ""[^""]*"", (?<kind>\w+)")
                .Cast<Match>().Select(m => m.Groups["name"].Value + " " + m.Groups["kind"].Value.Replace("option", "integer"))
                .OrderBy(s => s, StringComparer.Ordinal).ToArray();
            // Every public field of PluginData must carry StructuresField, since
            // GetCustomAttribute gives null for a field without it.
            string[] fields = typeof(PluginData).GetFields()
                .Select(f => f.GetCustomAttribute<StructuresFieldAttribute>().AttributeName + " "
                    + (f.FieldType == typeof(double) ? "distance" : f.FieldType == typeof(int) ? "integer" : "string"))
                .OrderBy(s => s, StringComparer.Ordinal).ToArray();
            Assert.Equal(fields, dialog);
        }
    }
}
