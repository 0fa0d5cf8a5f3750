/*
 * Lets the user place and edit a linear or radial gradient on a canvas: a press-and-drag on an
 * initial thumb sets the center, size and (for linear) direction, then other thumbs move, resize
 * and rotate it. The center is kept both in canvas pixels and as a relative CenterPoint, and an
 * inner element, an outer element scaled by an outer-to-inner ratio, and a move thumb share one
 * RotateTransform. Edits update public dependency properties and call GradientChangedCommand,
 * throttled while dragging and final on completion. IsControlInitialized and IsPositionInitialized
 * track placement and their callbacks reset the control.
 */
#nullable enable
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Common.Cursors.Helpers;
using Common.Infrastructure.Helpers;
using Common.UI.Consts;
using Vector = System.Windows.Vector;

namespace Common.UserControls.Controls
{
	/// <summary>
	///     Interaction logic for GradientTool.xaml
	/// </summary>
	public partial class GradientTool : UserControl
	{
		/// <summary>
		/// Switching between linear and radial re-runs InitControl, which only resets the geometry
		/// while no position has been placed.
		/// </summary>
		public static readonly DependencyProperty IsRadialProperty =
			DependencyProperty.Register(nameof(IsRadial), typeof(bool), typeof(GradientTool),
				new PropertyMetadata(false, IsRadialPropertyChangedCallback));

		/// <summary>
		/// True once the initial drag has finished with a real resize; its callback moves the
		/// render origin from top-center to the middle.
		/// </summary>
		public static readonly DependencyProperty IsControlInitializedProperty =
			DependencyProperty.Register(nameof(IsControlInitialized), typeof(bool), typeof(GradientTool),
				new PropertyMetadata(false, IsControlInitializedPropertyChangedCallback));

		/// <summary>
		/// True from the start of the initial drag; going back to false makes the callback run
		/// InitControl and reset the tool.
		/// </summary>
		public static readonly DependencyProperty IsPositionInitializedProperty =
			DependencyProperty.Register(nameof(IsPositionInitialized), typeof(bool), typeof(GradientTool),
				new PropertyMetadata(false, IsPositionInitializedPropertyChangedCallback));

		/// <summary>
		/// Center of the gradient as fractions of this control's size, each clamped to 0..1 by the
		/// setters below.
		/// </summary>
		public static readonly DependencyProperty CenterPointProperty =
			DependencyProperty.Register(nameof(CenterPoint), typeof(Point), typeof(GradientTool),
				new PropertyMetadata());

		/// <summary>
		/// Rotation in radians for consumers; for radial gradients it is reported as 90 degrees
		/// minus the transform angle (see UpdateAngleRadians).
		/// </summary>
		public static readonly DependencyProperty AngleRadiansProperty =
			DependencyProperty.Register(nameof(AngleRadians), typeof(double), typeof(GradientTool),
				new PropertyMetadata(0.0));

		/// <summary>
		/// Half the inner element's height divided by this control's height, recomputed whenever
		/// the inner height is set.
		/// </summary>
		public static readonly DependencyProperty BlendProperty =
			DependencyProperty.Register(nameof(Blend), typeof(double), typeof(GradientTool),
				new PropertyMetadata());

		public static readonly DependencyProperty InnerControlSizeProperty =
			DependencyProperty.Register(nameof(InnerControlSize), typeof(Size), typeof(GradientTool),
				new PropertyMetadata(new Size()));

		public static readonly DependencyProperty OuterControlSizeProperty =
			DependencyProperty.Register(nameof(OuterControlSize), typeof(Size), typeof(GradientTool),
				new PropertyMetadata(new Size()));

		public static readonly DependencyProperty ScreenImageSizeProperty =
			DependencyProperty.Register(nameof(ScreenImageSize), typeof(Size), typeof(GradientTool),
				new PropertyMetadata(new Size()));

		/// <summary>
		/// Executed with a bool: true for throttled previews during a drag, false for the final
		/// change.
		/// </summary>
		public static DependencyProperty GradientChangedCommandProperty =
			DependencyProperty.Register(nameof(GradientChangedCommand), typeof(ICommand), typeof(GradientTool),
				new PropertyMetadata());

		public static readonly DependencyProperty AngleProperty =
			DependencyProperty.Register(nameof(Angle), typeof(double), typeof(GradientTool),
				new PropertyMetadata(0.0));

		/// <summary>
		/// Mirrors the shared transform angle in degrees whenever SetAngle runs.
		/// </summary>
		public static readonly DependencyProperty RotationCursorAngleProperty =
			DependencyProperty.Register(nameof(RotationCursorAngle), typeof(double), typeof(GradientTool),
				new PropertyMetadata(0.0));

		public static readonly DependencyProperty MoveThumbDiameterProperty =
			DependencyProperty.Register(nameof(MoveThumbDiameter), typeof(int), typeof(GradientTool),
				new PropertyMetadata(20));

