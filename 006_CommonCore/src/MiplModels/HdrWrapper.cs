/*
 * Validates a set of bracket image files and merges them through the native HDR merger, keeping
 * the two merged outputs in properties. GetHDRPathesError is the validation step. It records its
 * outcome in two fields, and GetLastHDRPathesError and GetLastImagesSize read those fields back,
 * so the getters reflect only the most recent validation call. MakeHDR creates a new native merger
 * for each call and relays the merger's progress phases through MakeHDRStatus. Image size and bits
 * per channel come from the injected EXIF loader.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security;
using Common.Core.Interfaces;
using Common.Files.Helpers;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using MiplWrapper;
using Unity;

namespace Common.Core.MiplModels
{
    public class HdrWrapper
    {
        private readonly IResultFactory _resultFactory;
        private readonly IConvertImageHelper _convertImageHelper;
        private readonly IExifLoader _exifLoader;

        /// <summary>
        /// Raised with each phase number that the native merger reports through MakeHDRCallBack;
        /// with no subscribers the phase is dropped.
        /// </summary>
        public event Action<int> MakeHDRStatus;

        /// <summary>
        /// Size of the first image from the last validation that passed; it stays an empty Size
        /// after any failed check.
        /// </summary>
        private Size _lastImagesSize;
        /// <summary>
        /// Outcome of the last GetHDRPathesError call; None means it passed or no call has been
        /// made yet.
        /// </summary>
        private HDRPathesErrorEnum _lastHDRPathesError;

        /// <summary>
        /// Set by MakeHDR from the first item of the native result; replaced on every call.
        /// </summary>
        public IMiplImage MiplImage { get; private set; }
        /// <summary>
        /// Set by MakeHDR from the second item of the native result.
        /// </summary>
        public MiplImageData MiplMiddle { get; private set; }

        [InjectionConstructor]
        public HdrWrapper(IResultFactory resultFactory, IConvertImageHelper convertImageHelper, IExifLoader exifLoader)
        {
            _resultFactory = resultFactory.OrThrowIfNull(nameof(resultFactory));
            _convertImageHelper = convertImageHelper.OrThrowIfNull(nameof(convertImageHelper));
            _exifLoader = exifLoader.OrThrowIfNull(nameof(exifLoader));
        }

        /// <summary>
        /// Runs the native merge with MakeHDRCallBack as the progress callback, so MakeHDRStatus
        /// fires while the merge is in progress. The native merger is disposed once its two results
        /// have been stored.
        /// </summary>
        public void MakeHDR(string[] pathToFiles, HDRSettingWrapper settings)
        {
            var mipl = new MiplHDR();

            var result = mipl.MakeHDR(_resultFactory, _convertImageHelper, pathToFiles.ToList(), settings,
                        MakeHDRCallBack);

            MiplImage = result.Item1;
            MiplMiddle = result.Item2;

            mipl.Dispose();
        }

        public void MakeHDRCallBack(int phase)
        {
            RaiseMakeHDRStatus(phase);
        }

        /// <summary>
        /// The attributes let this method catch an AccessViolationException raised in native code.
        /// The exception is rethrown as a NullReferenceException with a readable message, and the
        /// finally block disposes the native merger whether the call succeeds or fails.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public static List<KeyValuePair<string, float>> SortPathsByEV(List<string> pathToFiles)
        {
            var mipl = new MiplHDR();
            try
            {
                return mipl.SortPathsByEV(pathToFiles);
            }
            catch (AccessViolationException)
            {
                throw new NullReferenceException("Mipl failed to open image file(s)");
            }
            finally
            {
                mipl.Dispose();
            }
        }

        /// <summary>
        /// Maps the three reader codes tested below to specific translated messages and maps any
        /// other code to a generic one; only the unsupported-format message includes fileName.
        /// </summary>
        private string ParseError(MiplReaderErrorCode code, string fileName)
        {
            if (code == MiplReaderErrorCode.IR_NOT_SUPPORTED_IMAGE_SIZE)
            {
                return TranslatorExtension.Translate("Incorrect image size.\\nThe minimum image size is 50x50 pixels.");
            }
            if (code == MiplReaderErrorCode.IR_NOT_SUPPORTED_FORMAT)
            {
                return string.Format(TranslatorExtension.Translate("The file {0} could not be opened.\\nIt may be damaged or use a file format that application doesn't recognize."), fileName);
            }
            if (code == MiplReaderErrorCode.IR_FILE_NOT_EXIST)
            {
                return TranslatorExtension.Translate("Incorrect image. File not found.");
            }
            return TranslatorExtension.Translate("Incorrect image.");
        }

        /// <summary>
        /// Runs the checks in a fixed order and stops at the first failure. It returns a translated
        /// message and records the matching enum value. An empty string means the set passed, and
        /// in that case the first image's size is kept for GetLastImagesSize.
        /// </summary>
        public string GetHDRPathesError(string[] pathToFiles)
        {
            var error = string.Empty;

            // Reset first so that a failed call never leaves the previous call's size or error
            // behind.
            _lastImagesSize = new Size();
            _lastHDRPathesError = HDRPathesErrorEnum.None;

            if (pathToFiles == null || !pathToFiles.Any())
            {
                error = TranslatorExtension.Translate("No files to open.");
                _lastHDRPathesError = HDRPathesErrorEnum.NoFilesToOpen;
                return error;
            }

            // Without this permission, three paths pass and four or more fail.
            if (!ApplicationHelper.IsEnabled(PermissionEnum.Hdr2019) && pathToFiles.Length > 3)
            {
                error = TranslatorExtension.Translate("Aurora HDR Express can not merge more than 3 brackets.\\nTo merge 4 and more exposure brackets, get Aurora HDR 2019.\\nYou’ll also get access to additional tools and features.");
                _lastHDRPathesError = HDRPathesErrorEnum.WrongFilesCount;
                return error;
            }

            // Only the first file name is checked here; each other file is checked inside the
            // loop, after its size checks.
            if (!ImageFileTypes.CheckFileName(pathToFiles[0]))
            {
                error = string.Format(
                        TranslatorExtension.Translate("The file {0} could not be opened.\\nIt may be damaged or use a file format that application doesn't recognize."),
                        pathToFiles[0]);

                _lastHDRPathesError = HDRPathesErrorEnum.CannotOpenFile;
                return error;
            }

            var firstExtension = Path.GetExtension(pathToFiles[0]);
            
            if (!ApplicationHelper.IsEnabled(PermissionEnum.Raw))
            {
                // Unlike the other failures, this one returns the bare extension text instead of a
                // sentence, together with RawFormat. The ?. on firstExtension keeps a null
                // extension from throwing.
                if (ImageFileTypes.IsRawExtension(firstExtension?.ToLower()))
                {
                    error = firstExtension;
                    _lastHDRPathesError = HDRPathesErrorEnum.RawFormat;
                    return error;
                }
            }

            var firstImageSize = GetImageSize(pathToFiles[0]);
            // An empty Size is the loader's sign that it could not read the file.
            if (firstImageSize == Size.Empty)
            {
                error = string.Format(
                    TranslatorExtension.Translate(
                        "The file {0} could not be opened.\\nIt may be damaged or use a file format that application doesn't recognize."),
                    pathToFiles[0]);

                _lastHDRPathesError = HDRPathesErrorEnum.CannotOpenFile;
                return error;
            }

            //If only 1 image return empty error message
            if (!pathToFiles.Skip(1).Any())
            {
                _lastImagesSize = firstImageSize;
                return error;
            }

            // The first file's depth is the reference for every later file; a single-file set
            // returns above without reading any depth.
            var firstColorDepth = GetColorDepth(pathToFiles[0]);

            for (var i = 1; i < pathToFiles.Length; i++)
            {
                var currentFile = pathToFiles[i];

                var currentImageSize = GetImageSize(currentFile);

                if (currentImageSize == Size.Empty)
                {
                    error = string.Format(
                        TranslatorExtension.Translate(
                            "The file {0} could not be opened.\\nIt may be damaged or use a file format that application doesn't recognize."),
                        currentFile);

                    _lastHDRPathesError = HDRPathesErrorEnum.CannotOpenFile;
                    return error;
                }

                // Example: if the first image is 6000x4000, a 3000x2000 image fails here with
                // UnsupportedSize. A 4000x6000 image passes this check but fails the width test
                // below with WrongOrientation. The message uses i + 1, so loop index 1 is reported
                // as image 2.
                if (!AreSizesSimilar(currentImageSize, firstImageSize))
                {
                    error = string.Format(TranslatorExtension.Translate("Error\\nFirst image is {0} but image {1} is {2}.\\nImages do not have the same width and height."),
                        firstImageSize, i + 1, currentImageSize);
                    _lastHDRPathesError = HDRPathesErrorEnum.UnsupportedSize;
                    return error;
                }

                // By this point the two sizes are either equal or swapped, so differing widths can
                // only mean a rotated frame.
                if (currentImageSize.Width != firstImageSize.Width)
                {
                    error = TranslatorExtension.Translate("Error\\nImages do not have the same orientation.");
                    _lastHDRPathesError = HDRPathesErrorEnum.WrongOrientation;
                    return error;
                }

                if (!ImageFileTypes.CheckFileName(currentFile))
                {
                    error = string.Format(
                        TranslatorExtension.Translate(
                            "The file {0} could not be opened.\\nIt may be damaged or use a file format that application doesn't recognize."),
                        currentFile);

                    _lastHDRPathesError = HDRPathesErrorEnum.CannotOpenFile;
                    return error;
                }

                var currentExtension = Path.GetExtension(currentFile);
                // Extensions are compared case-insensitively, and .tif and .tiff count as equal.
                if (!IsExtentionsEqual(currentExtension, firstExtension))
                {
                    error = TranslatorExtension.Translate("Error\\nAll images should have the same file extension.");
                    _lastHDRPathesError = HDRPathesErrorEnum.NotSameExtension;
                    return error;
                }

                var currentColorDepth = GetColorDepth(currentFile);
                // Each file is compared with the first file only.
                if (currentColorDepth != firstColorDepth)
                {
                    error = TranslatorExtension.Translate("Error\\nImages do not have the same number of bits per channel.");
                    _lastHDRPathesError = HDRPathesErrorEnum.NotSameColorDepth;
                    return error;
                }
            }

            // Stored only when every file has passed every check.
            _lastImagesSize = firstImageSize;
            return error;
        }

        /// <summary>
        /// Returns an empty Size unless the last GetHDRPathesError call passed.
        /// </summary>
        public Size GetLastImagesSize()
        {
            return _lastImagesSize;
        }

        public HDRPathesErrorEnum GetLastHDRPathesError()
        {
            return _lastHDRPathesError;
        }

        public Size GetImageSize(string pathToFile)
        {
            return _exifLoader.GetImageSize(pathToFile);
        }

        public int GetColorDepth(string fileName)
        {
            return _exifLoader.GetColorDepth(fileName);
        }

        /// <summary>
        /// Example: 6000x4000 matches both 6000x4000 and 4000x6000, but not 6000x3000.
        /// </summary>
        private static bool AreSizesSimilar(Size size1, Size size2)
        {
            //Assert portrait and landscape orientation as similar
            return (size1.Height == size2.Height && size1.Width == size2.Width) ||
                (size1.Height == size2.Width && size1.Width == size2.Height);
        }

        private void RaiseMakeHDRStatus(int phase)
        {
            MakeHDRStatus?.Invoke(phase);
        }

        //f.e. case .tif and .tiff
        private bool IsExtentionsEqual(string ext1, string ext2)
        {
            // A null or empty extension on either side counts as a mismatch, so two files that
            // both lack an extension still fail the comparison.
            if (string.IsNullOrEmpty(ext1) || string.IsNullOrEmpty(ext2))
            {
                return false;
            }

            if (ext1.ToLower() == ext2.ToLower())
            {
                return true;
            }

            // Example: ".TIF" and ".tiff" are different strings but both lowercase into this pair,
            // so they match.
            if (ext1.ToLower() == ".tiff" || ext1.ToLower() == ".tif")
            {
                if (ext2.ToLower() == ".tiff" || ext2.ToLower() == ".tif")
                {
                    return true;
                }
            }

            return false;
        }
    }
}
