// Stand-in for the Syncfusion.Drawing namespace of the Syncfusion Windows Forms library:
// the brush description (solid colour or gradient over a list of colours) that the UI hands to
// panels, calendars and grid styles. Only the members the UI calls.
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Syncfusion.Drawing
{
	public enum GradientStyle
	{
		ForwardDiagonal
	}

	/// <summary>An ordered list of colours for a gradient brush.</summary>
	public class BrushInfoColorArrayList
	{
		private readonly Color[] _colors;

		public BrushInfoColorArrayList(Color[] colors)
		{
			_colors = (Color[])colors.Clone();
		}

		internal Color[] Colors
		{
			get { return _colors; }
		}
	}

	/// <summary>Describes how to fill an area: one colour, or a gradient over several.</summary>
	public class BrushInfo
	{
		private readonly Color[] _colors;
		private readonly bool _gradient;
		private readonly GradientStyle _style;

		public BrushInfo(Color color)
		{
			_colors = new Color[] { color };
		}

		public BrushInfo(GradientStyle style, BrushInfoColorArrayList colors)
		{
			_style = style;
			_colors = colors.Colors.Length > 0 ? colors.Colors : new Color[] { Color.Empty };
			_gradient = _colors.Length > 1;
		}

		/// <summary>The first colour: what a plain background shows of this brush.</summary>
		internal Color BackColor
		{
			get { return _colors[0]; }
		}

		internal Brush CreateBrush(Rectangle bounds)
		{
			if (!_gradient || bounds.Width <= 0 || bounds.Height <= 0)
				return new SolidBrush(_colors[0]);

			LinearGradientBrush brush = new LinearGradientBrush(bounds, _colors[0], _colors[_colors.Length - 1], ToMode(_style));
			if (_colors.Length > 2)
			{
				ColorBlend blend = new ColorBlend(_colors.Length);
				for (int i = 0; i < _colors.Length; i++)
				{
					blend.Colors[i] = _colors[i];
					blend.Positions[i] = (float)i / (_colors.Length - 1);
				}
				brush.InterpolationColors = blend;
			}
			return brush;
		}

		private static LinearGradientMode ToMode(GradientStyle style)
		{
			return LinearGradientMode.ForwardDiagonal;
		}
	}
}