		public static readonly DependencyProperty MoveThumbStrokeThicknessProperty =
			DependencyProperty.Register(nameof(MoveThumbStrokeThickness), typeof(int), typeof(GradientTool),
				new PropertyMetadata(3));

		/// <summary>
		/// Outer size divided by inner size; InitControl resets it to 2.3 and an outer corner drag
		/// recomputes it.
		/// </summary>
		private double _controlOuterToInnerRatio;
		/// <summary>
		/// Gradient center in canvas pixels, clamped to this control's bounds; the inner element,
		/// outer element and move thumb are centered on it.
		/// </summary>
		private Point _centerAbslouteLocation;

		/// <summary>
		/// These read the inner element live: Height/Width are the values last assigned, Actual*
		/// the results of the last layout pass, Top/Left its canvas position.
		/// </summary>
		private double _controlTop => Canvas.GetTop(control);
		private double _controlLeft => Canvas.GetLeft(control);
		private double _controlActualHeight => control.ActualHeight;
		private double _controlActualWidth => control.ActualWidth;
		private double _controlHeight => control.Height;
		private double _controlWidth => control.Width;
		private double _controlMinHeight => control.MinHeight;
		private double _controlMinWidth => control.MinWidth;

		/// <summary>
		/// Transform angle captured at the start of a drag; Rotate adds the swept angle to it.
		/// </summary>
		private double _initAngle;
		/// <summary>
		/// Cached render origin of the inner element as fractions of its size; resize math uses it
		/// to offset the canvas position.
		/// </summary>
		private Point _renderTransformOrigin;

		/// <summary>
		/// Rotation pivot in canvas coordinates, computed when a rotate drag starts.
		/// </summary>
		private Point _centerTransformPoint;
		/// <summary>
		/// Mouse position where the initial placement drag began.
		/// </summary>
		private Point _startPoint;
		/// <summary>
		/// Reference direction that Rotate measures the mouse against.
		/// </summary>
		private Vector _startVector;

		/// <summary>
		/// Shared by the inner element, outer element and move thumb; null until GetRotateTransform
		/// creates it.
		/// </summary>
		private RotateTransform? _rotateTransform;

		/// <summary>
		/// Toggled each time a resize drags past zero size and the gradient is flipped by 180
		/// degrees.
		/// </summary>
		private bool _isInverted;

		/// <summary>
		/// Set by preview changes and cleared by a final change, so a pending timer tick does not
		/// send a stale preview.
		/// </summary>
		private bool _isPreviewUpdateNeeded;
		private DispatcherTimer? _previewUpdateTimer;

		/// <summary>
		/// Inner width divided by inner height; corner resizes keep it constant.
		/// </summary>
		private double _aspectRatio;
		/// <summary>
		/// Whether the initial drag produced any DragDelta; a plain click leaves it false and
		/// cancels placement.
		/// </summary>
		private bool _isResized;

		#region dependency properties

		public bool IsRadial
		{
			get => (bool) GetValue(IsRadialProperty);
			set => SetValue(IsRadialProperty, value);
		}

		public bool IsControlInitialized
		{
			get => (bool) GetValue(IsControlInitializedProperty);
			set => SetValue(IsControlInitializedProperty, value);
		}

		public bool IsPositionInitialized
		{
			get => (bool) GetValue(IsPositionInitializedProperty);
			set => SetValue(IsPositionInitializedProperty, value);
		}

		public Point CenterPoint
		{
			get => (Point) GetValue(CenterPointProperty);
			set => SetValue(CenterPointProperty, value);
		}

		public double AngleRadians
		{
			get => (double) GetValue(AngleRadiansProperty);
			set => SetValue(AngleRadiansProperty, value);
		}

		public double Blend
		{
			get => (double) GetValue(BlendProperty);
			set => SetValue(BlendProperty, value);
		}

		public Size InnerControlSize
		{
			get => (Size) GetValue(InnerControlSizeProperty);
			set => SetValue(InnerControlSizeProperty, value);
		}

		public Size OuterControlSize
		{
			get => (Size) GetValue(OuterControlSizeProperty);
			set => SetValue(OuterControlSizeProperty, value);
		}

		public Size ScreenImageSize
		{
			get => (Size) GetValue(ScreenImageSizeProperty);
			set => SetValue(ScreenImageSizeProperty, value);
		}

		public ICommand GradientChangedCommand
		{
			get => (ICommand) GetValue(GradientChangedCommandProperty);
			set => SetValue(GradientChangedCommandProperty, value);
		}

		public double Angle
		{
			get => (double) GetValue(AngleProperty);
			set => SetValue(AngleProperty, value);
		}

		public double RotationCursorAngle
		{
			get => (double) GetValue(RotationCursorAngleProperty);
			set => SetValue(RotationCursorAngleProperty, value);
		}

		public int MoveThumbDiameter
		{
			get => (int) GetValue(MoveThumbDiameterProperty);
			set => SetValue(MoveThumbDiameterProperty, value);
		}

