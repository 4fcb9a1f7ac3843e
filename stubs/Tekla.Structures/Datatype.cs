// Stand-in for Tekla Structures' Open API (Tekla.Structures.Datatype): the host CAD system
// can't run here.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Tekla.Structures.Datatype
{
    public struct Distance
    {
        /// <summary>In mm.</summary>
        public double Value;

        public Distance(double value)
        {
            Value = value;
        }
    }

    public class DistanceList
    {
        private readonly List<Distance> items = new List<Distance>();

        public int Count
        {
            get { return items.Count; }
        }

        public Distance this[int index]
        {
            get { return items[index]; }
        }

        internal void Add(Distance d)
        {
            items.Add(d);
        }
    }

    public class DistanceListConverter
    {
        /// <summary>
        /// Reads a list as users type it: values separated by spaces, "n*value" for n repeats.
        /// "100 2*200" gives 100 200 200.
        /// </summary>
        public object ConvertFromString(string text)
        {
            DistanceList list = new DistanceList();
            foreach (string token in text.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int star = token.IndexOf('*');
                int n = star < 0 ? 1 : int.Parse(token.Substring(0, star), CultureInfo.InvariantCulture);
                double value = double.Parse(token.Substring(star + 1), CultureInfo.InvariantCulture);
                for (int i = 0; i < n; i++)
                    list.Add(new Distance(value));
            }
            return list;
        }
    }
}
