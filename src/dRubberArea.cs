/*
 * Holds one area outline as an ordered list of vertices, with its bounding box, and tests whether
 * a point lies inside. The caller adds vertices, calls calcMaxMin, and then calls
 * addLastVertexInPolygon to close the ring. isInsidePolygon needs both the box and the ring, while
 * vertexInsideArea uses only the ring.
 */
using System;
using System.Collections;

namespace OCADtransformer
{
    public class dRubberArea
    {
        public int xMin = 0;
        public int yMin = 0;
        public int xMax = 0;
        public int yMax = 0;
        public ArrayList areaVertexes = new ArrayList();
        public dRubberArea()
        {
        }

        public void addAreaVertex(Delauney.dVertex vertex)
        {
            areaVertexes.Add(vertex);
        }
        /// <summary>
        /// Needs at least one vertex, since it reads areaVertexes[0]. Example: start (0, 0) and
        /// last (3, 4) are 5 apart, so (3, 4) is dropped, and since it differs from the start, the
        /// start is appended. A ring already ending on its start is left unchanged, and an end 10
        /// or more away simply gets the start appended.
        /// </summary>
        public void addLastVertexInPolygon()
        {

            Delauney.dVertex startVertex = (Delauney.dVertex)areaVertexes[0];
            Delauney.dVertex finalVertex = (Delauney.dVertex)areaVertexes[(areaVertexes.Count) - 1];
            int lengthBetweenStartEndVertex = Convert.ToInt32(Math.Sqrt(Math.Pow((finalVertex.x - startVertex.x), 2) + Math.Pow((finalVertex.y - startVertex.y), 2)));

            //Tolerance distance between last added point and start point
            if (lengthBetweenStartEndVertex < 10 && lengthBetweenStartEndVertex != 0) areaVertexes.RemoveAt((areaVertexes.Count) - 1);
            if (startVertex.x != finalVertex.x || startVertex.y != finalVertex.y)
            {
                areaVertexes.Add(areaVertexes[0]);
            }
        }
        /// <summary>
        /// The first vertex starts the box, so each call gives the box of the list alone.
        /// </summary>
        public void calcMaxMin(ArrayList rubbervertex)
        {
            bool firstVertex = true;
            foreach (Delauney.dVertex vertexPos in rubbervertex)
            {
                if (xMin > vertexPos.x || firstVertex) xMin = vertexPos.x;
                if (yMin > vertexPos.y || firstVertex) yMin = vertexPos.y;
                if (xMax < vertexPos.x || firstVertex) xMax = vertexPos.x;
                if (yMax < vertexPos.y || firstVertex) yMax = vertexPos.y;
                firstVertex = false;
            }
        }
        public void calcMaxMin()
        {
            calcMaxMin(areaVertexes);
        }
        /// <summary>
        /// Takes the cross product of each edge with the point, which is positive when the point
        /// lies to the left of the edge. The point counts as inside only if every edge gives the
        /// same sign, which fits a convex ring of either winding. A zero cross product counts as
        /// not positive, and with fewer than two vertices the result is true.
        /// </summary>
        public bool vertexInsideArea(Delauney.dVertex inVertex)
        {
            bool originalSign = false, thisSign = false;
            bool allSameSign = true;
            double cross;
            Delauney.dVertex rubberAreaPoint1 = new Delauney.dVertex();
            Delauney.dVertex rubberAreaPoint2 = new Delauney.dVertex();
            for (int i = 0; i < areaVertexes.Count - 1; i++)
            {
                rubberAreaPoint1 = (Delauney.dVertex)areaVertexes[i];
                rubberAreaPoint2 = (Delauney.dVertex)areaVertexes[i + 1];
                // Products are in double, so large coordinates cannot overflow int. Example: edge
                // (0,0)-(10,0) with point (5,5) gives 50.
                cross = (((double)rubberAreaPoint2.x * inVertex.y) - ((double)rubberAreaPoint2.y * inVertex.x) - ((double)rubberAreaPoint1.x * inVertex.y) + ((double)rubberAreaPoint1.y * inVertex.x) + ((double)rubberAreaPoint1.x * rubberAreaPoint2.y) - ((double)rubberAreaPoint1.y * rubberAreaPoint2.x));
                if (i == 0)
                {
                    if (cross > 0) originalSign = true;
                }
                else
                {
                    if (cross > 0) thisSign = true;
                    else thisSign = false;
                    if (thisSign != originalSign)
                    {
                        allSameSign = false;
                        break;
                    }
                }
            }
            return allSameSign;
        }
        /// <summary>
        /// Flips isInside at each edge that a ray from the point toward larger x crosses, so an odd
        /// count means inside. Half-open y ranges count a vertex at the point's y once, and skip
        /// flat edges before their division. Example: for the square (0,0),(10,0),(10,10),(0,10),
        /// the point (5,5) crosses only the edge at x = 10, so the result is true.
        /// </summary>
        public bool isInsidePolygon(Delauney.dVertex vertex)
        {
            Delauney.dVertex currentPoint = new Delauney.dVertex();
            Delauney.dVertex previousPoint = new Delauney.dVertex();
            bool isInside = false;
            if (isInBounds(vertex))
            {
                for (int i = 0, j = areaVertexes.Count - 1; i < areaVertexes.Count; j = i++)
                {
                    currentPoint = (Delauney.dVertex)areaVertexes[i];
                    previousPoint = (Delauney.dVertex)areaVertexes[j];
                    if ((((currentPoint.y <= vertex.y) && (vertex.y < previousPoint.y)) ||
                        ((previousPoint.y <= vertex.y) && (vertex.y < currentPoint.y))) &&
                        (vertex.x < (double)(previousPoint.x - currentPoint.x) * (vertex.y - currentPoint.y) / (previousPoint.y - currentPoint.y) + currentPoint.x))
                    {
                        isInside = !isInside;
                    }
                }
            }
            return isInside;
        }

        /// <summary>
        /// The bounds are strict, so a point on the box edge counts as outside.
        /// </summary>
        private bool isInBounds(Delauney.dVertex vertex)
        {
            bool isInBounds = false;
            if (vertex.x > xMin && vertex.x < xMax && vertex.y > yMin && vertex.y < yMax)
            {
                isInBounds = true;
            }
            return isInBounds;
        }
    }
}
