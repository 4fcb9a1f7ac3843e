// Stand-in for Tekla Structures' Open API (Tekla.Structures.Plugins): the host CAD system can't
// run here.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Tekla.Structures.Plugins
{
    public abstract class PluginBase
    {
        public class InputDefinition
        {
            private readonly object input;

            /// <summary>
            /// Only an ArrayList of points can be given here; Tekla's InputDefinition also takes
            /// single points and object identifiers.
            /// </summary>
            public InputDefinition(ArrayList points)
            {
                input = points;
            }

            public object GetInput()
            {
                return input;
            }
        }

        public abstract List<InputDefinition> DefineInput();

        public abstract bool Run(List<InputDefinition> Input);

        // The host hands a blank dialog field over as int.MinValue, or "" for a string.
        protected static bool IsDefaultValue(int value)
        {
            return value == int.MinValue;
        }

        protected static bool IsDefaultValue(double value)
        {
            return value == int.MinValue;
        }

        protected static bool IsDefaultValue(string value)
        {
            return value == "";
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class PluginAttribute : Attribute
    {
        public string Name;

        public PluginAttribute(string name)
        {
            Name = name;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class PluginUserInterfaceAttribute : Attribute
    {
        public string Description;

        public PluginUserInterfaceAttribute(string description)
        {
            Description = description;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class StructuresFieldAttribute : Attribute
    {
        public string AttributeName;

        public StructuresFieldAttribute(string attributeName)
        {
            AttributeName = attributeName;
        }
    }
}
