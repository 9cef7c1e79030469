/*
 * Traces one contour level through a grid, one cell at a time, appending projected crossing points
 * to a list shared across calls. newCell loads a cell's four corner heights and sorts them into a
 * 4-bit index. mapRow turns that index, and for saddle cells the entry edge, into a row of
 * crossing points. getCell walks that row from the entry edge and appends the transformed points,
 * then isInterior and nextCell pick the exit edge and the neighbour to load next. initTrace must
 * run before getCell, and an entry edge matching one end of the row must be set first, via
 * startCell, hasBoundContr or nextCell.
 */
using System;
using System.Collections.Generic;
using Mpl.Run;

namespace Efi {
    internal class pltGridCell {
        /// <summary>
        /// The values 1 to 4 matter: cellMap entries are cast to EdgeID. getPoint's points 1 to 4
        /// lie on the bottom (v=0), left (u=0), top (v=1) and right (u=1) edges, so the first and
        /// last point of a row also name the edge they sit on.
        /// </summary>
        public enum EdgeID {
            EDGE_NONE,
            EDGE_BOTTOM,
            EDGE_LEFT,
            EDGE_TOP,
            EDGE_RIGHT
        }

        int myNcols;
        int myNrows;
        int myStartCol;
        int myStartRow;
        double myZmin;
        double myZmax;
        pltContour myContPlot;
        List<shpPoint3D> myTrace;
        int myTraceCount;

        EdgeID myStartEdge;
        EdgeID myStopEdge;

        int myCol;
        int myRow;
        EdgeID myEntryEdge;
        EdgeID myExitEdge;

        /// <summary>
        /// Level being traced and the current cell's corner heights (lower/upper, left/right), read
        /// from the mesh's normalized vertices; Double.MinValue leaves them unset until newCell
        /// runs.
        /// </summary>
        double myLevel;
        double myLLz;
        double myLRz;
        double myULz;
        double myURz;
        /// <summary>
        /// myIndex holds the 4-bit corner classification, 0 to 15, from computeMapIndex. myZavg is
        /// the mean of the four corners and stands in for the cell centre in saddle handling.
        /// </summary>
        int myIndex;
        double myZavg;
        /// <summary>
        /// Rows of six ints: element 5 counts how many leading elements are used, and those are
        /// point numbers for getPoint, walked in order. Row k serves index k+1, except where mapRow
        /// redirects the saddle indices.
        /// </summary>
        Array cellMap;

        // constructor.

        public pltGridCell(int nGridCols, int nGridRows, double zMin, double zMax, pltContour cont) {
            // zMin and zMax set the scale getPoint uses to place the level in -1..1; cont supplies
            // the mesh and the transform applied to each added point.
            this.myNcols = nGridCols;
            this.myNrows = nGridRows;
            this.myZmin = zMin;
            this.myZmax = zMax;
            this.myContPlot = cont;
            this.myTraceCount = 0;
            this.myEntryEdge = EdgeID.EDGE_NONE;
            this.myExitEdge = EdgeID.EDGE_NONE;
            this.myStartEdge = EdgeID.EDGE_NONE;
            this.myStopEdge = EdgeID.EDGE_NONE;
            this.myStartCol = 0;
            this.myStartRow = 0;
            this.myCol = 0;
            this.myRow = 0;
            this.myLevel = Double.MinValue;
            this.myLLz = Double.MinValue;
            this.myLRz = Double.MinValue;
            this.myULz = Double.MinValue;
            this.myURz = Double.MinValue;
            this.myZavg = Double.MinValue;
            init();
        }