		public int MoveThumbStrokeThickness
		{
			get => (int) GetValue(MoveThumbStrokeThicknessProperty);
			set => SetValue(MoveThumbStrokeThicknessProperty, value);
		}

		#endregion

		/// <summary>
		/// Loaded resets the placement state; SizeChanged rescales the gradient to the new size.
		/// </summary>
		public GradientTool()
		{
			InitializeComponent();
			SizeChanged += OnSizeChanged;
			Loaded += OnLoaded;
		}

		#region dependency properties callBacks

		private static void IsRadialPropertyChangedCallback(DependencyObject sender,
			DependencyPropertyChangedEventArgs e)
		{
			(sender as GradientTool)?.InitControl();
		}

		/// <summary>
		/// Not initialized uses origin (0.5, 0) so the band grows from the start point; initialized
		/// uses the middle. Clearing the flag also clears IsPositionInitialized, which then resets
		/// the control.
		/// </summary>
		private static void IsControlInitializedPropertyChangedCallback(DependencyObject sender,
			DependencyPropertyChangedEventArgs e)
		{
			if (!(sender is GradientTool gradientTool))
				return;

			var renderTransformOrigin = gradientTool.IsControlInitialized ? new Point(0.5, 0.5) : new Point(0.5, 0);
			gradientTool.SetRenderTransformOrigin(renderTransformOrigin);

			if (!gradientTool.IsControlInitialized)
				gradientTool.IsPositionInitialized = false;
		}

		private static void IsPositionInitializedPropertyChangedCallback(DependencyObject sender,
			DependencyPropertyChangedEventArgs e)
		{
			(sender as GradientTool)?.InitControl();
		}

		#endregion

		#region gradient tool methods

		/// <summary>
		/// Property callbacks fire only on value changes, so InitControl is called directly to
		/// reset even when both flags were already false.
		/// </summary>
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			if (!(sender is GradientTool gradientTool))
				return;
			gradientTool._isResized = false;
			gradientTool.IsControlInitialized = false;
			gradientTool.IsPositionInitialized = false;
			gradientTool.InitControl();
		}

		/// <summary>
		///     Events to update location on change screen size
		/// </summary>
		/// <param name="sender"> control </param>
		/// <param name="e"> event parameters </param>
		private void OnSizeChanged(object sender, SizeChangedEventArgs e)
		{
			// The first layout has an empty previous size; scaling against it would divide by
			// zero.
			if (e.PreviousSize == new Size())
				return;

			// Scales the gradient with the control, e.g. a width going from 400 to 800 turns an
			// inner width of 100 into 200, then re-centers from the relative CenterPoint.
			SetWidth(_controlActualWidth * (ActualWidth / e.PreviousSize.Width));
			SetHeight(_controlActualHeight * (ActualHeight / e.PreviousSize.Height));
			InitCenterLocation();
		}

		/// <summary>
		/// Setting IsPositionInitialized here runs InitControl, which unhooks the main delta
		/// handler and returns early, so the one-shot handler is attached afterwards.
		/// </summary>
		private void InitialThumbOnDragStarted(object sender, DragStartedEventArgs e)
		{
			_isResized = false;
			_startPoint = Mouse.GetPosition(canvas);
			SetCenterLocationByAbsolute(_startPoint);
			SetAbslouteLocationByCenterLocation();
			IsPositionInitialized = true;
			initialThumb.DragDelta += InitialThumbOnDragDeltaFirst;
		}

		/// <summary>
		/// Handles only the first delta: it swaps itself for the regular handler and starts
		/// rotation with a straight-down reference vector from the start point.
		/// </summary>
		private void InitialThumbOnDragDeltaFirst(object sender, DragDeltaEventArgs e)
		{
			e.Handled = true;
			initialThumb.DragDelta -= InitialThumbOnDragDeltaFirst;
			initialThumb.DragDelta += InitialThumbOnDragDelta;
			RotateDragStarted(true);
		}

		private void InitialThumbOnDragDelta(object sender, DragDeltaEventArgs e)
		{
			_isResized = true;
			ResizeInitial();
			if (!IsRadial)
				Rotate();
			e.Handled = true;
			ExecuteGradientChanged(true);
		}

		/// <summary>
		/// A click without a drag cancels placement; otherwise sizes are raised to the minimums,
		/// the flag switches the origin to the middle and the final change is sent.
		/// </summary>
		private void InitialThumbOnDragCompleted(object sender, DragCompletedEventArgs e)
		{
			if (!_isResized)
			{
				IsPositionInitialized = false;
				return;
			}

			var minHeightSize = Math.Max(_controlHeight, _controlMinHeight);
			SetHeight(minHeightSize);
			if (IsRadial)
			{
				var minWidthSize = Math.Max(_controlWidth, _controlMinWidth);
				SetWidth(minWidthSize);
			}

			SetAbslouteLocationByCenterLocation();
			IsControlInitialized = true;
			ExecuteGradientChanged(false);
		}

