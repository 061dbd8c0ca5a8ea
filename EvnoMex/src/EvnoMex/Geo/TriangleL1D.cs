/*
 * Works on arrays of triangles: builds their centroids and assigns each point to a triangle that
 * contains it. Both points and centroids are sorted so that points visited one after another tend
 * to fall in nearby triangles, and each search starts from the triangle found for the previous
 * point and spreads outward.
 */
using System;

namespace EvnoMex
{
    public class TriangleL1D
    {
        /// <summary>
        /// Array de centroides para array de trángulos.
        /// </summary>
        public static PointL[] GetCentroidsTriangles(TriangleL[] T)
        {
            // Result index i is the centroid of triangle i.
            PointL[] C = new PointL[T.Length];
            for (int i = 0; i < T.Length; i++)
                C[i] = T[i].Centroid();
            return C;
        }

        /// <summary>
        /// Localiza en que triángulos están los puntos P
        /// </summary>
        /// <returns>
        /// indices de cada punto al triángulo al que pertenece.
        /// Si el punto no pertenece a ningún triángulo su índice vale '-1'.
        /// </returns>
        public static int[] LocatePointsInTriangles(PointL[] P, TriangleL[] T, double presXY)
        {
            int[] indicesTriangles = Math1D.Uniform(P.Length, -1);
            PointL[] C = GetCentroidsTriangles(T);
            int[] indicesPSorted;
            // The returned index arrays are used to visit points and triangles in sorted order
            // while writing results under the original point and triangle indices.
            PointL1D.SortPoints(P, true, true, out indicesPSorted);
            int[] indicesTSorted;
            PointL1D.SortPoints(C, true, true, out indicesTSorted);
            int iSplit = 0;
            // Triangles are tried at sorted positions iSplit, iSplit-1, iSplit+1, iSplit-2,
            // iSplit+2 and so on. Positions outside the array are skipped without a test, and the
            // search stops once the offset passes both ends. A point found in no triangle keeps
            // -1, as does every point when T is empty.
            for (int i = 0; i < P.Length; i++)
            {
                int dif = iSplit;
                int mult = 1;
                bool okDif_pos = false;
                bool okFind = true;
                while (okFind)
                {
                    if (0 <= dif && dif < T.Length)
                    {
                        // Any position result other than -1 counts as a hit, and the first hit
                        // ends the search for this point.
                        if(T[indicesTSorted[dif]].GetPointPosition(P[indicesPSorted[i]],presXY) != -1)
                        {
                            indicesTriangles[indicesPSorted[i]] = indicesTSorted[dif];
                            iSplit = dif;
                            okFind = false;
                        }
                        else
                        {
                            dif = iSplit +(okDif_pos? mult: -mult);
                            okFind = (iSplit - mult >= 0 || iSplit + mult < T.Length); 
                            okDif_pos = !okDif_pos;
                            if (!okDif_pos) mult++;
                        }
                    }
                    else
                    {
                        dif = iSplit + (okDif_pos ? mult : -mult);
                        okFind = (iSplit - mult >= 0 || iSplit + mult < T.Length); 
                        okDif_pos = !okDif_pos;
                        if (!okDif_pos) mult++;
                    }
                }
            }
            return indicesTriangles;
        }
    }
}