        void init() {
            this.cellMap = Array.CreateInstance(typeof(int[]), 15);
            cellMap.SetValue(new int[] { 1, 5, 6, 7, 4, 5 }, 0);
            cellMap.SetValue(new int[] { 2, 6, 7, 8, 1, 5 }, 1);
            cellMap.SetValue(new int[] { 2, 6, 7, 4, 0, 4 }, 2);
            cellMap.SetValue(new int[] { 2, 5, 8, 7, 3, 5 }, 3);
            cellMap.SetValue(new int[] { 2, 5, 1, 0, 0, 3 }, 4);
            cellMap.SetValue(new int[] { 3, 7, 8, 1, 0, 4 }, 5);
            cellMap.SetValue(new int[] { 3, 7, 4, 0, 0, 3 }, 6);
            cellMap.SetValue(new int[] { 3, 6, 5, 8, 4, 5 }, 7);
            cellMap.SetValue(new int[] { 3, 6, 5, 1, 0, 4 }, 8);
            cellMap.SetValue(new int[] { 1, 8, 4, 0, 0, 3 }, 9);
            cellMap.SetValue(new int[] { 2, 6, 3, 0, 0, 3 }, 10);
            cellMap.SetValue(new int[] { 2, 5, 8, 4, 0, 4 }, 11);
            cellMap.SetValue(new int[] { 2, 5, 1, 0, 0, 3 }, 12);
            cellMap.SetValue(new int[] { 1, 8, 4, 0, 0, 3 }, 13);
            cellMap.SetValue(new int[] { 9, 10, 11, 12, 0, 4 }, 14); // two levels cross this cell - single point
        }

        // newCell - prepare grid cell for interogation

        public void newCell(int col, int row, double level, glMesh surfMat) {
            this.myCol = col;
            this.myRow = row;
            this.myLevel = level;
            // col and row count cells from 1: the cell spans mesh vertices col-1..col and
            // row-1..row.
            this.myLLz = surfMat.NormalizedVertex(col - 1, row - 1).Z();
            this.myLRz = surfMat.NormalizedVertex(col, row - 1).Z();
            this.myULz = surfMat.NormalizedVertex(col - 1, row).Z();
            this.myURz = surfMat.NormalizedVertex(col, row).Z();
            this.myZavg = (myLLz + myLRz + myULz + myURz) / 4;
            // Must follow the corner loads and the average, since the index is computed from both.
            computeMapIndex();
        }
        // getCell - put your trace in the trace.
        // you can't call this until you know where you have entered the cell

        public bool getCell() {
            // Needs myTrace from initTrace; mapRow returns null for cells without a contour, so
            // the caller checks hasContour first.
            int[] row = mapRow();
            int n;

            int length = row[5];
            // Entering at the row's first end: walk forward and leave by the last end. The entry
            // point is added only for the first cell of a trace. In later cells the previous cell
            // already ended on this shared edge point, interpolated from the same two vertices.
            if (myEntryEdge == (EdgeID)row[0]) {
                if (myTraceCount == 0) {
                    shpPoint3D pt = getPoint(row[0]);
                    myTrace.Add(myContPlot.transform(pt));
                    myTraceCount++;
                }
                myExitEdge = (EdgeID)row[length - 1];
                for (int i = 1; i < length; i++) {
                    n = row[i];
                    shpPoint3D newpt = getPoint(n);
                    shpPoint3D prevpt = myTrace[myTrace.Count - 1];
                    shpPoint3D trcpt = myContPlot.transform(newpt);
                    // Skips a point within 1e-9 of the previous one in x and y after transform, so
                    // the trace holds no zero-length segments.
                    if (!(Math.Abs(prevpt.X() - trcpt.X()) < 1e-9 && Math.Abs(prevpt.Y() - trcpt.Y()) < 1e-9)) {
                        myTrace.Add(trcpt);
                        myTraceCount++;
                    }
                }
            }
            // entry side is over point n
            else if (myEntryEdge == (EdgeID)row[length - 1]) {
                if (myTraceCount == 0) {
                    shpPoint3D ppt = getPoint(row[length - 1]);
                    myTrace.Add(myContPlot.transform(ppt));
                    myTraceCount++;
                }
                myExitEdge = (EdgeID)row[0];
                for (int i = length - 2; i > -1; i--) {
                    n = row[i];
                    shpPoint3D nPt = getPoint(n);
                    shpPoint3D oPt = myTrace[myTrace.Count - 1];
                    shpPoint3D trcpt = myContPlot.transform(nPt);
                    if (!(Math.Abs(oPt.X() - trcpt.X()) < 1e-9 && Math.Abs(oPt.Y() - trcpt.Y()) < 1e-9)) {
                        myTrace.Add(trcpt);
                        myTraceCount++;
                    }
                }
            } else {
                // The entry edge matches neither end of the row, so the walk cannot continue
                // through this cell.
                AppException.Raise("contour unknown error");
            }

            return true;
        }

