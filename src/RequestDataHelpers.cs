/*
 * Runs input requests and output applications against a job I/O hub synchronously, blocking on
 * each async task's Result. Requested data types map to processor input format GUIDs. Each request
 * replaces the original input and returns the resulting file paths or parameters, and a false task
 * result becomes an InvalidOperationException. Applying outputs reports success as a bool instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Print3d;

namespace JobRequests
{
    public class RequestDataHelpers
    {
        public enum EnumRequestedDataType
        {
            Amx = 0,
            AmxMetadataOnly,
            AmxParts,
            AmxPartsMetadataOnly,
            AmxPlatform
        }

        /// <summary>
        /// Maps each enum member to the matching ProcessorInputFormat GUID. A value outside the
        /// five named members, such as a cast integer, falls through to the ArgumentException.
        /// </summary>
        static Guid EnumTypeToGuid(EnumRequestedDataType formatId)
        {
            switch(formatId)
            {
                case EnumRequestedDataType.Amx:
                    return ProcessorInputFormat.Amx;
                case EnumRequestedDataType.AmxMetadataOnly:
                    return ProcessorInputFormat.AmxMetadataOnly;
                case EnumRequestedDataType.AmxParts:
                    return ProcessorInputFormat.AmxParts;
                case EnumRequestedDataType.AmxPartsMetadataOnly:
                    return ProcessorInputFormat.AmxPartsMetadataOnly;
                case EnumRequestedDataType.AmxPlatform:
                    return ProcessorInputFormat.AmxPlatform;
            }

            throw new ArgumentException("Unsupported type for request.");
        }
        
        /// <summary>
        /// Opens its own hub from the request ID and disposes it before returning, so the paths are
        /// copied to an array while the request is still alive.
        /// </summary>
        public static string[] RequestDataFiles(string jobRequestID, RequestDataHelpers.EnumRequestedDataType dataType = RequestDataHelpers.EnumRequestedDataType.AmxMetadataOnly)
        {
            using(var jobIoHub = new JobIOHub(jobRequestID))
            using (var inputRequest = new JobInputRequest(jobIoHub))
            {
                inputRequest.FormatId = EnumTypeToGuid(dataType);
                inputRequest.ReplaceOriginalInput = true;
                using (var task = inputRequest.ExecuteAsync(CancellationToken.None))
                {
                    // Reading Result blocks the calling thread until the request finishes, and a
                    // false result is reported as missing input.
                    if (!task.Result) throw new InvalidOperationException("No input provided.");
                }

                return inputRequest.FilePaths.ToArray();
            }
        }

        /// <summary>
        /// Works the same as the ID overload but uses a hub owned by the caller, which it leaves
        /// undisposed.
        /// </summary>
        public static string[] RequestDataFiles(JobIOHub jobIoHub,
                                                RequestDataHelpers.EnumRequestedDataType dataType = RequestDataHelpers.EnumRequestedDataType.AmxMetadataOnly)
        {
            using(var inputRequest = new JobInputRequest(jobIoHub))
            {
                inputRequest.FormatId = EnumTypeToGuid(dataType);
                inputRequest.ReplaceOriginalInput = true;
                using (var task = inputRequest.ExecuteAsync(CancellationToken.None))
                {
                    if(!task.Result) throw new InvalidOperationException("No input provided.");
                }

                return inputRequest.FilePaths.ToArray();
            }
        }

        /// <summary>
        /// Returns the task's result instead of throwing, so failure to apply the files shows up as
        /// false.
        /// </summary>
        public static bool TryApplyDataFiles(JobIOHub jobIoHub,
                                             Guid outputFormat,
                                             IEnumerable<string> dataFiles)
        {
            using (var applyOutput = new JobOutputApplying(jobIoHub))
            {
                applyOutput.FormatId = outputFormat;
                applyOutput.FilePaths = dataFiles;
                using (var task = applyOutput.ExecuteAsync(CancellationToken.None))
                {
                    return task.Result;
                }
            }
        }

        public static IDictionary<string, string> RequestAndReplaceDataForPrint(IJobConfiguratorContext context,
                                                                                Guid inputFormat)
        {
            // When the context already carries files, nothing is requested and an empty dictionary
            // is returned. A null or empty Files collection leads to the request.
            if (context.Files != null && context.Files.Count() > 0)
            {
                return new Dictionary<string, string>();
            }
            using (var jobIoHub = new JobIOHub(context))
            using (var inputRequest = new JobInputRequest(jobIoHub))
            {
                inputRequest.FormatId = inputFormat;
                inputRequest.ReplaceOriginalInput = true;
                using(var task = inputRequest.ExecuteAsync(CancellationToken.None))
                {
                    if (!task.Result) throw new InvalidOperationException("No input provided.");
                }

                // Parameters is returned as it stands, read before the request and hub are
                // disposed.
                return inputRequest.Parameters;
            }
        }
        
    }
}
