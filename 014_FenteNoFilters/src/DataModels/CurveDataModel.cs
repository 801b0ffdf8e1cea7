using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common.Filters.Helpers;

namespace FenteNo.Filters.DataModels
{
    /// <summary>
    /// Tone curve in the unit square: the first and last knots are the black and white edges, inner
    /// knots stay sorted by X, and Power/Bend describe the balance point.
    /// </summary>
    public class CurveDataModel
    {
        /// <summary>
        /// Not read inside this class.
        /// </summary>
        public const int SplineSegmentsCount = 1000;
        public const int MaxKnotsCount = 10;
        /// <summary>
        /// Smallest X distance kept between a moved inner knot and its neighbours, and between the
        /// edges and Power.
        /// </summary>
        public const double MinGap = 0.05;
        public const double KnotHitRadius = 9.0;
        public const double Minimum = 0.0;
        public const double Maximum = 1.0;
        public const double Middle = 0.5;

        /// <summary>
        /// Both start at Middle so a fresh model matches the state SetDefault produces.
        /// </summary>
        private double _power = Middle;
        private double _bend = Middle;
        /// <summary>
        /// Null until SetDefault or the Knots setter runs; every knot method indexes it and needs
        /// at least two entries.
        /// </summary>
        private List<Point> _knots;

        public event Action<double> MinXChanged;
        public event Action<double> MaxXChanged;
        public event Action<double> PowerChanged;

        /// <summary>
        /// Белая точка
        /// </summary>
        public double Power
        {
            get => _power;
            private set => _power = value;
        }

        /// <summary>
        /// Точка баланса
        /// </summary>
        public double Bend
        {
            get => _bend;
            // Goes through SetBend, which rescales the inner knots, so assigning Bend is never a
            // plain store.
            private set => SetBend(value);
        }
        public List<Point> Knots { get => _knots; set => _knots = value; }

        public CurveDataModel()
        {
        }

        /// <summary>
        /// Добавить контрольную точку
        /// </summary>
        /// <param name="knot">Координаты</param>
        /// <returns>Индекс созданной точки в _knots при успешном создании</returns>
        public int AddKnot(Point knot)
        {
            // Knots outside the unit square are rejected with -1 and the list is left unchanged.
            if (knot.X < Minimum || knot.Y < Minimum ||
                knot.X > Maximum || knot.Y > Maximum)
            {
                return -1;
            }

            Point min = _knots[0];
            Point max = _knots.Last();
            // A new knot may not fall outside the current black-to-white span, so the edge knots
            // stay at index 0 and Count - 1.
            if (knot.X < min.X || knot.X > max.X)
            {
                return -1;
            }

            _knots.Add(knot);
            // The sort restores X order; IndexOf then finds the knot by value, so with an equal
            // existing point it returns the first match.
            _knots.Sort(ComparePointsByX);

            return _knots.IndexOf(knot);
        }

        public void ResetKnotAt(int index)
        {
            // Edge knots are never removed; with fewer than two knots there is nothing to reset.
            if (_knots.Count < 2)
            {
                return;
            }

            // Edge knots are put back to the corners instead of being removed, so the curve keeps
            // both ends.
            if (index == 0)
            {
                _knots[0] = new Point(Minimum, Minimum);
                return;
            }

            if (index == _knots.Count - 1)
            {
                _knots[_knots.Count - 1] = new Point(Maximum, Maximum);
                return;
            }

            // Removes an inner knot; the index is not range checked.
            _knots.RemoveAt(index);
        }

        /// <summary>
        /// Устанавливает минимальное значение для свойства Power being.
        /// Оставляет разницу между текущим значением и минимальным неизменной
        /// </summary>
        private double SetMinX(double minX)
        {
            // Clamped into [0, 1] before the move; MoveKnotToPoint then clamps again and keeps
            // Power apart.
            minX = Math.Max(Minimum, Math.Min(minX, Maximum));

            MoveKnotToPoint(0, new Point(minX, _knots[0].Y));

            // Returns the X actually applied, which can differ from the request after the gap
            // checks.
            return _knots[0].X;
        }

        /// <summary>
        /// Устанавливает максимальное значение для свойства Power being.
        /// Оставляет разницу между текущим значением и минимальным неизменной
        /// </summary>
        private double SetMaxX(double maxX)
        {
            maxX = Math.Max(Minimum, Math.Min(maxX, Maximum));

            MoveKnotToPoint(_knots.Count - 1, new Point(maxX, _knots[_knots.Count - 1].Y));

            return _knots[_knots.Count - 1].X;
        }

