// Plain stand-in for the job host's SDK, which is not available; see README.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Print3d
{
    public interface IJobConfiguratorContext
    {
        IEnumerable<string> Files { get; }
    }

    public class JobConfiguratorContext : IJobConfiguratorContext
    {
        private string _jobFolder;

        public JobConfiguratorContext(string jobFolder)
        {
            _jobFolder = jobFolder;
        }

        public string JobFolder { get { return _jobFolder; } }

        public IEnumerable<string> Files { get { return new JobIOHub(_jobFolder).FilesIn("input"); } }
    }

    public static class ProcessorInputFormat
    {
        public static readonly Guid Amx = new Guid(1, 0, 0, new byte[8]);
        public static readonly Guid AmxMetadataOnly = new Guid(2, 0, 0, new byte[8]);
        public static readonly Guid AmxParts = new Guid(3, 0, 0, new byte[8]);
        public static readonly Guid AmxPartsMetadataOnly = new Guid(4, 0, 0, new byte[8]);
        public static readonly Guid AmxPlatform = new Guid(5, 0, 0, new byte[8]);
    }

    public class JobIOHub : IDisposable
    {
        private string _jobFolder;

        public JobIOHub(IJobConfiguratorContext context) : this(((JobConfiguratorContext)context).JobFolder)
        {
        }

        public JobIOHub(string jobRequestID)
        {
            if (!Directory.Exists(jobRequestID)) throw new DirectoryNotFoundException(jobRequestID);
            _jobFolder = Path.GetFullPath(jobRequestID);
        }

        internal string[] FilesIn(string subfolder)
        {
            var folder = Path.Combine(_jobFolder, subfolder);
            return Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(f => f).ToArray() : new string[0];
        }

        internal string[] CopyInto(IEnumerable<string> files, string subfolder)
        {
            var folder = Directory.CreateDirectory(Path.Combine(_jobFolder, subfolder)).FullName;
            return files.Select(f => { var copy = Path.Combine(folder, Path.GetFileName(f)); File.Copy(f, copy, true); return copy; }).ToArray();
        }

        public void Dispose()
        {
        }

        public override string ToString()
        {
            return _jobFolder;
        }
    }

    public abstract class JobIOTask : IDisposable
    {
        protected JobIOHub _hub;

        protected JobIOTask(JobIOHub hub)
        {
            _hub = hub;
        }

        public Guid FormatId { get; set; }

        public IEnumerable<string> FilePaths { get; set; }

        public abstract Task<bool> ExecuteAsync(CancellationToken token);

        public void Dispose()
        {
        }
    }

    public class JobInputRequest : JobIOTask
    {
        public JobInputRequest(JobIOHub hub) : base(hub)
        {
        }

        public bool ReplaceOriginalInput { get; set; }

        public IDictionary<string, string> Parameters { get; private set; }

        public override Task<bool> ExecuteAsync(CancellationToken token)
        {
            var files = _hub.FilesIn(FormatId.ToString());
            if (ReplaceOriginalInput && files.Length > 0)
            {
                var input = Path.Combine(_hub.ToString(), "input");
                if (Directory.Exists(input)) Directory.Delete(input, true);
                files = _hub.CopyInto(files, "input");
            }
            FilePaths = files;
            Parameters = files.ToDictionary(f => Path.GetFileName(f));
            return Task.FromResult(files.Length > 0);
        }
    }

    public class JobOutputApplying : JobIOTask
    {
        public JobOutputApplying(JobIOHub hub) : base(hub)
        {
        }

        public override Task<bool> ExecuteAsync(CancellationToken token)
        {
            if (!FilePaths.All(File.Exists)) return Task.FromResult(false);
            _hub.CopyInto(FilePaths, FormatId.ToString());
            return Task.FromResult(true);
        }
    }
}
