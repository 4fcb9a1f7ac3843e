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
    public class JobTests
    {
        /// <summary>Runs the plug-in as the host joins it and returns what it added to the model.</summary>
        internal static List<ModelObject> Build(Point[] picks, params string[] settings)
        {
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
            Assert.Equal(300, contour.Max(p => p.Y) - contour.Min(p => p.Y));
            Assert.All(contour, p => Assert.Equal(-700, p.Z));

            RebarGroup stirrups = Assert.Single(Sets(model, 3));
            double[] spacings = Enumerable.Repeat(100.0, 14).Concat(new[] { 150.0 }).Concat(Enumerable.Repeat(200.0, 14))
                .Concat(new[] { 150.0 }).Concat(Enumerable.Repeat(100.0, 14)).ToArray();
            Assert.Equal(spacings, Numbers(stirrups.Spacings));

            RebarGroup bottom = Assert.Single(Sets(model, 1));
            Assert.Equal(-640, bottom.StartPointOffsetValue);
            Assert.Equal(-640, bottom.EndPointOffsetValue);

            Assert.Equal(2, model.OfType<SingleRebar>().Count());
            Assert.Equal(2, model.OfType<Component>().Count());
            Assert.Single(Sets(model, 4));
            Assert.Equal(new double[] { 600, 2200, 3800, 5400 }, model.OfType<ContourPlate>().Where(p => p.Name == "吊点")
                .Select(p => ((Point)p.Contour.ContourPoints[2]).X));
            Assert.Single(model.OfType<ContourPlate>(), p => p.Name == "安装标记1");
        }
    }
}
