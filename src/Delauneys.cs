/*
 * Turns one OCAD file into a list of Delauney objects. readOCADfile first makes one Delauney for
 * each element drawn with the area symbol. Each gets that element's vertices, all with a zero
 * error vector, plus a dRubberArea holding the same outline. It then reads elements of the error
 * symbol and takes each one's first two points as a start point and a displacement. That vertex is
 * added to every Delauney whose outline holds the start point.
 */
using System.Collections;

namespace OCADtransformer
{
    public class Delauneys
    {
        private OCADfile mOCADfile;
        private string filepath;
        /// <summary>
        /// Symbol numbers from the last readOCADfile call.
        /// </summary>
        private int OCADAreaSymb;
        private int OCADErrorSymb;
        public int areaCount;
        public int vertexCount;
        public int errVectorCount;
        private int triangleCount;

        /// <summary>
        /// Grows with each readOCADfile call and is never cleared, so a second call appends to the
        /// first call's areas. The counters also go on from their old values.
        /// </summary>
        public ArrayList delauneyList = new ArrayList();
        public Delauneys()
        {

        }

        /// <summary>
        /// Sums the triangleCount held by each Delauney; an empty list gives 0.
        /// </summary>
        public int getTriangleCount()
        {
            int total = 0;
            foreach (Delauney current in delauneyList)
            {
                total += current.triangleCount;
            }
            return total;
        }
        public void readOCADfile(string filepath, int OCADAreaSymb, int OCADErrorSymb)
        {
            mOCADfile = new OCADfile(filepath);
            this.filepath = filepath;
            this.OCADAreaSymb = OCADAreaSymb;
            this.OCADErrorSymb = OCADErrorSymb;
            // A file that fails the check leaves the list and the counters unchanged.
            if (mOCADfile.CheckOCADFile())
            {
                ArrayList polygonArrays = mOCADfile.getElementsAsCoord(OCADAreaSymb);
                foreach (ArrayList coordinates in polygonArrays)
                {
                    Delauney delauney = new Delauney();
                    dRubberArea rubberArea = new dRubberArea();
                    areaCount += 1;
                    foreach (OCADfile.INTERNAL_PLANE_COORD coord in coordinates)
                    {
                        Delauney.dErrorVector errCoord = new Delauney.dErrorVector(0, 0);
                        Delauney.dVertex vertex = new Delauney.dVertex();
                        vertex.x = coord.X;
                        vertex.y = coord.Y;
                        vertex.err = errCoord;
                        delauney.addVertex(vertex);
                        rubberArea.addAreaVertex(vertex);
                        vertexCount += 1;
                    }
                    // The box is taken from the outline as read, before the closing step adds or
                    // drops a vertex.
                    rubberArea.calcMaxMin();

                    rubberArea.addLastVertexInPolygon();

                    delauney.addRubberArea(rubberArea);
                    delauneyList.Add(delauney);
                }
                // All areas must be in delauneyList before this point, since each error vertex is
                // matched against them.
                ArrayList errorArrays = mOCADfile.getElementsAsCoord(OCADErrorSymb);
                Delauney.dVertex currentVertex = new Delauney.dVertex();
                int numberVertices;
                foreach (ArrayList coordinates in errorArrays)
                {
                    numberVertices = 0;
                    currentVertex = new Delauney.dVertex();
                    foreach (OCADfile.INTERNAL_PLANE_COORD coord in coordinates)
                    {
                        numberVertices++;
                        // An element with one point never reaches the second step and adds
                        // nothing; points after the second are ignored.
                        if (numberVertices == 1)
                        {
                            currentVertex.x = coord.X;
                            currentVertex.y = coord.Y;
                        }
                        if (numberVertices == 2)
                        {
                            Delauney.dErrorVector errVector = new Delauney.dErrorVector();
                            // Example: points (100, 200) then (130, 160) give a vertex at (100,
                            // 200) with dx 30 and dy -40.
                            errVector.dx = coord.X - currentVertex.x;
                            errVector.dy = coord.Y - currentVertex.y;
                            currentVertex.err = errVector;
                            foreach (Delauney current in delauneyList)
                            {
                                // isInsidePolygon needs the point strictly inside the area's box,
                                // so a start point on the box edge joins no area. A point inside
                                // several areas is added to each one and counted each time.
                                if (current.rubberArea.isInsidePolygon(currentVertex))
                                {
                                    current.addVertex(currentVertex);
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
