/*
 * Moves a plane coordinate by an offset interpolated linearly from the error vectors (err.dx,
 * err.dy) stored at the corners of the Delaunay triangle that contains it. interpolate stores the
 * input in a field that the private helpers read, first checks it against the bounding box of each
 * rubber area, then scans every triangle of every Delauney for one that strictly contains it. The
 * weights come from solving a 3x3 system with the nested Matrix class. Points outside every box or
 * triangle come back unchanged, and only interpolated points are counted. Because the point lives
 * in a field, concurrent calls on one instance would share it.
 */
using System;
using System.Windows.Forms;

namespace OCADtransformer
{
    public class TriangularInterpolation
    {
        Delauneys mDelauneys;
        /// <summary>
        /// Set at the start of interpolate and read by CoordInsideRubberAreas, CoordInsideTriangle
        /// and InterpolateCoord, so those helpers only see a valid point after interpolate has
        /// assigned it.
        /// </summary>
        Form1.PLANE_COORD inCoord;

        /// <summary>
        /// Grows only when a triangle was found; points returned unchanged are not counted.
        /// </summary>
        long numberOfInterpolatedCoordinates = 0;

        public TriangularInterpolation(Delauneys delauneys)
        {
            this.mDelauneys = delauneys;
        }
        
        /// <summary>
        /// The box test is a quick filter; a point inside a box can still miss every triangle, and
        /// InterpolateCoord then returns it unchanged too.
        /// </summary>
        public Form1.PLANE_COORD interpolate(Form1.PLANE_COORD inCoord)
        {
            this.inCoord = inCoord;
            Form1.PLANE_COORD outCoord = new Form1.PLANE_COORD();
            bool coordInside = CoordInsideRubberAreas();

            if (coordInside == false)
            {
                outCoord.X = inCoord.X;
                outCoord.Y = inCoord.Y;
            }

            else
            {
                outCoord = InterpolateCoord();
            }

            return outCoord;
        }

        public long getNumberOfInterpolatedCoord() { return numberOfInterpolatedCoordinates; }
        /// <summary>
        /// The comparisons are strict, so a point exactly on a box edge counts as outside: with
        /// xMin = 0, X = 0 is rejected. The first box that contains the point ends the search.
        /// </summary>
        bool CoordInsideRubberAreas()
        {
            bool status = false;            

            foreach (Delauney delauney in mDelauneys.delauneyList)
            {
                if (inCoord.X > delauney.rubberArea.xMin && 
                    inCoord.X < delauney.rubberArea.xMax && 
                    inCoord.Y > delauney.rubberArea.yMin &&
                    inCoord.Y < delauney.rubberArea.yMax)
                {
                    status = true;
                    break;
                }
            }
            return status;
        }

        /// <summary>
        /// Each r is the cross product of one edge with the vector from that edge's start to the
        /// point, so its sign tells which side of the edge the point lies on. Requiring all three
        /// signs to match works for either winding order. Example with (0,0), (1,0), (0,1) and
        /// point (0.25,0.25): r1 = 0.25, r2 = -0.25 + 0.75 = 0.5, r3 = 0.25, all positive, so the
        /// point is inside. A point on an edge gives a zero and returns false.
        /// </summary>
        bool CoordInsideTriangle(Delauney.dVertex vertex0, Delauney.dVertex vertex1, Delauney.dVertex vertex2)
        {
            bool status = false;           

            double r1 = (inCoord.Y - vertex0.y) * (vertex1.x - vertex0.x) - (inCoord.X - vertex0.x) * (vertex1.y - vertex0.y);
            double r2 = (inCoord.Y - vertex1.y) * (vertex2.x - vertex1.x) - (inCoord.X - vertex1.x) * (vertex2.y - vertex1.y);
            double r3 = (inCoord.Y - vertex2.y) * (vertex0.x - vertex2.x) - (inCoord.X - vertex2.x) * (vertex0.y - vertex2.y);

            if (r1 == 0 || r2 == 0 || r3 == 0)
                status = false;
            if (r1 < 0 && r2 < 0 && r3 < 0)
                status = true;
            if (r1 > 0 && r2 > 0 && r3 > 0)
                status = true;

            return status;            
        }
                
