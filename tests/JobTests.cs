/*
 * Each test builds a small map with OcadMap, opens it in Form1 through the Ui helpers and presses
 * the form's buttons as a user would. It then reads the written file back and compares points,
 * setup values, parameter strings and label texts. A converted map is written beside its input
 * under the name Output gives, unless a browse answer picks another path. The constructor sets the
 * thread culture to Swedish before every test, because some typed values use decimal commas. The
 * version 9 test sets the culture again to show that the parameter string reads the same under
 * both cultures.
 */
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace OCADtransformer.Tests
{
    /// <summary>One test a job of the program, driven through its own forms.</summary>
    public class JobTests
    {
        public JobTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("sv-SE");
        }

        static string Output(string map)
        {
            // Replace is case sensitive, so only a lower-case .ocd is matched; the version 8 test
            // with KARTA.OCD builds its output path itself.
            return map.Replace(".ocd", "_transf.ocd");
        }

        [Fact]
        public void StartShowsTheMainWindowAndAvslutaClosesIt()
        {
            // A fresh main window must carry the program title, and clicking butCancel must
            // dispose it rather than only hide it as About does.
            var form = new Form1();
            form.Show();
            Assert.Equal("OCAD-transformer", form.Text);
            Ui.Click(form, "butCancel");
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void SystemTransformationOfVersion8Map()
        {
            // The extension in capitals and a point below -65536, whose top byte is not 0xff.
            string map = new OcadMap().Symbol(1010, 0).Element(1010, 1000, 2000, 5000, -2000, -70000, -70000).Write(Ui.Temp("KARTA.OCD"));
            // Output would not match the capital .OCD, so the expected name is joined by hand from
            // the map's folder.
            string output = Path.Combine(Path.GetDirectoryName(map), "KARTA_transf.ocd");
            Form1 form = Ui.Open(map);
            // The info label reports the header values OcadMap writes by default: version 8, scale
            // 15000, offsets 1500000 and 6500000, angle 0.
            Assert.Equal("OCAD-fil: KARTA.OCD\r\nVersion: 8\r\nKartskala: 15000\r\nH: 1500000 V: 6500000\r\nVinkel: 0",
                Ui.Get<Label>(form, "lblOCADFileInfo").Text);
            // Choosing the two systems converts the map offset and shows it in the easting and
            // northing boxes; these values become the output's RealWorldOfsX and RealWorldOfsY,
            // checked below.
            Ui.Systems(form, "RT90 2.5 gon V 0:-15", "SWEREF99 TM");
            Assert.Equal("546764", Ui.Get<TextBox>(form, "txbEasting").Text);
            Assert.Equal("6498312", Ui.Get<TextBox>(form, "txbNorthing").Text);
            Ui.Click(form, "butConvert");

            // The input file must be left as it was, and only the output gets moved points; the
            // point at -70000 both ways comes out as -69129, -70811.
            Assert.Equal(new[] { 1000, 2000, 5000, -2000, -70000, -70000 }, OcadMap.Points(map, 1010));
            Assert.Equal(new[] { 974, 2008, 5021, -1942, -69129, -70811 }, OcadMap.Points(output, 1010));
            Form1.TSetup setup = OcadMap.Setup(output);
            Assert.Equal(546764.0, setup.RealWorldOfsX);
            Assert.Equal(6498312.0, setup.RealWorldOfsY);
            // Three coordinate pairs in one object give these counts in the log.
            Assert.Contains("Antal transf. objekt: 1\r\nAntal transf. koord: 3", Ui.Get<Label>(form, "lblLogg").Text);
        }

        [Theory]
        [InlineData("sv-SE")]
        [InlineData("en-US")]
        public void SystemTransformationOfVersion9Map(string culture)
        {
            // The expected parameter string below has point decimals under either culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
            string map = new OcadMap(9).Symbol(101000, 0).Element(101000, 1000, 2000, 5000, -2000).Write(Ui.Temp("karta.ocd"));
            Form1 form = Ui.Open(map);
            // Ui.Answer returns the messages raised inside the action; this conversion must raise
            // none.
            Assert.Empty(Ui.Answer(() =>
            {
                Ui.Systems(form, "RT90 2.5 gon V 0:-15", "SWEREF99 TM");
                Ui.Click(form, "butConvert");
            }));

            Assert.Equal(new[] { 974, 2008, 5021, -1942 }, OcadMap.Points(Output(map), 101000));
            // The new x 546764.00 is one character shorter than 1500000.00, and the string keeps
            // its stored length, so it ends in two NULs: the old terminator plus one pad.
            Assert.Equal("\tm15000\tx546764.00\ty6498312.00\ta0.000000\0\0", OcadMap.ParameterString(Output(map)));

            // Offsets that get one more digit take the string's NUL padding; without padding the
            // old string stays and the user is told, so the records after it keep their place.
            foreach (string tail in new[] { "\ti2000\0\0\0\0", "\0" })
            {
                // This map already carries the converted offsets and points, so converting back
                // must restore the first test's values.
                map = new OcadMap(9) { OffsetX = 546764, OffsetY = 6498312, Tail = tail }
                    .Symbol(101000, 0).Element(101000, 974, 2008, 5021, -1942).Write(Ui.Temp("karta.ocd"));
                form = Ui.Open(map);
                var messages = Ui.Answer(() =>
                {
                    Ui.Systems(form, "SWEREF99 TM", "RT90 2.5 gon V 0:-15");
                    Ui.Click(form, "butConvert");
                });

                Assert.Equal(new[] { 1000, 2000, 5000, -2000 }, OcadMap.Points(Output(map), 101000));
                // Going back, x grows from 546764.00 to 1500000.00, one character more. With the
                // tail holding four NULs after i2000, one is used and three remain. With the bare
                // NUL tail the string stays as written, with offsets 546764 and 6498312.
                Assert.Equal(tail == "\0" ? new OcadMap(9) { OffsetX = 546764, OffsetY = 6498312 }.ParameterString()
                    : "\tm15000\tx1500000.00\ty6500000.00\ta0.000000\ti2000\0\0\0", OcadMap.ParameterString(Output(map)));
                // Only the unpadded case gives a message.
                Assert.Equal(tail == "\0" ? 1 : 0, messages.Count);
            }
        }

        /// <summary>
        /// Both targets give the same easting and the same converted x, 1919; they differ only in
        /// northing and in the converted y.
        /// </summary>
        [Theory]
        [InlineData("Google Maps", "8099262", 3841)]
        [InlineData("Google Earth", "6525839", 2002)]
        public void GoogleAsTarget(string target, string northing, int y)
        {
            string map = new OcadMap().Symbol(1010, 0).Element(1010, 1000, 2000).Write(Ui.Temp("karta.ocd"));
            Form1 form = Ui.Open(map);
            Ui.Systems(form, "RT90 2.5 gon V 0:-15", target);
            Assert.Equal("1759424", Ui.Get<TextBox>(form, "txbEasting").Text);
            Assert.Equal(northing, Ui.Get<TextBox>(form, "txbNorthing").Text);
            Ui.Click(form, "butConvert");

            Assert.Equal(new[] { 1919, y }, OcadMap.Points(Output(map), 1010));
        }

        [Fact]
        public void OwnParametersTypedConvertAsTheNamedSystems()
        {
            string map = new OcadMap().Symbol(1010, 0).Element(1010, 1000, 2000, 5000, -2000).Write(Ui.Temp("karta.ocd"));
            Form1 form = Ui.Open(map);
            Ui.Click(form, "butOwnTransf");
            // The parameters form is taken from the main window's field, so the values typed here
            // feed the conversion.
            var parameters = Ui.Get<ProjParameters>(form, "OwnProjParameters");
            // The from fields use decimal commas and the to fields decimal points, both typed
            // under Swedish culture. The result must still match the named systems' points 974,
            // 2008, 5021, -1942, so both forms are read.
            string[] from = { "6378137", "298,257222101", "15,8062845294444", "0", "1,00000561024", "-667,711", "1500064,274" };
            string[] to = { "6378137", "298.257222101", "15", "0", "0.9996", "0", "500000" };
            string[] fields = { "Ell", "InvFlatt", "CentralM", "LatOrigo", "Scale", "FN", "FE" };
            for (int i = 0; i < fields.Length; i++)
            {
                Ui.Get<TextBox>(parameters, "txbFrom" + fields[i]).Text = from[i];
                Ui.Get<TextBox>(parameters, "txbTo" + fields[i]).Text = to[i];
            }
            Ui.Click(parameters, "butOK");

            // Accepting own parameters switches both combo boxes to the own-system entries.
            Assert.Equal("Eget frånsystem", Ui.Get<ComboBox>(form, "cmbTransfSystem").Text);
            Assert.Equal("Eget tillsystem", Ui.Get<ComboBox>(form, "cmbToSystem").Text);
            Ui.Click(form, "butConvert");
            Assert.Equal(new[] { 974, 2008, 5021, -1942 }, OcadMap.Points(Output(map), 1010));
        }

        [Fact]
        public void OwnParametersFromGtransFile()
        {
            string file = Ui.Temp("rt90.tf");
            // The central meridian is written as degrees, minutes and seconds: 15 + 48/60 +
            // 22.624306/3600 = 15.8062845294..., which txbFromCentralM must show. The three
            // numbers after it fill FN, FE and Scale in that order, and the names lose their
            // trailing space.
            File.WriteAllText(file, "/\nFSYSTEM RT90 2.5 gon V \nTSYSTEM SWEREF99 TM \nELLIPSOID GRS 80 \nPROJ GAUSS\n" +
                "G 15 48 22.624306\n-667.711\n1500064.274\n1.00000561024\nSYSTEM\nELLIPSOID GRS 80 \nPROJ GAUSS\n" +
                "G 15 0 0\n0\n500000\n0.9996\nSTOP\n/\n", Encoding.Default);
            var parameters = new ProjParameters();
            parameters.Show();
            // The file path is the answer to the dialog that butFromFile opens.
            Ui.Answer(() => Ui.Click(parameters, "butFromFile"), file);

            Assert.Equal("RT90 2.5 gon V", Ui.Get<TextBox>(parameters, "txbFromName").Text);
            Assert.Equal("SWEREF99 TM", Ui.Get<TextBox>(parameters, "txbToName").Text);
            Assert.StartsWith("15.80628452944", Ui.Get<TextBox>(parameters, "txbFromCentralM").Text);
            string[] fields = { "Ell", "InvFlatt", "LatOrigo", "Scale", "FN", "FE" };
            string[] from = { "6378137", "298.257222101", "0", "1.00000561024", "-667.711", "1500064.274" };
            string[] to = { "6378137", "298.257222101", "0", "0.9996", "0", "500000" };
            for (int i = 0; i < fields.Length; i++)
            {
                Assert.Equal(from[i], Ui.Get<TextBox>(parameters, "txbFrom" + fields[i]).Text);
                Assert.Equal(to[i], Ui.Get<TextBox>(parameters, "txbTo" + fields[i]).Text);
            }
            // The target meridian G 15 0 0 gives exactly 15.
            Assert.Equal("15", Ui.Get<TextBox>(parameters, "txbToCentralM").Text);
        }

        /// <summary>
        /// The area is a 20000 square and the vector moves (10000,10000) by (100,50). The points of
        /// 1010 are candidates for moving, and 4010 is written with status 1; its object must stay
        /// put.
        /// </summary>
        [Theory]
        [InlineData(0)]
        [InlineData(-75000)]
        public void LocalInterpolationMovesPointsInsideTheArea(int dx)
        {
            // At dx -75000 the area lies across -65536, below which a coordinate's top byte is
            // no longer 0xff.
            System.Func<int[], int[]> at = xy =>
            {
                // at shifts each x by dx in place and returns the same array, so each call needs
                // its own array literal.
                for (int i = 0; i < xy.Length; i += 2) xy[i] += dx;
                return xy;
            };
            string map = new OcadMap().Symbol(1010, 0).Symbol(2010, 0).Symbol(3010, 0).Symbol(4010, 0, 1)
                .Element(2010, at(new[] { 0, 0, 20000, 0, 20000, 20000, 0, 20000, 0, 0 }))
                .Element(3010, at(new[] { 10000, 10000, 10100, 10050 }))
                .Element(1010, at(new[] { 1000, 2000, 3000, 4000, 30000, 30000 }))
                .Element(4010, at(new[] { 1000, 2000 }))
                .Write(Ui.Temp("karta.ocd"));
            // The symbol boxes take the symbol as the user types it; 201.0 and 301.0 select the
            // area and vector symbols written above.
            Form1 form = Ui.Open(map, "rabDelaunay");
            Ui.Get<TextBox>(form, "txbAreaSymb").Text = "201.0";
            Ui.Get<TextBox>(form, "txbErrorSymb").Text = "301.0";
            Ui.Click(form, "butOpenDelFile");
            // The six control points are the five ring points, closing point included, plus the
            // vector's start. The square's four corners joined to that start give four triangles.
            Assert.Equal("Antal ytor: 1\r\nAntal vektorer: 1\r\nAntal passpunkter: 6\r\nAntal trianglar: 4",
                Ui.Get<Label>(form, "lblInterp").Text);
            Ui.Click(form, "butConvert");

            string output = Output(map);
            // (1000,2000) lies in the triangle with corners (0,0), (0,20000) and the vector start,
            // where the start's weight is x/10000 = 0.1, so it moves by (10,5). (3000,4000) moves
            // by 0.3 of (100,50) to (3030,4015). (30000,30000) lies outside the area and stays.
            Assert.Equal(at(new[] { 1010, 2005, 3030, 4015, 30000, 30000 }), OcadMap.Points(output, 1010));
            // The area ring, the vector and the status 1 object must come out unmoved.
            Assert.Equal(at(new[] { 0, 0, 20000, 0, 20000, 20000, 0, 20000, 0, 0 }), OcadMap.Points(output, 2010));
            Assert.Equal(at(new[] { 10000, 10000, 10100, 10050 }), OcadMap.Points(output, 3010));
            Assert.Equal(at(new[] { 1000, 2000 }), OcadMap.Points(output, 4010));
            // Only the two points inside the area count as interpolated.
            Assert.EndsWith("Antal interp. koord: 2", Ui.Get<Label>(form, "lblLogg").Text);
        }

        [Fact]
        public void SaveAsWritesTheChosenFile()
        {
            string map = new OcadMap().Symbol(1010, 0).Element(1010, 1000, 2000).Write(Ui.Temp("karta.ocd"));
            string target = Ui.Temp("annan.ocd");
            Form1 form = Ui.Open(map);
            Ui.Systems(form, "RT90 2.5 gon V 0:-15", "SWEREF99 TM");
            // Answering the browse dialog with target sends the output there, and the default
            // _transf file must then not exist.
            Ui.Answer(() => Ui.Click(form, "butBrowse"), target);
            Ui.Click(form, "butConvert");

            Assert.Equal(new[] { 974, 2008 }, OcadMap.Points(target, 1010));
            Assert.False(File.Exists(Output(map)));
        }

        [Fact]
        public void HelpFileStandsBesideTheProgramAndAboutOpensTwice()
        {
            // The help file must sit in the test's base directory, begin with the ITSF signature
            // and name an index page.
            string help = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "OCADtransformer.chm");
            string content = Encoding.ASCII.GetString(File.ReadAllBytes(help));
            Assert.StartsWith("ITSF", content);
            Assert.Contains("/index.html", content);

            var form = new Form1();
            form.Show();
            // The About form is held in a field of the main window, so both menu clicks must show
            // this same object.
            var about = Ui.Get<About>(form, "AboutForm");
            Ui.Click(form, "mnuAbout");
            Assert.True(about.Visible);
            // Closing only hides the instance, so the second menu click makes the same object
            // visible again.
            about.Close();
            Assert.False(about.Visible);
            Ui.Click(form, "mnuAbout");
            Assert.True(about.Visible);
        }

        [Fact]
        public void WrongInputIsRefused()
        {
            string text = Ui.Temp("text.ocd");
            // Two inputs that are not maps, 200 'x' characters and then an empty file, must both
            // be refused with the same message.
            File.WriteAllText(text, new string('x', 200));
            // A header with FileType 3 gets the course-file message instead.
            string course = new OcadMap { FileType = 3 }.Symbol(1010, 0).Element(1010, 1000, 2000).Write(Ui.Temp("banor.ocd"));
            var form = new Form1();
            form.Show();
            Ui.Click(form, "rabTransformation");

            Assert.Equal(new[] { "Inkorrekt OCAD fil" }, Ui.Answer(() => Ui.Click(form, "butOpenOcadFile"), text));
            File.WriteAllText(text, "");
            Assert.Equal(new[] { "Inkorrekt OCAD fil" }, Ui.Answer(() => Ui.Click(form, "butOpenOcadFile"), text));
            Assert.Equal(new[] { "Banläggningsfiler kan inte konverteras" }, Ui.Answer(() => Ui.Click(form, "butOpenOcadFile"), course));
            // After the refusals the choice of systems stays disabled.
            Assert.False(Ui.Get<ComboBox>(form, "cmbTransfSystem").Enabled);
        }
    }
}