        /// <summary>
        /// Передвинуть точку сплайна в другую позицию
        /// </summary>
        /// <param name="knotIndex">Индекс точки в _knots</param>
        /// <param name="point">новые координаты точки</param>
        /// <returns>Индекс точки в _knots после перемещения. Если возникла ошибка, то -1</returns>
        public int MoveKnotToPoint(int knotIndex, Point point)
        {
            // -1 is the failure index returned by AddKnot, so a failed add can be passed straight
            // in.
            if (knotIndex == -1)
            {
                return -1;
            }

            // The lower bound is MinGap / 2 (0.025), not Minimum, so a moved knot never reaches
            // the exact zero edge.
            point.X = Math.Max(MinGap / 2, Math.Min(point.X, Maximum));
            point.Y = Math.Max(MinGap / 2, Math.Min(point.Y, Maximum));

            // Edge knots move by remapping the inner knots, and listeners get the new black or
            // white X.
            if (knotIndex == 0 || knotIndex == _knots.Count - 1)
            {
                MoveEdgeKnotAtIndex(knotIndex, point);
                RaiseMinMaxChanged(knotIndex);
            }
            else
            {
                int insertIndex = -1;

                // Finds the nearest-to-edge knot the new X comes within MinGap of; the knot is then
                // reinserted in X order so the list stays sorted.
                for (int i = 0; i < _knots.Count; i++)
                {
                    if (i == knotIndex)
                    {
                        continue;
                    }

                    if (knotIndex > i && point.X < _knots[i].X + MinGap)
                    {
                        insertIndex = i;
                        break;
                    }

                    if (knotIndex < i && point.X > _knots[i].X - MinGap)
                    {
                        insertIndex = i;
                    }
                }

                // A move that would reach an edge knot is dropped and the knot keeps its old
                // place.
                if (insertIndex == 0 || insertIndex == _knots.Count - 1)
                {
                    return knotIndex;
                }

                // No gap conflict: the knot changes in place at the same index.
                if (insertIndex == -1)
                {
                    _knots[knotIndex] = point;
                }
                else
                {
                    _knots.RemoveAt(knotIndex);
                    insertIndex = Math.Clamp(_knots.FindLastIndex(k => k.X <= point.X) + 1, 1, _knots.Count - 1);
                    _knots.Insert(insertIndex, point);
                    knotIndex = insertIndex;
                }
            }

            return knotIndex;
        }

        public void SetDefault()
        {
            // Replaces the whole list, so references to the old Knots list no longer see changes.
            Knots = new List<Point>
            {
                new Point(Minimum, Minimum),
                new Point(Maximum, Maximum)
            };

            // Also resets Bend and raises PowerChanged with 0.5.
            UpdatePowerAdjuster(Middle);
        }

        public bool DiffersFromDefault()
        {
            bool isPowerChanged = Power != Middle;
            bool areKnotsChanged = Knots.Count != 2 ||
                Knots[0].X != Minimum || Knots[0].Y != Minimum || Knots[1].X != Maximum || Knots[1].Y != Maximum;

            return isPowerChanged || areKnotsChanged;
        }

        /// <summary>
        /// Turns a Power X into Bend, its relative place between the edge knots, widening the span
        /// by MinGap near an edge. With edges 0 and 1, Power 0.25 gives Bend 0.25.
        /// </summary>
        private void UpdateBendAdjuster(double newValue)
        {
            double leftLine = Knots[0].X;
            double rightLine = Knots[Knots.Count - 1].X;

            if (newValue < leftLine + MinGap)
            {
                leftLine = newValue - MinGap;

                if (leftLine < Minimum)
                {
                    leftLine = Minimum;
                }
            }
            else if (newValue > rightLine - MinGap)
            {
                rightLine = newValue + MinGap;

                if (rightLine > Maximum)
                {
                    rightLine = Maximum;
                }
            }

            // The span is always at least MinGap wide here, so the division does not hit zero.
            Bend = (newValue - leftLine) / (rightLine - leftLine);
        }

        private void UpdatePowerAdjuster(double newValue)
        {
            Power = newValue;
            UpdateBendAdjuster(Power);

            PowerChanged?.Invoke(newValue);
        }

        public void SetPowerAdjuster(double newValue)
        {
            // The value is clamped against the edges first, which can push an edge knot to keep
            // MinGap.
            UpdatePowerAdjuster(CalculatePowerValue(newValue));
        }

