/*
 * Holds a tone curve as a list of knots sorted by X in the unit square, with the first and last as
 * the black and white edge knots, plus a Power midtone X and a Bend derived from it. Moving an
 * edge knot runs through CalculateBlackValue or CalculateWhiteValue, which may shift Power, and
 * then rescales the interior knots. Each Power change recomputes Bend, and the Bend setter
 * re-warps the interior knot X positions. Knots must be set, by SetDefault or the setter, before
 * other members are used, since most of them index the first and last knot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Filters.Helpers;
using System.Windows;

namespace BravoRix.Filters.DataModels;

public class CurveDataModel
{
	public const int SplineSegmentsCount = 1000;
	public const int MaxKnotsCount = 10;
	/// <summary>
	/// Smallest X distance kept between Power and each edge knot, and between an interior knot and
	/// an edge. MoveKnotToPoint clamps coordinates to no less than half of it, 0.025.
	/// </summary>
	public const double MinGap = .05;
	public const double KnotHitRadius = 9;
	public const double Minimum = 0;
	public const double Maximum = 1;
	public const double Middle = 0.5;

	private double _power = Middle;
	/// <summary>
	/// Power's normalized place between the edge knots; SetBend reads the old value to undo the
	/// previous warp.
	/// </summary>
	private double _bend = Middle;
	private List<Point> _knots;

	/// <summary>
	/// Raised from MoveKnotToPoint when it moves an edge knot, carrying the knot's new X.
	/// </summary>
	public event Action<double> MinXChanged;
	public event Action<double> MaxXChanged;
	public event Action<double> PowerChanged;

	public double Power
	{
		get => _power;
		private set => _power = value;
	}

	public double Bend
	{
		get => _bend;
		private set => SetBend(value);
	}

	/// <summary>
	/// The setter swaps in the given list as it is, without sorting it or recomputing Bend.
	/// </summary>
	public List<Point> Knots { get => _knots; set => _knots = value; }

	/// <summary>
	/// Returns -1 for a point outside the unit square or outside the edge knots' X span. Otherwise
	/// it adds the point, re-sorts by X and returns the new index, which can go straight to
	/// MoveKnotToPoint.
	/// </summary>
	public int AddKnot(Point knot)
	{
		if (knot.X < 0 || knot.Y < 0 || knot.X > 1 || knot.Y > 1)
		{
			return -1;
		}

		var firstKnot = _knots[0];
		var lastKnot = _knots.Last();
		if (knot.X < firstKnot.X || knot.X > lastKnot.X)
		{
			return -1;
		}

		_knots.Add(knot);
		_knots.Sort(ComparePointsByX);
		return _knots.IndexOf(knot);
	}

	/// <summary>
	/// Edge knots snap back to (0,0) and (1,1) without rescaling the interior knots, and an
	/// interior knot is removed.
	/// </summary>
	public void ResetKnotAt(int index)
	{
		if (_knots.Count < 2)
			return;
		if (0 == index)
		{
			_knots[0] = new Point(0, 0);
		}
		else if (_knots.Count - 1 == index)
		{
			_knots[_knots.Count - 1] = new Point(1, 1);
		}
		else
		{
			_knots.RemoveAt(index);
		}
	}

	/// <summary>
	/// The knot may land elsewhere after MoveKnotToPoint's clamping and gap rules, so the X
	/// actually reached is returned.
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
	/// Returns the knot's index after the move, which changes when an interior knot passes a
	/// neighbour; -1 passes through untouched.
	/// </summary>
	public int MoveKnotToPoint(int knotIndex, Point point)
	{
		if (knotIndex == -1)
			return -1;
		point.X = Math.Max(MinGap / 2, Math.Min(point.X, Maximum));
		point.Y = Math.Max(MinGap / 2, Math.Min(point.Y, Maximum));
		if (knotIndex == 0 || knotIndex == _knots.Count - 1)
		{
			MoveEdgeKnotAtIndex(knotIndex, point);
			RaiseMinMaxChanged(knotIndex);
		}
		else
		{
			// Example with knot X values 0, 0.3, 0.6, 1: moving index 1 to 0.62 comes within the
			// gap of index 2 (0.62 > 0.55). The knot is reinserted after it, giving 0, 0.6, 0.62,
			// 1, and 2 is returned.
			var otherIndex = -1;
			for (var i = 0; i < _knots.Count; i++)
			{
				if (i == knotIndex)
					continue;
				// Finds the first knot on the left, or the last on the right, that the new X comes
				// within MinGap of.
				if (knotIndex > i && point.X < _knots[i].X + MinGap ||
				    knotIndex < i && point.X > _knots[i].X - MinGap)
				{
					otherIndex = i;
					if (i < knotIndex)
						break;
				}
			}

			// Coming within MinGap of an edge knot refuses the move. For example, moving index 1
			// to 0.04 hits knot 0 (0.04 < 0.05) and leaves the list unchanged.
			if (otherIndex is 0 || otherIndex is { } && otherIndex == _knots.Count - 1)
			{
				return knotIndex;
			}

			if (otherIndex != -1)
			{
				_knots.RemoveAt(knotIndex);
				// Reinserts after the last knot at or left of the new X, clamped to 1..Count-1 so
				// it stays between the edge knots.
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

	public void SetDefault()
	{
		Knots = new List<Point>
		{
			new Point(Minimum, Minimum),
			new Point(Maximum, Maximum)
		};
		// Resetting Power to 0.5 also recomputes Bend and raises PowerChanged.
		UpdatePowerAdjuster(Middle);
	}

	/// <summary>
	/// True unless Power is exactly 0.5 and there are exactly two knots at (0,0) and (1,1); Bend is
	/// not compared.
	/// </summary>
	public bool DiffersFromDefault()
	{
		var powerEquals = (Power == Middle);
		var defaultKnots = (Knots.Count == 2 && Knots[0].X == Minimum && Knots[0].Y == Minimum && Knots[1].X == Maximum &&
		                    Knots[1].Y == Maximum);
		return !(powerEquals && defaultKnots);
	}

	/// <summary>
	/// When Power is within MinGap of an edge, that edge is widened for this calculation only.
	/// Example: edges 0.2 and 1 with Power 0.22 give a local minX of 0.17 and a Bend of 0.05 /
	/// 0.83, about 0.06.
	/// </summary>
	private void UpdateBendAdjuster(double newValue)
	{
		var minX = Knots[0].X;
		var maxX = Knots[Knots.Count - 1].X;
		var newPower = newValue;
		if (newPower < (minX + MinGap))
		{
			minX = (newPower - MinGap);
			if (minX < 0d)
			{
				minX = 0d;
			}
		}
		else if (newPower > (maxX - MinGap))
		{
			maxX = (newPower + MinGap);
			if (maxX > 1d)
			{
				maxX = 1d;
			}
		}

		Bend = ((newPower - minX) / (maxX - minX));
	}

	/// <summary>
	/// Power is stored first because UpdateBendAdjuster reads it. Listeners hear of the change only
	/// after the knots have been re-warped.
	/// </summary>
	private void UpdatePowerAdjuster(double newValue)
	{
		Power = newValue;
		UpdateBendAdjuster(Power);
		PowerChanged?.Invoke(newValue);
	}

	public void SetPowerAdjuster(double newValue)
	{
		UpdatePowerAdjuster(CalculatePowerValue(newValue));
	}

	/// <summary>
	/// This first pass computes the allowed X without touching Power. SetMinX then runs
	/// CalculateBlackValue again through the edge path, and that pass shifts Power.
	/// </summary>
	public void SetBlackAdjuster(double newValue)
	{
		SetMinX(CalculateBlackValue(newValue, false));
	}

	public void SetWhiteAdjuster(double newValue)
	{
		SetMaxX(CalculateWhiteValue(newValue, false));
	}

	/// <summary>
	/// Keeps Power MinGap inside both edges. With black at 0, a request of 0.03 is clamped to 0.05.
	/// Otherwise the edge knot is pushed to MinGap beyond the request, and Power sits MinGap from
	/// where that knot landed.
	/// </summary>
	private double CalculatePowerValue(double newValue)
	{
		var minX = Knots[0].X;
		var maxX = Knots[Knots.Count - 1].X;
		//Black wall
		if (minX + MinGap > newValue)
		{
			if (minX == Minimum)
				return minX + MinGap;

			minX = SetMinX(newValue - MinGap);
			return minX + MinGap;
		}

		//White wall
		if (maxX - MinGap < newValue)
		{
			if (maxX == Maximum)
				return maxX - MinGap;

			maxX = SetMaxX(newValue + MinGap);
			return (maxX - MinGap);
		}

		return newValue;
	}

	/// <summary>
	/// If the new black reaches within MinGap of Power, Power moves by the same delta when that
	/// keeps it MinGap under white; otherwise black is held at Power - MinGap. With edges 0 and 1
	/// and Power 0.5, a request of 0.48 returns 0.45. A lower request keeps Power's proportional
	/// place, so 0.2 moves Power to 0.6.
	/// </summary>
	private double CalculateBlackValue(double newValue, bool updatePowerValue = true)
	{
		var minX = Knots[0].X;
		var maxX = Knots[Knots.Count - 1].X;

		if (newValue >= Power - MinGap)
		{
			var delta = newValue - minX;
			if (Power + delta < maxX - MinGap)
			{
				if (updatePowerValue)
					UpdatePowerAdjuster(Power + delta);
				return newValue;
			}

			return Power - MinGap;
		}

		var newPowerVal = CalculatePowerWhenBlackChanged(newValue);
		if (maxX - MinGap > newPowerVal && newValue + MinGap < newPowerVal && updatePowerValue)
		{
			UpdatePowerAdjuster(newPowerVal);
		}

		return newValue;
	}

	/// <summary>
	/// Mirror of CalculateBlackValue for the white knot. With edges 0 and 1 and Power 0.5, a
	/// request of 0.8 moves Power to 0.4, so it stays midway.
	/// </summary>
	private double CalculateWhiteValue(double newValue, bool updatePowerValue = true)
	{
		var minX = Knots[0].X;
		var maxX = Knots[Knots.Count - 1].X;

		if (newValue <= Power + MinGap)
		{
			var delta = newValue - maxX;
			if (Power + delta > minX + MinGap)
			{
				if (updatePowerValue)
					UpdatePowerAdjuster(Power + delta);
				return newValue;
			}

			return Power + MinGap;
		}

		var newPowerVal = CalculatePowerWhenWhiteChanged(newValue);
		if (newValue - MinGap > newPowerVal && minX + MinGap < newPowerVal && updatePowerValue)
		{
			UpdatePowerAdjuster(newPowerVal);
		}

		return newValue;
	}

	private double CalculatePowerWhenBlackChanged(double newBlackValue)
	{
		var oldMinBorder = Knots[0].X;
		var oldMaxBorder = Knots[Knots.Count - 1].X;
		//Suppose we need to keek midtone to be in the same place
		var ratio = (oldMaxBorder - Power) / (Power - oldMinBorder);
		return (oldMaxBorder + ratio * newBlackValue) / (1 + ratio);
	}

	private double CalculatePowerWhenWhiteChanged(double newWhiteValue)
	{
		var oldMinBorder = Knots[0].X;
		var oldMaxBorder = Knots[Knots.Count - 1].X;
		//Suppose we need to keek midtone to be in the same place
		var ratio = (oldMaxBorder - Power) / (Power - oldMinBorder);
		return (newWhiteValue + ratio * oldMinBorder) / (1 + ratio);
	}

	/// <summary>
	/// The X comes from the black or white rule, which may move Power; Y is kept as given.
	/// </summary>
	private void MoveEdgeKnotAtIndex(int index, Point relativePoint)
	{
		var val = 0d;
		if (index == 0)
		{
			val = CalculateBlackValue(relativePoint.X);
		}

		if (index == _knots.Count - 1)
		{
			val = CalculateWhiteValue(relativePoint.X);
		}

		var newPoint = new Point(val, relativePoint.Y);
		RemapKnotsRange(index, newPoint);
	}

	/// <summary>
	/// Rescales each interior knot linearly from the old edge range to the new one on both axes,
	/// then writes the edge last, since the loop needs the old edge values. Moving black from (0,0)
	/// to (0.2,0) maps an interior X of 0.5 to 0.6 and leaves its Y unchanged.
	/// </summary>
	private void RemapKnotsRange(int index, Point relativePoint)
	{
		var knot1 = _knots[0];
		var knot2 = _knots[_knots.Count - 1];
		var newKnot1 = knot1;
		var newKnot2 = knot2;
		if (index == 0)
		{
			newKnot1 = relativePoint;
		}
		else
		{
			newKnot2 = relativePoint;
		}

		for (var i = 1; i < _knots.Count - 1; i++)
		{
			var newVal = _knots[i];
			newVal.X = Remap(newVal.X, knot1.X, knot2.X, newKnot1.X, newKnot2.X);
			newVal.Y = Remap(newVal.Y, knot1.Y, knot2.Y, newKnot1.Y, newKnot2.Y);
			_knots[i] = newVal;
		}

		_knots[index] = relativePoint;
	}

	/// <summary>
	/// Raising normalized X to 1/PowerFunction(old bend) undoes the previous warp, then
	/// PowerFunction(new bend) applies the new one; edge knots stay put.
	/// </summary>
	private void SetBend(double newBend)
	{
		if (newBend == _bend)
			return;

		var minX = _knots[0].X;
		var maxX = _knots[_knots.Count - 1].X;
		var powerNew = SplineHelper.PowerFunction(newBend);
		var powerOld = 1 / SplineHelper.PowerFunction(_bend);
		for (var i = 1; i < _knots.Count - 1; i++)
		{
			var val = _knots[i];
			var t = (val.X - minX) / (maxX - minX);
			t = Math.Pow(t, powerOld);
			t = Math.Pow(t, powerNew);
			val.X = t * (maxX - minX) + minX;
			_knots[i] = val;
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
		var oldRange = (oldMax - oldMin);
		var newRange = (newMax - newMin);

		// A zero-width old range returns the value unchanged instead of dividing by zero.
		if (oldRange == 0.0)
			return value;

		value = (value - oldMin) / oldRange;
		value = (value * newRange) + newMin;
		return value;
	}
	
	private static int ComparePointsByX(Point p1, Point p2)
	{
		return p1.X.CompareTo(p2.X);
	}
}
