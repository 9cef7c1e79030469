/*
 * Turns data matrices into summaries and into x/y point lists for line plots, where a NaN pair
 * breaks the line. BoxPlot summarises each column as quartiles, whisker ends and outliers, and
 * csResult pads those lists with NaN into one matrix. GraphBoxPlot turns that matrix into
 * fixed-size blocks of drawing points, one block per column plus one for the frame. ParetoPlot
 * appends a cumulative-percentage column, and GraphEffects draws one segment per row.
 */
using System;
using Lorrevex;
using Mpl.Run;

namespace DOE
{
    public class Plots
    {
        // public methods
        public MatVal BoxPlot(MatVal data)
        {
            // Each column yields one vector: Q1, median, Q3, the smallest and largest non-outlier,
            // then the outliers in ascending order.
            Array mvarr=Array.CreateInstance(typeof(double[]),data.Cols);
            for (int c=0; c<data.Cols; c++) {
                MatVal nm = data.Column(c);
                // NaN and string entries are dropped before the percentiles are taken.
                nm = stripVector(nm);
                double q1= (Efi.Data.percentile(nm,new NumVal(0.250)) as NumVal).asReal();
                double q2= (Efi.Data.percentile(nm,new NumVal(0.50)) as NumVal).asReal();
                double q3= (Efi.Data.percentile(nm,new NumVal(0.750)) as NumVal).asReal();
                // The fences sit 1.5 IQR outside the quartiles; Q1 2 and Q3 4 give an IQR of 2 and
                // fences at -1 and 7, and values beyond them count as outliers.
                double iqr = q3 - q1; double lf = q1 - 1.5*iqr; double uf = q3 + 1.5*iqr;
                int[] outl = new int[nm.Rows];
                double[] outv = new double[nm.Rows];
                int cntr=0;
                for (int r=0; r<nm.Rows; r++) {
                     outl[r]=r;
                     int idx = nm.m_offset+r;
                     // outl marks outliers with -1 so the next loop can take the minimum and
                     // maximum of the remaining values as the whisker ends.
                     if (nm.m_rarr[idx]>uf || nm.m_rarr[idx]<lf) {outl[r] = -1; outv[cntr++] = nm.m_rarr[nm.m_offset+r];}
                }
                Array.Sort(outv,0,cntr);
                int cntf=-1; double ribf=0.0, rifc=0.0;
                for (int r=0; r<nm.Rows; r++) {
                     if (outl[r] != -1) {
                         // The first kept value seeds both the minimum and the maximum.
                         if (cntf==-1) {cntf=nm.m_offset+r; ribf=nm.m_rarr[cntf]; rifc=nm.m_rarr[cntf];}
                         else {
                            cntf = nm.m_offset+r; ribf=Math.Min(nm.m_rarr[cntf],ribf); rifc=Math.Max(nm.m_rarr[cntf],rifc);
                        }
                     }
                }
                double[] dv = new double[5+cntr];
                dv[0]=q1; dv[1]=q2; dv[2]=q3; dv[3]=ribf; dv[4]=rifc;
                for (int r=0; r<cntr; r++) dv[r+5]=outv[r];
                mvarr.SetValue(dv,c);
            }
            return csResult(mvarr);
        }

        /// <summary>
        /// Builds a matrix with one column per vector and as many rows as the longest vector;
        /// shorter columns are padded with NaN.
        /// </summary>
        private MatVal csResult(Array rvecs)
        {
            int cnt =  0;
            for (int i=0; i < rvecs.Length; i++) cnt = Math.Max(cnt,((double[]) rvecs.GetValue(i)).Length);
            MatVal rd = new MatVal(cnt,rvecs.Length);
            for (int i=0; i<rvecs.Length; i++) {
                double[] tarr = (double[]) rvecs.GetValue(i);
                for (int r=0; r<tarr.Length; r++) rd[r,i] = tarr[r];
                for (int r=tarr.Length; r<cnt; r++) rd[r,i] = Double.NaN;
            }
            return rd;
        }
        



        /// <summary>
        /// Returns a compacted copy holding only the non-NaN numbers. Strings are skipped; any
        /// other entry type, or an empty result, raises.
        /// </summary>
        private MatVal stripVector(MatVal v)
        {
            MatVal rd = new MatVal(v.Rows,1,false,v.Rows);
            int cnt=0;
            for (int l=0; l<v.Rows; l++) {
                object ot = v[l];
                if (ot is NumVal) {
                    if (!Double.IsNaN((ot as NumVal).Data.rp)) rd[cnt++] = v.get_real(l);
                }
                else if (!(ot is string)) AppException.Raise("invalid argument",1);
            }
            if (cnt == 0) AppException.Raise("invalid argument",1);
            // The buffer was sized for every row, so the row count is cut down to the values
            // actually kept.
            rd.Data.m_rows = cnt;
            return rd;
        }

