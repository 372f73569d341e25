using System;
using System.Collections;

namespace OCADtransformer
{
    /// <summary>
    /// Delaunay triangulation of one area: its ring points and the error-vector start points that
    /// lie inside it. Built by Bowyer-Watson inside a super-triangle that is removed at the end.
    /// </summary>
    public class Delauney
    {
        public struct dErrorVector
        {
            public int dx;
            public int dy;
            public dErrorVector(int dx, int dy)
            {
                this.dx = dx;
                this.dy = dy;
            }
        }
        public struct dVertex
        {
            public int x;
            public int y;
            public dErrorVector err;
        }
        /// <summary>
        /// Indexes into Vertex.
        /// </summary>
        public struct dTriangle
        {
            public int vv0;
            public int vv1;
            public int vv2;
        }

        public dRubberArea rubberArea;
        public dVertex[] Vertex = new dVertex[0];
        public dTriangle[] Triangle = new dTriangle[0];
        public int triangleCount;
        private ArrayList vertexList = new ArrayList();

        public void addRubberArea(dRubberArea rubberArea)
        {
            this.rubberArea = rubberArea;
        }

        public void addVertex(dVertex vertex)
        {
            vertexList.Add(vertex);
        }

        /// <summary>
        /// Vertex keeps every added vertex in the order added. A vertex at the same place as an
        /// earlier one, such as the point that closes an area ring, is left out of the triangles.
        /// </summary>
        public void createTriangles()
        {
            Vertex = (dVertex[])vertexList.ToArray(typeof(dVertex));
            int n = Vertex.Length;
            double[] px = new double[n + 3];
            double[] py = new double[n + 3];
            double xMin = 0, yMin = 0, xMax = 0, yMax = 0;
            for (int i = 0; i < n; i++)
            {
                px[i] = Vertex[i].x;
                py[i] = Vertex[i].y;
                if (i == 0 || px[i] < xMin) xMin = px[i];
                if (i == 0 || py[i] < yMin) yMin = py[i];
                if (i == 0 || px[i] > xMax) xMax = px[i];
                if (i == 0 || py[i] > yMax) yMax = py[i];
            }
            // The super-triangle holds every vertex well inside it.
            double size = Math.Max(Math.Max(xMax - xMin, yMax - yMin), 1.0);
            double xMid = (xMin + xMax) / 2;
            double yMid = (yMin + yMax) / 2;
            px[n] = xMid - 20 * size; py[n] = yMid - size;
            px[n + 1] = xMid; py[n + 1] = yMid + 20 * size;
            px[n + 2] = xMid + 20 * size; py[n + 2] = yMid - size;

            ArrayList triangles = new ArrayList();
            triangles.Add(new int[] { n, n + 1, n + 2 });
            for (int i = 0; i < n; i++)
            {
                if (isDuplicate(i)) continue;
                // The triangles whose circumcircle holds the new vertex are removed. The edges
                // that only one of them has bound the hole, and each is joined to the vertex.
                ArrayList edges = new ArrayList();
                for (int t = triangles.Count - 1; t >= 0; t--)
                {
                    int[] tri = (int[])triangles[t];
                    if (inCircumcircle(px, py, tri, i))
                    {
                        edges.Add(new int[] { tri[0], tri[1] });
                        edges.Add(new int[] { tri[1], tri[2] });
                        edges.Add(new int[] { tri[2], tri[0] });
                        triangles.RemoveAt(t);
                    }
                }
                for (int e = 0; e < edges.Count; e++)
                {
                    int[] edge = (int[])edges[e];
                    bool shared = false;
                    for (int f = 0; f < edges.Count; f++)
                    {
                        int[] other = (int[])edges[f];
                        if (f != e && edge[0] == other[1] && edge[1] == other[0]) shared = true;
                    }
                    if (!shared) triangles.Add(new int[] { edge[0], edge[1], i });
                }
            }

            ArrayList result = new ArrayList();
            foreach (int[] tri in triangles)
            {
                if (tri[0] < n && tri[1] < n && tri[2] < n)
                {
                    dTriangle triangle = new dTriangle();
                    triangle.vv0 = tri[0];
                    triangle.vv1 = tri[1];
                    triangle.vv2 = tri[2];
                    result.Add(triangle);
                }
            }
            Triangle = (dTriangle[])result.ToArray(typeof(dTriangle));
            triangleCount = Triangle.Length;
        }

        private bool isDuplicate(int index)
        {
            for (int i = 0; i < index; i++)
            {
                if (Vertex[i].x == Vertex[index].x && Vertex[i].y == Vertex[index].y) return true;
            }
            return false;
        }

        /// <summary>
        /// Strictly inside the circle through the triangle's corners. The determinant's sign
        /// follows the corners' turn, so it is multiplied by that turn.
        /// </summary>
        private static bool inCircumcircle(double[] px, double[] py, int[] tri, int p)
        {
            double adx = px[tri[0]] - px[p], ady = py[tri[0]] - py[p];
            double bdx = px[tri[1]] - px[p], bdy = py[tri[1]] - py[p];
            double cdx = px[tri[2]] - px[p], cdy = py[tri[2]] - py[p];
            double det = (adx * adx + ady * ady) * (bdx * cdy - cdx * bdy)
                - (bdx * bdx + bdy * bdy) * (adx * cdy - cdx * ady)
                + (cdx * cdx + cdy * cdy) * (adx * bdy - bdx * ady);
            double turn = (bdx - adx) * (cdy - ady) - (bdy - ady) * (cdx - adx);
            return det * turn > 0;
        }

        public void printTriangleVertexes()
        {
            foreach (dTriangle triangle in Triangle)
            {
                Console.Write(Vertex[triangle.vv0].x + ";" + Vertex[triangle.vv0].y + "   ");
                Console.Write(Vertex[triangle.vv1].x + ";" + Vertex[triangle.vv1].y + "   ");
                Console.Write(Vertex[triangle.vv2].x + ";" + Vertex[triangle.vv2].y + "   ");
                Console.WriteLine();
            }
            Console.WriteLine();
        }
    }
}
