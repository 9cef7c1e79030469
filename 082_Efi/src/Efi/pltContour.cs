using System;
using System.Collections.Generic;
using Mpl.Run;

namespace Efi {
    /// <summary>
    /// Traces the contour lines of a mesh at the given levels, cell by cell with pltGridCell:
    /// first the lines that start on the boundary of the grid, then the closed lines inside it.
    /// The mesh is read normalized to -1..1 on each axis; the points of m_allcontours are in the
    /// mesh's own coordinates, with the level as Z.
    /// </summary>
    internal class pltContour {
        double[] myLevels;
        int myNlevels;
        int myCols;
        int myRows;
        glMesh mySurf;
        public List<List<shpPoint3D>> m_allcontours = new List<List<shpPoint3D>>();

        public pltContour(double[] levels, int nl, int cols, int rows, glMesh mesh) {
            myLevels = levels;
            myNlevels = nl;
            myCols = cols;
            myRows = rows;
            mySurf = mesh;
        }

        public glMesh Surf() {
            return mySurf;
        }

        /// <summary>
        /// A normalized point back in the mesh's coordinates.
        /// </summary>
        public shpPoint3D transform(shpPoint3D p) {
            LRect3 r = mySurf.Rect();
            return new shpPoint3D(r.xmin + (p.X() + 1) / 2 * r.Dx,
                                  r.ymin + (p.Y() + 1) / 2 * r.Dy,
                                  r.zmin + (p.Z() + 1) / 2 * r.Dz);
        }

        /// <summary>
        /// Returns true when at least one contour line was found.
        /// </summary>
        public bool drawConts() {
            LRect3 rect = mySurf.Rect();
            // Cells are numbered from 1: cell (col, row) spans vertices col-1..col and
            // row-1..row.
            int ncells = myCols - 1, nrows = myRows - 1;
            if (ncells < 1 || nrows < 1 || rect.Dz == 0.0)
                return false;
            pltGridCell cell = new pltGridCell(ncells, nrows, -1.0, 1.0, this);
            BoolMap done = new BoolMap(myCols, myRows);
            for (int l = 0; l < myNlevels; l++) {
                double level = -1 + 2 * (myLevels[l] - rect.zmin) / rect.Dz;
                // A level outside the data range, or on its ends, gives no line.
                if (!(level > -1.0 && level < 1.0))
                    continue;
                done.zero();
                for (int c = 1; c <= ncells; c++) {
                    traceFromBoundary(cell, done, c, 1, level, pltGridCell.EdgeID.EDGE_BOTTOM);
                    traceFromBoundary(cell, done, c, nrows, level, pltGridCell.EdgeID.EDGE_TOP);
                }
                for (int r = 1; r <= nrows; r++) {
                    traceFromBoundary(cell, done, 1, r, level, pltGridCell.EdgeID.EDGE_LEFT);
                    traceFromBoundary(cell, done, ncells, r, level, pltGridCell.EdgeID.EDGE_RIGHT);
                }
                for (int c = 1; c <= ncells; c++)
                    for (int r = 1; r <= nrows; r++)
                        traceLoop(cell, done, c, r, level);
            }
            return m_allcontours.Count > 0;
        }

        /// <summary>
        /// A line that enters the grid through the given boundary edge of cell (c, r), followed
        /// until it leaves the grid.
        /// </summary>
        void traceFromBoundary(pltGridCell cell, BoolMap done, int c, int r, double level, pltGridCell.EdgeID edge) {
            if (done.bitSet(c, r))
                return;
            cell.newCell(c, r, level, mySurf);
            cell.startEdge(edge);
            if (!cell.hasBoundContr())
                return;
            cell.initTrace();
            cell.getCell();
            done.setBit(c, r);
            int col = c, row = r;
            while (cell.isInterior(col, row)) {
                cell.nextCell(out col, out row);
                cell.newCell(col, row, level, mySurf);
                if (!cell.hasContour())
                    break;
                cell.getCell();
                done.setBit(col, row);
            }
            m_allcontours.Add(cell.trace());
        }

        /// <summary>
        /// A closed line through cell (c, r), followed until it comes back to that cell.
        /// </summary>
        void traceLoop(pltGridCell cell, BoolMap done, int c, int r, double level) {
            if (done.bitSet(c, r))
                return;
            cell.newCell(c, r, level, mySurf);
            if (!cell.hasContour())
                return;
            cell.startCell(c, r);
            cell.initTrace();
            cell.getCell();
            done.setBit(c, r);
            int col = c, row = r;
            // A closed line passes each cell at most twice (saddles), so this bounds the walk.
            for (int n = 0; n < 2 * myCols * myRows && cell.isInterior(col, row); n++) {
                cell.nextCell(out col, out row);
                if (cell.isStartCell(col, row)) {
                    List<shpPoint3D> loop = cell.trace();
                    loop.Add(new shpPoint3D(loop[0]));
                    break;
                }
                cell.newCell(col, row, level, mySurf);
                if (!cell.hasContour())
                    break;
                cell.getCell();
                done.setBit(col, row);
            }
            m_allcontours.Add(cell.trace());
        }
    }
}
