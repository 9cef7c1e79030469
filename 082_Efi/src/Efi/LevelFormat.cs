/*
 * Adjusts a requested axis range and level count so that levels fall on round steps, widening the
 * range outward as needed. CalculateBetterTickmarks works in intervals (levels minus one) and
 * picks a strategy by whether zero lies strictly inside the range. Both strategies snap values to
 * multiples of half a power of ten, using the helpers at the end.
 */
using System;

namespace Efi {
    internal class LevelFormat {
        public LevelFormat() {
        }
        internal void CalculateBetterTickmarks(ref double start, ref double end, ref int num_levels) {
            int n = num_levels - 1;

            if (start < 0 && end > 0) {
                CalculateBetterTickmarksWithZeroInRange(ref start, ref end, ref n);
            } else {
                CalculateBetterTickmarksWhenZeroIsNotInRange(ref start, ref end, ref n);
            }

            num_levels = n + 1;
        }

        static void CalculateBetterTickmarksWhenZeroIsNotInRange(ref double start, ref double end, ref int n) {
            // Example: 3..97 with 4 intervals gives step 23.5 and order 10, and the step rounds to
            // 25. The range snaps to 0..100, so n = 4 and end is 100.
            double step = (end - start) / n;
            double order = OrderFunction(step);
            step = RoundWithOrder(step, 0.5 * order);
            if (step == 0) {
                step = 0.5 * order;
            }

            start = FloorWithOrder(start, 0.5 * order);
            end = CeilingWithOrder(end, 0.5 * order);
            n = (int)CeilingWithOrder((end - start) / step, 1);
            end = start + n * step;
        }
        
        static void CalculateBetterTickmarksWithZeroInRange(ref double start, ref double end, ref int n) {
            // Intervals are split between the two sides by the ratio of their lengths, with at
            // least one each. The larger per-side step is used so both sides fit. Zero stays a
            // tick because start and end are rebuilt as whole multiples of step. Example: -10..30
            // with n 4 gives 1 and 3 intervals and step 10.
            double r = -start / end;
            int nStart = (int)Math.Round(n * r / (1 + r));
            nStart = Math.Max(nStart, 1);
            nStart = Math.Min(nStart, n - 1);
            int nEnd = n - nStart;

            double orderStart = OrderFunction(-start / nStart);
            double orderEnd = OrderFunction(end / nEnd);
            double minOrder = Math.Min(orderStart, orderEnd);

            double stepStart = RoundWithOrder(-start / nStart, 0.5 * orderStart);
            double stepEnd = RoundWithOrder(end / nEnd, 0.5 * orderEnd);
            double step = Math.Max(stepStart, stepEnd);
            if (step == 0) {
                step = 0.5 * minOrder;
            }

            start = FloorWithOrder(start, 0.5 * minOrder);
            end = CeilingWithOrder(end, 0.5 * minOrder);
            nStart = (int)CeilingWithOrder(-start / step, 1);
            nEnd = (int)CeilingWithOrder(end / step, 1);
            n = nStart + nEnd;

            start = -nStart * step;
            end = nEnd * step;
        }

        /// <summary>
        /// Largest power of ten not above step: 23.5 gives 10, and 0.04 gives 0.01.
        /// </summary>
        static double OrderFunction(double step) => Math.Pow(10, Math.Floor(Math.Log10(step)));
        static double RoundWithOrder(double exp, double order) => Math.Round(exp / order) * order;
        static double CeilingWithOrder(double exp, double order) => Math.Ceiling(exp / order) * order;
        static double FloorWithOrder(double exp, double order) => Math.Floor(exp / order) * order;
    }
}