        /// <summary>
        /// Sorts with csort and reverses the result, then adds a third column with the running
        /// percentage of column 1's total; values 50, 30 and 20 give 50, 80 and 100.
        /// </summary>
        public MatVal ParetoPlot(MatVal data)
        {
            MatVal rM = (Efi.Matrix.reverse(Efi.Matrix.csort(0,data,new NumVal(1)) as MatVal) as MatVal);
            rM = rM.ReAllocate(rM.Rows,rM.Cols+1);
            MatVal chk = rM.Column(1);

            double cs=0.0;
            for (int r=0; r<rM.Rows; r++) {
                // Each column-1 entry must pass is_preal or the call raises; the total cs is
                // summed in the same pass.
                if (!Efi.Utl.is_preal(rM[r,1])) AppException.Raise("values in 2nd column must be positive",1);
                double value = rM.get_real(r,1); cs+=value;
            }
            double cp = 0.0;
            for (int r=0; r<rM.Rows; r++) {
                cp += 100.0*(rM.get_real(r,1))/cs;
                rM[r,2] = cp;
            }
            return rM;
        }

        public MatVal GraphEffects(MatVal Data)
        {
            // Each row of t1 becomes three points: (1+6k, first value), (3+6k, second value) and a
            // NaN break, so the rows are drawn as separate segments 6 units apart.
            MatVal t1 = Data.SubMatrix(1,(uint) Data.Rows,1,2);
            int nres = t1.Rows*3;
            double[] nx = new double[nres];
            double[] ny = new double[nres];
            int xidx = 0;
            nres = 0;
            for (int c=0; c<t1.Rows; c++) {
                nx[nres]=1+xidx;ny[nres++]=t1.get_real(c,0);
                nx[nres]=3+xidx;ny[nres++]=t1.get_real(c,1);
                nx[nres]=double.NaN;ny[nres++]= double.NaN;
                xidx+=6;
            }
            MatVal ml = new MatVal(2); 
            // The x and y lists are shaped into 3-row matrices with one column per segment.
            ml[0] = new MatVal(nx,null,3,t1.Rows);
            ml[1] = new MatVal(ny,null,3,t1.Rows);
            return ml;
        }

        public MatVal GraphBoxPlot(MatVal Data)
        {
            MatVal rd = BoxPlot(Data);
            // Each column's slot holds 6 points for the lower whisker, 9 for the box, 3 for the
            // median and 6 for the upper whisker, plus 6 per outlier row. rd.Rows-5 is the longest
            // outlier list, so every column fits.
            int nres = 24 + (rd.Rows-5)*6; //total reserved space per data column in plot
            // One extra slot holds the four frame corners.
            int total = (rd.Cols+1)*nres;  //total reserved matrix space
            double[] nx = new double[total];
            double[] ny = new double[total];
            double ymax = Efi.Utl.as_real(Efi.Matrix.max(new object[]{Data}));
            double ymin = Efi.Utl.as_real(Efi.Matrix.min(new object[]{Data}));
            double dymax = ymax-ymin;     
            double ninList = rd.Cols*2;
            int dataIdx = 0, n =0;
            //Plot boxes
            for (int rc=0; rc < rd.Cols; rc++) {
                dataIdx = rc*2;
                n = rc*nres;
                // Column rc is shifted right by 2*rc, so the boxes span x 1..2, 3..4 and so on.
                // The scale divides the data range by twice the column count to size the outlier
                // markers.
                GraphBoxPlot(rd.Column(rc),ref nx,ref ny,ref n, dataIdx,dymax/ninList);
                // Unused slot entries are set to NaN so the next column starts at its fixed
                // offset.
                while (n < ((rc+1)*nres)) // move idx to next space
                {
                    nx[n] = double.NaN; ny[n++] = double.NaN;
                }
            }
            dataIdx += 2;
            // The frame bounds widen the data range by a tenth on each side and round outward, so
            // a range of 0 to 10 gives -1 and 11; x runs from 0 to 2*columns+1.
            double ylv = Math.Ceiling(ymax+dymax/10.0); double yll = Math.Floor(ymin-dymax/10.0);
            // Each corner is written as a lone point followed by a NaN break, 8 entries in all,
            // which is why the padding below starts at 8.
            nx[n] = 0; ny[n++] = yll; nx[n] = double.NaN; ny[n++]= double.NaN;
            nx[n] = dataIdx+1; ny[n++] = yll; nx[n] = double.NaN; ny[n++]= double.NaN;
            nx[n] = dataIdx+1; ny[n++] = ylv; nx[n] = double.NaN; ny[n++]= double.NaN;
            nx[n] = 0; ny[n++] = ylv; nx[n] = double.NaN; ny[n++]= double.NaN;
            for (int i=8; i<nres;i++) {nx[n] = double.NaN; ny[n++]= double.NaN; } //fill out nres space and move to next
            MatVal rl = new MatVal(2);
            rl[0] = new MatVal(nx,null,nres,rd.Cols+1);
            rl[1] = new MatVal(ny,null,nres,rd.Cols+1);
            return rl;
        }
 