        /// <summary>
        /// The first containing triangle wins, in the order of delauneyList and then Triangle, so
        /// overlapping areas resolve by list order.
        /// </summary>
        Form1.PLANE_COORD InterpolateCoord()
        {
            Form1.PLANE_COORD interpolatedCoord;

            Delauney.dVertex ver0, ver1, ver2;

            double xcoord = 0;
            double ycoord = 0;

            bool insideTriangle = false;

            foreach (Delauney triangularArea in mDelauneys.delauneyList)
            {
                foreach (Delauney.dTriangle triangle in triangularArea.Triangle)
                {
                    ver0 = triangularArea.Vertex[triangle.vv0];
                    ver1 = triangularArea.Vertex[triangle.vv1];
                    ver2 = triangularArea.Vertex[triangle.vv2];

                    insideTriangle = CoordInsideTriangle(ver0, ver1, ver2);

                    if (insideTriangle == true)
                    {
                        // Each row is [x y 1] of one vertex. Solving [X Y 1] = [a b c] * V for the
                        // weights gives [a b c] = [X Y 1] * V^-1, and the third column forces a +
                        // b + c = 1. For the triangle (0,0), (1,0), (0,1) and point (0.25,0.25)
                        // the weights are 0.5, 0.25, 0.25.
                        double[,] vdata = { { 0, 0, 1 }, { 0, 0, 1 }, { 0, 0, 1 } };
                        vdata[0, 0] = ver0.x; vdata[0, 1] = ver0.y;
                        vdata[1, 0] = ver1.x; vdata[1, 1] = ver1.y;
                        vdata[2, 0] = ver2.x; vdata[2, 1] = ver2.y;

                        Matrix vertexMatrix = new Matrix(vdata);

                        Matrix vertexMatrixInv = 1 / vertexMatrix;
                        // Each interpolated point writes three matrices to the console.
                        vertexMatrixInv.display();

                        double[,] incoord = { { inCoord.X, inCoord.Y, 1 } };

                        Matrix inCoordMatrix = new Matrix(incoord);
                        inCoordMatrix.display();

                        Matrix alphaBeta = inCoordMatrix * vertexMatrixInv;
                        alphaBeta.display();

                        xcoord = alphaBeta.Data[0, 0] * ver0.err.dx + alphaBeta.Data[0, 1] * ver1.err.dx + alphaBeta.Data[0, 2] * ver2.err.dx;
                        ycoord = alphaBeta.Data[0, 0] * ver0.err.dy + alphaBeta.Data[0, 1] * ver1.err.dy + alphaBeta.Data[0, 2] * ver2.err.dy;

                        interpolatedCoord.X = xcoord + inCoord.X;
                        interpolatedCoord.Y = ycoord + inCoord.Y;

                        numberOfInterpolatedCoordinates++;

                        return interpolatedCoord;
                    }
                }                
            }
            interpolatedCoord.X = inCoord.X;
            interpolatedCoord.Y = inCoord.Y;

            return interpolatedCoord;
        }
        /// <summary>
        /// Wraps a double[,] by reference. The constructor stores the given array, while the
        /// arithmetic operators build new arrays for their results.
        /// </summary>
        public class Matrix
        {
            public double[,] Data;