        /// <summary>
        /// startEdge - set the boundary where we started on this cell
        /// </summary>
        public void startEdge(EdgeID edge) {
            myStartEdge = edge;
        }
        EdgeID startEdge() {
            return myStartEdge;
        }
        /// <summary>
        /// startCell - initialize the next cell in the grid for tracing.
        /// </summary>
        public void startCell(int startCol, int startRow) {
            // Uses the index from the latest newCell; the row's two ends become the entry and exit
            // edges, so a trace starting here runs forward through the row.
            this.myStartCol = startCol;
            this.myStartRow = startRow;
            int[] row = mapRow();
            int length = row[5];
            myEntryEdge = (EdgeID)row[0];
            myExitEdge = (EdgeID)row[length - 1];
        }
        /// <summary>
        /// isStartCell - return true when reentering the start cell in the grid.
        /// </summary>
        public bool isStartCell(int col, int row) {
            return col == myStartCol && row == myStartRow;
        }
        /// <summary>
        /// hasContour - return true if the given cell has a contour in it.
        /// </summary>
        public bool hasContour() {
            // 0 and 15 have no row. For 15, every corner lies on the same side of the level as the
            // cell average, so nothing crosses.
            return (myIndex > 0 && myIndex < 15);
        }
        /// <summary>
        /// isDouble - return true when after entering a quad cell, with opposite edge
        /// overlapping.
        /// </summary>
        public bool isDouble() {
            // 5 and 10 set only diagonally opposite corners (LR with UL, or LL with UR). mapRow
            // splits this saddle into two passes by entry edge.
            return (myIndex == 5) || (myIndex == 10);
        }
        /// <summary>
        /// hasBoundContr - return true and key the cell when a trace goes immediately
        /// back out the side it just came back in.
        /// </summary>
        public bool hasBoundContr() {
            // Makes the current cell the start cell and takes the stored start edge as entry. It
            // returns true only if that edge is one end of this cell's row, meaning the contour
            // touches the edge the trace began from.
            if (hasContour()) {
                myEntryEdge = myStartEdge;
                myStartCol = myCol;
                myStartRow = myRow;
                int[] row = mapRow();
                int length = row[5];
                if (row[0] == (int)myStartEdge || row[length - 1] == (int)myStartEdge) {
                    myEntryEdge = myStartEdge;
                    return true;
                }
            }
            return false;
        }
        // isInterior - return true for interior cell contour
        public bool isInterior(int col, int row) {
            int[] rowByCell = mapRow();
            int length = rowByCell[5];
            // The exit edge is whichever row end is not the entry edge.
            myExitEdge = rowByCell[0] == (int)myEntryEdge ? (EdgeID)rowByCell[length - 1] : (EdgeID)rowByCell[0];
            // False when the exit lies on the grid's outer side (row 1 bottom, col 1 left, last
            // row top, last col right), marking where the trace stops. The check uses the caller's
            // col and row, not myCol and myRow.
            if ((row == 1 && myExitEdge == EdgeID.EDGE_BOTTOM) ||
               (col == 1 && myExitEdge == EdgeID.EDGE_LEFT) ||
                   (row == myNrows && myExitEdge == EdgeID.EDGE_TOP) ||
                   (col == myNcols && myExitEdge == EdgeID.EDGE_RIGHT)) {
                myStopEdge = myExitEdge;
                return false;
            }

            return true;
        }

