using System.Collections;

namespace OCADtransformer
{
    /// <summary>
    /// Builds one triangulation per area polygon, then adds error-vector vertices to each area that
    /// contains them.
    /// </summary>
    public class Delauneys
    {
        private OCADfile mOCADfile;
        private string filepath;
        private int OCADAreaSymb;
        private int OCADErrorSymb;
        public int areaCount;
        public int vertexCount;
        public int errVectorCount;
        private int triangleCount;

        public ArrayList delauneyList = new ArrayList();
        public Delauneys()
        {

        }

        public int getTriangleCount()
        {
            int total = 0;
            foreach (Delauney current in delauneyList)
            {
                total += current.triangleCount;
            }
            return total;
        }
        /// <summary>
        /// Areas must be loaded before error lines, because each error vertex is matched against
        /// the areas already in the list.
        /// </summary>
        public void readOCADfile(string filepath, int OCADAreaSymb, int OCADErrorSymb)
        {
            mOCADfile = new OCADfile(filepath);
            this.filepath = filepath;
            this.OCADAreaSymb = OCADAreaSymb;
            this.OCADErrorSymb = OCADErrorSymb;
            if (mOCADfile.CheckOCADFile())
            {
                ArrayList polygonArrays = mOCADfile.getElementsAsCoord(OCADAreaSymb);
                foreach (object oCoordinates in polygonArrays)
                {
                    ArrayList coordinates = (ArrayList)oCoordinates;
                    Delauney test = new Delauney();
                    dRubberArea rubberArea = new dRubberArea();
                    areaCount += 1;
                    foreach (object oVertex in coordinates)
                    {
                        OCADfile.INTERNAL_PLANE_COORD testCoord = (OCADfile.INTERNAL_PLANE_COORD)oVertex;
                        Delauney.dErrorVector errCoord = new Delauney.dErrorVector(0, 0);
                        Delauney.dVertex vertices = new Delauney.dVertex();
                        vertices.x = testCoord.X;
                        vertices.y = testCoord.Y;
                        vertices.err = errCoord;
                        test.addVertex(vertices);
                        rubberArea.addAreaVertex(vertices);
                        vertexCount += 1;
                    }
                    // calcMaxMin must run before addLastVertexInPolygon and before any
                    // isInsidePolygon call. Otherwise the bounds stay 0 and every point is
                    // rejected.
                    rubberArea.calcMaxMin();

                    rubberArea.addLastVertexInPolygon();

                    test.addRubberArea(rubberArea);
                    delauneyList.Add(test);
                }
                ArrayList errorArrays = mOCADfile.getElementsAsCoord(OCADErrorSymb);
                Delauney.dVertex currentVertex = new Delauney.dVertex();
                int numberVertices;
                foreach (object oCoordinates in errorArrays)
                {
                    ArrayList coordinates = (ArrayList)oCoordinates;
                    numberVertices = 0;
                    currentVertex = new Delauney.dVertex();
                    foreach (object oErrVertex in coordinates)
                    {
                        OCADfile.INTERNAL_PLANE_COORD testCoord = (OCADfile.INTERNAL_PLANE_COORD)oErrVertex;
                        numberVertices++;
                        // Only the first two points of an error line are used. The vector runs
                        // from point 1 to point 2, and any further points are ignored.
                        if (numberVertices == 1)
                        {
                            currentVertex.x = testCoord.X;
                            currentVertex.y = testCoord.Y;
                        }
                        if (numberVertices == 2)
                        {
                            Delauney.dErrorVector errVector = new Delauney.dErrorVector();
                            errVector.dx = testCoord.X - currentVertex.x;
                            errVector.dy = testCoord.Y - currentVertex.y;
                            currentVertex.err = errVector;
                            foreach (object d in delauneyList)
                            {
                                Delauney currentTest = (Delauney)d;
                                // The same vertex object is added to every area containing it, and
                                // the counters increase once per area.
                                if (currentTest.rubberArea.isInsidePolygon(currentVertex))
                                {
                                    currentTest.addVertex(currentVertex);
                                    vertexCount += 1;
                                    errVectorCount += 1;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
