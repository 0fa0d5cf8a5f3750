using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.CrashLogging;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Plugin.Helpers;

/// <summary>
/// Creates a temporary script file which, on disposal, is run by the same executable with
/// elevated privileges.
/// </summary>
class ElevatedCommandProducer : IDisposable
{
    private readonly string _targetFilename;
    private readonly StreamWriter _fileStream;
    private List<Func<string>>? _errorHandlers;

    /// <summary>
    /// Creates an instance of this class.
    /// </summary>
    public ElevatedCommandProducer()
    {
        _targetFilename = Path.GetTempFileName();
        _fileStream = new StreamWriter(_targetFilename, append: false);
        // Switches the console to UTF-8 so non-ASCII paths in the script are read as written.
        _fileStream.WriteLine("chcp 65001");
    }

    /// <summary>
    /// Prints out a command to copy a file from <paramref name="sourcePath"/> to
    /// <paramref name="targetPath"/>.
    /// </summary>
    public void CopyFile(string sourcePath, string targetPath)
    {
        _fileStream.WriteLine($"COPY /Y \"{sourcePath}\" \"{targetPath}\"");
        BreakOnError(() => $"Failed to copy file. SourcePath = {sourcePath}, TargetPath = {targetPath}.");
    }

    /// <summary>
    /// Prints out a command to delete a file at <paramref name="path"/>.
    /// </summary>
    public void DeleteFile(string path)
    {
        _fileStream.WriteLine($"DEL /Q \"{path}\"");
        BreakOnError(() => $"Failed to delete file {path}.");
    }

    /// <summary>
    /// Prints out a command to write a value data to a registry key at <paramref name="regKey"/>.
    /// This command will create a value named <paramref name="value"/>, if it does not exist yet.
    /// </summary>
    public void WriteRegistryValue(string regKey, string value, string data)
    {
        _fileStream.WriteLine($"REG ADD \"{regKey}\" /v {value} /d \"{data}\" /t REG_SZ /f");
        BreakOnError(() => $"Cannot write registry value at {regKey}. Value = {value}, Data = {data}.");
    }

    /// <summary>
    /// The Nth registered step exits with code -N, so each negative exit code maps back to one
    /// message.
    /// </summary>
    private void BreakOnError(Func<string> handler)
    {
        _errorHandlers ??= [];
        _errorHandlers.Add(handler);

        // First step gives -1, third gives -3; zero stays reserved for success.
        int errorCode = -_errorHandlers.Count;
        _fileStream.WriteLine($"IF %errorlevel% NEQ 0 EXIT /b {errorCode}");
    }

    /// <inheritdoc />
    public void Dispose()
    {
        try
        {
            // The script must be flushed and closed before the elevated process can read it.
            _fileStream.Dispose();

            // The host executable is relaunched with "-exec" and only the temp file name without
            // its extension.
            string? filename = Process.GetCurrentProcess()?.MainModule?.FileName;

            Process? p = Process.Start(new ProcessStartInfo(filename)
            {
                Verb = "runas",
                UseShellExecute = true,
                Arguments = "-exec " + Path.GetFileNameWithoutExtension(_targetFilename)
            });

            p!.WaitForExit();

            if (p.ExitCode < 0)
            {
                // Exit code -3 gives index 2, the third registered handler.
                int index = -p.ExitCode - 1;
                // Negative codes outside the handler range are ignored without an error.
                if ((_errorHandlers?.Count ?? 0) > index)
                {
                    Func<string> errorFn = _errorHandlers![index]!;
                    throw new Exception(errorFn?.Invoke());
                }
            }
            else if (p.ExitCode > 0)
            {
                Log.Warning("ElevatedCommandConsumer process has exited with code "
                            + p.ExitCode);
            }
        }
        catch (Win32Exception ex) when (ex.NativeErrorCode == 1223)
        {
            // Pass out this final specific exception type 
            // in case the caller wishes to handle it differently.
            throw;
        }
        catch (Exception ex)
        {
            Log.Warning("ElevatedCommandProducer thrown an exception on disposing!");
            Log.Error(ex);
            
            // The script text is attached to the report before the finally block deletes the file.
            if (File.Exists(_targetFilename))
            {
                using (StreamReader sr = File.OpenText(_targetFilename))
                {
                    ex.AddSentryContext("Output", new Dictionary<string, object>()
                    {
                        ["Raw"] = sr.ReadToEnd()
                    });
                }
            }
            SentryLogger.CaptureException(new PluginInstallationException(ex));
            
            throw;
        }
        finally
        {
            // The temp script is removed on every path, including after a refusal.
            if (File.Exists(_targetFilename))
            {
                File.Delete(_targetFilename);
            }
        }
    }
}