        /// <summary>
        /// nextCell - used for interior contour trace, find the neighbor of this cell.
        /// </summary>
        public void nextCell(out int col, out int row) {
            // Steps across the exit edge and enters the neighbour by the opposite edge. For
            // example, exiting the top of cell (3,4) gives (3,5), entered at its bottom.
            switch (myExitEdge) {
                case EdgeID.EDGE_BOTTOM:
                    row = myRow - 1;
                    col = myCol;
                    myEntryEdge = EdgeID.EDGE_TOP;
                    break;
                case EdgeID.EDGE_LEFT:
                    col = myCol - 1;
                    row = myRow;
                    myEntryEdge = EdgeID.EDGE_RIGHT;
                    break;
                case EdgeID.EDGE_TOP:
                    row = myRow + 1;
                    col = myCol;
                    myEntryEdge = EdgeID.EDGE_BOTTOM;
                    break;
                case EdgeID.EDGE_RIGHT:
                    col = myCol + 1;
                    row = myRow;
                    myEntryEdge = EdgeID.EDGE_LEFT;
                    break;
                default:
                    col = 0;
                    row = 0;
                    AppException.Raise("contour unknown error");
                    break;
            }
            myStopEdge = myExitEdge;

        }
        /// <summary>
        /// initTrace - basically just clear it out
        /// </summary>
        public void initTrace() {
            // A new list rather than clearing the old one, so a list handed out earlier by trace()
            // keeps its points.
            myTrace = new List<shpPoint3D>();
            myTraceCount = 0;
            myTrace.Clear();
        }
        public List<shpPoint3D> trace() {
            // Returns the same list getCell appends to, not a copy.
            return myTrace;
        }
        /// <summary>
        /// traceCount - how many pts in the trace structure
        /// </summary>
        public int traceCount() {
            return myTraceCount;
        }

        /// <summary>
        /// stopEdge - return the boundary exit edge
        /// </summary>
        public EdgeID stopEdge() {
            // Returns myExitEdge, as last set by getCell, startCell or isInterior, not myStopEdge.
            return myExitEdge;
        }
        /// <summary>
        /// mapIndex - return the index into the point of crossing map
        /// </summary>
        public int mapIndex() {
            return myIndex;
        }
        /// <summary>
        /// mapIndex - set the index to a new value
        /// </summary>
        public void mapIndex(int newIndex) {
            // Replaces the index from computeMapIndex; mapRow, hasContour and isDouble read it
            // next.
            myIndex = newIndex;
        }
        public void startCol(int col) {
            myStartCol = col;
        }
        public void startRow(int row) {
            myStartRow = row;
        }
        public int startCol() {
            return myStartCol;
        }
        public int startRow() {
            return myStartRow;
        }

        int[] mapRow() {
            // For saddles 5 and 10 the entry edge picks one of two rows, keeping apart the two
            // contour pieces that share the cell. Other indices k map to row k-1.
            switch (myIndex) {
                case 0:
                case 15:
                    return null;
                case 5:
                    return myEntryEdge == EdgeID.EDGE_BOTTOM || myEntryEdge == EdgeID.EDGE_LEFT ? cellMap.GetValue(4) as int[] : cellMap.GetValue(6) as int[];
                case 10:
                    return myEntryEdge == EdgeID.EDGE_BOTTOM || myEntryEdge == EdgeID.EDGE_RIGHT
                        ? cellMap.GetValue(9) as int[] : cellMap.GetValue(10) as int[];
                default:
                    return cellMap.GetValue(myIndex - 1) as int[];
            }
        }

        void computeMapIndex() {
            int lo = 0, hi = 1, ll, lr, ul, ur;
            // A corner's bit is 1 when it lies on the same side of the level as the cell average,
            // and a corner equal to the level counts as above. Bits: LR 1, LL 2, UL 4, UR 8.
            // Example: LL 0, LR 2, UL 2, UR 0 at level 1 gives average 1, so lo=0, hi=1 and the
            // index is 1+4=5, a saddle.
            if (myZavg < myLevel) {
                lo = 1;
                hi = 0;
            }
            ll = myLLz >= myLevel ? hi : lo;
            lr = myLRz >= myLevel ? hi : lo;
            ul = myULz >= myLevel ? hi : lo;
            ur = myURz >= myLevel ? hi : lo;
            myIndex = lr + (ll << 1) + (ul << 2) + (ur << 3);
        }

        // linear interpolation of points in out plottable domain
        double X(double u, double v, double x0, double x1, double x2, double x3) {
            // Bilinear blend of corners in the order LL, LR, UL, UR: x0 + (x1-x0)u + (x2-x0)v +
            // (x0-x1-x2+x3)uv. For example, u=0.5, v=0 gives the midpoint of LL and LR.
            return x0 + (x1 - x0) * u + (x2 - x0 + (x0 - x1 - x2 + x3) * u) * v;
        }

