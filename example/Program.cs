// The start: does the host's part and no more. It hands the plug-in its settings, lets it ask for
// the picks (typed on standard input), runs it, and prints the model and the current work plane.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using OBRORO;
using Tekla.Structures.Model;
using Tekla.Structures.Plugins;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            PluginData data;
            try
            {
                data = Bind(args);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException)
            {
                Console.Error.WriteLine(e.Message);
                return 2;
            }

            OBRORO.OBRORO plugin = new OBRORO.OBRORO(data);
            bool ok = plugin.Run(plugin.DefineInput());

            Model model = new Model();
            foreach (ModelObject o in model.GetModelObjectSelector().GetAllObjects())
                Console.WriteLine(o);
            Console.WriteLine("work plane: " + model.GetWorkPlaneHandler().GetCurrentTransformationPlane());
            return ok ? 0 : 1;
        }

        /// <summary>
        /// PluginData as the host hands it over: every field blank (int.MinValue, or "" for a
        /// string), then each "attribute=value" set on the field of that StructuresField name.
        /// </summary>
        public static PluginData Bind(params string[] args)
        {
            PluginData data = new PluginData();
            FieldInfo[] fields = typeof(PluginData).GetFields();
            foreach (FieldInfo f in fields)
                f.SetValue(data, f.FieldType == typeof(string) ? "" : Convert.ChangeType(int.MinValue, f.FieldType));

            foreach (string arg in args)
            {
                int eq = arg.IndexOf('=');
                string name = eq < 0 ? arg : arg.Substring(0, eq);
                FieldInfo field = fields.FirstOrDefault(f => f.GetCustomAttribute<StructuresFieldAttribute>().AttributeName == name);
                if (eq < 0 || field == null)
                    throw new ArgumentException("unknown attribute: " + name);
                field.SetValue(data, Convert.ChangeType(arg.Substring(eq + 1), field.FieldType, CultureInfo.InvariantCulture));
            }
            return data;
        }
    }
}