        // private methods
        private void GraphBoxPlot(MatVal data, ref double[] xv,ref double[] yv, ref int n,int xshift, double scale)
        {
            double Q1 = data.get_real(0); double Q2 = data.get_real(1); double Q3 = data.get_real(2); 
            double IQR = Q3 - Q1; double rmin = data.get_real(3); double rmax=data.get_real(4);
            //graph lower whisker
            if (rmin >= Q1) {
                xv[n] = 1.25+xshift; yv[n++] = double.NaN;
                xv[n] = 1.75+xshift; yv[n++] = double.NaN;
                xv[n] = double.NaN; yv[n++] = double.NaN;
                xv[n] = 1.5+xshift; yv[n++] = double.NaN;
                xv[n] = 1.5+xshift; yv[n++] = double.NaN;
                xv[n] = double.NaN; yv[n++] = double.NaN;
            }
            else {
                xv[n] = 1.25+xshift; yv[n++] = rmin;
                xv[n] = 1.75+xshift; yv[n++] = rmin;
                xv[n] = double.NaN; yv[n++] = double.NaN;
                xv[n] = 1.5+xshift; yv[n++] = rmin;
                xv[n] = 1.5+xshift; yv[n++] = Q1;
                xv[n] = double.NaN; yv[n++] = double.NaN;
            }
            //graph box
            xv[n] = 1+xshift; yv[n++] = Q1;
            // The box outline is traced corner to corner with repeated corner points, closing back
            // at (1,Q1).
            xv[n] = 2+xshift; yv[n++] = Q1;
            xv[n] = 2+xshift; yv[n++] = Q1;
            xv[n] = 2+xshift; yv[n++] = Q3;
            xv[n] = 2+xshift; yv[n++] = Q3;
            xv[n] = 1+xshift; yv[n++] = Q3;
            xv[n] = 1+xshift; yv[n++] = Q3;
            xv[n] = 1+xshift; yv[n++] = Q1;
            xv[n] = double.NaN;yv[n++] = double.NaN;
            //graph median
            xv[n] = 1+xshift; yv[n++] = Q2;
            xv[n] = 2+xshift; yv[n++] = Q2;
            xv[n] = double.NaN; yv[n++] = double.NaN;

            //graph upper whisker
            if (rmax <= Q3) {
                // As for the lower whisker, a maximum not above Q3 writes NaN placeholders instead
                // of the stem and cap.
                xv[n] = 1.5+xshift; yv[n++] = double.NaN;
                xv[n] = 1.5+xshift; yv[n++] = double.NaN;
                xv[n] = double.NaN; yv[n++] = double.NaN;
                xv[n] = 1.25+xshift; yv[n++] = double.NaN;
                xv[n] = 1.75+xshift; yv[n++] = double.NaN;
                xv[n] = double.NaN; yv[n++] = double.NaN;
            }
            else {
                xv[n] = 1.5+xshift; yv[n++] = Q3;
                xv[n] = 1.5+xshift; yv[n++] = rmax;
                xv[n] = double.NaN; yv[n++] = double.NaN;
                xv[n] = 1.25+xshift; yv[n++] = rmax;
                xv[n] = 1.75+xshift; yv[n++] = rmax;
                xv[n] = double.NaN; yv[n++] = double.NaN;
            }
            // NaN padding from csResult is read as outliers too and gives NaN y values. Each
            // outlier is drawn as a cross with half-width 0.05 in x and 0.0625*scale in y.
            int outliers=data.Rows-5;
            double noff = 0.05;
            double loff = noff*1.25*scale;
            for (int r=0; r<outliers; r++) {
                double oval = data.get_real(r+5);
                xv[n] = 1.5+noff+xshift; yv[n++] = oval;
                xv[n] = 1.5-noff+xshift; yv[n++] = oval;
                xv[n] = double.NaN; yv[n++] = double.NaN;
                xv[n] = 1.5+xshift; yv[n++] = oval-loff;
                xv[n] = 1.5+xshift; yv[n++] = oval+loff;
                xv[n] = double.NaN; yv[n++] = double.NaN;
            }
        }
    } //Plots
}