        public void SetBlackAdjuster(double newValue)
        {
            // updatePowerValue is false so Power is not moved twice; the edge move runs
            // CalculateBlackValue again with updates on.
            SetMinX(CalculateBlackValue(newValue, updatePowerValue: false));
        }

        public void SetWhiteAdjuster(double newValue)
        {
            SetMaxX(CalculateWhiteValue(newValue, updatePowerValue: false));
        }

        /// <summary>
        /// Проверить, лежит ли новое значение белой точки в допустимом диапазоне [блек + gap; white - gap]
        /// Если значение лежит в допустимом диапазоне то возвращаем его без изменений.
        /// Иначе, если значение ниже допустимого выдаём min + gap как результат.
        /// Иначе, если значение больше допустимого, выдаём max - gap как результат.
        /// </summary>
        /// <param name="newValue">Новое значение свойства</param>
        /// <returns> Новое значение с учетом gap </returns>
        private double CalculatePowerValue(double newValue)
        {
            double black = Knots[0].X;
            double white = Knots[Knots.Count - 1].X;

            // Power too close to the first knot pushes that knot down by MinGap unless it is
            // already at Minimum, then Power is placed MinGap above it.
            if (black + MinGap > newValue)
            {
                if (black == Minimum)
                {
                    return black + MinGap;
                }

                black = SetMinX(newValue - MinGap);
                return black + MinGap;
            }
            
            if (white - MinGap < newValue)
            {
                if (white == Maximum)
                {
                    return white - MinGap;
                }

                white = SetMaxX(newValue + MinGap);
                return white - MinGap;
            }

            return newValue;
        }

        /// <summary>
        /// Вычисление нового значения Черной точки и проверка на gap с белой точкой.
        /// </summary>
        /// <param name="newValue">Новое значение свойства</param>
        /// <returns>Если gap проверка пройдена - изначальное значение. Иначе - белая точка - gap</returns>
        private double CalculateBlackValue(double newValue, bool updatePowerValue = true)
        {
            double blackValue = Knots[0].X;
            double whiteValue = Knots[Knots.Count - 1].X;

            // Near Power the whole Power point shifts with the edge; example: edge 0.2 to 0.3
            // moves Power 0.5 to 0.6, if that stays MinGap below the far edge.
            if (newValue >= Power - MinGap)
            {
                double powerDiff = newValue - blackValue;

                if (Power + powerDiff < whiteValue - MinGap)
                {
                    if (updatePowerValue)
                    {
                        UpdatePowerAdjuster(Power + powerDiff);
                    }

                    return newValue;
                }

                // The shift would cross the far edge, so the edge stops MinGap below Power.
                return Power - MinGap;
            }

            // Otherwise Power keeps its relative place inside the new span, and is only applied if
            // it stays MinGap clear of both ends.
            double newPower = CalculatePowerWhenBlackChanged(newValue);

            if (whiteValue - MinGap > newPower && newValue + MinGap < newPower && updatePowerValue)
            {
                UpdatePowerAdjuster(newPower);
            }

            return newValue;
        }

        /// <summary>
        /// Вычисление нового значения Белой точки и проверка на gap с черной точкой.
        /// </summary>
        /// <param name="newValue">Новое значение свойства</param>
        /// <returns>Если gap проверка пройдена - изначальное значение. Иначе - черная точка + gap</returns>
        private double CalculateWhiteValue(double newValue, bool updatePowerValue = true)
        {
            double blackValue = Knots[0].X;
            double whiteValue = Knots[Knots.Count - 1].X;

            if (newValue <= Power + MinGap)
            {
                double powerDiff = newValue - whiteValue;

                if (Power + powerDiff > blackValue + MinGap)
                {
                    if (updatePowerValue)
                    {
                        UpdatePowerAdjuster(Power + powerDiff);
                    }

                    return newValue;
                }

                return Power + MinGap;
            }

            double newPower = CalculatePowerWhenWhiteChanged(newValue);

            if (newValue - MinGap > newPower && blackValue + MinGap < newPower && updatePowerValue)
            {
                UpdatePowerAdjuster(newPower);
            }

            return newValue;
        }

        /// <summary>
        /// Вычислить новое значение Power в зависимости от нового значения изменённой черной точки
        /// </summary>
        /// <param name="newBlackValue">Новое значение черной точки</param>
        private double CalculatePowerWhenBlackChanged(double newBlackValue)
        {
            double blackValue = Knots[0].X;
            double whiteValue = Knots[Knots.Count - 1].X;

            // alpha is the ratio of the two distances from Power to the edges; it divides by zero
            // if Power equals the first knot X.
            double alpha = (whiteValue - Power) / (Power - blackValue);

            // With edges 0 and 1 and Power 0.5, alpha is 1; a new first edge of 0.2 gives Power
            // 0.6.
            double newPower = (whiteValue + alpha * newBlackValue) / (1 + alpha);

            return newPower;
        }