		private void MoveThumbOnDragStarted(object sender, DragStartedEventArgs e)
		{
			if (sender is FrameworkElement thumb)
				SetHandClosedCursorForResizeThumb(thumb);
		}

		/// <summary>
		/// The delta is turned into a point so Move can rotate it with the shared transform.
		/// </summary>
		private void MoveThumbOnDragDelta(object sender, DragDeltaEventArgs e)
		{
			var dragDelta = new Point(e.HorizontalChange, e.VerticalChange);
			Move(dragDelta);
			ExecuteGradientChanged(true);
		}

		/// <summary>
		/// Resize cursors change only in linear mode; InitTransform captures the current origin and
		/// angle that the resize math needs.
		/// </summary>
		private void ResizeThumbOnDragStarted(object sender, DragStartedEventArgs e)
		{
			if (!IsRadial)
				if (sender is FrameworkElement thumb)
					SetHandClosedCursorForResizeThumb(thumb);
			InitTransform();
		}

		/// <summary>
		/// A Tag that is not a bool counts as an inner handle; only a Tag of false selects the
		/// outer element.
		/// </summary>
		private void ResizeThumbOnDragDelta(object sender, DragDeltaEventArgs e)
		{
			if (!(sender is FrameworkElement resizer))
				return;
			var dragDelta = new Point(e.HorizontalChange, e.VerticalChange);
			var isInner = !(resizer.Tag is bool isInnerTag) || isInnerTag;
			Resize(dragDelta, resizer.HorizontalAlignment, resizer.VerticalAlignment, isInner);
			e.Handled = true;
			ExecuteGradientChanged(true);
		}

		private void ResizeThumbOnDragCompleted(object sender, DragCompletedEventArgs e)
		{
			if (!IsRadial)
				if (sender is FrameworkElement thumb)
					SetHandClosedCursorForResizeThumb(thumb, false);

			ExecuteGradientChanged(false);
		}

		private void RotateThumbOnDragStarted(object sender, DragStartedEventArgs e)
		{
			RotateDragStarted();
		}

		private void RotateThumbOnDragDelta(object sender, DragDeltaEventArgs e)
		{
			Rotate();
			ExecuteGradientChanged(true);
		}

		private void MoveThumbOnMouseEnter(object sender, MouseEventArgs e)
		{
			if (sender is FrameworkElement thumb)
				SetHandClosedCursorForResizeThumb(thumb, false);
		}

		private void ResizeThumbOnMouseEnter(object sender, MouseEventArgs e)
		{
			if (!IsRadial)
				if (sender is FrameworkElement thumb)
					SetHandClosedCursorForResizeThumb(thumb, false);
		}

		/// <summary>
		/// Restores the open hand and sends the final, non-preview change.
		/// </summary>
		private void ThumbOnDragCompleted(object sender, DragCompletedEventArgs e)
		{
			if (sender is FrameworkElement thumb)
				SetHandClosedCursorForResizeThumb(thumb, false);
			ExecuteGradientChanged(false);
		}

		/// <summary>
		///     Moves location of the gradient control
		/// </summary>
		/// <param name="dragDelta"> drag distance </param>
		private void Move(Point dragDelta)
		{
			// The transform must exist before rotating the delta; the rotated delta is applied in
			// canvas axes, then clamped by SetCenterLocationByAbsolute.
			InitTransform();
			dragDelta = _rotateTransform!.Transform(dragDelta);
			var x = _centerAbslouteLocation.X + dragDelta.X;
			var y = _centerAbslouteLocation.Y + dragDelta.Y;
			SetCenterLocationByAbsolute(new Point(x, y));

			SetAbslouteLocationByCenterLocation();
		}

		/// <summary>
		///     Initial resize method
		/// </summary>
		private void ResizeInitial()
		{
			// The distance from the start point, at least the minimum height, is the band length
			// for linear and the radius for radial, e.g. a 30 px drag becomes a 60 px circle.
			var currentPoint = Mouse.GetPosition(canvas);
			var delta = Point.Subtract(currentPoint, _startPoint);
			var diameter = Math.Max(delta.Length, _controlMinHeight);
			diameter = IsRadial ? 2 * diameter : diameter;
			SetHeight(diameter);
			if (IsRadial)
			{
				SetWidth(diameter);
				SetAbslouteLocationByCenterLocation();
				return;
			}

			// For linear the band is centered between start and mouse, e.g. start (100,100) and
			// mouse (100,160) give height 60 and center (100,130).
			var middlePoint = PointsHelper.GetMiddlePoint(_startPoint, currentPoint);
			SetCenterLocationByAbsolute(middlePoint);
		}

