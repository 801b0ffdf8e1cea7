/*
 * Holds an editable curve as a list of knots in the unit square, sorted by X. The first and last
 * knots are edge points driven by the black and white adjusters. Power lies between the edge X
 * values and is kept at least MinGap inside them. Bend is derived from Power's relative position,
 * and a change of Bend re-warps the X of every inner knot. Moving an edge either drags Power along
 * or rescales it, and it linearly remaps the inner knots into the new edge box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common.Filters.Helpers;

namespace FenteNo.Filters.Models.Effects
{
    public class CurveDataModel
    {
        /// <summary>
        /// Both start at Middle, the value SetDefault writes back.
        /// </summary>
        private double _power = Middle;
        private double _bend = Middle;

        /// <summary>
        /// MinXChanged and MaxXChanged carry the new edge X after an edge is moved or reset.
        /// PowerChanged fires on every Power write, even when the value is unchanged.
        /// </summary>
        public event Action<double> MinXChanged;
        public event Action<double> MaxXChanged;
        public event Action<double> PowerChanged;

        public const int SplineSegmentsCount = 1000;
        public double Power
        {
            get => _power;
            private set => _power = value;
        }

        public const int MaxKnotsCount = 10;
        /// <summary>
        /// This is the smallest X distance kept between Power and each edge. When an inner knot is
        /// moved closer than this to a neighbour, the reorder check in MoveKnotToPoint runs.
        /// </summary>
        public const double MinGap = 0.05;

        public const double KnotHitRadius = 9;

        public const double Minimum = 0;
        public const double Maximum = 1;
        public const double Middle = 0.5;
        public double Bend
        {
            get => _bend;
            private set => SetBend(value);
        }

        private List<Point> _knots;

        /// <summary>
        /// The setter stores the list as given. The rest of the class assumes at least two knots,
        /// sorted by X, with the edges at both ends.
        /// </summary>
        public List<Point> Knots
        {
            get => _knots;
            set => _knots = value;
        }

        /// <summary>
        /// Leaves Knots null, so SetDefault or the Knots setter must run before any method that
        /// reads knots.
        /// </summary>
        public CurveDataModel()
        {
        }

        /// <summary>
        /// Returns -1 for a point outside the unit square or outside the current edge X span.
        /// Otherwise the point is added and sorted in: with knots (0,0) and (1,1), adding (0.3,0.6)
        /// places it between them and returns 1.
        /// </summary>
        public int AddKnot(Point knot)
        {
            if (knot.X < Minimum ||
                knot.Y < Minimum ||
                knot.X > Maximum ||
                knot.Y > Maximum)
            {
                return -1;
            }

            Point firstKnot = _knots[0];
            Point lastKnot = _knots.Last();

            if (knot.X < firstKnot.X ||
                knot.X > lastKnot.X)
            {
                return -1;
            }

            _knots.Add(knot);
            _knots.Sort(ComparePointsByX);
            return _knots.IndexOf(knot);
        }

        /// <summary>
        /// An edge knot goes back to (0,0) or (1,1) and Power is recentred between the edges; if
        /// the knot is already there, false is returned and nothing changes. An inner knot is
        /// simply removed.
        /// </summary>
        public bool ResetKnotAt(int index)
        {
            if (index == 0 || index == _knots.Count - 1)
            {
                Point resetKnot = index == 0 ? new Point(0, 0) : new Point(1,1);
                if (_knots[index] == resetKnot)
                {
                    return false;
                }

                _knots[index] = resetKnot;
                RaiseMinMaxChanged(index);
                ResetPowerAdjuster();
            }
            else
            {
                _knots.RemoveAt(index);
            }

            return true;
        }

        /// <summary>
        /// SetMinX and SetMaxX clamp to the unit range and move the edge through MoveKnotToPoint.
        /// They return the X actually stored, which the black and white limits may have changed.
        /// </summary>
        private double SetMinX(double minX)
        {
            minX = Math.Max(Minimum, Math.Min(minX, Maximum));
            MoveKnotToPoint(0, new Point(minX, _knots[0].Y));
            return _knots[0].X;
        }

        private double SetMaxX(double maxX)
        {
            maxX = Math.Max(Minimum, Math.Min(maxX, Maximum));
            MoveKnotToPoint(_knots.Count - 1, new Point(maxX, _knots[_knots.Count - 1].Y));
            return _knots[_knots.Count - 1].X;
        }

        /// <summary>
        /// Returns the knot's new index. For an inner knot, a move within MinGap of a neighbour
        /// reorders it: it is taken out and reinserted in X order. If the first conflict on the
        /// left, or the last on the right, is an edge knot the move is dropped and the index
        /// returned unchanged. -1 passes through.
        /// </summary>
        public int MoveKnotToPoint(int knotIndex, Point point)
        {
            if (knotIndex == -1)
            {
                return -1;
            }

            point.X = Math.Max(Minimum, Math.Min(point.X, Maximum));
            point.Y = Math.Max(Minimum, Math.Min(point.Y, Maximum));

            if (knotIndex == 0 || knotIndex == _knots.Count - 1)
            {
                MoveEdgeKnotAtIndex(knotIndex, point);
                RaiseMinMaxChanged(knotIndex);
            }
            else
            {
                // Scans for neighbours closer than MinGap; on the left the first conflict stops
                // the scan, while on the right the last conflict wins. Example with X values 0,
                // 0.3, 0.6 and 1: moving knot 1 to 0.65 finds knot 2, removes knot 1, reinserts
                // the point after 0.6 and returns index 2.
                int previousKnotThatNeedsToReplace = -1;

                for (int i = 0; i < _knots.Count; i++)
                {
                    if (i == knotIndex ||
                        knotIndex < i && point.X <= _knots[i].X - MinGap ||
                        knotIndex > i && point.X >= _knots[i].X + MinGap)
                    {
                        continue;
                    }

                    previousKnotThatNeedsToReplace = i;
                    if (i < knotIndex)
                    {
                        break;
                    }
                }

                if (previousKnotThatNeedsToReplace == 0 || previousKnotThatNeedsToReplace == _knots.Count - 1)
                {
                    return knotIndex;
                }

                if (previousKnotThatNeedsToReplace != -1)
                {
                    _knots.RemoveAt(knotIndex);
                    // Reinserted by X between the edge knots, so the list stays sorted.
                    knotIndex = Math.Clamp(_knots.FindLastIndex(k => k.X <= point.X) + 1, 1, _knots.Count - 1);
                    _knots.Insert(knotIndex, point);
                }
                else
                {
                    _knots[knotIndex] = point;
                }
            }

            return knotIndex;
        }

        /// <summary>
        /// Resets to the diagonal from (0,0) to (1,1) and sets Power to 0.5. That gives Bend 0.5
        /// and raises PowerChanged.
        /// </summary>
        public void SetDefault()
        {
            Knots = new List<Point>()
            {
                new Point(Minimum,Minimum),
                new Point(Maximum,Maximum),
            };

            UpdatePowerAdjuster(Middle);
        }

        /// <summary>
        /// Returns true when the curve differs from the default.
        /// </summary>
        public bool DiffersFromDefault()
        {
            return Power != Middle ||
                Knots.Count != 2 ||
                Knots[0].X != Minimum || Knots[0].Y != Minimum ||
                Knots[1].X != Maximum || Knots[1].Y != Maximum;
        }

        /// <summary>
        /// Bend is Power's relative position between the edge X values. Near an edge, that edge is
        /// shifted to keep a MinGap margin, for this calculation only: with edges 0.2 and 1 and a
        /// value of 0.22, the black edge is taken as 0.17, giving (0.22-0.17)/(1-0.17), about
        /// 0.060.
        /// </summary>
        private void UpdateBendAdjuster(double newValue)
        {
            double prevKnotX = Knots[0].X;
            double nextKnotX = Knots[Knots.Count - 1].X;
            double deltaValue = newValue;

            if (deltaValue < prevKnotX + MinGap)
            {
                prevKnotX = deltaValue - MinGap;
                if (prevKnotX < Minimum)
                {
                    prevKnotX = Minimum;
                }
            }
            else if (deltaValue > nextKnotX - MinGap)
            {
                nextKnotX = deltaValue + MinGap;
                if (nextKnotX > Maximum)
                {
                    nextKnotX = Maximum;
                }
            }

            Bend = (deltaValue - prevKnotX) / (nextKnotX - prevKnotX);
        }

        private void UpdatePowerAdjuster(double newValue)
        {
            // Power is stored before Bend is derived from it, so PowerChanged is raised only after
            // Bend and any inner-knot re-warp are done.
            Power = newValue;
            UpdateBendAdjuster(Power);
            PowerChanged?.Invoke(newValue);
        }

        public void SetPowerAdjuster(double newValue)
        {
            // Keeps the requested Power at least MinGap from both edges. If an edge that is not at
            // 0 or 1 is too close, the edge itself is pushed away; that remaps the inner knots and
            // raises MinXChanged or MaxXChanged before the final Power is applied.
            double calculatedValue = CalculatePowerValue(newValue);
            UpdatePowerAdjuster(calculatedValue);
        }

        private void ResetPowerAdjuster()
        {
            if (Knots.Count >= 2)
            {
                double prevKnotX = Knots[0].X;
                double nextKnotX = Knots[Knots.Count - 1].X;
                // Edges at 0.2 and 0.8 give Power 0.5.
                double middlePoint = (prevKnotX + nextKnotX) / 2.0;
                SetPowerAdjuster(middlePoint);
            }
        }

        public void SetBlackAdjuster(double newValue)
        {
            // With updatePowerValue false, the calculation only limits the X. SetMinX then moves
            // the knot through MoveKnotToPoint, which recalculates with Power updates enabled.
            double calculatedValue = CalculateBlackValue(newValue, false);
            SetMinX(calculatedValue);
        }

        public void SetWhiteAdjuster(double newValue)
        {
            double calculatedValue = CalculateWhiteValue(newValue, false);
            SetMaxX(calculatedValue);
        }

        private double CalculatePowerValue(double newValue)
        {
            double prevKnotX = Knots[0].X;
            double nextKnotX = Knots[Knots.Count - 1].X;

            // Example: black edge at 0.3 and Power 0.6, request 0.32. The black edge is moved to
            // 0.27, and Power becomes the returned X plus MinGap, which is 0.32.
            if (prevKnotX + MinGap > newValue)
            {
                if (prevKnotX == Minimum)
                {
                    return prevKnotX + MinGap;
                }

                prevKnotX = SetMinX(newValue - MinGap);
                return prevKnotX + MinGap;
            }

            if (nextKnotX - MinGap < newValue)
            {
                if (nextKnotX == Maximum)
                {
                    return nextKnotX - MinGap;
                }

                nextKnotX = SetMaxX(newValue + MinGap);
                return nextKnotX - MinGap;
            }

            return newValue;
        }

        private double CalculateBlackValue(double newValue, bool updatePowerValue = true)
        {
            double prevKnotX = Knots[0].X;
            double nextKnotX = Knots[Knots.Count - 1].X;

            // If the new black is within MinGap of Power, Power shifts by the same delta as long
            // as it stays MinGap below white; otherwise black is held at Power minus MinGap. From
            // edges 0 and 1 with Power 0.5, a black of 0.48 would push Power to 0.98, so 0.45 is
            // returned instead.
            if (newValue >= Power - MinGap)
            {
                double delta = newValue - prevKnotX;

                if (Power + delta < nextKnotX - MinGap)
                {
                    if (updatePowerValue)
                    {
                        UpdatePowerAdjuster(Power + delta);
                    }

                    return newValue;
                }
                
                return Power - MinGap;
            }

            // If the new black is further from Power, Power is rescaled so the ratio (white -
            // Power) / (Power - black) holds. Edges 0 and 1, Power 0.4 and a new black of 0.2 give
            // 0.52. The new Power is applied only if it stays MinGap inside both the new black and
            // white.
            double calculatedPowerValue = CalculatePowerWhenBlackChanged(newValue);

            if (nextKnotX - MinGap > calculatedPowerValue &&
                newValue + MinGap < calculatedPowerValue &&
                updatePowerValue)
            {
                UpdatePowerAdjuster(calculatedPowerValue);
            }

            return newValue;
        }

        private double CalculateWhiteValue(double newValue, bool updatePowerValue = true)
        {
            double prevKnotX = Knots[0].X;
            double nextKnotX = Knots[Knots.Count - 1].X;

            // Mirrors CalculateBlackValue for the white edge, and the same ratio is kept. Edges 0
            // and 1, Power 0.4 and a new white of 0.6 give Power 0.24.
            if (newValue <= Power + MinGap)
            {
                double delta = newValue - nextKnotX;

                if (Power + delta > prevKnotX + MinGap)
                {
                    if (updatePowerValue)
                    {
                        UpdatePowerAdjuster(Power + delta);
                    }

                    return newValue;
                }

                return Power + MinGap;
            }

            double calculatedPowerValue = CalculatePowerWhenWhiteChanged(newValue);

            if (newValue - MinGap > calculatedPowerValue &&
                prevKnotX + MinGap < calculatedPowerValue &&
                updatePowerValue)
            {
                UpdatePowerAdjuster(calculatedPowerValue);
            }

            return newValue;
        }

        private double CalculatePowerWhenBlackChanged(double newBlackValue)
        {
            double prevPointX = Knots[0].X;
            double nextPointX = Knots[Knots.Count - 1].X;
            double scaleStart = (nextPointX - Power) / (Power - prevPointX);
            return (nextPointX + scaleStart * newBlackValue) / (1 + scaleStart);
        }

        private double CalculatePowerWhenWhiteChanged(double newWhiteValue)
        {
            double prevPointX = Knots[0].X;
            double scaleEnd = (Knots[Knots.Count - 1].X - Power) / (Power - prevPointX);
            return (newWhiteValue + scaleEnd * prevPointX) / (1 + scaleEnd);
        }

        private void MoveEdgeKnotAtIndex(int index, Point relativePoint)
        {
            double xValue = 0;

            if (index == 0)
            {
                xValue = CalculateBlackValue(relativePoint.X);
            }
            
            if (index == _knots.Count - 1)
            {
                xValue = CalculateWhiteValue(relativePoint.X);
            }

            Point newRelativePoint = new Point(xValue, relativePoint.Y);
            RemapKnotsRange(index, newRelativePoint);
        }

        /// <summary>
        /// Moves the edge and linearly maps each inner knot from the old edge box to the new one,
        /// on both axes. Example: edges (0,0) and (1,1) with an inner knot at (0.5,0.5); moving
        /// black to (0.2,0.1) puts the inner knot at (0.6,0.55).
        /// </summary>
        private void RemapKnotsRange(int index, Point relativePoint)
        {
            // The old edges are captured before any knot is written, so the loop maps from the
            // original box.
            Point oldPrevKnot = _knots[0];
            Point oldNextKnot = _knots[_knots.Count - 1];
            Point newPrevKnot = oldPrevKnot;
            Point newNextKnot = oldNextKnot;

            if (index == 0)
            {
                newPrevKnot = relativePoint;
            }
            else
            {
                newNextKnot = relativePoint;
            }

            for (int i = 1; i < _knots.Count - 1; i++)
            {
                Point current = _knots[i];
                current.X = Remap(current.X, oldPrevKnot.X, oldNextKnot.X, newPrevKnot.X, newNextKnot.X);
                current.Y = Remap(current.Y, oldPrevKnot.Y, oldNextKnot.Y, newPrevKnot.Y, newNextKnot.Y);
                _knots[i] = current;
            }

            _knots[index] = relativePoint;
        }

        /// <summary>
        /// Each inner knot's relative X is raised to 1 / PowerFunction(old bend) and then to
        /// PowerFunction(new bend); edge knots stay put. _bend must still hold the old value when
        /// targetPower is computed, and an unchanged bend returns at once.
        /// </summary>
        private void SetBend(double newBend)
        {
            if (newBend == _bend)
            {
                return;
            }

            double prevPointX = _knots[0].X;
            double nextPointX = _knots[_knots.Count - 1].X;
            double startPower = SplineHelper.PowerFunction(newBend);
            double targetPower = 1.0 / SplineHelper.PowerFunction(_bend);

            for (int i = 1; i < _knots.Count - 1; i++)
            {
                Point point = _knots[i];
                double relativeX = (point.X - prevPointX) / (nextPointX - prevPointX);
                relativeX = Math.Pow(relativeX, targetPower);
                relativeX = Math.Pow(relativeX, startPower);
                point.X = relativeX * (nextPointX - prevPointX) + prevPointX;
                _knots[i] = point;
            }

            _bend = newBend;
        }

        /// <summary>
        /// Any index other than 0 raises MaxXChanged; callers pass only edge indices.
        /// </summary>
        private void RaiseMinMaxChanged(int knotIndex)
        {
            if (knotIndex == 0)
            {
                MinXChanged?.Invoke(Knots[knotIndex].X);
            }
            else
            {
                MaxXChanged?.Invoke(Knots[knotIndex].X);
            }
        }

        private static double Remap(double value, double oldMin, double oldMax, double newMin, double newMax)
        {
            double oldRange = (oldMax - oldMin);
            double newRange = (newMax - newMin);
            // When both edges have the same coordinate, the value is returned unchanged instead of
            // dividing by zero.
            if (oldRange == 0)
            {
                return value;
            }

            value = (value - oldMin) / oldRange;
            value = value * newRange + newMin;

            return value;
        }

        /// <summary>
        /// Orders by X only; Y does not break ties.
        /// </summary>
        private static int ComparePointsByX(Point p1,Point p2)
        {
            return p1.X.CompareTo(p2.X);
        }
    }
}