        /// <summary>
        /// Вычислить новое значение Power в зависимости от нового значения изменённой белой точки
        /// </summary>
        /// <param name="newWhiteValue">Новое значение белой точки</param>
        private double CalculatePowerWhenWhiteChanged(double newWhiteValue)
        {
            double blackValue = Knots[0].X;
            double whiteValue = Knots[Knots.Count - 1].X;

            double alpha = (whiteValue - Power) / (Power - blackValue);

            // With edges 0 and 1 and Power 0.5, a new last edge of 0.8 gives Power 0.4.
            double newPower = (newWhiteValue + alpha * blackValue) / (1 + alpha);

            return newPower;
        }

        /// <summary>
        /// Передвинуть контрольную точку сплайна при этом ремапив остальные точки
        /// </summary>
        /// <param name="index">Индекс точки в _knots</param>
        /// <param name="relativePoint">Координаты точки</param>
        private void MoveEdgeKnotAtIndex(int index, Point relativePoint)
        {
            // Only indexes 0 and Count - 1 reach this method, so one of the branches always sets
            // newX.
            double newX = 0;
            if (index == 0)
            {
                newX = CalculateBlackValue(relativePoint.X);
            }
            if (index == _knots.Count - 1)
            {
                newX = CalculateWhiteValue(relativePoint.X);
            }

            Point newPoint = new Point(newX, relativePoint.Y);

            // Edge Y is kept as given, so the remap scales the inner knots in Y as well as X.
            RemapKnotsRange(index, newPoint);
        }

        /// <summary>
        /// Ремапит точки в зависимости от новых координат концевой контрольной точки
        /// </summary>
        /// <param name="index">Индекс точки в _knots</param>
        /// <param name="relativePoint">Координаты точки</param>
        private void RemapKnotsRange(int index, Point relativePoint)
        {
            // Old edges are read before the edge is overwritten; the inner knots are mapped from
            // the old span to the new one.
            Point leftLine = _knots[0];
            Point rightLine = _knots[_knots.Count - 1];

            Point left = leftLine;
            Point right = rightLine;

            if (index == 0)
            {
                left = relativePoint;
            }
            else
            {
                right = relativePoint;
            }

            // Remap points
            for (int i = 1; i < _knots.Count - 1; ++i)
            {
                Point point = _knots[i];

                point.X = Remap(point.X, leftLine.X, rightLine.X, left.X, right.X);
                point.Y = Remap(point.Y, leftLine.Y, rightLine.Y, left.Y, right.Y);

                _knots[i] = point;
            }

            // The edge is written last, so the loop above still sees the old span.
            _knots[index] = relativePoint;
        }

        private void SetBend(double newBend)
        {
            // An unchanged value returns early, and the knot loop also avoids dividing by the old
            // power with no change.
            if (newBend == _bend)
            {
                return;
            }

            double minX = _knots[0].X;
            double maxX = _knots[_knots.Count - 1].X;

            double bend = SplineHelper.PowerFunction(newBend);
            // Raising to 1 / old then to new undoes the previous bend before applying the new one,
            // in span-normalised X.
            double prevBend = 1.0 / SplineHelper.PowerFunction(_bend);

            for (int i = 1; i < _knots.Count - 1; ++i)
            {
                Point knot = _knots[i];

                // Divides by zero when both edge knots share an X.
                double checkValue = (knot.X - minX) / (maxX - minX);
                checkValue = Math.Pow(checkValue, prevBend);
                checkValue = Math.Pow(checkValue, bend);
                knot.X = checkValue * (maxX - minX) + minX;

                _knots[i] = knot;
            }

            _bend = newBend;
        }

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
            double oldRange = oldMax - oldMin;
            double newRange = newMax - newMin;

            // A zero-width old span leaves the value as it is instead of dividing by zero.
            if (Math.Abs(oldRange) < double.Epsilon)// 0.0
            {
                return value;
            }

            value = (value - oldMin) / oldRange;
            value = (value * newRange + newMin);

            return value;
        }

        private static int ComparePointsByX(Point p1, Point p2)
        {
            return p1.X.CompareTo(p2.X);
        }
    }
}
