/*
 * Holds the export size settings and keeps width and height in the original aspect ratio across
 * the actual size, long edge, short edge and dimensions modes. Width, Height and EdgeSize all go
 * through CalculateSizeByWidth or CalculateSizeByHeight, which cap the derived side at
 * MaxEdgeSize. Every size change invokes SizeChanged. SetResize switches the mode and the visible
 * inputs, and CanExport rejects sizes past MaxEdgeSize.
 */
using System;
using System.Windows;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.Extensions;
using Common.MVVM;
using Common.Settings;

namespace Common.ExportDialog.ViewModels;

public class ResizeParametersViewModel : ObservableItem
{
    #region private

    /// <summary>
    /// Upper limit for either side; it caps the derived side and is also checked by CanExport.
    /// </summary>
    private const int MaxEdgeSize = 15000;

    private ResizeTypes _resizeType;

    private readonly int _widthOriginal;
    private readonly int _heightOriginal;
    private int _width;
    private int _height;
    private int _edgeSize;

    private bool _isEdgeSizeVisible;
    private bool _isWidthVisible;
    private bool _isHeightVisible;
    private bool _isMultiplyVisible;
    private bool _isSizeFixed;

    /// <summary>
    /// Width over height as a float. It stays 0 for the parameterless multi-export constructor,
    /// which turns off aspect keeping and edge-based sizing.
    /// </summary>
    private readonly float _ratio;

    #endregion

    #region internal

    internal Action SizeChanged;

    #endregion

    #region public

    /// <summary>
    /// Leaves the originals, the size and the ratio at 0.
    /// </summary>
    public ResizeParametersViewModel()
    {
        IsMultiExport = true;
    }

    public ResizeParametersViewModel(int width, int height)
    {
        IsMultiExport = false;

        _widthOriginal = width;
        _heightOriginal = height;
        _width = width;
        _height = height;
        _ratio = (float) width / height;
    }

    public bool IsMultiExport { get; }

    /// <summary>
    /// Recalculates and notifies on every assignment, even when the value is unchanged.
    /// </summary>
    public int EdgeSize
    {
        get => _edgeSize;
        set
        {
            _edgeSize = value;

            CalculateImageSize();

            RaisePropertyChanged(nameof(EdgeSize));
        }
    }

    public int Width
    {
        get => _width;
        set
        {
            // Non-positive and unchanged values are ignored, so re-setting the current width
            // raises nothing.
            if (value <= 0 || _width == value)
            {
                return;
            }

            if (_ratio > 0)
            {
                // Example: for 4000x3000 (ratio 1.333), setting 2000 gives 2000x1500. Setting
                // 30000 caps height at 15000 and gives 20000x15000.
                var newSize = CalculateSizeByWidth(value);

                _width = Convert.ToInt32(newSize.Width);
                _height = Convert.ToInt32(newSize.Height);
            }
            else
            {
                _width = value;
            }

            RaisePropertyChanged(nameof(Width));
            RaisePropertyChanged(nameof(Height));

            SizeChanged?.Invoke();
        }
    }

    public int Height
    {
        get => _height;
        set
        {
            if (value <= 0 || _height == value)
            {
                return;
            }

            if (_ratio > 0)
            {
                var newSize = CalculateSizeByHeight(value);

                _width = Convert.ToInt32(newSize.Width);
                _height = Convert.ToInt32(newSize.Height);
            }
            else
            {
                _height = value;
            }

            RaisePropertyChanged(nameof(Width));
            RaisePropertyChanged(nameof(Height));

            SizeChanged?.Invoke();
        }
    }

    public bool IsSizeFixed
    {
        get => _isSizeFixed;
        set
        {
            if (_isSizeFixed != value)
            {
                _isSizeFixed = value;
                RaisePropertyChanged(nameof(IsSizeFixed));
            }
        }
    }

    public bool IsMultiplyVisible
    {
        get => _isMultiplyVisible;
        set
        {
            if (_isMultiplyVisible != value)
            {
                _isMultiplyVisible = value;
                RaisePropertyChanged(nameof(IsMultiplyVisible));
            }
        }
    }

    public bool IsWidthVisible
    {
        get => _isWidthVisible;
        set
        {
            if (_isWidthVisible != value)
            {
                _isWidthVisible = value;
                RaisePropertyChanged(nameof(IsWidthVisible));
            }
        }
    }

    public bool IsHeightVisible
    {
        get => _isHeightVisible;
        set
        {
            if (_isHeightVisible != value)
            {
                _isHeightVisible = value;
                RaisePropertyChanged(nameof(IsHeightVisible));
            }
        }
    }

    public bool IsEdgeSizeVisible
    {
        get => _isEdgeSizeVisible;
        set
        {
            if (_isEdgeSizeVisible != value)
            {
                _isEdgeSizeVisible = value;
                RaisePropertyChanged(nameof(IsEdgeSizeVisible));
            }
        }
    }

