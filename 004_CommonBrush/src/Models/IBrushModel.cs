using System;
using System.Threading.Tasks;
using System.Windows;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Brush.Models
{
    public interface IBrushModel
    {
        /// <summary>
        /// Режим кисти.
        /// </summary>
        BrushModeEnum SelectedBrushMode { get; }

        /// <summary>
        /// Присвоить режим кисти.
        /// </summary>
        /// <param name="brushMode">Режим кисти.</param>
        void SetBrushMode(BrushModeEnum brushMode);

        /// <summary>
        /// Starts sending mask data for display; StopReceiveMask ends it.
        /// </summary>
        void StartReceiveMask();

        void StopReceiveMask();

        /// <summary>
        /// Переключить режим кисти.
        /// </summary>
        void ChangeBrushMode();

        /// <summary>
        /// Установка настроек кисти.
        /// </summary>
        /// <param name="brushSetting">Настройки кисти.</param>
        void SetBrushSettings(BrushSettingWrapper brushSetting);

        /// <summary>
        /// Возвращает возможность установки режимов кисти.
        /// </summary>
        /// <returns>Возвращает возможность установки режимов кисти.</returns>
        bool CanSetBrushMode();

        /// <summary>
        /// Возвращает возможность вставки маски.
        /// </summary>
        /// <returns>Возвращает возможность вставки маски.</returns>
        bool CanPasteMask();

        /// <summary>
        /// Событие изменения режима кисти.
        /// </summary>
        event Action<BrushModeEnum> BrushModeChanged;

        /// <summary>
        /// Событие изменения текущей маски.
        /// </summary>
        event Action CurrentLayoutChanged;

        /// <summary>
        /// Событие изменение текущего изображения по нажатию на кнопку "Сравнить Было/Стало".
        /// </summary>
        event Action<ImageVary> ImageCurrentChanged;

        /// <summary>
        /// Событие изменение текущего изображения по нажатию на кнопку "Выделить часть (Было/Стало)".
        /// </summary>
        event Action<ImageVary> PartImageCurrentChanged;

        /// <summary>
        /// Задать настройки маски.
        /// </summary>
        /// <param name="maskSetting">Настройки маски.</param>
        void SetMaskSettings(uint layerId, MaskSettingWrapper maskSetting);

        /// <summary>
        /// Асинхронный запуск потока.
        /// </summary>
        /// <returns>Задача.</returns>
        Task StartStrokeAsync();

        /// <summary>
        /// Applies the brush at one point of the current stroke, between StartStrokeAsync and
        /// StopStroke.
        /// </summary>
        void Stroke(Point point);

        /// <summary>
        /// Остановить поток.
        /// </summary>
        void StopStroke();

        /// <summary>
        /// Вызвать очистку маски для кисти.
        /// </summary>
        /// <param name="layerID">ID слоя с маской.</param>
        void ClearMask(UInt32 layerID);

        /// <summary>
        /// Counterpart of NavigateTo for leaving the brush view.
        /// </summary>
        void NavigateFrom();

        /// <summary>
        /// Выполняет инвертирование маски.
        /// </summary>
        /// <param name="layerID">ID слоя с маской.</param>
        void InvertMask(UInt32 layerID);

        /// <summary>
        /// Gives the model the document whose layers and masks it will work on.
        /// </summary>
        void NavigateTo(IImageDocument document);

        /// <summary>
        /// Выполняет заливку маски.
        /// </summary>
        /// <param name="layerID">ID слоя с маской.</param>
        void FillMask(UInt32 layerID);

        /// <summary>
        /// Копирует маску.
        /// </summary>
        /// <param name="layerID">ID слоя с маской.</param>
        void CopyMask(UInt32 layerID);

        /// <summary>
        /// Вставляет в маску скопированное значение.
        /// </summary>
        /// <param name="layerID">ID слоя с маской.</param>
        void PasteMask(UInt32 layerID);
    }
}
