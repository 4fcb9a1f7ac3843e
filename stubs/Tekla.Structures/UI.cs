// Stand-in for Tekla Structures' Open API (Tekla.Structures.Model.UI and .Operations): the host
// CAD system can't run here. Picks are typed on standard input and prompts go to standard output.
using System;
using System.Collections;
using System.Globalization;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model.UI
{
    public class Picker
    {
        public enum PickPointEnum { PICK_POLYGON }

        /// <summary>Reads "x y z" a line until an empty line or the end of input.</summary>
        public ArrayList PickPoints(PickPointEnum type)
        {
            Console.WriteLine("Pick points: \"x y z\" a line, an empty line ends");
            ArrayList points = new ArrayList();
            string line;
            while (!string.IsNullOrEmpty(line = Console.ReadLine()))
            {
                string[] v = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                points.Add(new Point(double.Parse(v[0], CultureInfo.InvariantCulture),
                    double.Parse(v[1], CultureInfo.InvariantCulture), double.Parse(v[2], CultureInfo.InvariantCulture)));
            }
            return points;
        }
    }
}

namespace Tekla.Structures.Model.Operations
{
    public static class Operation
    {
        public static void DisplayPrompt(string message)
        {
            Console.WriteLine(message);
        }
    }
}
