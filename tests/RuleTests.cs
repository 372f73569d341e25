/*
 * Checks the pieces the jobs rest on: triangulation and interpolation through Delauneys and
 * TriangularInterpolation, the inside test of dRubberArea, the symbol-extent lookup and the
 * refusal messages of the forms. Triangulate writes the map, reads area symbol 2010 and vector
 * symbol 3010 from it and triangulates every area before returning, so the interpolation tests
 * start from finished triangles. The constructor fixes Swedish culture as the job tests do.
 */
using System.Collections;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace OCADtransformer.Tests
{
    /// <summary>The rules and error paths that the jobs rest on.</summary>
    public class RuleTests
    {
        public RuleTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("sv-SE");
        }

        static Delauneys Triangulate(OcadMap map)
        {
            var delauneys = new Delauneys();
            delauneys.readOCADfile(map.Write(Ui.Temp("karta.ocd")), 2010, 3010);
            foreach (Delauney delauney in delauneys.delauneyList)
                delauney.createTriangles();
            return delauneys;
        }

        static Form1.PLANE_COORD Interpolate(TriangularInterpolation interpolation, int x, int y)
        {
            var c = new Form1.PLANE_COORD();
            c.X = x;
            c.Y = y;
            return interpolation.interpolate(c);
        }

        [Fact]
        public void ErrorVectorIsInterpolatedInEveryTriangleOfTheArea()
        {
            Delauneys delauneys = Triangulate(new OcadMap()
                .Element(2010, 0, 0, 20000, 0, 20000, 20000, 0, 20000, 0, 0)
                .Element(3010, 10000, 10000, 10100, 10050));
            Assert.Equal(1, delauneys.areaCount);
            Assert.Equal(1, delauneys.errVectorCount);
            Assert.Equal(6, delauneys.vertexCount);
            Assert.Equal(4, delauneys.getTriangleCount());

            var interpolation = new TriangularInterpolation(delauneys);
            // Each row is x, y in, then x, y out. The vector start's weight is 0.1 in the first
            // case and 0.2 in the next three, scaling (100,50): (10000,2000) has weight y/10000
            // and moves to (10020,2010). The last point lies outside and is kept.
            int[][] cases =
            {
                new[] { 1000, 2000, 1010, 2005 },
                new[] { 10000, 2000, 10020, 2010 },
                new[] { 18000, 10000, 18020, 10010 },
                new[] { 10000, 18000, 10020, 18010 },
                new[] { 30000, 1000, 30000, 1000 },
            };
            foreach (int[] c in cases)
            {
                Form1.PLANE_COORD moved = Interpolate(interpolation, c[0], c[1]);
                Assert.Equal(new double[] { c[2], c[3] }, new[] { moved.X, moved.Y });
            }
            // Four of the five points were inside, so four are counted.
            Assert.Equal(4, interpolation.getNumberOfInterpolatedCoord());
        }

        [Fact]
        public void OpenRingStartingAtOriginStillHoldsItsVector()
        {
            // The ring lacks its closing (0,0), yet the vector at its centre must still be
            // counted.
            Delauneys delauneys = Triangulate(new OcadMap()
                .Element(2010, 0, 0, 20000, 0, 20000, 20000, 0, 20000)
                .Element(3010, 10000, 10000, 10100, 10050));
            Assert.Equal(1, delauneys.errVectorCount);
        }

        [Fact]
        public void ConvexAreaHoldsAPointAtMapSizeCoordinates()
        {
            var area = new dRubberArea();
            foreach (int[] xy in new[] { new[] { 0, 0 }, new[] { 200000, 0 }, new[] { 200000, 200000 }, new[] { 0, 200000 } })
                area.addAreaVertex(new Delauney.dVertex { x = xy[0], y = xy[1] });
            // The ring is ended with addLastVertexInPolygon before the inside test, at coordinates
            // ten times those of the job maps.
            area.addLastVertexInPolygon();
            Assert.True(area.vertexInsideArea(new Delauney.dVertex { x = 150000, y = 50000 }));
        }

        [Fact]
        public void AreaWithoutThreeDistinctPointsGivesNoTriangles()
        {
            // The ring (0,0), (20000,0), (0,0) has only two distinct points, so no triangle can
            // form; the form must report it and keep Convert disabled.
            string map = new OcadMap().Symbol(2010, 0).Symbol(3010, 0)
                .Element(2010, 0, 0, 20000, 0, 0, 0)
                .Element(3010, 10000, 0, 10100, 50)
                .Write(Ui.Temp("karta.ocd"));
            Form1 form = Ui.Open(map, "rabDelaunay");
            Ui.Get<TextBox>(form, "txbAreaSymb").Text = "201.0";
            Ui.Get<TextBox>(form, "txbErrorSymb").Text = "301.0";

            Assert.Equal(new[] { "Fel i ytbegränsningen eller bland felvektorerna" },
                Ui.Answer(() => Ui.Click(form, "butOpenDelFile")));
            Assert.False(Ui.Get<Button>(form, "butConvert").Enabled);

            // Non-numeric symbol text gives a different message.
            Ui.Get<TextBox>(form, "txbAreaSymb").Text = "yta";
            Assert.Equal(new[] { "Fel inmatade symbolnummer" }, Ui.Answer(() => Ui.Click(form, "butOpenDelFile")));
        }

        [Fact]
        public void IndexBoxIsWidenedByTheObjectsOwnSymbolExtent()
        {
            string map = new OcadMap().Symbol(1010, 10).Symbol(2010, 20).Symbol(3010, 30).Symbol(4010, 40)
                .Element(4010, 1000, 2000, 5000, -2000).Write(Ui.Temp("karta.ocd"));
            Form1 form = Ui.Open(map);
            Ui.Systems(form, "RT90 2.5 gon V 0:-15", "SWEREF99 TM");
            Ui.Click(form, "butConvert");
            // The converted points span x 974 to 5021 and y -1942 to 2008. The element's own
            // symbol 4010 has extent 40, so each side widens by 40, not by the other symbols' 10
            // to 30.
            Assert.Equal(new[] { 974 - 40, -1942 - 40, 5021 + 40, 2008 + 40 }, OcadMap.IndexBox8(map.Replace(".ocd", "_transf.ocd"), 0));

            var symbols = new ArrayList();
            for (int i = 1; i <= 3; i++)
                symbols.Add(new Form1.TSymbol9 { Sym = i * 100000, Extent = i * 10 });
            for (int i = 1; i <= 3; i++)
                Assert.Equal(i * 10, Form1.SearchSymbolExtent9(symbols, i * 100000));
            // A symbol not in the list gives extent 0.
            Assert.Equal(0, Form1.SearchSymbolExtent9(symbols, 400000));
        }

        [Fact]
        public void OwnParametersWithAnEmptyFieldAreRefused()
        {
            var parameters = new ProjParameters();
            parameters.Show();
            bool raised = false;
            parameters.ValueUpdated += (s, e) => raised = true;
            // Only txbFromEll is filled, so OK must show the error and must not raise
            // ValueUpdated.
            Ui.Get<TextBox>(parameters, "txbFromEll").Text = "6378137";

            Assert.Equal(new[] { "Fel värden inmatade" }, Ui.Answer(() => Ui.Click(parameters, "butOK")));
            Assert.False(raised);
        }
    }
}
