namespace Common.Infrastructure.Models
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using global::Common.Infrastructure.Images;

    /// <summary>
    /// Contract between the desktop and a linked phone. Events are plain Action delegates with no
    /// sender, so a handler shared by several models cannot tell which one raised the event. Phone
    /// link and cloud access are tracked by separate flags, so one can hold without the other.
    /// </summary>
    public interface IDeviceModel
    {
        /// <summary>
        /// Вызвается, когда телефон подключен, передает ip-адрес телефона
        /// </summary>
        event Action<string> DeviceConnected;

        /// <summary>
        /// Вызывается, когда телефон отключился
        /// </summary>
        event Action DeviceDisconnected;

        /// <summary>
        /// Вызывается, когда изменился QRCode для телефона
        /// </summary>
        event Action<IImage> QrCodeChanged;

        /// <summary>
        /// Вызывается при старте получения файлов с телефона
        /// </summary>
        event Action<string> FilesReceiveStart;

        /// <summary>
        /// Вызывается при старте получения файла с телефона
        /// </summary>
        event Action<string> FileReceiveStart;

        /// <summary>
        /// Вызывается при любом событии, кроме окончания получения файла или других файлов
        /// </summary>
        event Action<string> FileReceived;

        /// <summary>
        /// Вызывается после прихода всех файлов
        /// </summary>
        event Action AllFilesReceived;

        /// <summary>
        /// Вызывается при отмене получения файлов
        /// </summary>
        event Action FilesReceiveAborted;

        /// <summary>
        /// Вызывается после отправки файла на телефон
        /// </summary>
        event Action<string> FileSent;

        /// <summary>
        /// Вызывается когда изменился статус доступа к облаку
        /// </summary>
        event Action<bool> OnlineStatusChanged;

        /// <summary>
        /// Возвращает true, если телефон подключен
        /// </summary>
        bool IsDeviceConnected
        {
            // No event carries this flag's value; follow changes through DeviceConnected and
            // DeviceDisconnected.
            get;
        }

        /// <summary>
        /// Возвращает true, если есть доступ к облаку
        /// </summary>
        bool IsOnline
        {
            // OnlineStatusChanged passes the new value, so handlers need not read this property
            // back.
            get;
        }

        /// <summary>
        /// Хэш соединения
        /// </summary>
        string ConnectionHash
        {
            // Only a getter is declared, so consumers of this contract cannot set the hash.
            get;
        }

        /// <summary>
        /// Запускает соединение с телефоном, которое будет продолжаться до отключения или ошибки
        /// </summary>
        void StartConnect();

        /// <summary>
        /// Отключается от телефона
        /// </summary>
        /// <param name="isStoppedByUser">false - по desktop, true - пользователь отключился с телефона</param>
        void StopConnect(bool isStoppedByUser = false);

        /// <summary>
        /// Принудительно останавливает любую передачу файлов
        /// </summary>
        void AbortCurrentTransfer();

        /// <summary>
        /// Вызывается для передачи файлов на телефон
        /// </summary>
        /// <param name="files">Полный путь к файлу</param>
        Task SendFileToDeviceAsync(IEnumerable<string> files);
    }
}
