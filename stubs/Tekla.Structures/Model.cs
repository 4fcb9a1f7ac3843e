// Stand-in for Tekla Structures' Open API (Tekla.Structures.Model): the host CAD system can't
// run here. One in-memory model per process keeps what the plug-in inserts, as given, in the
// work plane current at that moment, and each object prints what was set on it in one line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model
{
    public class Model
    {
        private static readonly List<ModelObject> objects = new List<ModelObject>();
        private static readonly WorkPlaneHandler workPlaneHandler = new WorkPlaneHandler();

        internal static void Record(ModelObject o)
        {
            if (!objects.Contains(o))
                objects.Add(o);
        }

        public WorkPlaneHandler GetWorkPlaneHandler()
        {
            return workPlaneHandler;
        }

        public ModelObjectSelector GetModelObjectSelector()
        {
            return new ModelObjectSelector(objects);
        }
    }

    public class WorkPlaneHandler
    {
        private TransformationPlane current = new TransformationPlane();

        public TransformationPlane GetCurrentTransformationPlane()
        {
            return current;
        }

        /// <summary>
        /// Only stores the plane and always returns true; no coordinates move, whereas Tekla reads
        /// and writes object positions in the current work plane.
        /// </summary>
        public bool SetCurrentTransformationPlane(TransformationPlane plane)
        {
            current = plane;
            return true;
        }
    }

    public class TransformationPlane
    {
        private readonly CoordinateSystem cs;

        /// <summary>The global plane.</summary>
        public TransformationPlane() : this(new CoordinateSystem()) { }

        public TransformationPlane(CoordinateSystem cs)
        {
            this.cs = cs;
        }

        public override string ToString()
        {
            return "TransformationPlane " + cs;
        }
    }

    public class ModelObjectSelector
    {
        private readonly List<ModelObject> objects;

        internal ModelObjectSelector(List<ModelObject> objects)
        {
            this.objects = objects;
        }

        public ModelObjectEnumerator GetAllObjects()
        {
            return new ModelObjectEnumerator(objects.ToList());
        }
    }

    public class ModelObjectEnumerator : IEnumerator, IEnumerable
    {
        private readonly List<ModelObject> items;
        private int index = -1;

        internal ModelObjectEnumerator(List<ModelObject> items)
        {
            this.items = items;
        }

        public ModelObject Current
        {
            get { return items[index]; }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public bool MoveNext()
        {
            return ++index < items.Count;
        }

        public void Reset()
        {
            index = -1;
        }

        public IEnumerator GetEnumerator()
        {
            return this;
        }
    }

    public abstract class ModelObject
    {
        /// <summary>
        /// Only appends this object to the in-memory list and always returns true; Tekla's Insert
        /// writes the object to the open model, gives it an identifier and returns false when that
        /// fails.
        /// </summary>
        public virtual bool Insert()
        {
            Model.Record(this);
            return true;
        }

        /// <summary>
        /// Records and returns true even for an object that was never inserted, whereas Tekla's
        /// Modify changes an object already in the model.
        /// </summary>
        public bool Modify()
        {
            Model.Record(this);
            return true;
        }
    }

    /// <summary>How the objects write points and numbers in their one-line text.</summary>
    internal static class Print
    {
        public static string Points(IEnumerable points)
        {
            return string.Join(" ", points.Cast<Point>().Select(p => p.ToString()).ToArray());
        }

        public static string Numbers(IEnumerable values)
        {
            return string.Join(" ", values.Cast<object>().Select(v => Number(Convert.ToDouble(v))).ToArray());
        }

        public static string Number(double v)
        {
            return v.ToString("0.##", CultureInfo.InvariantCulture);
        }
    }

    public class NumberingSeries
    {
        public string Prefix = "";
        public int StartNumber;

        public override string ToString()
        {
            return Prefix + "/" + StartNumber;
        }
    }

    public class Profile
    {
        public string ProfileString = "";
    }

    public class Material
    {
        public string MaterialString = "";
    }

    public class Position
    {
        /// <summary>
        /// Each enum here has a single member and Position has no offsets, while Tekla's Position
        /// offers several placements and offset values.
        /// </summary>
        public enum PlaneEnum { MIDDLE }
        public enum DepthEnum { FRONT }
        public enum RotationEnum { FRONT }

        public PlaneEnum Plane;
        public DepthEnum Depth;
        public RotationEnum Rotation;
    }

    public abstract class Part : ModelObject
    {
        public enum CastUnitTypeEnum { CAST_IN_PLACE }

        public string Name = "";
        public string Class = "";
        public Profile Profile = new Profile();
        public Material Material = new Material();
        public NumberingSeries AssemblyNumber = new NumberingSeries();
        public NumberingSeries PartNumber = new NumberingSeries();
        public Position Position = new Position();
        public CastUnitTypeEnum CastUnitType;

        internal Assembly Assembly;

        /// <summary>
        /// Makes an assembly on the first call, even for a part never inserted, whereas Tekla's
        /// GetAssembly reads the part's assembly from the model.
        /// </summary>
        public Assembly GetAssembly()
        {
            if (Assembly == null)
                Assembly = new Assembly(this);
            return Assembly;
        }
    }

    public class Assembly : ModelObject
    {
        private readonly List<Part> parts = new List<Part>();

        internal Assembly(Part main)
        {
            parts.Add(main);
        }

        /// <summary>The parts of the other assembly join this one.</summary>
        public bool Add(Assembly other)
        {
            foreach (Part p in other.parts)
            {
                p.Assembly = this;
                if (!parts.Contains(p))
                    parts.Add(p);
            }
            return true;
        }

        public override string ToString()
        {
            return "Assembly of \"" + parts[0].Name + "\" " + parts[0].AssemblyNumber
                + ", parts " + string.Join(", ", parts.Select(p => "\"" + p.Name + "\"").ToArray());
        }
    }

    /// <summary>
    /// Carries nothing here, unlike Tekla's Chamfer, which holds a chamfer type and its sizes.
    /// </summary>
    public class Chamfer
    {
    }

    public class ContourPoint : Point
    {
        public Chamfer Chamfer;

        public ContourPoint(Point p, Chamfer chamfer) : base(p)
        {
            Chamfer = chamfer;
        }
    }

    public class Contour
    {
        public ArrayList ContourPoints = new ArrayList();

        public void AddContourPoint(ContourPoint p)
        {
            ContourPoints.Add(p);
        }
    }

    public class ContourPlate : Part
    {
        public Contour Contour = new Contour();

        public override string ToString()
        {
            return "ContourPlate \"" + Name + "\" class " + Class + ", profile " + Profile.ProfileString
                + ", material " + Material.MaterialString + ", assembly " + AssemblyNumber + ", part " + PartNumber
                + ", " + CastUnitType + ", contour " + Print.Points(Contour.ContourPoints);
        }
    }

    public class Polygon
    {
        public ArrayList Points = new ArrayList();
    }

    public class RebarHookData
    {
        public enum RebarHookShapeEnum { NO_HOOK, CUSTOM_HOOK }

        public RebarHookShapeEnum Shape;
        public double Angle;
        public double Radius;
        public double Length;

        public override string ToString()
        {
            return Shape == RebarHookShapeEnum.NO_HOOK ? "none"
                : Print.Number(Angle) + "° r" + Print.Number(Radius) + " l" + Print.Number(Length);
        }
    }

    public abstract class Reinforcement : ModelObject
    {
        public ModelObject Father;
        public string Name = "";
        public string Grade = "";
        public string Size = "";
        public int Class;
        public NumberingSeries NumberingSeries = new NumberingSeries();
        public ArrayList RadiusValues = new ArrayList();
        public double FromPlaneOffset;
        public ArrayList OnPlaneOffsets = new ArrayList();
        public double StartPointOffsetValue;
        public double EndPointOffsetValue;

        protected string Describe()
        {
            return GetType().Name + " \"" + Name + "\" class " + Class + ", size " + Size + " " + Grade
                + ", numbering " + NumberingSeries + ", radius " + Print.Numbers(RadiusValues);
        }

        protected string Offsets()
        {
            return "on-plane offsets " + Print.Numbers(OnPlaneOffsets) + ", end offsets " + Print.Number(StartPointOffsetValue)
                + "/" + Print.Number(EndPointOffsetValue);
        }
    }

    public abstract class BaseRebarGroup : Reinforcement
    {
        public enum ExcludeTypeEnum { EXCLUDE_TYPE_NONE }
        public enum RebarGroupSpacingTypeEnum { SPACING_TYPE_EXACT_SPACINGS }

        public ExcludeTypeEnum ExcludeType;
        public RebarGroupSpacingTypeEnum SpacingType;
        public Point StartPoint;
        public Point EndPoint;
        public ArrayList Spacings = new ArrayList();
        public double StartFromPlaneOffset;
        public double EndFromPlaneOffset;
    }

    public class RebarGroup : BaseRebarGroup
    {
        public ArrayList Polygons = new ArrayList();
        public RebarHookData StartHook = new RebarHookData();
        public RebarHookData EndHook = new RebarHookData();

        public override string ToString()
        {
            return Describe() + ", polygons " + string.Join(" | ", Polygons.Cast<Polygon>().Select(p => Print.Points(p.Points)).ToArray())
                + ", start " + StartPoint + " end " + EndPoint + ", spacings " + Spacing() + ", " + Offsets()
                + ", from-plane " + Print.Number(FromPlaneOffset) + "/" + Print.Number(StartFromPlaneOffset) + "/" + Print.Number(EndFromPlaneOffset)
                + ", hooks " + StartHook + " / " + EndHook;
        }

        // Runs of one value are written "n*value", as a user types a list.
        private string Spacing()
        {
            List<string> runs = new List<string>();
            for (int i = 0; i < Spacings.Count;)
            {
                int n = 1;
                while (i + n < Spacings.Count && Convert.ToDouble(Spacings[i + n]) == Convert.ToDouble(Spacings[i]))
                    n++;
                runs.Add((n > 1 ? n + "*" : "") + Print.Number(Convert.ToDouble(Spacings[i])));
                i += n;
            }
            return string.Join(" ", runs.ToArray());
        }
    }

    public class SingleRebar : Reinforcement
    {
        public Polygon Polygon = new Polygon();

        public override string ToString()
        {
            return Describe() + ", polygon " + Print.Points(Polygon.Points) + ", " + Offsets() + ", from-plane " + Print.Number(FromPlaneOffset);
        }
    }

    public class ComponentInput
    {
        internal readonly List<ModelObject> Objects = new List<ModelObject>();
        internal readonly List<Point> Positions = new List<Point>();

        public void AddInputObject(ModelObject o)
        {
            Objects.Add(o);
        }

        public void AddOneInputPosition(Point p)
        {
            Positions.Add(p);
        }
    }

    /// <summary>
    /// Stands in for the host's lattice-girder system component. On Insert it makes one child,
    /// a web bar zig-zagging along the input part's X extent at the mid Y of the two positions:
    /// top bends 100 above the positions' Z every 200 from the part's start X, bottom bends at
    /// their Z half-way between.
    /// </summary>
    public class Component : ModelObject
    {
        public int Number;
        private string attributes = "";
        private ComponentInput input = new ComponentInput();
        private readonly List<ModelObject> children = new List<ModelObject>();

        public void SetComponentInput(ComponentInput input)
        {
            this.input = input;
        }

        /// <summary>
        /// Keeps only the name for printing, reads no file and always returns true, whereas Tekla
        /// loads the named attribute file into the component.
        /// </summary>
        public bool LoadAttributesFromFile(string name)
        {
            attributes = name;
            return true;
        }

        public override bool Insert()
        {
            // For a plate whose contour spans X 0 to 6000, the loop adds 31 top points and 30
            // bottom points, 61 in all.
            List<double> xs = input.Objects.OfType<ContourPlate>().SelectMany(p => p.Contour.ContourPoints.Cast<Point>()).Select(p => p.X).ToList();
            Point a = input.Positions[0];
            Point b = input.Positions[1];
            double y = (a.Y + b.Y) * 0.5;
            SingleRebar web = new SingleRebar { Father = this };
            for (double x = xs.Min(); x <= xs.Max(); x += 200)
            {
                if (web.Polygon.Points.Count > 0)
                    web.Polygon.Points.Add(new Point(x - 100, y, a.Z));
                web.Polygon.Points.Add(new Point(x, y, a.Z + 100));
            }
            children.Clear();
            children.Add(web);
            return base.Insert();
        }

        public ModelObjectEnumerator GetChildren()
        {
            return new ModelObjectEnumerator(children.ToList());
        }

        public override string ToString()
        {
            return "Component " + Number + " \"" + attributes + "\", input " + string.Join(", ", input.Objects.Select(o => o.GetType().Name).ToArray())
                + ", positions " + Print.Points(input.Positions) + ", web bar of " + children.Cast<SingleRebar>().Sum(c => c.Polygon.Points.Count) + " points";
        }
    }
}