		/// <summary>
		///     Resize methods
		/// </summary>
		/// <param name="dragDelta"> drag distance </param>
		/// <param name="resizerHorizontalAlignment"> horizontal resize thumb position </param>
		/// <param name="resizerVerticalAlignment"> vertical resize thumb position</param>
		private void Resize(Point dragDelta, HorizontalAlignment resizerHorizontalAlignment,
			VerticalAlignment resizerVerticalAlignment, bool isInner = true)
		{
			// A handle with both a vertical and a horizontal edge alignment is a corner and scales
			// with the aspect ratio kept; edge handles change one axis each.
			if (IsCorner(resizerHorizontalAlignment, resizerVerticalAlignment))
			{
				ResizeCorner(isInner);
				return;
			}

			ResizeVertical(dragDelta, resizerVerticalAlignment, isInner);
			ResizeHorizontal(dragDelta, resizerHorizontalAlignment, isInner);
		}

		/// <summary>
		///     Increases size along a gradient
		/// </summary>
		private void ResizeCorner(bool isInner)
		{
			// Undoing the rotation on both points lets the ellipse be treated as axis-aligned.
			var notRotatedMousePosition = _rotateTransform!.Inverse.Transform(Mouse.GetPosition(canvas));
			var notRotatedAbsoluteCenterLocation =
				_rotateTransform.Inverse.Transform(_centerAbslouteLocation);
			var heightInner = GetEllipseHeight(notRotatedAbsoluteCenterLocation, notRotatedMousePosition,
				_aspectRatio);
			// Outer handles divide by the ratio because SetHeightByDragCorner multiplies it back.
			// The guard keeps the outer over 12 px taller than the inner and the inner at least 12
			// px above its minimum.
			var heightInnerToChange = isInner ? heightInner : heightInner / _controlOuterToInnerRatio;
			if (!(!isInner && heightInner > _controlHeight + 12 ||
			      isInner && heightInnerToChange >= _controlMinHeight + 12.0))
				return;
			SetHeightByDragCorner(heightInnerToChange, isInner);
			SetAbslouteLocationByCenterLocation();
		}

		/// <summary>
		///     Resize by top and bottom resize thumb positions
		/// </summary>
		/// <param name="dragDelta"> drag distance </param>
		/// <param name="resizerVerticalAlignment"> vertical resize thumb position </param>
		private void ResizeVertical(Point dragDelta, VerticalAlignment resizerVerticalAlignment, bool isInner = true)
		{
			if (resizerVerticalAlignment != VerticalAlignment.Bottom &&
			    resizerVerticalAlignment != VerticalAlignment.Top)
				return;

			// In both modes this yields the transform angle in radians, since radial AngleRadians
			// already holds 90 degrees minus it.
			var angle = IsRadial ? DegreesToRadians(90) - AngleRadians : AngleRadians;

			// Radial grows on both sides of a fixed center, hence 2; outer handles divide by the
			// ratio that SetHeight multiplies back.
			var heightInner = IsRadial ? isInner ? 2 : 2 / _controlOuterToInnerRatio : 1;
			// The sign makes outward drags give a negative deltaHeight, i.e. growth; the Min caps
			// shrinking so the height cannot pass below MinHeight.
			var minDragDelta = resizerVerticalAlignment == VerticalAlignment.Bottom ? -1 : 1;
			var deltaHeight = heightInner * Math.Min(minDragDelta * dragDelta.Y, _controlActualHeight - _controlMinHeight);

			if (!IsRadial)
			{
				// Adjusts the canvas position so the opposite edge stays put under rotation; at
				// angle 0 a bottom drag leaves the position unchanged and a top drag moves it by
				// deltaHeight.
				var y = _controlTop + _renderTransformOrigin.Y * deltaHeight * (1 - Math.Cos(-angle));
				var x = _controlLeft - _renderTransformOrigin.Y * deltaHeight * Math.Sin(-angle);

				if (resizerVerticalAlignment == VerticalAlignment.Top)
				{
					y += deltaHeight * Math.Cos(-angle);
					x += deltaHeight * Math.Sin(-angle);
				}

				SetLocation(x, y);
			}

			// Dragging past zero height flips the gradient by 180 degrees instead of giving a
			// negative size.
			if (_controlHeight - minDragDelta * dragDelta.Y * heightInner < 0)
			{
				_isInverted = !_isInverted;
				SetAngle((_rotateTransform!.Angle + 180) % 360);
			}

			var newHeightSize = Math.Max(_controlHeight - deltaHeight, _controlMinHeight);
			SetHeight(newHeightSize);
			if (IsRadial)
			{
				SetAbslouteLocationByCenterLocation();
				return;
			}

			// Linear resizing moves the box, so the center is recomputed from it rather than
			// re-centering the inner element.
			SetCenterLocationByAbsoluteLocation();
		}

