/*
 * Builds beam models from a span length and space-separated "attribute=value" settings, using the
 * Build, Axis, Sets and Numbers helpers imported from BeamTests, and checks the rebar groups and
 * markers the model ends up with. The checks cover the bottom-bar anchorage offsets, separate
 * groups for closed dense zones, when an inner stirrup appears, spacings on short spans, lifting
 * stations, and lifting with several girder components.
 */
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Xunit;
using static Tests.BeamTests;

namespace Tests
{
    public class RuleTests
    {
        // The bottom bars' end offsets are minus the anchorage lengths, start and end.
        [Theory]
        [InlineData("mgmat1=C35", 37 * 16, 40 * 16)]
        [InlineData("gjSize1=28", 45 * 28, 45 * 28)]
        [InlineData("gjSize1=25", 40 * 25, 40 * 25)]
        [InlineData("Seismic=1", 40 * 16, 40 * 16)]
        [InlineData("Seismic=2", 37 * 16, 37 * 16)]
        [InlineData("gjGrade1=HRB600 Seismic=2", 35 * 16, 35 * 16)]
        [InlineData("mgmat1=C80", 29 * 16, 40 * 16)]
        [InlineData("mgmat1=C20", 0, 40 * 16)]
        [InlineData("mgDist1=700", 700, 40 * 16)]
        [InlineData("P1Material=C40", 33 * 16, 33 * 16)]
        [InlineData("P1Material=C40 mgmat1=默认", 33 * 16, 33 * 16)]
        public void AnchorageLengths(string settings, double start, double end)
        {
            // Single() fails the test unless set 1 gives exactly one group.
            RebarGroup bottom = Sets(Build(Axis(6000), settings.Split(' ')), 1).Single();

            // The data gives positive lengths and the offsets are their negatives: "mgmat1=C35"
            // expects 37 * 16 = 592, so -592. The C20 case expects 0 at the start.
            Assert.Equal(-start, bottom.StartPointOffsetValue);
            Assert.Equal(-end, bottom.EndPointOffsetValue);
        }

        [Fact]
        public void ClosedDenseZonesAreGroupsOfTheirOwn()
        {
            // Ordering by StartPoint.X makes the three groups read left to right, whatever order
            // the model holds them in.
            List<RebarGroup> groups = Sets(Build(Axis(6000), "jiamigjClosed=1"), 3).OrderBy(g => g.StartPoint.X).ToList();

            // Where the single group's 14 x 100, 150, 14 x 200, 150 would put them.
            Assert.Equal(new double[] { 50, 1600, 4550 }, groups.Select(g => g.StartPoint.X));
            // The middle group's first polygon has one point fewer than the two end groups.
            Assert.Equal(new[] { 5, 4, 5 }, groups.Select(g => ((Polygon)g.Polygons[0]).Points.Count));
            // Only each group's spacing count and first value are compared, in the "n*value" form
            // that DistanceListConverter reads.
            Assert.Equal(new[] { "14*100", "14*200", "14*100" }, groups.Select(g => g.Spacings.Count + "*" + g.Spacings[0]));
        }

        [Theory]
        [InlineData("sizhig=2", true)]
        [InlineData("sizhig=0 width=330", false)]
        [InlineData("sizhig=0 width=340", true)]
        [InlineData("sizhig=1 width=400", false)]
        public void InnerStirrup(string settings, bool made)
        {
            List<RebarGroup> stirrups = Sets(Build(Axis(6000), settings.Split(' ')), 3);

            // A stirrup group counts as inner when its first polygon point has positive Y. Only
            // whether one exists is checked.
            Assert.Equal(made, stirrups.Any(g => ((Point)((Polygon)g.Polygons[0]).Points[0]).Y > 0));
        }

        // The whole span is dense: the spacings add up to the span less 100, with no zero spacing.
        [Theory]
        [InlineData(2200, 20)]
        [InlineData(2300, 21)]
        public void ShortSpansAreAllDense(double span, int dense)
        {
            RebarGroup stirrups = Sets(Build(Axis(span)), 3).Single();

            // Span 2200 gives 50 + 20 x 100 + 50 = 2100, which is the span less 100.
            Assert.Equal(new[] { 50.0 }.Concat(Enumerable.Repeat(100.0, dense)).Concat(new[] { 50.0 }), Numbers(stirrups.Spacings));
        }

        // Stations at ddDist1 from each end, at most ddDist2 apart; the lifting bars (set 4) take both
        // bottom points of the web bar around each station, set 5 the other bottom points when sized.
        [Theory]
        [InlineData("ddDist1=1000 ddDist2=4000", new double[] { 1000, 5000 }, new double[] { 200, 3800, 200 }, 0)]
        [InlineData("gjSize5=10", new double[] { 600, 2200, 3800, 5400 }, new double[] { 200, 1400, 200, 1400, 200, 1400, 200 }, 22)]
        public void LiftingStations(string settings, double[] markers, double[] liftingBars, int plainBars)
        {
            List<ModelObject> model = Build(Axis(6000), settings.Split(' '));

            // Each marker's X is read from the third contour point of each plate named 吊点.
            Assert.Equal(markers, model.OfType<ContourPlate>().Where(p => p.Name == "吊点").Select(p => ((Point)p.Contour.ContourPoints[2]).X));
            Assert.Equal(liftingBars, Numbers(Sets(model, 4).Single().Spacings));
            // Each group adds its spacings plus one. A sum over no groups is 0, so the first case
            // expects no set 5 bars.
            Assert.Equal(plainBars, Sets(model, 5).Sum(g => g.Spacings.Count + 1));
        }

        [Fact]
        public void TheFirstOfTheGirderComponentsDrivesTheLifting()
        {
            List<ModelObject> model = Build(Axis(6000), "hjDistLst=2*200");

            // The model holds three Component objects.
            Assert.Equal(3, model.OfType<Component>().Count());
            // The first web bar stands at Y -50: (300 - 400) / 2.
            Assert.All(model.OfType<ContourPlate>().Where(p => p.Name == "吊点"), p => Assert.Equal(-50, ((Point)p.Contour.ContourPoints[2]).Y));
            Assert.Equal(4, model.OfType<ContourPlate>().Count(p => p.Name == "吊点"));
        }
    }
}
