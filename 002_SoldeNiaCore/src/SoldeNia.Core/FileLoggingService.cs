/*
 * Appends text lines to a log file, each optionally prefixed with the local time in round-trip
 * format and a comma, and rolls the file into numbered archives before it would pass 10 MiB. Each
 * LogAsync call creates the directory if needed and builds the line. Then, holding a one-slot
 * semaphore, it checks the size, rotates if needed and appends by opening, writing and closing the
 * file. The semaphore orders writes only within one instance, and after Dispose further LogAsync
 * calls throw ObjectDisposedException.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace SoldeNia.Core.Services
{
    public sealed class FileLoggingService : SoldeNia.WPF.Infrastructure.Logging.ILogger, IAsyncDisposable, IDisposable
    {
        private readonly bool addTimeStamp;
        private readonly FileInfo file;
        private readonly SemaphoreSlim writeLock = new(1, 1);
        /// <summary>
        /// 10 * 1024 * 1024 = 10,485,760 bytes.
        /// </summary>
        private const long MaxFileSizeBytes = 10 * 1024 * 1024;
        /// <summary>
        /// Archives kept beside the log: for app.log these are app.1.log, the newest, through
        /// app.3.log, the oldest.
        /// </summary>
        private const int RetainedFileCount = 3;
        private bool disposed;
        public FileLoggingService(FileInfo file, bool addTimeStamp = true)
        {
            this.file = file ?? throw new ArgumentNullException(nameof(file));
            this.addTimeStamp = addTimeStamp;
        }

        public void Dispose()
        {
            if (disposed)
                return;

            writeLock.Dispose();
            disposed = true;
            GC.SuppressFinalize(this);
        }

        public ValueTask DisposeAsync()
        {
            Dispose();
            return ValueTask.CompletedTask;
        }

        public Task LogAsync(string data)
        {
            ObjectDisposedException.ThrowIf(disposed, this);
            return LogAsync(data, file);
        }

        /// <summary>
        /// Writes to the given file instead of the constructor's, under the same lock and rotation
        /// rules.
        /// </summary>
        public async Task LogAsync(string data, FileInfo file)
        {
            ArgumentNullException.ThrowIfNull(file);
            ObjectDisposedException.ThrowIf(disposed, this);

            var logDirectory = file.Directory;
            if (logDirectory is null)
            {
                throw new InvalidOperationException("The log file must have a valid directory.");
            }
            if (!logDirectory.Exists)
            {
                logDirectory.Create();
            }

            var line = BuildLogLine(data);

            await writeLock.WaitAsync().ConfigureAwait(false);
            try
            {
                // Counts the UTF-8 bytes of the line plus the platform newline, matching what
                // WriteLineAsync adds; "abc" with "\r\n" is 5 bytes.
                RollIfNeeded(file, Encoding.UTF8.GetByteCount(line + Environment.NewLine));
                await AppendLineAsync(file.FullName, line).ConfigureAwait(false);
            }
            finally
            {
                writeLock.Release();
            }


        }

        private static async Task AppendLineAsync(string path, string line)
        {
            // Because the writer and stream are disposed before the lock is released, the line is
            // flushed and the handle closed before RollIfNeeded can next move the file;
            // FileShare.ReadWrite lets other readers hold it open meanwhile.
            await using var stream = new FileStream(
                path,
                FileMode.Append,
                FileAccess.Write,
                FileShare.ReadWrite,
                bufferSize: 4096,
                useAsync: true);

            await using var writer = new StreamWriter(stream, Encoding.UTF8);

            await writer.WriteLineAsync(line).ConfigureAwait(false);
            await writer.FlushAsync().ConfigureAwait(false);
        }

        private static void RollIfNeeded(FileInfo file, int incomingLineBytes)
        {
            // Use current file length; incoming line size gives us a cheap threshold check.
            file.Refresh();

            // A missing file needs no rolling; the append that follows creates it.
            if (!file.Exists)
            {
                return;
            }

            // Rolls only when the new line would pass the limit: 10,485,700 existing plus 100
            // incoming is 10,485,800, above 10,485,760, so it rolls; landing exactly on the limit
            // does not.
            if (file.Length + incomingLineBytes <= MaxFileSizeBytes)
            {
                return;
            }

            var directory = file.DirectoryName ?? throw new InvalidOperationException("The log file must have a valid directory.");
            var baseName = Path.GetFileNameWithoutExtension(file.Name);
            var extension = file.Extension;

            // Deleting the oldest archive first frees the .3 slot, so the shift below can move .2
            // into it.
            var oldest = Path.Combine(directory, ($"{baseName}.{RetainedFileCount}{extension}"));
            if (File.Exists(oldest))
            {
                File.Delete(oldest);
            }

            // Shift existing archives: .2 -> .3, .1 -> .2
            for (var i = RetainedFileCount - 1; i >= 1; i--)
            {
                var sourceArchive = Path.Combine(directory, $"{baseName}.{i}{extension}");
                var targetArchive = Path.Combine(directory, $"{baseName}.{i + 1}{extension}");

                if (File.Exists(sourceArchive))
                {
                    if (File.Exists(targetArchive))
                    {
                        File.Delete(targetArchive);
                    }
                    File.Move(sourceArchive, targetArchive);
                }
            }

            // Move current log to .1
            var firstArchive = Path.Combine(directory, baseName + ".1" + extension);

            if (File.Exists(firstArchive))
            {
                File.Delete(firstArchive);
            }

            // After this move nothing is left at the log path, so the caller's append starts a
            // fresh file.
            File.Move(file.FullName, firstArchive);
        }

        private string BuildLogLine(string data)
        {
            // Null data becomes an empty line, or an empty field after the timestamp.
            data ??= string.Empty;

            if (!addTimeStamp)
            {
                return data;
            }

            return string.Create(
                CultureInfo.InvariantCulture,
                $"{DateTime.Now:O},{data}");
        }
    }
}