            public Matrix(double[,] data)
            {
                if (data == null)
                {
                    throw new Exception("Cannot create a matrix");
                }

                this.Data = data;
            }
            /// <summary>
            /// Element-wise sum; operands must have the same number of rows and columns, otherwise
            /// an exception is thrown.
            /// </summary>
            public static Matrix operator +(Matrix M1, Matrix M2)
            {
                int rows = M1.Data.GetLength(0), rows1 = M2.Data.GetLength(0);
                int cols = M1.Data.GetLength(1), cols1 = M2.Data.GetLength(1);

                if (rows != rows1 || cols != cols1)
                {
                    throw new Exception("Matrix dimensions donot agree");
                }

                double[,] Sum = new double[rows, cols];

                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        Sum[i, j] = M1.Data[i, j] + M2.Data[i, j];
                    }
                }
                return new Matrix(Sum);
            }
            public static Matrix operator -(Matrix M1, Matrix M2)
            {
                int rows = M1.Data.GetLength(0), rows1 = M2.Data.GetLength(0);
                int cols = M1.Data.GetLength(1), cols1 = M2.Data.GetLength(1);

                if (rows != rows1 || cols != cols1)
                {
                    throw new Exception("Matrix dimensions donot agree");
                }

                double[,] Del = new double[rows, cols];

                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        Del[i, j] = M1.Data[i, j] - M2.Data[i, j];
                    }
                }
                return new Matrix(Del);
            }
            /// <summary>
            /// Standard row-by-column product: an m×k times a k×n matrix gives an m×n matrix. The
            /// inner loop runs over rows1, which equals cols after the check.
            /// </summary>
            public static Matrix operator *(Matrix M1, Matrix M2)
            {
                int rows = M1.Data.GetLength(0); int rows1 = M2.Data.GetLength(0);
                int cols = M1.Data.GetLength(1); int cols1 = M2.Data.GetLength(1);

                if (cols != rows1)
                {
                    throw new Exception("Matrix dimensions donot agree");
                }

                double[,] pro = new double[rows, cols1];

                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols1; j++)
                    {
                        for (int k = 0; k < rows1; k++)
                        {
                            pro[i, j] = pro[i, j] + M1.Data[i, k] * M2.Data[k, j];
                        }
                    }
                }
                return new Matrix(pro);
            }



            /// <summary>
            /// "i / M" means i times the inverse of M, so 1 / M is the plain inverse used for the
            /// vertex matrix.
            /// </summary>
            public static Matrix operator /(double i, Matrix M)
            {
                return new Matrix(scalmul(i, INV(M.Data)));
            }

            /// <summary>
            /// Compares the shapes first, then every element with exact double equality, so values
            /// that differ only by rounding count as unequal.
            /// </summary>
            public static bool operator ==(Matrix M1, Matrix M2)
            {
                bool status = true;
                int rows = M1.Data.GetLength(0);
                int rows1 = M2.Data.GetLength(0);
                int cols = M1.Data.GetLength(1);
                int cols1 = M2.Data.GetLength(1);
                if (rows != rows1 || cols != cols1)
                {
                    return false;
                }

                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        if (M1.Data[i, j] != M2.Data[i, j]) status = false;
                    }
                }
                return status;
            }

            public static bool operator !=(Matrix M1, Matrix M2)
            {
                return !(M1 == M2);
            }



            public override bool Equals(object obj)
            {
                if (obj is Matrix == false)
                {
                    return false;
                }
                return (this == (Matrix)obj);
            }


            /// <summary>
            /// Prints each row with two decimals and three spaces between values, followed by a
            /// blank line.
            /// </summary>
            public void display()
            {
                int m = this.Data.GetLength(0), n = this.Data.GetLength(1);
                for (int i = 0; i < m; i++)
                {
                    for (int j = 0; j < n; j++)
                    {
                        Console.Write(Data[i, j].ToString("N2") + "   ");
                    }
                    Console.WriteLine();
                }
                Console.WriteLine();
            }
            /// <summary>
            /// Gauss-Jordan inversion. Every row operation on a is repeated on inv, which starts as
            /// the identity, so once a is reduced to the identity, inv holds the inverse. The work
            /// is done in place on the caller's array and undone from the copy x at the end.
            /// </summary>
            private static double[,] INV(double[,] a)
            {
                int m = a.GetLength(0), n = a.GetLength(1);
                try
                {
                    if (m != n)
                    {
                        throw new Exception();
                    }
                }
                catch { Console.WriteLine("Cannot find inverse for an non square matrix"); }

                double[,] x = new double[m, n];
                double[,] inv = eyes(m);

                int ind;

                for (int i = 0; i < m; i++)
                {
                    for (int j = 0; j < n; j++)
                    {
                        x[i, j] = a[i, j];
                    }
                }


                double signDeterminant = 1;
                // A zero in the first pivot is replaced by swapping in the first lower row with a
                // nonzero entry in column 0; the swap is mirrored on inv.
                if (a[0, 0] == 0)
                {
                    for (int i = 1; i < m; i++)
                    {
                        if (a[i, 0] != 0)
                        {
                            interrow(a, 0, i);
                            interrow(inv, 0, i);
                            signDeterminant *= -1;
                            break;
                        }
                    }
                }
                signDeterminant *= a[0, 0];
                // inv is divided before a because a[0, 0] becomes 1 once row 0 of a is divided;
                // the reverse order would divide inv by 1.
                rowdiv(inv, 0, a[0, 0]);
                rowdiv(a, 0, a[0, 0]);

                for (int i = 1; i < m; i++)
                {
                    for (int j = 0; j < i; j++)
                    {
                        // Rows above i already have a 1 on the diagonal and zeros to its left, so
                        // subtracting a[i, j] times row j clears column j of row i. inv must go
                        // first, since reducing a sets a[i, j] to zero and inv would then get a
                        // factor of 0.
                        rowsub(inv, i, j, a[i, j]);
                        rowsub(a, i, j, a[i, j]);
                    }
                    // A zero pivot is replaced by a lower row, reduced by the rows above it in the
                    // same way. The swap is again applied to inv as well.
                    for (int k = i + 1; k < m && a[i, i] == 0; k++)
                    {
                        interrow(a, i, k);
                        interrow(inv, i, k);
                        signDeterminant *= -1;
                        for (int j = 0; j < i; j++)
                        {
                            rowsub(inv, i, j, a[i, j]);
                            rowsub(a, i, j, a[i, j]);
                        }
                    }
                    if (a[i, i] != 0)
                    {
                        signDeterminant *= a[i, i];
                        rowdiv(inv, i, a[i, i]);
                        rowdiv(a, i, a[i, i]);
                    }
                    // If no lower row supplies a nonzero pivot, an exception is thrown unless
                    // every entry to the right of the diagonal in this row is also zero.
                    if (a[i, i] == 0)
                    {
                        for (int k = i + 1; k < n; k++)
                        {
                            if (a[i, k] != 0)
                            {
                                throw new Exception("Unable to deteremine the Inverse");
                            }
                        }
                    }
                }
                // Back pass, from the last row up: subtracting a[ind, i] times row i from each row
                // above clears column i above the diagonal. As before, inv is updated while the
                // factor is still nonzero.
                for (int i = m - 1; i > 0; i--)
                {
                    for (ind = i - 1; ind >= 0; ind--)
                    {
                        rowsub(inv, ind, i, a[ind, i]);
                        rowsub(a, ind, i, a[ind, i]);
                    }
                }
                for (int i = 0; i < m; i++)
                {
                    for (int j = 0; j < n; j++)
                    {
                        a[i, j] = x[i, j];
                    }
                }
                return inv;

            }
            /// <summary>
            /// Divides every entry of row r by s. Doubles give infinities or NaN when s is zero,
            /// with no exception.
            /// </summary>
            private static void rowdiv(double[,] a, int r, double s)
            {
                int n = a.GetLength(1);
                for (int i = 0; i < n; i++)
                {
                    a[r, i] = a[r, i] / s;
                }
            }
            /// <summary>
            /// Row i becomes row i minus s times row j, across all columns.
            /// </summary>
            private static void rowsub(double[,] a, int i, int j, double s)
            {
                int n = a.GetLength(1);
                for (int k = 0; k < n; k++)
                {
                    a[i, k] = a[i, k] - s * a[j, k];
                }
            }
            /// <summary>
            /// Swaps rows i and j in place and returns the same array.
            /// </summary>
            private static double[,] interrow(double[,] a, int i, int j)
            {
                int m = a.GetLength(0), n = a.GetLength(1);
                double t = 0;
                for (int k = 0; k < n; k++)
                {
                    t = a[i, k];
                    a[i, k] = a[j, k];
                    a[j, k] = t;
                }
                return a;
            }
            /// <summary>
            /// Builds an n×n identity matrix.
            /// </summary>
            private static double[,] eyes(int n)
            {
                double[,] a = new double[n, n];
                for (int i = 0; i < n; i++)
                {
                    for (int j = 0; j < n; j++)
                    {
                        if (i == j)
                        {
                            a[i, j] = 1;
                        }
                        else
                        {
                            a[i, j] = 0;
                        }
                    }
                }
                return a;
            }
            /// <summary>
            /// Writes into a new array, so A is left unchanged.
            /// </summary>
            private static double[,] scalmul(Double scalar, Double[,] A)
            {
                int m = A.GetLength(0), n = A.GetLength(1);
                double[,] retVal = new double[m, n];
                for (int i = 0; i < m; i++)
                {
                    for (int j = 0; j < n; j++)
                    {
                        retVal[i, j] = scalar * A[i, j];
                    }
                }
                return retVal;
            }
        }
    }
}