		/// <summary>
		///     Resize by left and right resize thumb positions
		/// </summary>
		/// <param name="dragDelta"> drag distance </param>
		/// <param name="resizerHorizontalAlignment"> horizontal resize thumb position </param>
		private void ResizeHorizontal(Point dragDelta, HorizontalAlignment resizerHorizontalAlignment, bool isInner = true)
		{
			if (resizerHorizontalAlignment != HorizontalAlignment.Left &&
			    resizerHorizontalAlignment != HorizontalAlignment.Right)
				return;

			var angle = IsRadial ? DegreesToRadians(90) - AngleRadians : AngleRadians;

			// Same factors as the vertical case: 1 for linear, 2 for radial inner, 2 divided by
			// the ratio for radial outer.
			var widthInner = IsRadial ? isInner ? 2 : 2 / _controlOuterToInnerRatio : 1;
			var minDragDelta = resizerHorizontalAlignment == HorizontalAlignment.Right ? -1 : 1;
			var deltaWidth = widthInner * Math.Min(minDragDelta * dragDelta.X,
				_controlActualWidth - _controlMinWidth);

			// E.g. at angle 0 a left handle dragged +10 gives deltaWidth 10, the box moves right
			// 10 and the width shrinks 10, keeping the right edge fixed.
			if (!IsRadial)
			{
				var y = _controlTop - _renderTransformOrigin.X * deltaWidth * Math.Sin(angle);
				var x = _controlLeft + _renderTransformOrigin.X * deltaWidth * (1 - Math.Cos(angle));

				if (resizerHorizontalAlignment == HorizontalAlignment.Left)
				{
					y += deltaWidth * Math.Sin(angle);
					x += deltaWidth * Math.Cos(angle);
				}

				SetLocation(x, y);
			}

			if (_controlWidth - minDragDelta * dragDelta.X * widthInner < 0)
			{
				_isInverted = !_isInverted;
				SetAngle((_rotateTransform!.Angle + 180) % 360);
			}

			var newWidthSize = Math.Max(_controlWidth - deltaWidth, _controlMinWidth);
			SetWidth(newWidthSize);
			if (IsRadial)
			{
				SetAbslouteLocationByCenterLocation();
				return;
			}

			SetCenterLocationByAbsoluteLocation();
		}

		/// <summary>
		///     Rotates a gradient
		/// </summary>
		private void Rotate()
		{
			// AngleBetween gives signed degrees from the start vector, e.g. a start angle of 30
			// and a sweep of 45.4 give 75 after rounding.
			var currentPoint = Mouse.GetPosition(canvas);
			var endVector = Point.Subtract(currentPoint, _centerTransformPoint);
			var angleBetween = Vector.AngleBetween(_startVector, endVector);
			var angle = _initAngle + Math.Round(angleBetween, 0);
			SetAngle(angle);
		}

		#endregion

		#region inner methods

		/// <summary>
		///     Inits custom gradient tool
		/// </summary>
		private void InitControl()
		{
			// Unhooking here lets the next placement start with the one-shot first-delta handler.
			initialThumb.DragDelta -= InitialThumbOnDragDelta;
			if (IsPositionInitialized)
				return;

			InitTimer();
			_isInverted = false;
			// The ratio must be set before SetWidth and SetHeight, which multiply by it for the
			// outer element.
			_controlOuterToInnerRatio = 2.3;
			if (IsRadial)
				SetWidth(_controlMinWidth);
			InitializeLinearControlWidth();
			SetHeight(_controlMinHeight);
			CenterPoint = new Point(0.5, 0.5);
			InitCenterLocation();
			SetRenderTransformOrigin(new Point(0.5, 0));
			// Dropping the transform makes InitTransform create a fresh one at 0 degrees and
			// assign it to all three elements.
			_rotateTransform = null;
			InitTransform();
			UpdateAngleRadians();
		}

		/// <summary>
		/// Inits timer for showing active bitmap preview on UI.
		/// </summary>
		private void InitTimer()
		{
			// Replacing the timer keeps only one live preview timer.
			if (_previewUpdateTimer != null)
			{
				_previewUpdateTimer.Stop();
				_previewUpdateTimer = null;
			}

			// PreviewGradient stops the timer on each tick, so it acts as a delay that
			// ExecuteGradientChanged restarts and previews during a drag are coalesced.
			_previewUpdateTimer = new DispatcherTimer(
				UITimingConsts.GradientToolPreviewUpdate,
				DispatcherPriority.Normal,
				delegate { PreviewGradient(); },
				Dispatcher
			);
		}

		/// <summary>
		///     Inits min size of control
		/// </summary>
		private void InitCenterLocation()
		{
			InitializeLinearControlWidth();
			SetCenterLocationByRelative(CenterPoint);
			SetAbslouteLocationByCenterLocation();
		}

		private void InitializeLinearControlWidth()
		{
			// Twice this control's diagonal lets a linear band span the whole area at any
			// rotation, e.g. 300 by 400 gives a diagonal of 500 and a width of 1000; the height is
			// capped at the same value.
			var hypotenuse = GetHypotenuse(ActualWidth, ActualHeight);
			if (!IsRadial)
				SetWidth(hypotenuse * 2);
			SetMaxHeight(hypotenuse * 2);
		}