    /// <summary>
    /// Any value outside the four listed modes only stores the type; nothing else changes.
    /// </summary>
    public void SetResize(ResizeTypes resizeType)
    {
        _resizeType = resizeType;

        switch (_resizeType)
        {
            case ResizeTypes.ActualSize:
                SetActualSize();
                break;
            case ResizeTypes.LongEdge:
                SetLongEdge();
                break;
            case ResizeTypes.ShortEdge:
                SetShortEdge();
                break;
            case ResizeTypes.Dimensions:
                SetDimensions();
                break;
        }
    }

    /// <summary>
    /// True only when both sides are at most 15000. A width scaled from a capped height, as in
    /// 20000x15000, fails here.
    /// </summary>
    public bool CanExport()
    {
        return !(Width > MaxEdgeSize) && !(Height > MaxEdgeSize);
    }

    #endregion

    #region private

    private void SetActualSize()
    {
        IsSizeFixed = true;
        IsMultiplyVisible = IsMultiExport ? false : true;
        IsWidthVisible = IsMultiExport ? false : true;
        IsHeightVisible = IsMultiExport ? false : true;
        IsEdgeSizeVisible = false;

        // When the ratio applies, setting Width also sets the matching height, so the Height
        // assignment after it is usually ignored as unchanged.
        Width = _widthOriginal;
        Height = _heightOriginal;
    }

    private void SetLongEdge()
    {
        IsSizeFixed = false;
        IsMultiplyVisible = false;
        IsHeightVisible = false;
        IsWidthVisible = false;
        IsEdgeSizeVisible = true;

        // Starts at the longer original side, e.g. 4000 for 4000x3000; assigning EdgeSize
        // recomputes the size.
        EdgeSize = _widthOriginal > _heightOriginal ? _widthOriginal : _heightOriginal;
    }

    private void SetShortEdge()
    {
        IsSizeFixed = false;
        IsMultiplyVisible = false;
        IsHeightVisible = false;
        IsWidthVisible = false;
        IsEdgeSizeVisible = true;

        EdgeSize = _widthOriginal < _heightOriginal ? _widthOriginal : _heightOriginal;
    }

    private void SetDimensions()
    {
        IsSizeFixed = false;
        IsMultiplyVisible = true;
        IsWidthVisible = true;
        IsHeightVisible = true;
        IsEdgeSizeVisible = false;

        Width = _widthOriginal;
        Height = _heightOriginal;
    }

    private void CalculateImageSize()
    {
        if (_ratio == 0 || _edgeSize <= 0)
        {
            return;
        }

        var isWidthGreater = _widthOriginal > _heightOriginal;
        Size newSize;

        // Picks the axis the edge refers to. Long edge on a wider image, and short edge on a
        // taller or square one, size by width; the rest size by height. Example: 4000x3000 with
        // short edge 1000 sizes by height to 1333x1000.
        if ((_resizeType == ResizeTypes.LongEdge && isWidthGreater) ||
            (_resizeType == ResizeTypes.ShortEdge && !isWidthGreater))
        {
            newSize = CalculateSizeByWidth(_edgeSize);
        }
        else
        {
            newSize = CalculateSizeByHeight(_edgeSize);
        }

        // The fields are written directly, bypassing the Width and Height setters and their
        // checks, so the notifications are raised here instead.
        _width = Convert.ToInt32(newSize.Width);
        _height = Convert.ToInt32(newSize.Height);

        RaisePropertyChanged(nameof(Width));
        RaisePropertyChanged(nameof(Height));

        SizeChanged?.Invoke();
    }

    /// <summary>
    /// Derives width from height, capped at MaxEdgeSize; when the width is capped, the height is
    /// recomputed to fit. Example: ratio 1.333 and height 12000 give a width of 16000, capped to
    /// 15000, so the height becomes 11250. Convert.ToInt32 rounds to the nearest integer, with ties
    /// going to even.
    /// </summary>
    private Size CalculateSizeByHeight(int height)
    {
        var width = Math.Min(Convert.ToInt32(height * _ratio), MaxEdgeSize);
        var actualHeight = width == MaxEdgeSize ? Convert.ToInt32(width / _ratio) : height;

        return new Size(width, actualHeight);
    }

    /// <summary>
    /// Mirrors CalculateSizeByHeight: height comes from width divided by the ratio, and only a
    /// capped height changes the width.
    /// </summary>
    private Size CalculateSizeByWidth(int width)
    {
        var height = Math.Min(Convert.ToInt32(width / _ratio), MaxEdgeSize);
        var actualWidth = height == MaxEdgeSize ? Convert.ToInt32(height * _ratio) : width;

        return new Size(actualWidth, height);
    }

    #endregion
}