        double Y(double u, double v, double y0, double y1, double y2, double y3) {
            return y0 + (y1 - y0) * u + (y2 - y0 + (y0 - y1 - y2 + y3) * u) * v;
        }
        // getPoint - interpret where the contour is in 3D space, project
        // it to 2D.
        shpPoint3D getPoint(int ptNum) {
            // Scale mapping a level in [myZmin, myZmax] to z in [-1, 1]; with zMin 0, zMax 10 and
            // level 5, the point gets z 0.
            double u = 2.0 / (myZmax - myZmin);
            double newPosU = 0.0;
            double newPosV = 0.0;
            double r;
            switch (ptNum) {
                case 1:
                    // Points 1 to 4 interpolate linearly along one edge; LL 0, LR 2 and level 1
                    // give u=0.5 on the bottom edge.
                    newPosU = (myLevel - myLLz) / (myLRz - myLLz);
                    newPosV = 0.0;
                    break;
                case 2:
                    newPosU = 0.0;
                    newPosV = (myLevel - myLLz) / (myULz - myLLz);
                    break;
                case 3:
                    newPosU = (myLevel - myULz) / (myURz - myULz);
                    newPosV = 1.0;
                    break;
                case 4:
                    newPosU = 1.0;
                    newPosV = (myLevel - myLRz) / (myURz - myLRz);
                    break;
                // the 2-d target is between min & max and is at a saddle of the surface
                case 5:
                    // Points 5 to 8 lie on the diagonal from one corner toward the centre, taking
                    // myZavg as the centre height. r is the fraction along that half-diagonal,
                    // halved because the centre sits at u=v=0.5.
                    r = (myLevel - myLLz) / (myZavg - myLLz);
                    newPosU = r / 2.0;
                    newPosV = r / 2.0;
                    break;
                case 6:
                    r = (myLevel - myULz) / (myZavg - myULz);
                    newPosU = r / 2.0;
                    newPosV = 1.0 - r / 2.0;
                    break;
                case 7:
                    r = (myLevel - myURz) / (myZavg - myURz);
                    newPosU = 1.0 - r / 2.0;
                    newPosV = 1.0 - r / 2.0;
                    break;
                case 8:
                    r = (myLevel - myLRz) / (myZavg - myLRz);
                    newPosU = 1.0 - r / 2.0;
                    newPosV = r / 2.0;
                    break;
                // the 2-D target is at the 9th or 10th point of the saddled cell,
                // and is repeated in both halves of the cell
                case 9:
                    // Points 9 to 12 are the corners themselves: 9 is LR, 10 LL, 11 UL and 12 UR.
                    newPosU = 1.0;
                    newPosV = 0.0;
                    break;
                case 10:
                    newPosU = 0.0;
                    newPosV = 0.0;
                    break;
                case 11:
                    newPosU = 0.0;
                    newPosV = 1.0;
                    break;
                case 12:
                    newPosU = 1.0;
                    newPosV = 1.0;
                    break;
            }
            // Corners in the mesh's normalized space; the (u, v) found above is mapped into them
            // bilinearly, and z comes from the level rather than the surface.
            shpPoint3D pt_ll = new shpPoint3D(myContPlot.Surf().NormalizedVertex(myCol - 1, myRow - 1));
            shpPoint3D pt_lr = new shpPoint3D(myContPlot.Surf().NormalizedVertex(myCol, myRow - 1));
            shpPoint3D pt_ul = new shpPoint3D(myContPlot.Surf().NormalizedVertex(myCol - 1, myRow));
            shpPoint3D pt_ur = new shpPoint3D(myContPlot.Surf().NormalizedVertex(myCol, myRow));
            return new shpPoint3D(X(newPosU, newPosV, pt_ll.X(), pt_lr.X(), pt_ul.X(), pt_ur.X()),
                                  Y(newPosU, newPosV, pt_ll.Y(), pt_lr.Y(), pt_ul.Y(), pt_ur.Y()),
                                  -1.0 + (myLevel - myZmin) * u);
        }
    }
}