		/// <summary>
		///     Inits RotateTransform and some properties to handle the mouse drag event of middle thumb.
		/// </summary>
		private void RotateDragStarted(bool isInitial = false)
		{
			// TranslatePoint maps the render origin into canvas coordinates, including the current
			// rotation, giving the pivot for Rotate.
			var center = new Point(_controlWidth * _renderTransformOrigin.X,
				_controlHeight * _renderTransformOrigin.Y);
			_centerTransformPoint = control.TranslatePoint(center, canvas);
			// The initial drag measures against a vector pointing straight down from the start
			// point; later drags measure against the mouse's starting direction from the pivot.
			var startVectorPoint = isInitial ? _startPoint : _centerTransformPoint;
			var endVectorPoint = isInitial ? new Point(_startPoint.X, _startPoint.Y + 1)
			                               : Mouse.GetPosition(canvas);
			_startVector = Point.Subtract(endVectorPoint, startVectorPoint);
			InitTransform();
		}

		/// <summary>
		///     Inits rotate transform and it's initial values
		/// </summary>
		private void InitTransform()
		{
			_renderTransformOrigin = control.RenderTransformOrigin;
			_rotateTransform ??= GetRotateTransform();
			_initAngle = _rotateTransform.Angle;
		}

		/// <summary>
		///     Inits rotate transform
		/// </summary>
		private RotateTransform GetRotateTransform()
		{
			// One instance on all three elements makes a single angle change rotate them together.
			if (_rotateTransform == null)
			{
				_rotateTransform = new RotateTransform(0);
				control.RenderTransform = _rotateTransform;
				moveThumb.RenderTransform = _rotateTransform;
				controlOuter.RenderTransform = _rotateTransform;
			}

			return _rotateTransform;
		}

		private void SetCenterLocationByAbsolute(Point absoluteCenterLocation)
		{
			// Clamps to the control bounds, e.g. on a 400 by 200 area the point (500, 50) becomes
			// (400, 50) and CenterPoint (1, 0.25).
			var absoluteCenterLocationX = absoluteCenterLocation.X < 0
				? 0
				: absoluteCenterLocation.X > ActualWidth ? ActualWidth : absoluteCenterLocation.X;
			var absoluteCenterLocationY = absoluteCenterLocation.Y < 0
				? 0
				: absoluteCenterLocation.Y > ActualHeight ? ActualHeight : absoluteCenterLocation.Y;

			SetCenterAbslouteLocation(absoluteCenterLocationX, absoluteCenterLocationY);
			CenterPoint =
				new Point(_centerAbslouteLocation.X / ActualWidth, _centerAbslouteLocation.Y / ActualHeight);
		}

		private void SetCenterAbslouteLocation(double x, double y)
		{
			_centerAbslouteLocation = new Point(x, y);
			// Only the move thumb and outer element follow here; the inner element is placed by
			// SetAbslouteLocationByCenterLocation or by the linear resize code.
			CenterElement(moveThumb, _centerAbslouteLocation);
			CenterElement(controlOuter, _centerAbslouteLocation);
		}

		private void SetCenterLocationByRelative(Point relativeCenterLocation)
		{
			var relativeCenterLocationX = relativeCenterLocation.X < 0 ? 0 : relativeCenterLocation.X > 1 ? 1 : relativeCenterLocation.X;
			var relativeCenterLocationY = relativeCenterLocation.Y < 0 ? 0 : relativeCenterLocation.Y > 1 ? 1 : relativeCenterLocation.Y;

			CenterPoint = new Point(relativeCenterLocationX, relativeCenterLocationY);
			SetCenterAbslouteLocation(CenterPoint.X * ActualWidth, CenterPoint.Y * ActualHeight);
		}

		private void SetCenterLocationByAbsoluteLocation()
		{
			// Uses the assigned size and canvas position of the unrotated box.
			var absoluteCenterLocationX = _controlLeft + _controlWidth / 2;
			var absoluteCenterLocationY = _controlTop + _controlHeight / 2;
			var absoluteCenterLocation = new Point(absoluteCenterLocationX, absoluteCenterLocationY);
			SetCenterLocationByAbsolute(absoluteCenterLocation);
		}

		private void SetAbslouteLocationByCenterLocation()
		{
			CenterElement(control, _centerAbslouteLocation);
			CenterElement(controlOuter, _centerAbslouteLocation);
		}

		private void SetLocation(double x, double y)
		{
			Canvas.SetLeft(control, x);
			Canvas.SetTop(control, y);
		}

		private void SetHandClosedCursorForResizeThumb(FrameworkElement fe, bool isMouseDown = true)
		{
			var cursorHelper = CursorHelper.Instance;
			fe.Cursor = isMouseDown ? cursorHelper.HandClosed : cursorHelper.HandOpen;
		}

