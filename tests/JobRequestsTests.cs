/*
 * Tests RequestDataHelpers and JobRequestsPipelineStep against real folders through the Print3d
 * stub. xUnit makes a new instance for each test, and so a new temporary job folder, and calls
 * Dispose afterwards to delete that folder. Data for a format is placed in a subfolder named after
 * its Guid, and results are compared with paths in the folder's input subfolder.
 */
using System;
using System.IO;

using Print3d;
using Xunit;

namespace JobRequests.Tests
{
    public class JobRequestsTests : IDisposable
    {
        private string _jobFolder = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            Directory.Delete(_jobFolder, true);
        }

        /// <summary>
        /// Takes an object so a format Guid can name the folder; the file holds its own name.
        /// </summary>
        private string AddFile(object subfolder, string name)
        {
            var path = Path.Combine(Directory.CreateDirectory(Path.Combine(_jobFolder, subfolder.ToString())).FullName, name);
            File.WriteAllText(path, name);
            return path;
        }

        private string Input(string name)
        {
            return Path.Combine(_jobFolder, "input", name);
        }

        [Fact]
        public void PipelineStepOpensTheJobsHub()
        {
            using (var step = new JobRequestsPipelineStep(new JobConfiguratorContext(_jobFolder)))
            {
                Assert.Equal(_jobFolder, step.ID);
            }
        }

        [Fact]
        public void RequestDataFilesReplacesInputWithTheTypesFiles()
        {
            var formats = new[] { ProcessorInputFormat.Amx, ProcessorInputFormat.AmxMetadataOnly, ProcessorInputFormat.AmxParts, ProcessorInputFormat.AmxPartsMetadataOnly, ProcessorInputFormat.AmxPlatform };
            for (var i = 0; i < formats.Length; i++)
            {
                AddFile(formats[i], i + ".amx");
            }
            for (var i = 0; i < formats.Length; i++)
            {
                // Casting i relies on the enum's values 0 to 4 following the order of formats
                // above; only that type's file is expected in input.
                Assert.Equal(new[] { Input(i + ".amx") }, RequestDataHelpers.RequestDataFiles(_jobFolder, (RequestDataHelpers.EnumRequestedDataType)i));
            }
            using (var hub = new JobIOHub(_jobFolder))
            {
                // Without a type, the hub overload is expected to fetch AmxMetadataOnly, which
                // holds 1.amx.
                Assert.Equal(new[] { Input("1.amx") }, RequestDataHelpers.RequestDataFiles(hub));
            }
        }

        [Fact]
        public void RequestDataFilesRefusesMissingDataAndUnsupportedTypes()
        {
            // With no format subfolders, the request is expected to fail with this exact message.
            var error = Assert.Throws<InvalidOperationException>(() => RequestDataHelpers.RequestDataFiles(_jobFolder));
            Assert.Equal("No input provided.", error.Message);
            using (var hub = new JobIOHub(_jobFolder))
            {
                Assert.Throws<InvalidOperationException>(() => RequestDataHelpers.RequestDataFiles(hub));
                // 5 is one past the five formats, so it counts as a bad argument rather than
                // missing data.
                Assert.Throws<ArgumentException>(() => RequestDataHelpers.RequestDataFiles(hub, (RequestDataHelpers.EnumRequestedDataType)5));
            }
        }

        [Fact]
        public void TryApplyDataFilesHandsExistingFilesToTheHost()
        {
            // The file sits outside any format folder, so only applying it lets an AmxParts
            // request find it.
            var file = AddFile("out", "part.amx");
            using (var hub = new JobIOHub(_jobFolder))
            {
                Assert.True(RequestDataHelpers.TryApplyDataFiles(hub, ProcessorInputFormat.AmxParts, new[] { file }));
                Assert.Equal(new[] { Input("part.amx") }, RequestDataHelpers.RequestDataFiles(hub, RequestDataHelpers.EnumRequestedDataType.AmxParts));
                Assert.False(RequestDataHelpers.TryApplyDataFiles(hub, ProcessorInputFormat.Amx, new[] { file + ".missing" }));
            }
        }

        [Fact]
        public void RequestAndReplaceDataForPrintFillsOnlyAJobWithoutFiles()
        {
            AddFile(ProcessorInputFormat.AmxPlatform, "platform.amx");
            var context = new JobConfiguratorContext(_jobFolder);
            Assert.Equal(Input("platform.amx"), RequestDataHelpers.RequestAndReplaceDataForPrint(context, ProcessorInputFormat.AmxPlatform)["platform.amx"]);
            Assert.Equal(new[] { Input("platform.amx") }, context.Files);
            // Once input holds files, a second call is expected to return nothing.
            Assert.Empty(RequestDataHelpers.RequestAndReplaceDataForPrint(context, ProcessorInputFormat.AmxPlatform));
        }
    }
}
