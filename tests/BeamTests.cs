/*
 * Runs the plug-in end to end on the stubbed model and checks what it adds. Build binds the
 * settings through Program.Bind as the host would, wraps the picks in one input definition,
 * asserts that Run succeeds and returns only the objects that arrived after the model's earlier
 * count. Sets then sorts the added reinforcement by the start number of its numbering series,
 * which the tests use to tell the bar sets apart. Every test reads and grows the same process-wide
 * object list, so these counts hold only while the tests run one at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Example;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Plugins;
using Xunit;

// The model is one per process, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class BeamTests
    {
        /// <summary>Runs the plug-in as the host joins it and returns what it added to the model.</summary>
        internal static List<ModelObject> Build(Point[] picks, params string[] settings)
        {
            // Skip relies on the model keeping each object once, in arrival order, so everything
            // past this count belongs to this run.
            int before = All().Count;
            OBRORO.OBRORO plugin = new OBRORO.OBRORO(Program.Bind(settings));
            Assert.True(plugin.Run(new List<PluginBase.InputDefinition> { new PluginBase.InputDefinition(new ArrayList(picks)) }));
            return All().Skip(before).ToList();
        }

        private static List<ModelObject> All()
        {
            return new Model().GetModelObjectSelector().GetAllObjects().Cast<ModelObject>().ToList();
        }

        internal static Point[] Axis(double length)
        {
            return new[] { new Point(0, 0, 0), new Point(length, 0, 0) };
        }

        internal static IEnumerable<double> Numbers(IEnumerable values)
        {
            // Spacing and offset lists are untyped ArrayLists, so each element is converted to
            // double before it is compared with double arrays.
            return values.Cast<object>().Select(Convert.ToDouble);
        }

        internal static List<RebarGroup> Sets(List<ModelObject> model, int set)
        {
            return model.OfType<RebarGroup>().Where(g => g.NumberingSeries.StartNumber == set).ToList();
        }

        [Fact]
        public void TwoPicksBuildTheWholeBeam()
        {
            List<ModelObject> model = Build(Axis(6000));

            ContourPlate plate = model.OfType<ContourPlate>().First();
            List<Point> contour = plate.Contour.ContourPoints.Cast<Point>().ToList();
            // With no settings, the plate comes out 300 wide across Y and lies wholly at Z -700.
            Assert.Equal(300, contour.Max(p => p.Y) - contour.Min(p => p.Y));
            Assert.All(contour, p => Assert.Equal(-700, p.Z));

            RebarGroup stirrups = Assert.Single(Sets(model, 3));
            // Dense zones at both ends and a wide middle: 14 × 100 + 150 + 14 × 200 + 150 + 14 ×
            // 100 = 5900, the 6000 beam less 50 at each end. The 14 matches ceil((1400 - 50) /
            // 100) for the 700 height, just as the 800 case below gets 16.
            double[] spacings = Enumerable.Repeat(100.0, 14).Concat(new[] { 150.0 }).Concat(Enumerable.Repeat(200.0, 14))
                .Concat(new[] { 150.0 }).Concat(Enumerable.Repeat(100.0, 14)).ToArray();
            Assert.Equal(spacings, Numbers(stirrups.Spacings));

            RebarGroup bottom = Assert.Single(Sets(model, 1));
            Assert.Equal(-640, bottom.StartPointOffsetValue);
            Assert.Equal(-640, bottom.EndPointOffsetValue);

            Assert.Equal(2, model.OfType<SingleRebar>().Count());
            Assert.Equal(2, model.OfType<Component>().Count());
            Assert.Single(Sets(model, 4));
            // Four plates sit 1600 apart, with their third contour point 600 in from either end of
            // the 6000 axis.
            Assert.Equal(new double[] { 600, 2200, 3800, 5400 }, model.OfType<ContourPlate>().Where(p => p.Name == "吊点")
                .Select(p => ((Point)p.Contour.ContourPoints[2]).X));
            Assert.Single(model.OfType<ContourPlate>(), p => p.Name == "安装标记1");
        }

        /// <summary>
        /// The second row gives the same four corners in reverse order. One end runs square at X
        /// 6000 and the other slants from (0,0) to (200,400), so the edge at Y 400 starts 200 later
        /// than the one at Y 0.
        /// </summary>
        [Theory]
        [InlineData(0, 0, 200, 400, 6000, 400, 6000, 0)]
        [InlineData(6000, 0, 6000, 400, 200, 400, 0, 0)]
        public void FourPicksInEitherDirectionGiveTheSameBeam(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4)
        {
            List<ModelObject> model = Build(new[] { new Point(x1, y1, 0), new Point(x2, y2, 0), new Point(x3, y3, 0), new Point(x4, y4, 0) });

            List<Point> contour = model.OfType<ContourPlate>().First().Contour.ContourPoints.Cast<Point>().ToList();
            Assert.Equal(400, contour.Max(p => p.Y) - contour.Min(p => p.Y));
            Assert.All(contour, p => Assert.Equal(-700, p.Z));

            // Stirrups over the 5800 that both long edges share, less the 50 at each end.
            RebarGroup stirrups = Sets(model, 3).Single(g => ((Polygon)g.Polygons[0]).Points.Count == 4);
            Assert.Equal(5700, stirrups.EndPoint.X - stirrups.StartPoint.X);
            // The two-point group runs along the slanted end, whose 200 in X the check reads back.
            RebarGroup edge = Sets(model, 3).Single(g => ((Polygon)g.Polygons[0]).Points.Count == 2);
            List<Point> edgeLine = ((Polygon)edge.Polygons[0]).Points.Cast<Point>().ToList();
            Assert.Equal(200, Math.Abs(edgeLine[0].X - edgeLine[1].X));

            Assert.Equal(new double[] { 105, 105 }, Numbers(Sets(model, 1).Single().Spacings));
        }

        [Fact]
        public void AGivenSettingIsUsed()
        {
            // The setting is named by its StructuresField name and is bound as the host would hand
            // it over, while every other field stays blank.
            List<ModelObject> model = Build(Axis(6000), "height=800");

            Assert.All(model.OfType<ContourPlate>().First().Contour.ContourPoints.Cast<Point>(), p => Assert.Equal(-800, p.Z));
            // Dense zones of 1600: ceil((1600 - 50) / 100) = 16 dense spacings.
            List<double> spacings = Numbers(Sets(model, 3).Single().Spacings).ToList();
            Assert.Equal(16, spacings.TakeWhile(s => s == 100).Count());
        }
    }
}