		private void CenterElement(FrameworkElement element, Point center)
		{
			// Uses Height and Width rather than Actual* so elements resized just before are
			// centered without waiting for layout.
			Canvas.SetTop(element, center.Y - element.Height / 2);
			Canvas.SetLeft(element, center.X - element.Width / 2);
		}

		private void SetMaxHeight(double maxHeight)
		{
			control.MaxHeight = maxHeight;
		}

		private void SetHeight(double heightInner)
		{
			control.Height = heightInner;
			// E.g. an inner height of 100 on a 400 px control gives a Blend of 0.125; the render
			// sizes are published for consumers.
			Blend = control.Height / 2 / ActualHeight;
			controlOuter.Height = heightInner * _controlOuterToInnerRatio;
			_aspectRatio = control.Width / control.Height;

			InnerControlSize = control.RenderSize;
			OuterControlSize = controlOuter.RenderSize;
			ScreenImageSize = RenderSize;
		}

		private void SetWidth(double widthInner)
		{
			control.Width = widthInner;
			controlOuter.Width = widthInner * _controlOuterToInnerRatio;
			_aspectRatio = control.Width / control.Height;
			InnerControlSize = control.RenderSize;
			OuterControlSize = controlOuter.RenderSize;
			ScreenImageSize = RenderSize;
		}

		private void SetHeightByDragCorner(double heightInner, bool isInner = true)
		{
			// Inner handles scale both elements and keep the ratio; outer handles scale only the
			// outer one and recompute the ratio, e.g. inner 100 and outer target 300 give a ratio
			// of 3.
			if (isInner)
			{
				control.Height = heightInner;
				Blend = control.Height / 2 / ActualHeight;
				control.Width = control.Height * _aspectRatio;
				controlOuter.Height = heightInner * _controlOuterToInnerRatio;
				controlOuter.Width = controlOuter.Height * _aspectRatio;
			}
			else
			{
				controlOuter.Height = heightInner * _controlOuterToInnerRatio;
				controlOuter.Width = controlOuter.Height * _aspectRatio;
				_controlOuterToInnerRatio = controlOuter.Height / control.Height;
			}

			InnerControlSize = control.RenderSize;
			OuterControlSize = controlOuter.RenderSize;
			ScreenImageSize = RenderSize;
		}

		private void SetAngle(double angle)
		{
			// Invalidating measure makes the inner element refresh after the angle change.
			RotationCursorAngle = _rotateTransform!.Angle = angle;
			UpdateAngleRadians();
			control.InvalidateMeasure();
		}

		private void SetRenderTransformOrigin(Point point)
		{
			_renderTransformOrigin = point;
			control.RenderTransformOrigin = point;
			controlOuter.RenderTransformOrigin = point;
		}

		private double GetHypotenuse(double cathetus1, double cathetus2)
		{
			return Math.Sqrt(Math.Pow(cathetus1, 2) + Math.Pow(cathetus2, 2));
		}

		private double DegreesToRadians(double degrees)
		{
			return degrees * Math.PI / 180;
		}

		private double GetEllipseHeight(Point center, Point current, double aspectRatio)
		{
			// Height of an ellipse with the given width/height ratio through the point, e.g. ratio
			// 2 and offset (40, 0) give height 40 and width 80.
			return 2 / aspectRatio * Math.Sqrt(
				Math.Pow(current.X - center.X, 2) + Math.Pow(current.Y - center.Y, 2) * Math.Pow(aspectRatio, 2));
		}

		private bool IsCorner(HorizontalAlignment resizerHorizontalAlignment, VerticalAlignment resizerVerticalAlignment)
		{
			return (resizerVerticalAlignment == VerticalAlignment.Bottom ||
			        resizerVerticalAlignment == VerticalAlignment.Top) &&
			       (resizerHorizontalAlignment == HorizontalAlignment.Left ||
			        resizerHorizontalAlignment == HorizontalAlignment.Right);
		}

		private void UpdateAngleRadians()
		{
			// E.g. a transform angle of 30 gives π/6 for linear and 60 degrees, π/3, for radial.
			var angle = IsRadial ? 90 - _rotateTransform!.Angle : _rotateTransform!.Angle;
			AngleRadians = DegreesToRadians(angle);
		}

		private void ExecuteGradientChanged(bool isPreview)
		{
			// Previews only mark a pending update and start the timer; a final change cancels any
			// pending preview and executes immediately with false.
			if (isPreview)
			{
				_isPreviewUpdateNeeded = true;
				_previewUpdateTimer?.Start();
				return;
			}

			_isPreviewUpdateNeeded = false;
			_previewUpdateTimer?.Stop();
			GradientChangedCommand?.Execute(isPreview);
		}

		private void PreviewGradient()
		{
			// Sends the pending preview and stops the timer until the next preview change restarts
			// it.
			if (_isPreviewUpdateNeeded)
				GradientChangedCommand?.Execute(true);
			_previewUpdateTimer!.Stop();
		}

		#endregion
	}
}
